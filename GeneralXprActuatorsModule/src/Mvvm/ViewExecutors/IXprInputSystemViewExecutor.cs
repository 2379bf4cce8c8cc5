using GeneralModuleUi.Mvvm.Module.ViewExecutor;

namespace GeneralXprActuatorsModule.Mvvm.ViewExecutors
{
    /// <summary>
    /// The values of the input-system widget that can be entered.
    /// </summary>
    public enum EXprInputSystemValue
    {
        Displacement,
        Frequency,
        TransitionTime,
        Phase,
        Gain,
        Offset,
        XprSamAxis0,
        ResonanceFrequencyAxis0,
        QFactorAxis0,
        XprSamAxis1,
        ResonanceFrequencyAxis1,
        QFactorAxis1
    }

    public interface IXprInputSystemViewExecutor<TModel> : IWidgetViewExecutor<TModel>
    {
        /// <summary>
        /// Reads the actuator values from the EEPROM and each axis' run state from the device.
        /// </summary>
        void GetValuesFromDevice();

        void StartWaveform();

        void StopWaveform();

        void ChangeValue(EXprInputSystemValue value, float newValue);

        void SetAxisRunning(ETwoChannel axis, bool running);
    }
}
