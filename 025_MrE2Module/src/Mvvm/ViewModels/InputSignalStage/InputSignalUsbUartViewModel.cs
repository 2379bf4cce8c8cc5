/*
 * Drives a per-axis input-signal widget where the user picks one of three unit types: current,
 * optical feedback or angle. Only the editor for the chosen unit is shown, and its value is
 * checked against limits before it reaches the device through ViewExecutorModule. Each value has
 * three string properties: the Text one only stores and validates, the plain one stores and
 * forwards to the device, and the State one updates executor state. OnViewExecutorChange feeds
 * model updates back through those same setters. PostRegistration must run first so the executor
 * knows the axis before values are read.
 */
using System;
using System.Globalization;
using GeneralModuleUi.Dto;
using GeneralModuleUi.Mvvm.Module.ViewModel;
using MrE2ModuleSdk.Dto;
using MrE2Module.Mvvm.Models.InputSignalStage;
using MrE2Module.Mvvm.ViewExecutors.InputSignalStage;
using System.Windows;
using System.Windows.Input;
using GeneralModuleCore.Dtos;
using Prism.Commands;
using Unity;
using MrE2Module.Resources.Localization;
using MrE2Module.Utils;
using Localization = MrE2Module.Resources.Localization.Localization;

namespace MrE2Module.Mvvm.ViewModels.InputSignalStage
{
    public class InputSignalUsbUartViewModel : 
        AbstractWidgetRealTimeSliderViewModel<IInputSignalUsbUartViewExecutor, InputSignalUsbUartModel, InputSignalUsbUartViewModel>
    {
        /// <summary>
        /// Fixed at construction and passed with every state, device and register call.
        /// </summary>
        private EAxis Axis { get; set; }
        /// <summary>
        /// Cast to EUnitType throughout; a value matching none of the three units leaves visibility
        /// untouched and makes IsValid return false.
        /// </summary>
        private int _selectedOption = 0;
        /// <summary>
        /// The current editor starts visible and the other two start collapsed.
        /// </summary>
        private Visibility _isCurrent = Visibility.Visible;
        private Visibility _isAngle = Visibility.Collapsed;
        private Visibility _isOpticalFeedback = Visibility.Collapsed;
        /// <summary>
        /// Forwarded as the real-time flag on every ChangeValueInDeviceAsync call.
        /// </summary>
        private bool _isRealTime;

        public ICommand CurrentFocusLostCommand { get; set; }

        public ICommand AngleFocusLostCommand { get; set; }
        public ICommand OpticalFeedbackFocusLostCommand { get; set; }

        /// <summary>
        /// Each FloatDataModel holds both a numeric Value and its display Representation; all three
        /// start at 0.
        /// </summary>
        private FloatDataModel _current = new FloatDataModel(0);
        private FloatDataModel _opticalFeedback = new FloatDataModel(0);
        private FloatDataModel _angle = new FloatDataModel(0);

        [InjectionConstructor]
        public InputSignalUsbUartViewModel(EAxis axis)
        {
            Axis = axis;
            CurrentFocusLostCommand = new DelegateCommand(() => CurrentFocusLost(axis));
            AngleFocusLostCommand = new DelegateCommand(() => AngleFocusLost(axis));
            OpticalFeedbackFocusLostCommand = new DelegateCommand(() => OpticalFeedbackFocusLost(axis));
        }

        /// <summary>
        /// Records the value in state first, then sends it to the device. IsValid() reports on
        /// whichever unit is currently selected.
        /// </summary>
        private void OpticalFeedbackFocusLost(EAxis axis)
        {
            ViewExecutorModule.ChangeValueInState(EUnitType.OpticalFeedback, axis, _opticalFeedback.Value);
            ViewExecutorModule.ChangeValueInDeviceAsync(EUnitType.OpticalFeedback, axis, _opticalFeedback.Value, _isRealTime, IsValid());
        }

        private void AngleFocusLost(EAxis axis)
        {
            ViewExecutorModule.ChangeValueInState(EUnitType.Angle, axis, _angle.Value);
            ViewExecutorModule.ChangeValueInDeviceAsync(EUnitType.Angle, axis, _angle.Value, _isRealTime, IsValid());
        }

        private void CurrentFocusLost(EAxis axis)
        {
            ViewExecutorModule.ChangeValueInState(EUnitType.Current, axis, _current.Value);
            ViewExecutorModule.ChangeValueInDeviceAsync(EUnitType.Current, axis, _current.Value, _isRealTime, IsValid());
        }

        /// <summary>
        /// Does nothing when the selected unit's field fails validation; otherwise writes only that
        /// unit's registers.
        /// </summary>
        public void WriteValuesToDevice()
        {
            if (IsValid())
            {
                switch ((EUnitType)SelectedOption)
                {
                    case EUnitType.Current:
                        ViewExecutorModule.WriteCurrentRegisters(_current.Value, Axis);
                        break;
                    case EUnitType.OpticalFeedback:
                        ViewExecutorModule.WriteOpticalFeedbackRegisters(_opticalFeedback.Value, Axis);
                        break;
                    case EUnitType.Angle:
                        ViewExecutorModule.WriteAngleRegisters(_angle.Value, Axis);
                        break;
                }

                // Runs after the switch even when the selected option matches none of its cases.
                ViewExecutorModule.NotifyIfWrongControlMode((EUnitType)SelectedOption);
            }
        }

        /// <summary>
        /// SetAxis comes before the read so GetValuesFromDevice targets this widget's axis.
        /// </summary>
        public override void PostRegistration()
        {
            ViewExecutorModule.SetAxis(Axis);
            GetValuesFromDevice();
        }

        public void GetValuesFromDevice()
        {
            ViewExecutorModule.GetValuesFromDevice();
        }

        protected override void AddValidationRules()
        {
            // Rules are keyed by the Text property names, which is how IsValid(nameof(...Text))
            // finds them; each lambda reads the parsed numeric value for the range check.
            Rules.AddRange(nameof(CurrentText), Localization.InputSignal_UsbUart_Validation_Current,
                MrE2Constants.Limits.CurrentMin,
                MrE2Constants.Limits.CurrentMax, x => x._current.Value, true, true);
            Rules.AddRange(nameof(OpticalFeedbackText), Localization.InputSignal_UsbUart_Validation_OpticalFeedback,
                MrE2Constants.Limits.OpticalFeedbackMin, MrE2Constants.Limits.OpticalFeedbackMax, x => x._opticalFeedback.Value, true, true);
            Rules.AddRange(nameof(AngleText), Localization.InputSignal_UsbUart_Validation_Angle,
                MrE2Constants.Limits.AngleMin,
                MrE2Constants.Limits.AngleMax, x => x._angle.Value, true, true);
        }

        public Visibility IsCurrent
        {
            get => _isCurrent;
            set => SetProperty(ref _isCurrent, value);
        }

        public Visibility IsAngle
        {
            get => _isAngle;
            set => SetProperty(ref _isAngle, value);
        }

        public Visibility IsOpticalFeedback
        {
            get => _isOpticalFeedback;
            set => SetProperty(ref _isOpticalFeedback, value);
        }

        /// <summary>
        /// Visibility is recomputed on every assignment, even an unchanged one, but
        /// SelectionChanged is raised only when SetProperty reports a real change.
        /// </summary>
        public int SelectedOption
        {
            get => _selectedOption;
            set
            {
                var changed = SetProperty(ref _selectedOption, value);
                switch ((EUnitType)_selectedOption)
                {
                    case EUnitType.Current:
                        SetVisibility(true, false, false); break;
                    case EUnitType.OpticalFeedback:
                        SetVisibility(false, true, false); break;
                    case EUnitType.Angle:
                        SetVisibility(false, false, true); break;
                }

                if (changed)
                {
                    ViewExecutorModule.SelectionChanged((EUnitType)_selectedOption, Axis);
                }
            }
        }

        /// <summary>
        /// Unknown options give false, so device writes then carry an invalid flag.
        /// </summary>
        private bool IsValid() => (EUnitType)_selectedOption switch
        {
            EUnitType.Current => IsValid(nameof(CurrentText)),
            EUnitType.OpticalFeedback => IsValid(nameof(OpticalFeedbackText)),
            EUnitType.Angle => IsValid(nameof(AngleText)),
            _ => false
        };

        /// <summary>
        /// Exactly one flag is true at each call site, so one editor is Visible and the other two
        /// are Collapsed.
        /// </summary>
        private void SetVisibility(bool isCurrentVisible, bool isOpticalFeedbackVisible, bool isAngleVisible)
        {
            IsCurrent = isCurrentVisible ? Visibility.Visible : Visibility.Collapsed;
            IsOpticalFeedback = isOpticalFeedbackVisible ? Visibility.Visible : Visibility.Collapsed;
            IsAngle = isAngleVisible ? Visibility.Visible : Visibility.Collapsed;
        }

        public bool IsRealTimeInputEnabled
        {
            get => _isRealTime;
            set => SetProperty(ref _isRealTime, value);
        }

        /// <summary>
        /// Validation binding target: it stores the text but triggers no state or device write.
        /// </summary>
        public string CurrentText
        {
            get => _current.Representation;
            set => SetProperty(ref _current, value);
        }

        /// <summary>
        /// Forwards to the device only when the stored value actually changed and its numeric Value
        /// is not NaN. The send goes through SetWhenAvailable with the current real-time flag and
        /// validity.
        /// </summary>
        public string Current
        {
            get => _current.Representation;
            set
            {
                if (SetProperty(ref _current, value) 
                    && !double.IsNaN(_current.Value))
                {
                    SetWhenAvailable(_current, () => ViewExecutorModule.ChangeValueInDeviceAsync(
                        EUnitType.Current, Axis, _current.Value, _isRealTime, IsValid()));
                }
            }
        }

        /// <summary>
        /// The assigned string is not used; the state update sends whatever _current.Value already
        /// holds, gated by SetPropertyIfStable.
        /// </summary>
        public string CurrentState
        {
            get => _current.Representation;
            set
            {
                SetPropertyIfStable(_current, () =>
                    ViewExecutorModule.ChangeValueInState(EUnitType.Current, Axis, _current.Value));
            }
        }

        /// <summary>
        /// Same role as CurrentText, for the optical feedback field that OpticalFeedbackFocusLost
        /// and IsValid rely on.
        /// </summary>
        public string OpticalFeedbackText
        {
            get => _opticalFeedback.Representation;
            set => SetProperty(ref _opticalFeedback, value);
        }

        /// <summary>
        /// Same guard as Current: an unchanged value or a NaN value sends nothing to the device.
        /// </summary>
        public string OpticalFeedback
        {
            get => _opticalFeedback.Representation;
            set
            {
                if (SetProperty(ref _opticalFeedback, value)
                    && !double.IsNaN(_opticalFeedback.Value))
                {
                    SetWhenAvailable(_opticalFeedback, () => ViewExecutorModule.ChangeValueInDeviceAsync(
                        EUnitType.OpticalFeedback, Axis, _opticalFeedback.Value, _isRealTime, IsValid()));
                }
            }
        }
        /// <summary>
        /// Ignores the assigned string and pushes the held _opticalFeedback.Value into executor
        /// state.
        /// </summary>
        public string OpticalFeedbackState
        {
            get => _opticalFeedback.Representation;
            set
            {
                SetPropertyIfStable(_opticalFeedback, () =>
                    ViewExecutorModule.ChangeValueInState(EUnitType.OpticalFeedback, Axis, _opticalFeedback.Value));
            }
        }

        /// <summary>
        /// Validation target for the angle range rule; it triggers no device or state write.
        /// </summary>
        public string AngleText
        {
            get => _angle.Representation;
            set => SetProperty(ref _angle, value);
        }

        /// <summary>
        /// Sends to the device only when the value changed and is a number; OnViewExecutorChange
        /// also uses this setter.
        /// </summary>
        public string Angle
        {
            get => _angle.Representation;
            set
            {
                if (SetProperty(ref _angle, value)
                    && !double.IsNaN(_angle.Value))
                {
                    SetWhenAvailable(_angle, () => ViewExecutorModule.ChangeValueInDeviceAsync(
                        EUnitType.Angle, Axis, _angle.Value, _isRealTime, IsValid()));
                }
            }
        }
        /// <summary>
        /// Ignores the assigned string and pushes the held _angle.Value into executor state.
        /// </summary>
        public string AngleState
        {
            get => _angle.Representation;
            set
            {
                SetPropertyIfStable(_angle, () =>
                    ViewExecutorModule.ChangeValueInState(EUnitType.Angle, Axis, _angle.Value));
            }
        }

        /// <summary>
        /// Skips the update entirely when the model is null or ChangeForbidden is set.
        /// </summary>
        public override void OnViewExecutorChange(InputSignalUsbUartModel model)
        {
            if (model == null || model.ChangeForbidden)
            {
                return;
            }

            // The 0.0001 tolerance ignores float noise. For example, held 1.00002 against model
            // 1.00005 differs by 0.00003, so nothing is assigned. A larger gap goes through the
            // Current setter, which may send the value back to the device.
            if (Math.Abs(_current.Value - model.Current) > 0.0001)
            {
                // Formatted with CurrentCulture so the Representation matches what the user types.
                Current = model.Current.ToString(CultureInfo.CurrentCulture);
            }

            if (Math.Abs(_angle.Value - model.Angle) > 0.0001)
            {
                Angle = model.Angle.ToString(CultureInfo.CurrentCulture);
            }
            
            if (Math.Abs(_opticalFeedback.Value - model.OpticalFeedback) > 0.0001)
            {
                OpticalFeedback = model.OpticalFeedback.ToString(CultureInfo.CurrentCulture);
            }

            // Compared directly against the field, so the setter's change notification fires only
            // on a real difference.
            if (_isRealTime != model.IsRealTimeInputEnabled)
            {
                IsRealTimeInputEnabled = model.IsRealTimeInputEnabled;
            }

            if (SelectedOption != model.SelectedOption)
            {
                // Applied last, so visibility and SelectionChanged run after the three values have
                // been refreshed.
                SelectedOption = model.SelectedOption;
            }
        }
    }
}
