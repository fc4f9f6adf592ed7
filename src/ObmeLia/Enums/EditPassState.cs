/*
 * Two steps, SentCode then ChangePassword, numbered 1 and 2; zero is unnamed.
 */
namespace ObmeLia.Enums
{
    public enum EditPassState
    {
        SentCode = 1,
        ChangePassword = 2,
    }
}
