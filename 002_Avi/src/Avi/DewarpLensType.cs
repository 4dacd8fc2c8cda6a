namespace AviUtils.Avi
{
    /// <summary>
    /// The Type of lens distortion correction to be performed by the player
    /// </summary>
    public enum DewarpLensType
    {
        /// <summary>
        /// Normal lens. No distortion correction
        /// </summary>
        Standard,
        /// <summary>
        /// Immervision device
        /// </summary>
        Immervision,
        /// <summary>
        /// Vivotek devices
        /// </summary>
        Vivotek,
        /// <summary>
        /// Samsung devices
        /// </summary>
        Samsung,
        /// <summary>
        /// Sentry 360 devices
        /// </summary>
        Sentry360,
        /// <summary>
        /// Acti devices
        /// </summary>
        Acti,
        /// <summary>
        /// Axis devices
        /// </summary>
        Axis,
        /// <summary>
        /// OnCam devices
        /// </summary>
        Oncam,
        /// <summary>
        /// HikVision devices
        /// </summary>
        HikVision,
        /// <summary>
        /// Bosch devices
        /// </summary>
        Bosch
    }
}
