namespace AviUtils.Avi {
    /// <summary>
    /// Codes for the Image decompression format
    /// </summary>
    public static class BI {
        /// <summary>
        /// Values are the standard bitmap compression codes, so keep them unchanged.
        /// </summary>
        public const int RGB = 0;
        public const int RLE8 = 1;
        public const int RLE4 = 2;
        public const int BITFIELDS = 3;
        public const int JPEG = 4;
        public const int PNG = 5;
    }
}
