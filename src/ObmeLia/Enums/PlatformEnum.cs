/*
 * Platform identifiers from zero; Unknown is the default for unset values.
 */
namespace ObmeLia.Enums
{
    public enum PlatformEnum
    {
        Unknown,
        Google,
        Apple,
        Internal,
        WinUI
    }
}
