/*
 * Input-system model that forwards its values to the shared XPR input-system base, reordering some
 * arguments and fixing others.
 */
using GeneralModuleUi.Mvvm.Module.Model;
using GeneralXprActuatorsModule.Dtos;
using GeneralXprActuatorsModule.Mvvm.Models;
using LiveCharts;
using LiveCharts.Defaults;

namespace XprDriverModule.Mvvm.Models
{
    public class InputSystemModel : AbstractXprInputSystemModel
    {
        /// <summary>
        /// The argument order differs from the base. Gain is taken sixth here but passed after
        /// qFactorAxis1, and both waveform signal-generator support flags are fixed to false
        /// between waveformType and trajectory. Callers must follow this constructor's order, not
        /// the base's.
        /// </summary>
        public InputSystemModel(ActionButtonContextMenuItem[] actionList, FloatWithIcon displacement, int frequency, FloatWithIcon transitionTime, FloatWithIcon phase, FloatWithIcon gain, FloatWithIcon offset, bool isAxis0Running, FloatWithIcon xprSamAxis0, FloatWithIcon resonanceFrequencyAxis0, FloatWithIcon qFactorAxis0, bool isAxis1Running, FloatWithIcon xprSamAxis1, FloatWithIcon resonanceFrequencyAxis1, FloatWithIcon qFactorAxis1, ChartValues<ObservablePoint> vectorPoints0, ChartValues<ObservablePoint> vectorPoints1, string waveformType, ChartValues<ObservablePoint> trajectory, ChartValues<ObservablePoint> trajectoryAxis0, ChartValues<ObservablePoint> trajectoryAxis1) : base(actionList, displacement, frequency, transitionTime, phase, offset, isAxis0Running, xprSamAxis0, resonanceFrequencyAxis0, qFactorAxis0, isAxis1Running, xprSamAxis1, resonanceFrequencyAxis1, qFactorAxis1, gain, vectorPoints0, vectorPoints1, waveformType, isTwoChannelWaveformSignalGenSupported: false, isOneChannelWaveformSignalGenSupported: false, trajectory, trajectoryAxis0, trajectoryAxis1)
        {
        }
    }
}
