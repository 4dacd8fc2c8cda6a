/*
 * Holds fisheye dewarping settings, each freely settable, with the constructor supplying starting
 * values.
 */
namespace AviUtils.Avi
{
	public class FisheyeOptions
	{
        public FisheyeOptions()
		{
            // Every property except LensCurveData gets a start value, so LensCurveData stays null
            // while LensProfileData starts as an empty string.
            LensOrientation = DewarpLensOrientation.None;
            LensProfile = ImmerVisionLensProfile.None;
            LensType = DewarpLensType.Standard;
            CenterX = 0;
            CenterY = 0;
            Radius = 0;
            LensProfileData = "";
		}

        public DewarpLensOrientation LensOrientation { get; set; }
        public ImmerVisionLensProfile LensProfile { get; set; }
        public DewarpLensType LensType { get; set; }
        public int CenterX { get; set; }
        public int CenterY { get; set; }
        public int Radius { get; set; }
        public byte[] LensCurveData { get; set; }
        public string LensProfileData { get; set; }
    }
}
