namespace AviUtils.Avi {
    /// <summary>
    /// Wave format codes for un-compressed PCM
    /// and the supported u-law compressed format
    /// </summary>
    public static class WAVE_FORMAT {
        /// <summary>
        /// Values are the standard wave format tags, so keep them unchanged.
        /// </summary>
        public const int PCM = 1;
        public const int MULAW = 7;
    }
}
