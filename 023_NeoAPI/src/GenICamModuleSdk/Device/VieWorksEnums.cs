namespace GenICamModuleSdk.Device
{
    /// <summary>
    /// Values 0 to 3 select the autofocus ROI; AoI3 and AFROI8 are the entries other cameras offer.
    /// </summary>
    public enum EAutoFocusROISelector
    {
        ROI1 = 0,   //!< Auto focus ROI 1
        ROI2 = 1,   //!< Auto focus ROI 2
        ROI3 = 2,   //!< Auto focus ROI 3
        AutoFocusROI = 3,    //!< Auto focus ROI
        AoI3 = 4,
        AFROI8 = 5,
    }

    /// <summary>
    /// Lower values mean larger autofocus windows, from 256x256 at 0 down to 32x32 at 3.
    /// </summary>
    public enum EAutofocusAoiSizeOptions
    {
        XL = 0,      //!< XL: 256x256
        L = 1,      // L: 128x128
        M = 2,      // M: 64x64
        S = 3,      //!< S: 32x32
    }

    public enum EConfigDataOptions
    {
        EepromConfigData = 0,
        ManualConfigData = 1,
    }

    /// <summary>
    /// Values 0 and 1 set when lens control is applied.
    /// </summary>
    public enum ELensModeOptions
    {

        CurrentMode = 0,     //!< Control lens based on the current mode.
        PowerMode = 1,       //!< Control lens through every power up.
    }
}
