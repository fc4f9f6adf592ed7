namespace ObmeLia.Enums
{
    public enum CreateUserState
    {
        /// <summary>
        /// На этапе создания юзера
        /// </summary>
        Create = 1,
        /// <summary>
        /// На этапе активации юзера, когда ввода код
        /// </summary>
        Activate = 2,
    }
}
