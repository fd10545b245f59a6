namespace RalreRio {
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// Specify rounding
    /// </summary>
    public enum RoundStyle {
        /// <summary>
        /// Rectangle
        /// </summary>
        None,
        /// <summary>
        /// Rounds every corner of the shape.
        /// </summary>
        All,
        /// <summary>
        /// Rounds only the two left corners.
        /// </summary>
        Left,
        Right,
        Top,
        Bottom
    }
}
