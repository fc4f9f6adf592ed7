/*
 * Exercises StorageManager's local store directly, without starting the app. It covers cart rows,
 * packages with their plans and subscription, known drives handled through DeviceHelper, and
 * routines whose UI settings are stored as different subclasses. Each test instance takes its
 * StorageManager from a new TestData.AppServices, which points the environment at a fresh data
 * folder before creating it. Each test therefore starts from an empty store.
 */
using System.Collections.ObjectModel;
using ObmeLia.Helpers;
using ObmeLia.Models;
using ObmeLia.Models.RealmModels;
using ObmeLia.Models.Settings;
using ObmeLia.Services;
using Xunit;

namespace ObmeLia.Tests;

[Collection("app")]
public class StorageTests
{
    readonly StorageManager _storage;

    public StorageTests()
    {
        _storage = new TestData.AppServices().Storage;
    }

    /// <summary>
    /// Builds a shop kit with one image, so the cart is fed both a DeviceKit and a
    /// CartDeviceKitRealm and both must be read back by their id.
    /// </summary>
    static DeviceKit Kit(string id) => new()
    {
        Id = id, Name = "Kit " + id, Currency = "eur", Price = 100,
        Images = new List<DeviceImage> { new() { Id = "img-" + id } }
    };

    [Fact]
    public void CartRowsAreSavedCountedAndCleared()
    {
        // The same kit added twice gives two rows with id a, so the cart records quantity as
        // repeated rows.
        _storage.AddDeviceKitToCart(new CartDeviceKitRealm { DeviceKitId = "a", Name = "A", Price = 10 });
        _storage.AddDeviceKitToCart(new CartDeviceKitRealm { DeviceKitId = "a", Name = "A", Price = 10 });
        _storage.AddDeviceKitToCart(Kit("b"));

        var rows = _storage.GetCartDeviceKits();
        Assert.Equal(2, rows.Count(r => r.Id == "a"));
        Assert.Single(rows, r => r.Id == "b");

        // RemoveOneDeviceKitFromCart drops a single row of that id, while RemoveDeviceKitFromCart
        // below drops every row of it.
        _storage.RemoveOneDeviceKitFromCart("a");
        Assert.Single(_storage.GetCartDeviceKits(), r => r.Id == "a");

        _storage.AddDeviceKitToCart(Kit("b"));
        _storage.RemoveDeviceKitFromCart("b");
        Assert.DoesNotContain(_storage.GetCartDeviceKits(), r => r.Id == "b");

        _storage.ClearCartDeviceKits();
        Assert.Empty(_storage.GetCartDeviceKits());
    }

    static Package Pack(string id, params string[] routines) => new()
    {
        Id = id, Name = "Package " + id, Routines = routines.ToList(),
        Descriptions = new List<string> { "about " + id }, RelatedCarModels = new List<string>(),
        StripePlans = new List<StripePlan> { new() { Id = "plan-" + id, Name = "Monthly", Price = 999, Currency = "eur", RecurringInterval = "month", RecurringIntervalCount = 1 } },
        GooglePlans = new List<GooglePlan> { new() { Id = "g-" + id, Name = "Google " + id } },
        ApplePlans = new List<ApplePlan>(),
        Subscription = new Subscription { Id = "sub-" + id, PackageId = id, Status = 2, Platform = "stripe", PlanId = "plan-" + id }
    };

    [Fact]
    public void PackagesAreSavedWithPlansRoutinesAndSubscription()
    {
        // Two packages go in but only p2 is read back, with its routines in their original order.
        _storage.SaveAllPackages(new List<Package> { Pack("p1", "r1", "r1"), Pack("p2", "r2", "r3") });

        var stored = Assert.Single(_storage.GetAllPackages());
        Assert.Equal("p2", stored.Id);
        Assert.Equal(new[] { "r2", "r3" }, stored.Routines);
        Assert.Equal("Monthly", Assert.Single(stored.StripePlans).Name);
        Assert.Equal("Google p2", Assert.Single(stored.GooglePlans).Name);
        Assert.Equal("sub-p2", stored.Subscription.Id);

        // Updating by package id replaces the plan's name, ad tag and price; the price reads back
        // as the double 9999.
        _storage.UpdatePackageStripePlans("p2", new List<StripePlan> { new() { Id = "plan-p2", Name = "Yearly", AdTag = "ad", Price = 9999 } });
        var plan = Assert.Single(_storage.GetAllPackages().Single().StripePlans);
        Assert.Equal(("Yearly", "ad", 9999d), (plan.Name, plan.AdTag, plan.Price));
    }

    [Fact]
    public void KnownDrivesAreSavedListedAndForgotten()
    {
        // Only d1 carries a version, so the test checks that LastKnownVersion survives the round
        // trip.
        DeviceHelper.AddDeviceToKnownDevices(_storage, new DriveModel { Id = "d1", Name = "Drive 1", LastKnownVersion = "1.0.0" });
        DeviceHelper.AddDeviceToKnownDevices(_storage, new DriveModel { Id = "d2", Name = "Drive 2" });

        Assert.Equal(2, DeviceHelper.GetKnownDevicesCount(_storage));
        Assert.Equal("1.0.0", DeviceHelper.GetKnownDevicesFromManager(_storage).Single(d => d.Id == "d1").LastKnownVersion);

        // Forgetting by id removes only that drive, leaving d2 as the single known device.
        DeviceHelper.ForgetDeviceById(_storage, "d1");

        Assert.Equal("d2", Assert.Single(DeviceHelper.GetKnownDevicesFromManager(_storage)).Id);
    }

    [Fact]
    public void RoutineUiConfigurationSurvivesTheStore()
    {
        var toggle = new RoutineConfiguration
        {
            Id = "t", Type = "toggle",
            Settings = new ToggleSettings
            {
                IsToggled = true,
                Items = new ObservableCollection<ToggleItem> { new() { Id = "on", Type = "toggle_on", Settings = new CommonSettings { Label = "On" } } }
            }
        };
        var grid = new RoutineConfiguration
        {
            Id = "g", Type = "grid",
            Settings = new GridSettings { Items = new ObservableCollection<GridSettings.GridItem> { new() { Id = "b1", Type = "button", Settings = new ButtonSettings { Label = "Go", Price = 5 } } } }
        };
        // One routine holds a toggle and a grid configuration. Reading it back must restore each
        // Settings object as its concrete subclass, nested items included.
        _storage.SaveAllRoutines(new List<RoutineModel> { new() { RoutineId = "r1", Name = "Calibrate", UIConfigurations = new() { toggle, grid } } });

        var configs = Assert.Single(_storage.GetAllRoutines()).UIConfigurations;
        var toggled = Assert.IsType<ToggleSettings>(configs[0].Settings);
        Assert.True(toggled.IsToggled);
        Assert.Equal("On", Assert.Single(toggled.Items).Settings.Label);
        // Unwraps the grid's single item and requires its settings to come back as ButtonSettings
        // with label and price intact.
        var button = Assert.IsType<ButtonSettings>(Assert.Single(Assert.IsType<GridSettings>(configs[1].Settings).Items).Settings);
        Assert.Equal(("Go", 5), (button.Label, button.Price));
    }
}
