/*
 * Fixed values for the FoV setup: menu ids, settle and exposure times, the autofocus sweep, four
 * preset image poses, UI input bounds and where the calibration file is stored.
 */
namespace FoVSetup.Utils
{
    public static class FovSetupConstants
    {

        /// <summary>
        /// The three action menu ids are consecutive and distinct, 10 to 12.
        /// </summary>
        public const int ActionMenuIdSettings = 10;

        public const int ActionMenuIdFullScreenMode = 11;

        public const int ActionMenuIdLoadMirrorCalibrationJson = 12;

        public const int MirrorSettleTime = 150;

        public const int LensSettleTime = 10;

        public const int AutofocusExposureTime = 200000;

        /// <summary>
        /// The autofocus range spans 4 units, which is 8 coarse steps of 0.5 or 40 fine steps of
        /// 0.1.
        /// </summary>
        public const float AutofocusFocalPowerRangeMax = 3;

        public const float AutofocusFocalPowerRangeMin = -1;

        public const float FineSweepDelta = 0.1f;

        public const float CoarseSweepDelta = 0.5f;

        /// <summary>
        /// Focal powers of the four presets step by 0.5 from -0.5 to 1, and their angles cover all
        /// four ±0.25 sign pairs, inside AngleMin to AngleMax.
        /// </summary>
        public static class Image0
        {
            public const float FocalPower = -0.5f;
            public const float AngleX = -0.25f;
            public const float AngleY = 0.25f;
            public const float Rotation = 0;
        }

        public static class Image1
        {
            public const float FocalPower = 0;
            public const float AngleX = 0.25f;
            public const float AngleY = 0.25f;
            public const float Rotation = 0;
        }

        public static class Image2
        {
            public const float FocalPower = 0.5f;
            public const float AngleX = -0.25f;
            public const float AngleY = -0.25f;
            public const float Rotation = 0;
        }

        public static class Image3
        {
            public const float FocalPower = 1;
            public const float AngleX = 0.25f;
            public const float AngleY = -0.25f;
            public const float Rotation = 0;
        }

        public const double AngleMin = -1;

        public const double AngleMax = 1;

        public const double RotationMin = -180;

        public const double RotationMax = 180;

        public const int TimePerImage = 2000;

        public const double TimePerImageMin = 300;

        public const double TimePerImageMax = 60000;

        /// <summary>
        /// Composite format string, so serial 123 gives fov_config(123).json.
        /// </summary>
        public static string MirrorCalibrationConfigFilePath = "fov_config({0}).json";
        /// <summary>
        /// The leading and trailing backslashes let this sit directly between the ApplicationData
        /// path and the file name.
        /// </summary>
        public static string MirrorCalibrationLocalPath = "\\Velrolio\\Velrolio Cockpit\\FoVSetup\\";

    }
}
