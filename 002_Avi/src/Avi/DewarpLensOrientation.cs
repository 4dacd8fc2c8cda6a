namespace AviUtils.Avi
{
    /// <summary>
    /// The Orientation of a device for lens correction
    /// </summary>
    public enum DewarpLensOrientation
    {
        /// <summary>
        /// None comes first, so an unset orientation defaults to None.
        /// </summary>
        None,
        Ceiling,
        Wall,
        Ground
    }
}
