using GeneralModuleUi.Mvvm.Module.Model;
using GeneralXprActuatorsModule.Dtos;
using LiveCharts;
using LiveCharts.Defaults;

namespace GeneralXprActuatorsModule.Mvvm.Models
{
    /// <summary>
    /// The two-axis waveform of the XPR input-system widget: the waveform values, each axis' actuator values and run
    /// flag, and the generated drive (VectorPoints, ms / mm) and displacement (Trajectory: axis 0 against axis 1;
    /// TrajectoryAxis: against time).
    /// </summary>
    public abstract class AbstractXprInputSystemModel : AbstractWidgetModel
    {
        protected AbstractXprInputSystemModel(ActionButtonContextMenuItem[] actionList, FloatWithIcon displacement,
            int frequency, FloatWithIcon transitionTime, FloatWithIcon phase, FloatWithIcon offset, bool isAxis0Running,
            FloatWithIcon xprSamAxis0, FloatWithIcon resonanceFrequencyAxis0, FloatWithIcon qFactorAxis0,
            bool isAxis1Running, FloatWithIcon xprSamAxis1, FloatWithIcon resonanceFrequencyAxis1,
            FloatWithIcon qFactorAxis1, FloatWithIcon gain, ChartValues<ObservablePoint> vectorPoints0,
            ChartValues<ObservablePoint> vectorPoints1, string waveformType, bool isTwoChannelWaveformSignalGenSupported,
            bool isOneChannelWaveformSignalGenSupported, ChartValues<ObservablePoint> trajectory,
            ChartValues<ObservablePoint> trajectoryAxis0, ChartValues<ObservablePoint> trajectoryAxis1)
            : base(actionList)
        {
            Displacement = displacement;
            Frequency = frequency;
            TransitionTime = transitionTime;
            Phase = phase;
            Offset = offset;
            IsAxis0Running = isAxis0Running;
            XprSamAxis0 = xprSamAxis0;
            ResonanceFrequencyAxis0 = resonanceFrequencyAxis0;
            QFactorAxis0 = qFactorAxis0;
            IsAxis1Running = isAxis1Running;
            XprSamAxis1 = xprSamAxis1;
            ResonanceFrequencyAxis1 = resonanceFrequencyAxis1;
            QFactorAxis1 = qFactorAxis1;
            Gain = gain;
            VectorPoints0 = vectorPoints0;
            VectorPoints1 = vectorPoints1;
            WaveformType = waveformType;
            IsTwoChannelWaveformSignalGenSupported = isTwoChannelWaveformSignalGenSupported;
            IsOneChannelWaveformSignalGenSupported = isOneChannelWaveformSignalGenSupported;
            Trajectory = trajectory;
            TrajectoryAxis0 = trajectoryAxis0;
            TrajectoryAxis1 = trajectoryAxis1;
        }

        public FloatWithIcon Displacement { get; set; }
        public int Frequency { get; set; }
        public FloatWithIcon TransitionTime { get; set; }
        public FloatWithIcon Phase { get; set; }
        public FloatWithIcon Offset { get; set; }
        public FloatWithIcon Gain { get; set; }
        public bool IsAxis0Running { get; set; }
        public FloatWithIcon XprSamAxis0 { get; set; }
        public FloatWithIcon ResonanceFrequencyAxis0 { get; set; }
        public FloatWithIcon QFactorAxis0 { get; set; }
        public bool IsAxis1Running { get; set; }
        public FloatWithIcon XprSamAxis1 { get; set; }
        public FloatWithIcon ResonanceFrequencyAxis1 { get; set; }
        public FloatWithIcon QFactorAxis1 { get; set; }
        public ChartValues<ObservablePoint> VectorPoints0 { get; set; }
        public ChartValues<ObservablePoint> VectorPoints1 { get; set; }
        public string WaveformType { get; set; }
        public bool IsTwoChannelWaveformSignalGenSupported { get; set; }
        public bool IsOneChannelWaveformSignalGenSupported { get; set; }
        public ChartValues<ObservablePoint> Trajectory { get; set; }
        public ChartValues<ObservablePoint> TrajectoryAxis0 { get; set; }
        public ChartValues<ObservablePoint> TrajectoryAxis1 { get; set; }
        public bool WaveformRunning { get; set; }
    }
}
