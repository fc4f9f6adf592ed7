/*
 * Routine run states, Idle 1 and Processing 2; zero is unnamed.
 */
namespace ObmeLia.Enums
{
    public enum RoutineState
    {
        Idle = 1,
        Processing = 2,
    }
}
