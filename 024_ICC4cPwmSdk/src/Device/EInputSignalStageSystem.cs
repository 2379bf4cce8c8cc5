namespace ICC4cPwmSdk.Device
{
    /// <summary>
    /// Input source modes for a channel. With no explicit values, they number 0, 1 and 2 in
    /// declaration order.
    /// </summary>
    public enum EInputSignalStageSystem
    {
        StaticInput,
        SignalGenerator,
        VectorPattern,
        // Names the autofocus callers use: the lens follows the signal generator, or the static value.
        EFocalPowerControl = SignalGenerator,
        EDirectControl = StaticInput
    }
}
