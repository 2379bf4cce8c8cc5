/*
 * Preset1 is 0, Preset2 1, Preset3 2; Preset1 is the default.
 */
namespace NeoAPI
{
    public enum HDRTonemappingCurvePresetSelector
    {
        Preset1, 
        Preset2, 
        Preset3, 
    }
}
