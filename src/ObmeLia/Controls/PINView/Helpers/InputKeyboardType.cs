namespace ObmeLia.Controls.PINView.Helpers
{
    /// <summary>
    /// Type of keyboard to show for user input.
    /// </summary>
    public enum InputKeyboardType
    {
        /// <summary>
        /// Show numeric keyboard.
        /// </summary>
        Numeric,

        /// <summary>
        /// Show alphanumeric keyboard.
        /// </summary>
        AlphaNumeric
    }
}
