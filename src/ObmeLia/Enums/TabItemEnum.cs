/*
 * Four tabs in declared order; Account is zero and the default.
 */
namespace ObmeLia.Enums
{
    public enum TabItemEnum
    {
        Account,
        Drives,
        Shop,
        Help
    }
}
