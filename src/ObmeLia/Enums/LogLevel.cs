/*
 * Four ascending levels from Off; Routine aliases Summary and Full aliases Verbose.
 */
namespace ObmeLia.Enums
{
    public enum LogLevel
    {
        Off = 0,
        Minimal = 1,
        Summary = 2,
        Verbose = 3,
        Routine = Summary,
        Full = Verbose,
    }
}
