/*
 * Binds one axis's arbitrary-vector input settings to a view executor in both directions: the
 * sample frequency, the running flag, the real-time flag and the unit. User edits go out through
 * property setters and a focus-lost command that writes the sample frequency to state and then to
 * the device. Device data comes back through OnViewExecutorChange, which reassigns the same
 * properties, so changed values pass through the same setter logic. PostRegistration must run
 * first, because it fixes the axis on the executor, loads the frequency range and requests the
 * current values.
 */
using System;
using System.Globalization;
using System.Threading.Tasks;
using System.Windows.Input;
using GeneralModuleUi.Dto;
using GeneralModuleUi.Mvvm.Module.ViewExecutor;
using GeneralModuleUi.Mvvm.Module.ViewModel;
using MrE2Module.Mvvm.Models.InputSignalStage;
using MrE2Module.Mvvm.ViewExecutors.InputSignalStage;
using MrE2Module.Resources.Localization;
using MrE2ModuleSdk.Dto;

using Prism.Commands;

using Unity;

namespace MrE2Module.Mvvm.ViewModels.InputSignalStage
{
    public class InputSignalArbitraryVectorViewModel : AbstractWidgetRealTimeSliderViewModel<IInputSignalArbitraryVectorViewExecutor, InputSignalArbitraryVectorModel, InputSignalArbitraryVectorViewModel>
    {
        /// <summary>
        /// Fixed at construction; every executor call made here targets this axis.
        /// </summary>
        private EAxis Axis { get; set; }

        public ICommand ToggleEditValuesCommand { get; set; }

        public ICommand SampleFrequencyFocusLostCommand { get; set; }

        private bool _isRunning;
        private bool _isRealTimeInputEnabled;
        /// <summary>
        /// Holds an EUnitType value as an int, cast back whenever the unit is reported to the
        /// executor.
        /// </summary>
        private int _selectedOption;

        /// <summary>
        /// One data model backs SampleFrequencyText, SampleFrequency and SampleFrequencyState, so
        /// all three show the same representation and differ only in what their setters trigger.
        /// </summary>
        private FloatDataModel _sampleFrequency = new FloatDataModel(0F);
        private FloatDataModel _sampleFrequencyMinimum = new FloatDataModel(0F);
        private FloatDataModel _sampleFrequencyMaximum = new FloatDataModel(0F);

        [InjectionConstructor]
        public InputSignalArbitraryVectorViewModel(EAxis axis)
        {
            Axis = axis;

            ToggleEditValuesCommand = new DelegateCommand(() => ViewExecutorModule.ToggleEditVisibility(Axis));
            SampleFrequencyFocusLostCommand = new DelegateCommand(() => SampleFrequencyFocusLost(axis));
        }

        /// <summary>
        /// Writes to the state before the device and passes along the current validation result;
        /// the parameter and Axis hold the same value, both set in the constructor.
        /// </summary>
        private void SampleFrequencyFocusLost(EAxis axis)
        {
            ViewExecutorModule.ChangeSampleFrequencyState(axis, _sampleFrequency.Value);
            ViewExecutorModule.ChangeSampleFrequencyDevice(Axis, _sampleFrequency.Value, _isRealTimeInputEnabled, this.IsValid());
        }

        private bool IsValid()
        {
            // Only the sample-frequency text is validated, and its range rule exists only once
            // SetSampleFrequencyBoundaries has finished.
            return IsValid(nameof(SampleFrequencyText));
        }

        public int SelectedOption
        {
            get
            {
                return _selectedOption;
            }
            set
            {
                // UnitChanged is reported only when SetProperty reports a change, so re-selecting
                // the same unit sends nothing.
                if (SetProperty(ref _selectedOption, value))
                {
                    this.ViewExecutorModule.UnitChanged((GeneralModuleCore.Dtos.EUnitType)_selectedOption, _isRealTimeInputEnabled);
                }
            }
        }

        public void WriteValuesToDevice()
        {
            // When the sample frequency fails validation nothing is written, and no control-mode
            // notification is sent either.
            if (IsValid())
            {
                ViewExecutorModule.SetToDevice(Axis, _isRunning, _sampleFrequency.Value);
                // to notify about WRONG CONTROL MODE
                ViewExecutorModule.NotifyIfWrongControlMode((GeneralModuleCore.Dtos.EUnitType)_selectedOption);
            }
        }

        public bool IsRealTimeInputEnabled
        {
            get
            {
                return _isRealTimeInputEnabled;
            }
            set
            {
                SetProperty(ref _isRealTimeInputEnabled, value);
            }
        }

        public float SampleFrequencyMinimum
        {
            get
            {
                return _sampleFrequencyMinimum.Value;
            }
            set
            {
                // The bound is handed to SetProperty as current-culture text rather than as a
                // float.
                base.SetProperty(ref _sampleFrequencyMinimum, value.ToString(CultureInfo.CurrentCulture));
            }
        }

        public float SampleFrequencyMaximum
        {
            get
            {
                return _sampleFrequencyMaximum.Value;
            }
            set
            {
                base.SetProperty(ref _sampleFrequencyMaximum, value.ToString(CultureInfo.CurrentCulture));
            }
        }

        public string SampleFrequencyText
        {
            get
            {
                return _sampleFrequency.Representation;
            }
            set
            {
                // The empty callback means this setter only stores the text and makes no executor
                // call, leaving sending to focus loss or the other setters.
                SetProperty(ref _sampleFrequency, value, x => { });
            }
        }

        public string SampleFrequency
        {
            get
            {
                return _sampleFrequency.Representation;
            }
            set
            {
                // The text is normalized before it is stored, so the stored and sent value comes
                // from the normalized text.
                var normalized = GeneralModuleUi.GeneralModuleUiConstants.DoubleStringToFloatString(value);
                // The device is updated only for a changed value that is not NaN; a NaN value is
                // stored but not sent.
                if (SetProperty(ref _sampleFrequency, normalized) && !_sampleFrequency.Value.IsNaN())
                    SetWhenAvailable(_sampleFrequency, () => ViewExecutorModule.ChangeSampleFrequencyDevice(Axis, _sampleFrequency.Value, _isRealTimeInputEnabled, IsValid()));
            }
        }

        public string SampleFrequencyState
        {
            get
            {
                return _sampleFrequency.Representation;
            }
            set
            {
                // The assigned value is not used; SetPropertyIfStable gets the shared data model
                // and the state update to run.
                SetPropertyIfStable(_sampleFrequency, () => ViewExecutorModule.ChangeSampleFrequencyState(Axis, _sampleFrequency.Value));
            }
        }

        public bool IsRunning
        {
            get
            {
                return _isRunning;
            }
            set
            {
                // The explicit comparison makes ToggleRunning fire only on a real change, with the
                // real-time flag as it is at that moment.
                if (_isRunning != value)
                {
                    SetProperty(ref _isRunning, value);
                    ViewExecutorModule.ToggleRunning(Axis, value, _isRealTimeInputEnabled);
                }
            }
        }

        public override void PostRegistration()
        {
            ViewExecutorModule.SetAxis(Axis);
            // Not awaited, so GetValuesFromDevice is requested while the range reads may still be
            // running.
            SetSampleFrequencyBoundaries();
            GetValuesFromDevice();
        }

        private async Task SetSampleFrequencyBoundaries()
        {
            SampleFrequencyMinimum = await ViewExecutorModule.GetMinimalSampleFrequencyFromDevice(Axis);
            SampleFrequencyMaximum = await ViewExecutorModule.GetMaximalSampleFrequencyFromDevice(Axis);
            // Added only after both reads return, using the bounds read then; the rule checks
            // _sampleFrequency.Value under the SampleFrequencyText name.
            Rules.AddRange(
                nameof(SampleFrequencyText), Localization.SampleFrequency,
                _sampleFrequencyMinimum.Value, _sampleFrequencyMaximum.Value, x => x._sampleFrequency.Value);
        }

        public void GetValuesFromDevice() => ViewExecutorModule.GetValuesFromDevice();

        public override void OnViewExecutorChange(InputSignalArbitraryVectorModel model)
        {
            // A null model, or one flagged ChangeForbidden, leaves the view model untouched.
            if (null == model || model.ChangeForbidden)
            {
                return;
            }

            // The 0.0001 tolerance avoids reassigning on float noise: 50 against 50.00005 is
            // skipped, while 50.001 is applied through the SampleFrequency setter.
            if (Math.Abs(_sampleFrequency.Value - model.SampleFrequency) > 0.0001)
            {
                SampleFrequency = model.SampleFrequency.ToString(CultureInfo.CurrentCulture);
            }

            // IsRunning is applied before the real-time flag, so ToggleRunning receives the flag
            // held before this update.
            if (IsRunning != model.IsRunning)
            {
                IsRunning = model.IsRunning;
            }

            if (_isRealTimeInputEnabled != model.IsRealTimeInputEnabled)
            {
                IsRealTimeInputEnabled = model.IsRealTimeInputEnabled;
            }

            // Applied last, so UnitChanged receives the real-time flag just taken from the model.
            if (SelectedOption != (int)model.Unit)
            {
                SelectedOption = (int)model.Unit;
            }
        }
    }
}
