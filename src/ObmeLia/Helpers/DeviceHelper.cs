/*
 * Static helpers over the Realm store that holds known drives as DriveModelRealm objects, opened
 * from the configuration that the IStorageManager supplies. Adding a device maps a DriveModel to
 * its Realm form and writes it only when its Id is non-empty and not already stored. Forgetting a
 * device looks it up in the manager's list, then deletes the Realm object with the same primary
 * key. Each method opens and disposes its own Realm instance, so the methods can be called in any
 * order.
 */
using ObmeLia.Interfaces;
using ObmeLia.Models;
using ObmeLia.Models.RealmModels;
using Realms;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace ObmeLia.Helpers;

/// <summary>
/// Утилиты для работы со списком известных устройств.
/// </summary>
public static class DeviceHelper
{
    private const string DeviceSeparator = "%";

    public static void AddDeviceToKnownDevices(IStorageManager manager, DriveModel knownDevice)
    {
        using var realm = Realm.GetInstance(manager.GetRealmConfiguration());
        var existing = realm.All<DriveModelRealm>().ToList();
        // An empty Id, or one already stored, means nothing is written. For example, adding Id "a"
        // twice writes it once.
        if (!string.IsNullOrEmpty(knownDevice.Id) && !existing.Any(d => d.Id == knownDevice.Id))
        {
                realm.Write(() =>
                {
                    var realmModel = ConfigurationModelMapper.ToRealm(knownDevice);
                    // The update flag makes Realm overwrite an object with the same primary key
                    // instead of throwing.
                    realm.Add(realmModel, true);
                });
        }
    }

    /// <summary>
    /// Возвращает список известных устройств из хранилища менеджера.
    /// Вызывает GetKnownDevices() на каждом обращении для актуальности данных.
    /// </summary>
    public static List<DriveModel> GetKnownDevicesFromManager(IStorageManager manager)
    {
        return manager.GetKnownDevices() ?? [];
    }

    /// <summary>
    /// Удаляет устройство из списка известных по его уникальному идентификатору.
    /// </summary>
    public static void ForgetDeviceById(IStorageManager manager, string deviceId)
    {
        // A null or empty id returns at once, with no lookup and no log line.
        if (string.IsNullOrEmpty(deviceId)) return;

        var devices = manager.GetKnownDevices() ?? [];
        var deviceToRemove = devices.FirstOrDefault(d => d.Id == deviceId);

        if (deviceToRemove != null)
        {
            // This only removes the device from the list the manager returned. The stored record
            // is deleted by the Realm write that follows.
            devices.Remove(deviceToRemove);
            using var realm = Realm.GetInstance(manager.GetRealmConfiguration());
            realm.Write(() => realm.Remove(realm.Find<DriveModelRealm>(deviceId)));

            System.Console.WriteLine($"Device with ID {deviceId} has been forgotten.");
        }
        else
        {
            System.Console.WriteLine($"Device with ID {deviceId} not found in known devices.");
        }
    }

    /// <summary>
    /// Возвращает количество известных устройств в хранилище.
    /// </summary>
    public static int GetKnownDevicesCount(IStorageManager manager)
    {
        // Counts every stored DriveModelRealm, reading directly from Realm rather than from the
        // manager's list.
        using var realm = Realm.GetInstance(manager.GetRealmConfiguration());
        var existing = realm.All<DriveModelRealm>().ToList();
        return existing.Count;
    }
}
