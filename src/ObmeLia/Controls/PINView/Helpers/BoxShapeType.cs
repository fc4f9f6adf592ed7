namespace ObmeLia.Controls.PINView.Helpers
{
    /// <summary>
    /// Type of shape to show.
    /// </summary>
    public enum BoxShapeType
    {
        /// <summary>
        /// Circle as a shape.
        /// </summary>
        Circle,

        /// <summary>
        /// Square as a shape.
        /// </summary>
        Square,

        /// <summary>
        /// RoundCorner as a shape.
        /// </summary>
        RoundCorner
    }
}
