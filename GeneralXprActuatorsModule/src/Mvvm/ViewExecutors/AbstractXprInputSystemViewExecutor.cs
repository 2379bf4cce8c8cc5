using System;
using System.Linq;
using GeneralXprActuatorsModule.Dtos;
using GeneralXprActuatorsModule.Mvvm.Models;
using GeneralXprActuatorsModule.Services;
using LiveCharts;
using LiveCharts.Defaults;
using Unity;

namespace GeneralXprActuatorsModule.Mvvm.ViewExecutors
{
    /// <summary>
    /// Base of the XPR input-system ("Controller") widgets: generates both axes' waveform from the model's values and
    /// writes it to the device as arbitrary vectors; the device part (vector set-up, writing, running) is the board's.
    /// </summary>
    public abstract class AbstractXprInputSystemViewExecutor<TModel> : XprEepromValuesReadViewExecutor<TModel>,
        IXprInputSystemViewExecutor<TModel>
        where TModel : AbstractXprInputSystemModel
    {
        private GeneratedWaveformDto _axis0;
        private GeneratedWaveformDto _axis1;

        [Dependency]
        public ISignalGeneratorService SignalGeneratorService { private get; set; }

        /// <summary>
        /// Factor of the board's driver stage that the drive is scaled by.
        /// </summary>
        protected virtual float DriverNormalizationGain => 1;

        /// <summary>
        /// Samples per second of the arbitrary vectors.
        /// </summary>
        protected abstract float GetSamplingRate();

        protected abstract void SetArbitraryVectorValues();

        protected abstract void WriteVectorValuesAndStart(GeneratedWaveformDto axis0CurrentList, GeneratedWaveformDto axis1CurrentList);

        protected abstract void StopWaveformOnDevice();

        public abstract void GetValuesFromDevice();

        public void StartWaveform()
        {
            GenerateWaveform(false);
            SetArbitraryVectorValues();
            WriteVectorValuesAndStart(_axis0, _axis1);
            Model.WaveformRunning = Model.IsAxis0Running || Model.IsAxis1Running;
            PropagateModelChange(Model);
        }

        public void StopWaveform()
        {
            StopWaveformOnDevice();
            Model.WaveformRunning = false;
            PropagateModelChange(Model);
        }

        /// <summary>
        /// An entered value is no default any more, so its icon goes.
        /// </summary>
        public void ChangeValue(EXprInputSystemValue value, float newValue)
        {
            var entered = new FloatWithIcon(newValue, false);
            switch (value)
            {
                case EXprInputSystemValue.Displacement: Model.Displacement = entered; break;
                case EXprInputSystemValue.Frequency: Model.Frequency = (int)newValue; break;
                case EXprInputSystemValue.TransitionTime: Model.TransitionTime = entered; break;
                case EXprInputSystemValue.Phase: Model.Phase = entered; break;
                case EXprInputSystemValue.Gain: Model.Gain = entered; break;
                case EXprInputSystemValue.Offset: Model.Offset = entered; break;
                case EXprInputSystemValue.XprSamAxis0: Model.XprSamAxis0 = entered; break;
                case EXprInputSystemValue.ResonanceFrequencyAxis0: Model.ResonanceFrequencyAxis0 = entered; break;
                case EXprInputSystemValue.QFactorAxis0: Model.QFactorAxis0 = entered; break;
                case EXprInputSystemValue.XprSamAxis1: Model.XprSamAxis1 = entered; break;
                case EXprInputSystemValue.ResonanceFrequencyAxis1: Model.ResonanceFrequencyAxis1 = entered; break;
                case EXprInputSystemValue.QFactorAxis1: Model.QFactorAxis1 = entered; break;
            }

            UpdateWaveform();
        }

        public void SetAxisRunning(ETwoChannel axis, bool running)
        {
            if (axis == ETwoChannel.One)
                Model.IsAxis0Running = running;
            else
                Model.IsAxis1Running = running;
            UpdateWaveform();
        }

        public override void ExecuteMenuItem(int actionItemId)
        {
            switch (actionItemId)
            {
                case ActionId.ReadDeviceVariables:
                    GetValuesFromDevice();
                    break;
                case ActionId.SetDefaults:
                    var running = Model.WaveformRunning;
                    PostConstructor();
                    Model.WaveformRunning = running;
                    UpdateWaveform();
                    break;
            }
        }

        /// <summary>
        /// Takes the actuator's nominal stroke and transition and each axis' sensitivity, resonance frequency and Q
        /// factor from its EEPROM; where the EEPROM gives none, the value stays and shows its default-value icon.
        /// </summary>
        protected void UpdateModelFromEeprom(Func<int, int, byte[]> getBytes)
        {
            Model.Displacement = FromEeprom(ReadNominalDisplacement(getBytes), Model.Displacement);
            Model.TransitionTime = FromEeprom(ReadNominalT75Transition(getBytes), Model.TransitionTime);
            Model.XprSamAxis0 = FromEeprom(ReadXprSam(getBytes, ETwoChannel.One), Model.XprSamAxis0);
            Model.ResonanceFrequencyAxis0 = FromEeprom(ReadResonanceFrequency(getBytes, ETwoChannel.One), Model.ResonanceFrequencyAxis0);
            Model.QFactorAxis0 = FromEeprom(ReadQFactor(getBytes, ETwoChannel.One), Model.QFactorAxis0);
            Model.XprSamAxis1 = FromEeprom(ReadXprSam(getBytes, ETwoChannel.Two), Model.XprSamAxis1);
            Model.ResonanceFrequencyAxis1 = FromEeprom(ReadResonanceFrequency(getBytes, ETwoChannel.Two), Model.ResonanceFrequencyAxis1);
            Model.QFactorAxis1 = FromEeprom(ReadQFactor(getBytes, ETwoChannel.Two), Model.QFactorAxis1);
        }

        /// <summary>
        /// Generates one period of both axes (axis 1 shifted by the phase) into the model's charts.
        /// </summary>
        protected void GenerateWaveform(bool propagateModelChange)
        {
            float samplingRate = GetSamplingRate(), gain = Model.Gain.Value * DriverNormalizationGain;
            _axis0 = SignalGeneratorService.GenerateSquareWaveform(samplingRate, Model.Frequency, Model.Displacement.Value,
                Model.TransitionTime.Value, 0, Model.Offset.Value, gain, Model.XprSamAxis0.Value,
                Model.ResonanceFrequencyAxis0.Value, Model.QFactorAxis0.Value);
            _axis1 = SignalGeneratorService.GenerateSquareWaveform(samplingRate, Model.Frequency, Model.Displacement.Value,
                Model.TransitionTime.Value, Model.Phase.Value, Model.Offset.Value, gain, Model.XprSamAxis1.Value,
                Model.ResonanceFrequencyAxis1.Value, Model.QFactorAxis1.Value);
            Model.VectorPoints0 = Points(_axis0.Waveform.Item1, _axis0.Waveform.Item2);
            Model.VectorPoints1 = Points(_axis1.Waveform.Item1, _axis1.Waveform.Item2);
            Model.TrajectoryAxis0 = Points(_axis0.Trajectory.Item1, _axis0.Trajectory.Item2);
            Model.TrajectoryAxis1 = Points(_axis1.Trajectory.Item1, _axis1.Trajectory.Item2);
            Model.Trajectory = Points(_axis0.Trajectory.Item2, _axis1.Trajectory.Item2);
            if (propagateModelChange)
                PropagateModelChange(Model);
        }

        /// <summary>
        /// A running waveform is written again with the new values; otherwise only the charts follow them.
        /// </summary>
        private void UpdateWaveform()
        {
            if (Model.WaveformRunning)
                StartWaveform();
            else
                GenerateWaveform(true);
        }

        private static FloatWithIcon FromEeprom(float value, FloatWithIcon current) =>
            float.IsNaN(value) ? new FloatWithIcon(current.Value, true) : new FloatWithIcon(value, false);

        private static ChartValues<ObservablePoint> Points(System.Collections.Generic.List<double> x, System.Collections.Generic.List<double> y) =>
            new(x.Zip(y, (pointX, pointY) => new ObservablePoint(pointX, pointY)));
    }
}
