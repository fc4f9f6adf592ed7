namespace ObmeLia.Enums
{
    public enum LoginState
    {
        /// <summary>
        /// Авторизация пользователя
        /// </summary>
        Login = 1,
        /// <summary>
        /// Ожидание результата - вверху спинер
        /// </summary>
        Loading = 2,
        /// <summary>
        /// Регистрация юзера
        /// </summary>
        SignUp = 3,
    }
}
