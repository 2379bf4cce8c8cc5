namespace ICC4cPwmSdk.Device
{
    /// <summary>
    /// Device kinds connected to a channel. The Offset attribute is 1 only for XPR20_2CH, which
    /// sets it apart from the other kinds.
    /// </summary>
    public enum EConnectedDeviceType
    {
        [Offset(0)]
        DISCONNECTED = 0,
        [Offset(0)]
        XPR20        = 1,
        [Offset(1)]
        XPR20_2CH    = 2,
        [Offset(0)]
        EL1030       = 3,
        [Offset(0)]
        ADARA        = 4,
        [Offset(0)]
        UPOC         = 5,
        /// <summary>
        /// 0xFF stands outside the 0 to 5 range, so values read from the device that are not listed
        /// here will not match any member.
        /// </summary>
        [Offset(0)]
        UNKNOWN      = 0xFF
    }
}
