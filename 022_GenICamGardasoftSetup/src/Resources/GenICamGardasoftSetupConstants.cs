/*
 * Fixed values for the autofocus setup: menu item identifiers, Windows-style paths and file names
 * for calibration data, and default numeric arrays.
 */
namespace GenICamGardasoftSetup.Resources
{
    public static class GenICamGardasoftSetupConstants 
    {
         // menu items etc
        public const int ReadMinMAxCurrentMenuItem = 1;
        //Calibration section data
        public const string CalibrationLocalPath = "\\Acme\\Acme Cockpit\\Autofocus\\";
        public const string CalibrationFileName = "result_save_path.txt";
        /// <summary>
        /// The leading backslash lets this join a folder path that has no trailing separator.
        /// </summary>
        public const string ResultName = @"\AutofocusResult.png";
        public const int MenuItem_SetAutofocusCalibration = 1001;
        public const int MenuItem_SetColorCorrection = 1003;
        public const int MenuItem_ResetCalibration = 1002;
        public static string AutofocusDistortionCalibrationFilePath = "autofocus_config.json";
        public static string AutofocusColorCalibrationFilePath = "autofocus_color_config.json";
        public static double[] DefaultMtx = { 1796.053485163291, 0.0, 897.270688797235, 0.0, 1797.1648824577, 476.216419005505, 0.0, 0.0, 1.0 };
        public static double[] DefaultDist = { -0.397732341653282, 0.318222051509303, -0.016239651707176, -0.001519394066255, -0.151417308445721};
        
    }
}
