namespace RalroTia.Perimeter
{
    /// <summary>
    /// Enumerates the locations of perimeters.
    /// </summary>
    public enum EPerimeterLocation
    {
        /// <summary>
        /// Left-Top.
        /// </summary>
        LeftTop,

        /// <summary>
        /// Right-Top.
        /// </summary>
        RightTop,

        /// <summary>
        /// Top-Right.
        /// </summary>
        TopRight,

        /// <summary>
        /// Bottom-Right.
        /// </summary>
        BottomRight,

        /// <summary>
        /// Left-Bottom.
        /// </summary>
        LeftBottom,

        /// <summary>
        /// Right-Bottom.
        /// </summary>
        RightBottom,

        /// <summary>
        /// Top-Left.
        /// </summary>
        TopLeft,

        /// <summary>
        /// Bottom-Left.
        /// </summary>
        BottomLeft,
    }
}
