/*
 * Two password-change steps numbered from 1, so the default value 0 is unnamed.
 */
namespace ObmeLia.Enums
{
    public enum ChangePassState
    {
        Check = 1,
        ChangePassword = 2,
    }
}
