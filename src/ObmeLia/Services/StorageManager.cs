/*
 * Keeps the app's local data in a single Realm database file and converts between stored Realm
 * objects and the UI model types. The constructor opens the file and migrates older schemas step
 * by step up to version 7. After that, every public method goes through the one shared Realm
 * instance: generic helpers handle read, upsert, remove and clear for each entity type, while
 * packages, their Stripe and Google plans, and the cart have their own logic. Errors are mostly
 * written to the console; some methods then rethrow and others return an empty result or null.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ObmeLia.Helpers;
using ObmeLia.Interfaces;
using ObmeLia.Models;
using ObmeLia.Models.RealmModels;
using Realms;
using ObmeLia.Services;
using System.Linq;

namespace ObmeLia.Services;

/// <summary>
/// Implements IStorageManager on one Realm instance that is opened in the constructor and used by
/// every method afterwards.
/// </summary>
public class StorageManager : IStorageManager
{
    /// <summary>
    /// Kept so GetRealmConfiguration can hand the same path, schema version and migration to
    /// callers that open their own Realm instances.
    /// </summary>
    readonly RealmConfiguration _config;
    /// <summary>
    /// The only Realm instance this class uses; every read, write transaction and returned managed
    /// object comes from it.
    /// </summary>
    readonly Realm _realmDB;

    /// <summary>
    /// Builds the configuration and opens the database at once, so constructing the class runs any
    /// pending schema migration.
    /// </summary>
    public StorageManager()
    {
        // The file is placed under the user's local application data folder, in an ObmeLia
        // subfolder, as ObmeLia.realm.
        string appDataPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
        string realmFilePath = Path.Combine(appDataPath, "ObmeLia", "ObmeLia.realm");
        
        // CreateDirectory does nothing when the folder already exists, so this is harmless on
        // every start after the first.
        Directory.CreateDirectory(Path.GetDirectoryName(realmFilePath));
        // Realm calls MigrationCallback only when the file on disk has a lower SchemaVersion than
        // 7. oldSchemaVersion is the file's version before the upgrade.
        _config = new RealmConfiguration(realmFilePath)
        {
            SchemaVersion = 7, 
            MigrationCallback = (migration, oldSchemaVersion) =>
            {
                // The version checks below add up rather than exclude each other. A file at
                // version 4 runs the < 5, < 6 and < 7 blocks, in that order. A file at version 1
                // runs all six blocks.
                try
                {
                    // Pairs old and new DeviceModelRealm objects by their position in each
                    // collection, then copies the snake_case properties of the old schema into the
                    // new typed properties.
                    if (oldSchemaVersion < 2)
                    {
                        var oldDevices = migration.OldRealm.DynamicApi.All("DeviceModelRealm");
                        var newDevices = migration.NewRealm.All<DeviceModelRealm>();

                        // Count() is evaluated again on each pass, and ElementAt(i) on both
                        // collections assumes they list objects in the same order.
                        for (int i = 0; i < oldDevices.Count(); i++)
                        {
                            var oldDevice = oldDevices.ElementAt(i);
                            var newDevice = newDevices.ElementAt(i);

                            // The old schema's property names are read as plain strings through
                            // the dynamic API, because the old typed class is not available inside
                            // the migration.
                            newDevice.Id = oldDevice.DynamicApi.Get<string>("id");
                            newDevice.ModelId = oldDevice.DynamicApi.Get<string>("model_id");
                            newDevice.ModelName = oldDevice.DynamicApi.Get<string>("model_name");
                            newDevice.ModelIcon = oldDevice.DynamicApi.Get<string>("model_icon");
                            newDevice.FirmwareVersion = oldDevice.DynamicApi.Get<string>("firmware_version");
                            // The flag did not exist before version 2, so every migrated device
                            // starts with it set to false.
                            newDevice.IsFirmwareDeprecated = false; // Значение по умолчанию
                        }
                    }

                    // ServerOrderRealm's tax, shipping and discount amounts are copied as nullable
                    // decimals through the dynamic API, so a missing value stays null instead of
                    // becoming 0.
                    if (oldSchemaVersion < 3)
                    {
                        var oldOrders = migration.OldRealm.DynamicApi.All("ServerOrderRealm");
                        var newOrders = migration.NewRealm.All<ServerOrderRealm>();
            
                        for (int i = 0; i < oldOrders.Count(); i++)
                        {
                            var oldOrder = oldOrders.ElementAt(i);
                            var newOrder = newOrders.ElementAt(i);

                            // Set with a property name string writes to the new object without a
                            // typed property. The same five names are read from the old object and
                            // written to the new one.
                            newOrder.DynamicApi.Set("TaxPercentage", oldOrder.DynamicApi.Get<decimal?>("TaxPercentage"));
                            newOrder.DynamicApi.Set("TaxAmount", oldOrder.DynamicApi.Get<decimal?>("TaxAmount"));
                            newOrder.DynamicApi.Set("ShippingAmount", oldOrder.DynamicApi.Get<decimal?>("ShippingAmount"));
                            newOrder.DynamicApi.Set("DiscountPercentage", oldOrder.DynamicApi.Get<decimal?>("DiscountPercentage"));
                            newOrder.DynamicApi.Set("DiscountAmount", oldOrder.DynamicApi.Get<decimal?>("DiscountAmount"));
                        }
                    }
                    // For version 4, each package's Id and Name are copied by position and its
                    // Google plan list is emptied. Google plans are only filled in again by a
                    // later save.
                    if (oldSchemaVersion < 4)
                    {
                        // Миграция для PackageRealm
                        var oldPackages = migration.OldRealm.DynamicApi.All("PackageRealm");
                        var newPackages = migration.NewRealm.All<PackageRealm>();

                        for (int i = 0; i < oldPackages.Count(); i++)
                        {
                            var oldPackage = oldPackages.ElementAt(i);
                            var newPackage = newPackages.ElementAt(i);

                            // Копируем существующие поля
                            newPackage.Id = oldPackage.DynamicApi.Get<string>("Id");
                            newPackage.Name = oldPackage.DynamicApi.Get<string>("Name");
                            // Clearing the list removes only the links from this package. The
                            // GooglePlanRealm objects themselves stay in the database.
                            newPackage.GooglePlans.Clear();
                        }
                    }

                     // Version 5 migrates three types in turn: Stripe plans get empty Name and
                     // AdTag, Google plans get an empty AdTag, and packages get an empty
                     // FullDescriptionLink with both plan lists cleared.
                     if (oldSchemaVersion < 5)
                    {
                        // Миграция для StripePlanRealm
                        var oldStripePlans = migration.OldRealm.DynamicApi.All("StripePlanRealm");
                        var newStripePlans = migration.NewRealm.All<StripePlanRealm>();

                        for (int i = 0; i < oldStripePlans.Count(); i++)
                        {
                            var oldPlan = oldStripePlans.ElementAt(i);
                            var newPlan = newStripePlans.ElementAt(i);

                            // Копируем существующие поля
                            newPlan.Id = oldPlan.DynamicApi.Get<string>("Id");
                            newPlan.Currency = oldPlan.DynamicApi.Get<string>("Currency");
                            newPlan.Price = oldPlan.DynamicApi.Get<double>("Price");
                            newPlan.RecurringInterval = oldPlan.DynamicApi.Get<string>("RecurringInterval");
                            newPlan.RecurringIntervalCount = oldPlan.DynamicApi.Get<int>("RecurringIntervalCount");

                            // Новые поля AdTag и Name оставляем пустыми
                            newPlan.Name = ""; 
                            // Empty strings rather than null, so code reading these fields after
                            // migration gets a non-null value.
                            newPlan.AdTag = "";
                        }

                        // Миграция для GooglePlanRealm
                        var oldGooglePlans = migration.OldRealm.DynamicApi.All("GooglePlanRealm");
                        var newGooglePlans = migration.NewRealm.All<GooglePlanRealm>();

                        for (int i = 0; i < oldGooglePlans.Count(); i++)
                        {
                            var oldPlan = oldGooglePlans.ElementAt(i);
                            var newPlan = newGooglePlans.ElementAt(i);

                            // Копируем существующие поля
                            newPlan.Id = oldPlan.DynamicApi.Get<string>("Id");
                            newPlan.Name = oldPlan.DynamicApi.Get<string>("Name");

                            // Новое поле AdTag оставляем пустым
                            newPlan.AdTag = "";
                        }

                        // Миграция для PackageRealm
                        var oldPackages = migration.OldRealm.DynamicApi.All("PackageRealm");
                        var newPackages = migration.NewRealm.All<PackageRealm>();

                        for (int i = 0; i < oldPackages.Count(); i++)
                        {
                            var oldPackage = oldPackages.ElementAt(i);
                            var newPackage = newPackages.ElementAt(i);

                            // Копируем существующие поля
                            newPackage.Id = oldPackage.DynamicApi.Get<string>("Id");
                            newPackage.Name = oldPackage.DynamicApi.Get<string>("Name");

                            // Новое поле FullDescriptionLink оставляем пустым, планы очищаем
                            newPackage.FullDescriptionLink = "";
                            // For a file older than version 4, the package lists were already
                            // cleared by the < 4 block; clearing them again here has no further
                            // effect.
                            newPackage.ApplePlans.Clear(); 
                            newPackage.GooglePlans.Clear();
                        }
                    }

                    // DriveModelRealm (known devices) keeps all of its PascalCase properties, and
                    // the new AreFlexesBroken flag starts as false.
                    if (oldSchemaVersion < 6)
                    {
                        var oldDevices = migration.OldRealm.DynamicApi.All("DriveModelRealm");
                        var newDevices = migration.NewRealm.All<DriveModelRealm>();

                        for (int i = 0; i < oldDevices.Count(); i++)
                        {
                            var oldDevice = oldDevices.ElementAt(i);
                            var newDevice = newDevices.ElementAt(i);

                            newDevice.Id = oldDevice.DynamicApi.Get<string>("Id");
                            newDevice.ModelId = oldDevice.DynamicApi.Get<string>("ModelId");
                            newDevice.Name = oldDevice.DynamicApi.Get<string>("Name");
                            newDevice.Model = oldDevice.DynamicApi.Get<string>("Model");
                            newDevice.IconAsBase64 = oldDevice.DynamicApi.Get<string>("IconAsBase64");
                            newDevice.LastKnownVersion = oldDevice.DynamicApi.Get<string>("LastKnownVersion");
                            newDevice.NewerFirmware = oldDevice.DynamicApi.Get<string>("NewerFirmware");
                            newDevice.NewerFirmwareDescription = oldDevice.DynamicApi.Get<string>("NewerFirmwareDescription");
                            newDevice.IsWorkFWState = oldDevice.DynamicApi.Get<bool>("IsWorkFWState");
                            newDevice.UpdateDate = oldDevice.DynamicApi.Get<string>("UpdateDate");
                            // Every drive migrated from before version 6 is marked as not broken
                            // until new data says otherwise.
                            newDevice.AreFlexesBroken = false; // Значение по умолчанию
                        }
                    }
                    
                    // Reads the same snake_case names as the < 2 block. It copies the device
                    // fields again and gives every device FirmwareMinAppVersion "1.0.0".
                    if (oldSchemaVersion < 7)
                    {
                        var oldDevices = migration.OldRealm.DynamicApi.All("DeviceModelRealm");
                        var newDevices = migration.NewRealm.All<DeviceModelRealm>();

                        for (int i = 0; i < oldDevices.Count(); i++)
                        {
                            var oldDevice = oldDevices.ElementAt(i);
                            var newDevice = newDevices.ElementAt(i);

                            newDevice.Id = oldDevice.DynamicApi.Get<string>("id");
                            newDevice.ModelId = oldDevice.DynamicApi.Get<string>("model_id");
                            newDevice.ModelName = oldDevice.DynamicApi.Get<string>("model_name");
                            newDevice.ModelIcon = oldDevice.DynamicApi.Get<string>("model_icon");
                            newDevice.FirmwareVersion = oldDevice.DynamicApi.Get<string>("firmware_version");
                            // A fixed minimum app version is used because the old schema has no
                            // such value to copy.
                            newDevice.FirmwareMinAppVersion = "1.0.0";
                        }
                    }
                }
                catch(Exception e)
                {
                    // The exception is only written to the console and not rethrown. The callback
                    // then returns normally, and Realm opens with whatever the migration had set
                    // before the failure.
                    Console.WriteLine("Migration error: "+e.Message);
                }
            }
        };
        // Opening the instance is what triggers the migration above. If the file cannot be opened,
        // the exception leaves the constructor and no StorageManager is created.
        _realmDB = Realm.GetInstance(_config);
    }

    /// <summary>
    /// Returns the same configuration object the constructor built, including the migration
    /// callback.
    /// </summary>
    public RealmConfiguration GetRealmConfiguration()
    {
        return _config;
    }

    /// <summary>
    /// Returns the stored PackageRealm objects themselves, not UI models, and prints each package's
    /// descriptions, plan lists, related car models and routines to the console as it goes.
    /// </summary>
    public List<PackageRealm> GetRawPackages()
    {
        try
        {
            // ToList materialises the query, but the items are still managed Realm objects tied to
            // _realmDB.
            var packages = _realmDB.All<PackageRealm>().ToList();

            foreach (var package in packages)
            {
                Console.WriteLine($"Package ID: {package.Id}, Name: {package.Name}, Descriptions Count: {package.Descriptions.Count}");
                foreach (var description in package.Descriptions)
                {
                    Console.WriteLine($" - Description: {description}");
                }
                Console.WriteLine($"AppleProductIds Count: {package.ApplePlans.Count}");
                foreach (var applePlan in package.ApplePlans)
                {
                    Console.WriteLine($" - AppleProductId: {applePlan}");
                }
                Console.WriteLine($"RelatedCarModels Count: {package.RelatedCarModels.Count}");
                foreach (var model in package.RelatedCarModels)
                {
                    Console.WriteLine($" - RelatedCarModel: {model}");
                }
                Console.WriteLine($"Routines Count: {package.Routines.Count}");
                foreach (var routine in package.Routines)
                {
                    Console.WriteLine($" - Routine: {routine}");
                }
                Console.WriteLine($"GooglePlans Count: {package.GooglePlans.Count}");
                foreach (var googlePlan in package.GooglePlans)
                {
                    Console.WriteLine($" - GooglePlan: {googlePlan.Id}, Name: {googlePlan.Name}");
                }
            }

            // The returned objects stay live. They reflect later writes and can only be used where
            // _realmDB can be used.
            return packages;
        }
        catch (Exception ex)
        {
            Console.WriteLine($"Error fetching packages: {ex.Message}");
            // Any failure while reading or printing gives an empty list rather than an exception.
            return new List<PackageRealm>();
        }
    }
    
    // --- Общие приватные методы ---
    private List<TUI> GetAll<TRealm, TUI>(Func<TRealm, TUI> mapper)
        where TRealm : Realms.RealmObject
    {
        // Because mapper is a Func rather than an Expression, Select binds to Enumerable.Select.
        // Every object of TRealm is therefore read and mapped in memory, and an empty table gives
        // an empty list.
        return _realmDB.All<TRealm>().Select(mapper).ToList();
    }

   /// <summary>
   /// Maps the UI models to Realm objects, refuses the whole batch if two of them share a key, and
   /// otherwise upserts them all in one write transaction.
   /// </summary>
   private void SaveAll<TRealm, TUI>(List<TUI> uiModels, Func<TUI, TRealm> mapper)
    where TRealm : Realms.RealmObject
    {
        try
        {
            // Mapping happens before any database work, so an exception in a ToRealm call leaves
            // the database untouched.
            var realmObjects = uiModels.Select(mapper).ToList();

            // Проверяем ключи
            var ids = realmObjects.Select(obj =>
                obj.GetType().GetProperty("Id")?.GetValue(obj)?.ToString() ??
                obj.GetType().GetProperty("RoutineId")?.GetValue(obj)?.ToString()).Where(id => id != null).ToList();
            // The key is read by reflection from an "Id" property, or from "RoutineId" if there is
            // no Id or its value is null. Objects with neither are left out of the check. For
            // example, keys ["b1","b2","b1"] give duplicates ["b1"].
            var duplicateIds = ids.GroupBy(x => x).Where(g => g.Count() > 1).Select(g => g.Key).ToList();
            if (duplicateIds.Any())
            {
                Console.WriteLine($"Обнаружены дубликаты первичных ключей: {string.Join(", ", duplicateIds)}");
                // A duplicate makes the method log and return without writing anything and without
                // throwing, so callers get no sign that nothing was saved.
                return;
            }

            _realmDB.Write(() =>
            {
                foreach (var realmObj in realmObjects)
                {
                    try
                    {
                        // update: true replaces an existing object with the same primary key
                        // instead of raising a duplicate-key error.
                        _realmDB.Add(realmObj, update: true);
                        var id = realmObj.GetType().GetProperty("Id")?.GetValue(realmObj)?.ToString() ??
                                 realmObj.GetType().GetProperty("RoutineId")?.GetValue(realmObj)?.ToString();
                        Console.WriteLine($"Добавлен/обновлен объект {typeof(TRealm).Name} с Id: {id}");
                    }
                    catch (Realms.Exceptions.RealmDuplicatePrimaryKeyValueException ex)
                    {
                        Console.WriteLine($"Ошибка дублирования ключа для объекта {typeof(TRealm).Name}: {ex.Message}");
                        // Rethrowing from inside the Write lambda ends the transaction without
                        // committing it, so none of the batch is saved.
                        throw;
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine($"Ошибка при добавлении/обновлении объекта {typeof(TRealm).Name}: {ex.Message}");
                        throw;
                    }
                }
            });
        }
        catch (Exception ex)
        {
            Console.WriteLine($"Ошибка при сохранении объектов {typeof(TRealm).Name}: {ex.Message}");
            // Logs at the outer level too, then passes the exception on to the caller.
            throw;
        }
    }

    /// <summary>
    /// Looks the object up by primary key inside a write transaction; an id that does not exist is
    /// silently ignored.
    /// </summary>
    private void RemoveById<TRealm>(string id) where TRealm : Realms.RealmObject
    {
        _realmDB.Write(() =>
        {
            // Find works only for types with a primary key, and id must match that key's type.
            var item = _realmDB.Find<TRealm>(id);
            if (item != null)
                _realmDB.Remove(item);
        });
    }
    
    /// <summary>
    /// Deletes every object of TRealm in one transaction. Objects of other types that linked to
    /// them lose those links.
    /// </summary>
    private void ClearAll<TRealm>() where TRealm : Realms.RealmObject
    {
        _realmDB.Write(() =>
        {
            var items = _realmDB.All<TRealm>();
            _realmDB.RemoveRange(items);
        });
    }
    // --- Роутины ---
    public List<RoutineModel> GetAllRoutines() => GetAll<RoutineModelRealm, RoutineModel>(r => r.ToUI());
    /// <summary>
    /// Goes through SaveAll, so a duplicate Id or RoutineId in the list means none of the routines
    /// are saved.
    /// </summary>
    public void SaveAllRoutines(List<RoutineModel> routines) => SaveAll(routines, r => r.ToRealm());
    
    /// <summary>
    /// Upserts routines with no duplicate-key check. Duplicates in the list are written one after
    /// another, and the last one wins.
    /// </summary>
    public void Update(List<RoutineModel> routines)
    {
        try
        {
            
            _realmDB.Write(() =>
            {
                foreach (var routine in routines)
                {
                    var realmData = routine.ToRealm();
                    // An exception from ToRealm or Add ends the transaction without committing,
                    // then is logged and rethrown below.
                    _realmDB.Add(realmData, update: true);
                }
            });
        }
        catch (Exception ex)
        {
            Console.WriteLine($"Error updating routines in Realm: {ex.Message}");
            throw;
        }
    }

    /// <summary>
    /// Returns the routine as a UI model, or null both when no routine has that RoutineId and when
    /// reading fails.
    /// </summary>
    public RoutineModel GetRoutineById(string routineId)
    {
        try
        {
            // Queries on RoutineId instead of calling Find, so it works whether or not RoutineId
            // is the primary key.
            var realmRoutine = _realmDB.All<RoutineModelRealm>().FirstOrDefault(r => r.RoutineId == routineId);
            if (realmRoutine == null)
            {
                Console.WriteLine($"Routine with ID {routineId} not found in Realm");
                return null;
            }
            return realmRoutine.ToUI();
        }
        catch (Exception ex)
        {
            Console.WriteLine($"Error fetching Routine with ID {routineId}: {ex.Message}");
            return null;
        }
    }
    public void RemoveRoutineById(string routineId) => RemoveById<RoutineModelRealm>(routineId);
    public void ClearAllRoutines() => ClearAll<RoutineModelRealm>();
    
    // --- Конфигурация для сервисов ---

    public ConfigurationModel GetConfigurationModel()
    {
        // Only the first stored configuration object is used. If none exists, the method returns
        // null.
        var realmModel = _realmDB.All<ConfigurationModelRealm>().FirstOrDefault();
        return realmModel?.ToUI();
    }

    /// <summary>
    /// Wraps the single model in a list to reuse SaveAll's upsert. A one-item list can never fail
    /// the duplicate check.
    /// </summary>
    public void SaveConfigurationModel(ConfigurationModel model) =>
        SaveAll(new List<ConfigurationModel> { model }, m => m.ToRealm());

    // --- Brands ---
    public List<Brand> GetAllBrands() => GetAll<BrandRealm, Brand>(b => b.ToUI());
    /// <summary>
    /// The SaveAll wrappers below all share its rules: the batch is rejected on duplicate keys,
    /// otherwise existing objects are upserted, and errors are rethrown.
    /// </summary>
    public void SaveAllBrands(List<Brand> brands) => SaveAll(brands, b => b.ToRealm());
    public void RemoveBrandById(string brandId) => RemoveById<BrandRealm>(brandId);
    public void ClearAllBrands() => ClearAll<BrandRealm>();

    // --- KnownDevices ---
    public List<DriveModel> GetKnownDevices() => GetAll<DriveModelRealm, DriveModel>(d => d.ToUI());
    /// <summary>
    /// Known devices are stored as DriveModelRealm, the type migrated in the version 6 step.
    /// </summary>
    public void SaveKnownDevices(List<DriveModel> devices) => SaveAll(devices, d => d.ToRealm());
    

    // --- AllDevices ---
    public List<DeviceKit> GetAllDeviceKits() => GetAll<DeviceKitRealm, DeviceKit>(d => d.ToUI());
    /// <summary>
    /// Device kits use the full set of get, save, remove-by-id and clear operations, all through
    /// the generic helpers.
    /// </summary>
    public void SaveAllDeviceKits(List<DeviceKit> devices) => SaveAll(devices, d => d.ToRealm());
    public void RemoveDeviceKitById(string deviceId) => RemoveById<DeviceKitRealm>(deviceId);
    public void ClearAllDeviceKits() => ClearAll<DeviceKitRealm>();

    // --- DeviceModels ---
    public List<DeviceModel> GetDeviceModels() => GetAll<DeviceModelRealm, DeviceModel>(d => d.ToUI());
    /// <summary>
    /// Device models are stored as DeviceModelRealm, the type changed by the version 2 and version
    /// 7 migration steps.
    /// </summary>
    public void SaveDeviceModels(List<DeviceModel> models) => SaveAll(models, m => m.ToRealm());

    // --- PartModels ---
    public List<PartModel> GetPartModels() => GetAll<PartModelRealm, PartModel>(p => p.ToUI());
    public void SavePartModels(List<PartModel> models) => SaveAll(models, m => m.ToRealm());

    // --- Subscriptions ---
    public List<Subscription> GetUserSubscriptions() => GetAll<SubscriptionRealm, Subscription>(s => s.ToUI());
    /// <summary>
    /// Subscriptions can be read and saved here, and ClearMySubs removes them all.
    /// </summary>
    public void SaveUserSubscriptions(List<Subscription> subscriptions) => SaveAll(subscriptions, s => s.ToRealm());
    public List<Package> GetAllPackages() => GetAll<PackageRealm, Package>(p => p.ToUI());

    /// <summary>
    /// Saves packages together with their Stripe and Google plans. Plans already in the database
    /// are reused and updated rather than added again.
    /// </summary>
    public void SaveAllPackages(List<Package> packages)
    {
        try
        {
            // Проверяем дубликаты Id
            var ids = packages.Select(p => p.Id).ToList();
            // Duplicate package Ids anywhere in the input cancel the whole call before any
            // transaction starts, with only a console message.
            var duplicateIds = ids.GroupBy(x => x).Where(g => g.Count() > 1).Select(g => g.Key).ToList();
            if (duplicateIds.Any())
            {
                Console.WriteLine($"Найдены дубликаты Id в packages: {string.Join(", ", duplicateIds)}");
                // Returning here writes nothing and does not throw.
                return;
            }

            _realmDB.Write(() =>
            {
                foreach (var package in packages)
                {
                    var realmPackage = package.ToRealm();

                    // Проверяем дубликаты RoutineId
                    var routineIds = realmPackage.Routines.Select(r => r).ToList();
                    // Each entry in Routines is compared with the others. For example, a package
                    // with routines ["r1","r1"] is skipped, while the other packages in the same
                    // call are still saved.
                    var duplicateRoutineIds = routineIds.GroupBy(x => x).Where(g => g.Count() > 1).Select(g => g.Key).ToList();
                    if (duplicateRoutineIds.Any())
                    {
                        Console.WriteLine($"Найдены дубликаты RoutineId в пакете {realmPackage.Id}: {string.Join(", ", duplicateRoutineIds)}");
                        // Skips only this package. The transaction goes on and commits the others.
                        continue;
                    }

                    var stripePlans = new List<StripePlanRealm>();
                    foreach (var stripePlan in realmPackage.StripePlans)
                    {
                        // Looks for a plan with the same Id already in the database, so that a
                        // plan shared by several packages stays one object.
                        var existingStripePlan = _realmDB.Find<StripePlanRealm>(stripePlan.Id);
                        if (existingStripePlan != null)
                        {
                            existingStripePlan.AdTag = stripePlan.AdTag;
                            existingStripePlan.Name = stripePlan.Name;
                            existingStripePlan.Currency = stripePlan.Currency;
                            existingStripePlan.RecurringInterval = stripePlan.RecurringInterval;
                            existingStripePlan.Price = stripePlan.Price;
                            existingStripePlan.RecurringIntervalCount = stripePlan.RecurringIntervalCount;
                            // The managed object is collected in place of the unmanaged copy, so
                            // the package will link to the stored plan.
                            stripePlans.Add(existingStripePlan);
                        }
                        else
                        {
                            // A plan not found by Id is added to the database now, so it is
                            // managed before the package links to it.
                            _realmDB.Add(stripePlan, update: true);
                            stripePlans.Add(stripePlan);
                        }
                    }

                    var googlePlans = new List<GooglePlanRealm>();
                    foreach (var googlePlan in realmPackage.GooglePlans)
                    {
                        var existingGooglePlan = _realmDB.Find<GooglePlanRealm>(googlePlan.Id);
                        if (existingGooglePlan != null)
                        {
                            existingGooglePlan.Name = googlePlan.Name;
                            existingGooglePlan.AdTag = googlePlan.AdTag;
                            googlePlans.Add(existingGooglePlan);
                        }
                        else
                        {
                            _realmDB.Add(googlePlan, update: true);
                            googlePlans.Add(googlePlan);
                        }
                    }

                    // The package's lists are rebuilt from the collected plans. For example,
                    // incoming [A, B] where only A is stored becomes [stored A with updated
                    // fields, newly added B].
                    realmPackage.StripePlans.Clear();
                    realmPackage.GooglePlans.Clear();
                    foreach (var plan in stripePlans) realmPackage.StripePlans.Add(plan);
                    foreach (var plan in googlePlans) realmPackage.GooglePlans.Add(plan);

                    // The upsert replaces any stored package with this Id, including its plan and
                    // routine lists, with the rebuilt object.
                    _realmDB.Add(realmPackage, update: true);
                    Console.WriteLine($"Добавлен/обновлен пакет с Id: {realmPackage.Id}");
                }
            });
        }
        catch (Exception ex)
        {
            Console.WriteLine($"Ошибка сохранения пакетов: {ex.Message}");
            throw;
        }
    }


    public void RemovePackageById(string packageId) => RemoveById<PackageRealm>(packageId);
    public void ClearAllPackages() => ClearAll<PackageRealm>();
    
    /// <summary>
    /// Replaces one package's Stripe plan list with the given plans, updating plans that already
    /// exist by Id. The package is found by primary key.
    /// </summary>
    public void UpdatePackageStripePlans(string packageId, IList<StripePlan> stripePlans)
    {
        // The try/catch is inside the transaction, so a rethrown error ends it without committing
        // and the cleared list is not saved.
        _realmDB.Write(() =>
        {
            try
            {
                var package = _realmDB.Find<PackageRealm>(packageId);
                if (package == null)
                {
                    Console.WriteLine($"Пакет с Id {packageId} не найден");
                    // Leaving the lambda early commits an empty transaction, so an unknown package
                    // id changes nothing.
                    return;
                }

                // Clear existing Stripe plans
                package.StripePlans.Clear();

                // Map StripePlan to StripePlanRealm and add to package
                foreach (var stripePlan in stripePlans)
                {
                    // Every incoming plan is mapped first, and its Id is used to look for a plan
                    // that is already stored.
                    var realmStripePlan = stripePlan.ToRealm();
                    var existingStripePlan = _realmDB.Find<StripePlanRealm>(realmStripePlan.Id);
                    // A stored plan gets all six fields overwritten and is linked again. Other
                    // packages linking to the same plan see the new values too.
                    if (existingStripePlan != null)
                    {
                        existingStripePlan.Currency = realmStripePlan.Currency;
                        existingStripePlan.Name = realmStripePlan.Name;
                        existingStripePlan.AdTag = realmStripePlan.AdTag;
                        existingStripePlan.Price = realmStripePlan.Price;
                        existingStripePlan.RecurringInterval = realmStripePlan.RecurringInterval;
                        existingStripePlan.RecurringIntervalCount = realmStripePlan.RecurringIntervalCount;
                        package.StripePlans.Add(existingStripePlan);
                        Console.WriteLine($"Обновлен план с Id: {realmStripePlan.Id}");
                    }
                    else
                    {
                        package.StripePlans.Add(realmStripePlan);
                        // The unmanaged plan was added to the package's managed list in the line
                        // above, and that also stores the plan in the realm.
                        Console.WriteLine($"Добавлен новый план с Id: {realmStripePlan.Id}");
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine($"Ошибка при обновлении планов пакета {packageId}: {ex.Message}");
                throw;
            }
        });
    }
    
    
    /// <summary>
    /// Works like UpdatePackageStripePlans, but for Google plans, where only Name and AdTag are
    /// copied onto a plan that already exists.
    /// </summary>
    public void UpdatePackageGooglePlans(string packageId, IList<GooglePlan> googlePlans)
    {

           _realmDB.Write(() =>
            {
                try
                {
                    var package = _realmDB.Find<PackageRealm>(packageId);
                    if (package == null)
                    {
                        Console.WriteLine($"Пакет с Id {packageId} не найден");
                        return;
                    }

                    // Clear existing Google plans
                    package.GooglePlans.Clear();

                    // Map GooglePlan to GooglePlanRealm and add to package
                    foreach (var googlePlan in googlePlans)
                    {
                        var realmGooglePlan = googlePlan.ToRealm();
                        // Matching by Id keeps one GooglePlanRealm per plan, shared by every
                        // package that links to it.
                        var existingGooglePlan = _realmDB.Find<GooglePlanRealm>(realmGooglePlan.Id);
                        if (existingGooglePlan != null)
                        {
                            existingGooglePlan.Name = realmGooglePlan.Name;
                            // Google plans carry only these two editable fields, so the Id stays
                            // as it was found.
                            existingGooglePlan.AdTag = realmGooglePlan.AdTag;
                            package.GooglePlans.Add(existingGooglePlan);
                            Console.WriteLine($"Обновлен Google план с Id: {realmGooglePlan.Id}");
                        }
                        else
                        {
                            package.GooglePlans.Add(realmGooglePlan);
                            Console.WriteLine($"Добавлен новый Google план с Id: {realmGooglePlan.Id}");
                        }
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine($"Ошибка при обновлении Google планов пакета {packageId}: {ex.Message}");
                    throw;
                }
            });
    }

    public List<PartServerNumber> GetPartNumbers()
    {
        return null;
    }

    public void SaveAllPartNumbers(List<PartServerNumber> models)
    {
    }

    /// <summary>
    /// Lets callers run their own changes on managed objects from this instance inside a single
    /// write transaction.
    /// </summary>
    public void Write(Action action)
    {
         _realmDB.Write(action);
    }

    /// <summary>
    /// Cart rows are turned back into DeviceKit objects. Only the fields stored in the cart are
    /// filled, so the image is given as MainImageId alone.
    /// </summary>
    public List<DeviceKit> GetCartDeviceKits()
    {
        // DeviceKitId becomes the kit's Id. Each cart row gives one list entry, so a kit stored in
        // several rows appears several times.
        return GetAll<CartDeviceKitRealm, DeviceKit>(r => new DeviceKit
        {
            Id = r.DeviceKitId,
            Name = r.Name,
            Description = r.Description,
            ShortDescription = r.ShortDescription,
            Currency = r.Currency,
            Price = r.Price,
            MainImageId = r.MainImageId,
        });
    }

    /// <summary>
    /// Copies the kit's fields into a new cart row and upserts it. Errors, including a kit without
    /// a MainImage, are only logged.
    /// </summary>
    public void AddDeviceKitToCart(DeviceKit deviceKit)
    {
        try
        {

            _realmDB.Write(() =>
            {
                // MainImage.Id is read here, so a kit whose MainImage is null throws, and no row
                // is written.
                var realmData = new CartDeviceKitRealm
                {
                    DeviceKitId = deviceKit.Id,
                    Name = deviceKit.Name,
                    Description = deviceKit.Description,
                    Currency = deviceKit.Currency,
                    Price = deviceKit.Price,
                    MainImageId = deviceKit.MainImage.Id,
                    ShortDescription = deviceKit.ShortDescription,
                };
                _realmDB.Add(realmData, update: true);
            });
        }
        catch (Exception ex)
        {
            // Not rethrown, so the caller cannot tell that the kit was left out of the cart.
            Console.WriteLine($"Ошибка при добавлении DeviceKit в корзину: {ex.Message}");
        }
    }

    /// <summary>
    /// Removes every cart row for this kit. RemoveOneDeviceKitFromCart removes only one.
    /// </summary>
    public void RemoveDeviceKitFromCart(string deviceKitId)
    {
            _realmDB.Write(() => _realmDB.RemoveRange(_realmDB.All<CartDeviceKitRealm>().Where(x => x.DeviceKitId == deviceKitId)));
    }
    public void ClearCartDeviceKits()
    {
        ClearAll<CartDeviceKitRealm>();
    }
    
    public void ClearMySubs()
    {
        ClearAll<SubscriptionRealm>();
    }

    /// <summary>
    /// Adds a ready-made cart row with update: false. If a row with the same primary key already
    /// exists, Realm raises an error instead of replacing it.
    /// </summary>
    public void AddDeviceKitToCart(CartDeviceKitRealm cartItem)
    {
        // The object passed in becomes managed by _realmDB once the transaction commits.
        _realmDB.Write(() => _realmDB.Add(cartItem, update: false));
    }

    /// <summary>
    /// Removes only the first cart row whose DeviceKitId matches, which lowers the kit's count in
    /// the cart by one. An unknown id changes nothing.
    /// </summary>
    public void RemoveOneDeviceKitFromCart(string deviceKitId)
    {
            _realmDB.Write(() =>
            {
                var item = _realmDB.All<CartDeviceKitRealm>().FirstOrDefault(x => x.DeviceKitId == deviceKitId);
                if (item != null) _realmDB.Remove(item);
            });
    }
}
