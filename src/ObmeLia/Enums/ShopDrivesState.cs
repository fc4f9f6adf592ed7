namespace ObmeLia.Enums
{
    public enum ShopDrivesState
    {
        /// <summary>
        /// Отображение драйвов
        /// </summary>
        Drives = 1,
        /// <summary>
        /// ОТображение "драйвы не найдены"
        /// </summary>
        NoAnyDrives = 2,
    }
}
