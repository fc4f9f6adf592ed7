namespace ObmeLia.Enums
{
    public enum DeviceStatusState
    {
        /// <summary>
        /// Только что подключился новый девайс
        /// </summary>
        New,
        /// <summary>
        /// Подключен существующий девайс, у которого есть фирмварь
        /// </summary>
        ReadyToWork,
        /// <summary>
        /// Девайс в состоянии выполнения процесса (обновление фирмваря, рутина)
        /// </summary>
        Inactive,
    }
}
