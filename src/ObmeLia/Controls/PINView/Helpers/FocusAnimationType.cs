namespace ObmeLia.Controls.PINView.Helpers
{
    /// <summary>
    /// Focus animation type.
    /// </summary>
    public enum FocusAnimationType
    {
        /// <summary>
        /// Indicates no animation on focus.
        /// </summary>
        None = 0,

        /// <summary>
        /// Indicates zoom in and out animation on focus.
        /// </summary>
        ZoomInOut,

        /// <summary>
        /// Indicates scale up animation on focus.
        /// </summary>
        ScaleUp
    }
}
