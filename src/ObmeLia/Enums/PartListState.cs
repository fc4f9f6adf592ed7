namespace ObmeLia.Enums
{
    public enum PartListState
    {
        /// <summary>
        /// При первом входе и ввода текста
        /// </summary>
        Init,
        /// <summary>
        /// При наличие списка
        /// </summary>
        HasItems,
        /// <summary>
        /// Нет эл-тов в списке
        /// </summary>
        NoItems,
    }
}
