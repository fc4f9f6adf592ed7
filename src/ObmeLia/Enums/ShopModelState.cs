/*
 * Four shop view states numbered from zero, so Drives is the default.
 */
namespace ObmeLia.Enums
{
    public enum ShopModelState
    {
        Drives,
        Subscriptions,
        Coins,
        Loading
    }
}
