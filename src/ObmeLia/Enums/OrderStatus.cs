namespace ObmeLia.Enums
{
    public enum OrderStatus
    {
        /// <summary>
        /// Ожидает оплату
        /// </summary>
        WaitForPayment = 1,
        /// <summary>
        /// Оплачен
        /// </summary>
        Paid = 2,
        /// <summary>
        /// В доставке
        /// </summary>
        InDelivery = 3,
        /// <summary>
        /// Выполнен
        /// </summary>
        Completed = 4,
        /// <summary>
        /// Отменен
        /// </summary>
        Canceled = 5,
    }
}
