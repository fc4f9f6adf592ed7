/*
 * Lists Google and Apple as managers, valued 1 and 2 explicitly.
 */
namespace ObmeLia.Enums
{
    public enum ManagedBy
    {
        Google = 1,
        Apple = 2,
    }
}
