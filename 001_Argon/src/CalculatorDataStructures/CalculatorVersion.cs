/*
 * Holds the calculator's version numbers and formats them two ways: as a filename suffix that
 * ArgonCalculatorFibrillation appends to every data filename, and as a dotted display string.
 */
namespace Argon.CalculatorDataStructures
{
    public class CalculatorVersion
    {
        #region Private Config Variables

        public const int MAJOR_VERSION = 2;
        public const int MINOR_VERSION = 0;
        public const int BUILD_VERSION = 0;
        public const int REVISION_VERSION = 25;
        #endregion

        // ------------------------------------------------------------------------

        public static string GetFileVersionString()
        {
            string fileVersion;

            // Yields "_V2_0_0_25" with the current constants, so changing any constant changes
            // which data files are looked for.
            fileVersion = "_V" + MAJOR_VERSION.ToString() + "_" + MINOR_VERSION.ToString() + "_" + BUILD_VERSION.ToString() + "_" + REVISION_VERSION.ToString();

            return fileVersion;
        }

        public static string GetDisplayVersionString()
        {
            string fileVersion;

            fileVersion = MAJOR_VERSION.ToString() + "." + MINOR_VERSION.ToString() + "." + BUILD_VERSION.ToString() + "." + REVISION_VERSION.ToString();

            return fileVersion;
        }
    }
}
