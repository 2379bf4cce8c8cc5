/*
 * Shared lens module constants: a plot render interval, and the EEPROM size, bytes per row and
 * reparse interval.
 */
namespace GeneralLensesModule.Utils
{
    public static class GeneralLensesModuleConstants
    {
        public const int PlotRenderInterval = 500;

        public static class Eeprom
        {
            public const int EepromSize = 256;

            public const int BytesPerRow = 8;

            public const int ReparseInterval = 2000;
        }
    }
}
