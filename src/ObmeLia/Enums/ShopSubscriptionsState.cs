namespace ObmeLia.Enums
{
    public enum ShopSubscriptionsState
    {
        /// <summary>
        /// Отображение подписок
        /// </summary>
        Subscriptions = 1,
        /// <summary>
        /// ОТображение "подписки не найдены"
        /// </summary>
        NoAnySubscriptions = 2,
        /// <summary>
        /// Loading...
        /// </summary>
        Loading = 3,
    }
}
