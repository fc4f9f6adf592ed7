namespace ObmeLia.Enums
{
    public enum SubStateEnum
    {
        /// <summary>
        /// Придет, если customer.subscription.updated , если sub еще не истек и будет активен  cancel_at_period_end=true
        /// пер-но повсем еще процю можно получить, т.к он не истек
        /// </summary>
        Pending = 1,
        /// <summary>
        /// Придет, если customer.subscription.updated , если sub еще не истек и будет активен  cancel_at_period_end=false
        /// пер-но так же он еще работает
        /// </summary>
        Active = 2,
        /// <summary>
        /// Срабатывает, если возникли проблемы с платежом - при попытке продлить подписку
        /// услуги пользователю не предоставляются
        /// </summary>
        Inactive = 3,
        /// <summary>
        /// Истек срок подписки
        /// </summary>
        Expired = 4,
        Canceled = 5,
        Trialing = 6
    }
}
