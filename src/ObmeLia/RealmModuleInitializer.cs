/*
 * Registers the listed model classes with Realm's default schema, so a Realm opened without an
 * explicit schema knows these types. A model class left out of this array is not part of that
 * default schema.
 */
using Realms;
using Realms.Schema;
using System.Runtime.CompilerServices;
using ObmeLia.Models.RealmModels;

internal class RealmModuleInitializer
{
    /// <summary>
    /// Realm's Preserve attribute keeps the linker from trimming this method when nothing in the
    /// app's code calls it directly.
    /// </summary>
    [PreserveAttribute]
    public static void Initialize() => Realms.Schema.RealmSchema.AddDefaultTypes(new[] {typeof(PackageRealm),typeof(ObmeLia.Models.DeviceImageRealm),typeof(ObmeLia.Models.DeviceKitRealm),typeof(ObmeLia.Models.DevicePropertyRealm),typeof(ObmeLia.Models.ServerOrderRealm),typeof(ObmeLia.Models.ShippingAddressRealm),typeof(ObmeLia.Models.User),typeof(ObmeLia.Models.RealmModels.ApplePlanRealm),typeof(ObmeLia.Models.RealmModels.BrandModelRealm),typeof(ObmeLia.Models.RealmModels.BrandRealm),typeof(ObmeLia.Models.RealmModels.CartDeviceKitRealm),typeof(ObmeLia.Models.RealmModels.ConfigurationModelRealm),typeof(ObmeLia.Models.RealmModels.DeviceModelRealm),typeof(ObmeLia.Models.RealmModels.DriveModelRealm),typeof(ObmeLia.Models.RealmModels.GooglePlanRealm),typeof(ObmeLia.Models.RealmModels.OrderDeviceKitRealm),typeof(ObmeLia.Models.RealmModels.PartModelRealm),typeof(ObmeLia.Models.RealmModels.RoutineModelRealm),typeof(ObmeLia.Models.RealmModels.StripePlanRealm),typeof(ObmeLia.Models.RealmModels.SubscriptionRealm),typeof(ObmeLia.Models.RealmModels.TranslationCacheRealm)});
}
