using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using GeneralModuleUi.Mvvm.Module.ViewModel;
using GeneralXprActuatorsModule.Dtos;
using GeneralXprActuatorsModule.Mvvm.Models;
using GeneralXprActuatorsModule.Mvvm.ViewExecutors;
using LiveCharts;
using LiveCharts.Defaults;
using Prism.Commands;
using Prism.Mvvm;

namespace GeneralXprActuatorsModule.Mvvm.ViewModels
{
    /// <summary>
    /// One value of the input-system widget: entering it sends it to the executor; the icon shows that the default
    /// stands in because the device gave none.
    /// </summary>
    public class XprInputValue : BindableBase
    {
        private readonly Action<EXprInputSystemValue, float> _changed;
        private float _value;
        private bool _isIconVisible;

        public XprInputValue(EXprInputSystemValue id, Action<EXprInputSystemValue, float> changed)
        {
            Id = id;
            _changed = changed;
        }

        public EXprInputSystemValue Id { get; }

        public string Name => Id.ToString();

        public float Value
        {
            get => _value;
            set
            {
                if (SetProperty(ref _value, value))
                    _changed(Id, value);
            }
        }

        public bool IsIconVisible
        {
            get => _isIconVisible;
            set => SetProperty(ref _isIconVisible, value);
        }

        /// <summary>
        /// Shows what the executor holds without sending it back.
        /// </summary>
        internal void Show(float value, bool isIconVisible)
        {
            SetProperty(ref _value, value, nameof(Value));
            SetProperty(ref _isIconVisible, isIconVisible, nameof(IsIconVisible));
        }
    }

    /// <summary>
    /// The XPR input-system widget: the waveform's values, each axis' run flag, start and stop, and the generated drive
    /// and displacement.
    /// </summary>
    public abstract class AbstractXprInputSystemViewModel<TViewExecutor, TModel, TViewModel>
        : AbstractWidgetViewModel<TViewExecutor, TModel, TViewModel>
        where TViewExecutor : IXprInputSystemViewExecutor<TModel>
        where TModel : AbstractXprInputSystemModel
        where TViewModel : AbstractWidgetViewModel<TViewExecutor, TModel, TViewModel>
    {
        private bool _isAxis0Running;
        private bool _isAxis1Running;
        private bool _waveformRunning;
        private string _waveformType;
        private bool _isOneChannelWaveformSignalGenSupported;
        private bool _isTwoChannelWaveformSignalGenSupported;
        private ChartValues<ObservablePoint> _vectorPoints0;
        private ChartValues<ObservablePoint> _vectorPoints1;
        private ChartValues<ObservablePoint> _trajectory;
        private ChartValues<ObservablePoint> _trajectoryAxis0;
        private ChartValues<ObservablePoint> _trajectoryAxis1;

        protected AbstractXprInputSystemViewModel()
        {
            Values = new ObservableCollection<XprInputValue>(Enum.GetValues<EXprInputSystemValue>()
                .Select(id => new XprInputValue(id, (value, newValue) => Task.Run(() => ViewExecutorModule.ChangeValue(value, newValue)))));
            StartWaveformCommand = new DelegateCommand(() => Task.Run(ViewExecutorModule.StartWaveform));
            StopWaveformCommand = new DelegateCommand(() => Task.Run(ViewExecutorModule.StopWaveform));
        }

        public ObservableCollection<XprInputValue> Values { get; }

        public ICommand StartWaveformCommand { get; }

        public ICommand StopWaveformCommand { get; }

        public bool IsAxis0Running
        {
            get => _isAxis0Running;
            set
            {
                if (SetProperty(ref _isAxis0Running, value))
                    Task.Run(() => ViewExecutorModule.SetAxisRunning(ETwoChannel.One, value));
            }
        }

        public bool IsAxis1Running
        {
            get => _isAxis1Running;
            set
            {
                if (SetProperty(ref _isAxis1Running, value))
                    Task.Run(() => ViewExecutorModule.SetAxisRunning(ETwoChannel.Two, value));
            }
        }

        public bool WaveformRunning { get => _waveformRunning; set => SetProperty(ref _waveformRunning, value); }

        public string WaveformType { get => _waveformType; set => SetProperty(ref _waveformType, value); }

        public bool IsOneChannelWaveformSignalGenSupported
        {
            get => _isOneChannelWaveformSignalGenSupported;
            set => SetProperty(ref _isOneChannelWaveformSignalGenSupported, value);
        }

        public bool IsTwoChannelWaveformSignalGenSupported
        {
            get => _isTwoChannelWaveformSignalGenSupported;
            set => SetProperty(ref _isTwoChannelWaveformSignalGenSupported, value);
        }

        public ChartValues<ObservablePoint> VectorPoints0 { get => _vectorPoints0; set => SetProperty(ref _vectorPoints0, value); }

        public ChartValues<ObservablePoint> VectorPoints1 { get => _vectorPoints1; set => SetProperty(ref _vectorPoints1, value); }

        public ChartValues<ObservablePoint> Trajectory { get => _trajectory; set => SetProperty(ref _trajectory, value); }

        public ChartValues<ObservablePoint> TrajectoryAxis0 { get => _trajectoryAxis0; set => SetProperty(ref _trajectoryAxis0, value); }

        public ChartValues<ObservablePoint> TrajectoryAxis1 { get => _trajectoryAxis1; set => SetProperty(ref _trajectoryAxis1, value); }

        /// <summary>
        /// Reads the actuator's values and run state once the widget is shown.
        /// </summary>
        public override void PostRegistration() => Task.Run(ViewExecutorModule.GetValuesFromDevice);

        public override void OnViewExecutorChange(TModel model)
        {
            var values = new Dictionary<EXprInputSystemValue, FloatWithIcon>
            {
                [EXprInputSystemValue.Displacement] = model.Displacement,
                [EXprInputSystemValue.Frequency] = new(model.Frequency, false),
                [EXprInputSystemValue.TransitionTime] = model.TransitionTime,
                [EXprInputSystemValue.Phase] = model.Phase,
                [EXprInputSystemValue.Gain] = model.Gain,
                [EXprInputSystemValue.Offset] = model.Offset,
                [EXprInputSystemValue.XprSamAxis0] = model.XprSamAxis0,
                [EXprInputSystemValue.ResonanceFrequencyAxis0] = model.ResonanceFrequencyAxis0,
                [EXprInputSystemValue.QFactorAxis0] = model.QFactorAxis0,
                [EXprInputSystemValue.XprSamAxis1] = model.XprSamAxis1,
                [EXprInputSystemValue.ResonanceFrequencyAxis1] = model.ResonanceFrequencyAxis1,
                [EXprInputSystemValue.QFactorAxis1] = model.QFactorAxis1
            };
            foreach (var value in Values)
                value.Show(values[value.Id].Value, values[value.Id].IsIconVisible);

            SetProperty(ref _isAxis0Running, model.IsAxis0Running, nameof(IsAxis0Running));
            SetProperty(ref _isAxis1Running, model.IsAxis1Running, nameof(IsAxis1Running));
            WaveformRunning = model.WaveformRunning;
            WaveformType = model.WaveformType;
            IsOneChannelWaveformSignalGenSupported = model.IsOneChannelWaveformSignalGenSupported;
            IsTwoChannelWaveformSignalGenSupported = model.IsTwoChannelWaveformSignalGenSupported;
            VectorPoints0 = model.VectorPoints0;
            VectorPoints1 = model.VectorPoints1;
            Trajectory = model.Trajectory;
            TrajectoryAxis0 = model.TrajectoryAxis0;
            TrajectoryAxis1 = model.TrajectoryAxis1;
        }
    }
}
