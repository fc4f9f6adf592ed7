/*
 * Declares the local storage contract over Realm: get, save, remove-by-id and clear operations for
 * routines, brands, device kits, packages, part numbers and other models, plus a shopping cart of
 * device kits. Most groups pair a Get returning a List with a Save taking one, and the interface
 * also exposes the Realm configuration and a Write method taking an Action.
 */
using System;
using System.Collections.Generic;
using Realms;
using ObmeLia.Models;

namespace ObmeLia.Interfaces;

public interface IStorageManager
{
    RealmConfiguration GetRealmConfiguration();
    List<RoutineModel> GetAllRoutines();
    void Update(List<RoutineModel> routines);
    void SaveAllRoutines(List<RoutineModel> routines);
    RoutineModel GetRoutineById(string routineId);
    void RemoveRoutineById(string routineId);
    void ClearAllRoutines();
    /// <summary>
    /// Two AddDeviceKitToCart overloads exist: this one takes a Realm cart item, the one below a
    /// plain DeviceKit.
    /// </summary>
    void AddDeviceKitToCart(Models.RealmModels.CartDeviceKitRealm cartItem);
    void RemoveOneDeviceKitFromCart(string deviceKitId);
    void ClearCartDeviceKits();
    void ClearMySubs();
    List<DeviceKit> GetCartDeviceKits();
    void AddDeviceKitToCart(DeviceKit deviceKit);
    void RemoveDeviceKitFromCart(string deviceKitId);
    
    // Brand
    List<Brand> GetAllBrands();
    void SaveAllBrands(List<Brand> brands);
    void RemoveBrandById(string brandId);
    void ClearAllBrands();
    
    // Configuration
    ConfigurationModel GetConfigurationModel();
    void SaveConfigurationModel(ConfigurationModel model);
    
    List<DeviceModel> GetDeviceModels();
    void SaveDeviceModels(List<DeviceModel> models);
    List<PartModel> GetPartModels();
    void SavePartModels(List<PartModel> models);
    List<Subscription> GetUserSubscriptions();
    void SaveUserSubscriptions(List<Subscription> subscriptions);
    
    List<DriveModel> GetKnownDevices();
    void SaveKnownDevices(List<DriveModel> devices);

    List<DeviceKit> GetAllDeviceKits();
    void SaveAllDeviceKits(List<DeviceKit> devices);
    void RemoveDeviceKitById(string deviceId);
    void ClearAllDeviceKits();
    
    List<Package> GetAllPackages();
    void SaveAllPackages(List<Package> packages);
    void RemovePackageById(string packageId);
    void ClearAllPackages();

    /// <summary>
    /// Realm only permits changes to managed objects inside a write transaction; this takes the
    /// change as an Action.
    /// </summary>
    void Write(Action action);
    
    void UpdatePackageStripePlans(string packageId, IList<StripePlan> dataPlans);
    
    List<PartServerNumber> GetPartNumbers();
    void SaveAllPartNumbers(List<PartServerNumber> models);
}
