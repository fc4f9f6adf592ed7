namespace ObmeLia.Enums
{
    public enum ForgotState
    {
        /// <summary>
        /// На этапе запроса восстановления пароля
        /// </summary>
        Forgot = 1,
        /// <summary>
        /// На этапе смены пароля
        /// </summary>
        ChangePassword = 2,
    }
}
