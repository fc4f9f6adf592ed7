namespace ObmeLia.Enums
{
    public enum SignalStrength
    {
        /// <summary>
        /// RSSI &lt; -84 dBm
        /// </summary>
        Low = 1,

        /// <summary>
        /// -84 dBm ≤ RSSI &lt; -67 dBm
        /// </summary>
        Medium = 2,

        /// <summary>
        /// RSSI ≥ -67 dBm
        /// </summary>
        High = 3,
    }
}
