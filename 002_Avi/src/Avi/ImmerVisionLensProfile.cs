namespace AviUtils.Avi
{
    /// <summary>
    /// The Immervision lens profile to use
    /// </summary>
    public enum ImmerVisionLensProfile
    {
        /// <summary>
        /// Values follow declaration order rather than name order, so append new profiles.
        /// </summary>
        None,
        A0,
        A1,
        A8,
        B0,
        B4,
        B5,
        B6,
        B8,
        B7,
        B9,
        C1,
        C3,
        C4,
        C7,
        C8,
        C9,
        C2,
        D1
    }   
}
