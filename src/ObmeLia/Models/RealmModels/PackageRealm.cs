/*
 * Stores a purchasable package as a Realm object, with each property persisted under the
 * snake_case field name given by its MapTo attribute, and its plan lists and subscription linking
 * to other Realm object types.
 */
using Realms;
using System.Collections.Generic;

namespace ObmeLia.Models.RealmModels;

public class PackageRealm : RealmObject
{
    /// <summary>
    /// Primary key, so Realm keeps at most one stored package per Id.
    /// </summary>
    [Realms.PrimaryKey]
    [Realms.MapTo("id")]
    public string Id { get; set; }

    [Realms.MapTo("name")]
    public string Name { get; set; }

    [Realms.MapTo("link_to_full_description")]
    public string FullDescriptionLink { get; set; }

    /// <summary>
    /// Realm list properties have no setter; items are added to the list Realm supplies rather than
    /// assigning a new one.
    /// </summary>
    [Realms.MapTo("descriptions")]
    public IList<string> Descriptions { get; }

    [Realms.MapTo("google_product_id")]
    public string GoogleProductId { get; set; }

    [Realms.MapTo("related_car_models")]
    public IList<string> RelatedCarModels { get; }

    [Realms.MapTo("image")]
    public string Image { get; set; }

    [Realms.MapTo("is_free")]
    public bool IsFree { get; set; }

    [Realms.MapTo("routines")]
    public IList<string> Routines { get; }

    [Realms.MapTo("stripe_plans")]
    public IList<StripePlanRealm> StripePlans { get; }

    [Realms.MapTo("google_plans")]
    public IList<GooglePlanRealm> GooglePlans { get; }

    [Realms.MapTo("apple_plans")]
    public IList<ApplePlanRealm> ApplePlans { get; }

    [Realms.MapTo("subscription")]
    public SubscriptionRealm Subscription { get; set; }

    /// <summary>
    /// Realm needs a parameterless constructor to create instances when reading stored objects.
    /// </summary>
    public PackageRealm()
    {
    }
}
