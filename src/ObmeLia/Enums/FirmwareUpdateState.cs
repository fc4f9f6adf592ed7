namespace ObmeLia.Enums
{
    public enum FirmwareUpdateState
    {
        /// <summary>
        /// Стадия 1-ой страницы, на которой проверяется наличие обновления
        /// </summary>
        UpToDate = 1,
        /// <summary>
        /// Стадия 2-ой страницы, на которой процесс обновления фирмы
        /// </summary>
        Processing = 2,
        /// <summary>
        /// Стадия 1-ой страницы, на которой налична фирмварь
        /// </summary>
        UpdateNeeded
    }
}
