namespace MrE2ModuleSdk.Dto
{
    /// <summary>
    /// Source of an axis's input signal. The board selects it by a system id per axis
    /// (static input 80, analog input 88, signal generator 96, vector pattern 104, plus the axis);
    /// the transporter maps between the two. The other names are the ones callers use.
    /// </summary>
    public enum EmrE2InputStageSystems
    {
        UsbUart = 0,
        USB = UsbUart,
        ElectricalInput = UsbUart,
        AnalogInput = 1,
        SignalGenerator = 2,
        InputSignalGenerator = SignalGenerator,
        InputStageSignalGenerator = SignalGenerator,
        ArbitraryVector = 3
    }
}
