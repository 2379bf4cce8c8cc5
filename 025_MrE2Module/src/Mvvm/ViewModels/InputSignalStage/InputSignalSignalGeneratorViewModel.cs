/*
 * Edits the waveform shape, amplitude, frequency, offset and phase delay of a signal generator for
 * one axis, and keeps them in step with a view executor that holds the shared state and writes to
 * the device. Each numeric value lives in one FloatDataModel field that backs three string
 * properties: a Text property that stores input and carries the validation rule, a plain property
 * whose setter sends the value to the device, and a State property that records it in the
 * executor's state. Focus-lost commands and the Shape setter push edits outward, and
 * OnViewExecutorChange copies executor updates back in. The selected unit decides which unit panel
 * is visible and which limits the slider and validation use; the limit functions throw until a
 * known unit is set.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Input;
using GeneralModuleUi.Dto;
using GeneralModuleUi.Mvvm.Module.ViewExecutor;
using GeneralModuleUi.Mvvm.Module.ViewModel;
using MrE2Module.Mvvm.Models.InputSignalStage;
using MrE2Module.Mvvm.ViewExecutors.InputSignalStage;
using MrE2Module.Resources.Localization;
using MrE2Module.Utils;
using Localization = MrE2Module.Resources.Localization.Localization;
using MrE2ModuleSdk.Dto;

using Prism.Commands;

using Unity;

namespace MrE2Module.Mvvm.ViewModels.InputSignalStage
{
    /// <summary>
    /// One instance per axis. ViewExecutorModule, Rules, the SetProperty overloads,
    /// SetWhenAvailable and SetPropertyIfStable come from the base class.
    /// </summary>
    public class InputSignalSignalGeneratorViewModel : AbstractWidgetRealTimeSliderViewModel<IInputSignalSignalGeneratorViewExecutor, InputSignalSignalGeneratorModel, InputSignalSignalGeneratorViewModel>
    {
        /// <summary>
        /// Set once in the constructor. It is sent with every state and device change, and is
        /// handed to the executor in PostRegistration.
        /// </summary>
        private EAxis Axis { get; set; }

        /// <summary>
        /// Bound to the four numeric editors. Each fires when its editor loses focus and commits
        /// that field's current value to both state and device.
        /// </summary>
        public ICommand FrequencyFocusLostCommand { get; set; }
        public ICommand AmplitudeFocusLostCommand { get; set; }
        public ICommand OffsetFocusLostCommand { get; set; }
        public ICommand PhaseDelayFocusLostCommand { get; set; }

        /// <summary>
        /// Holds a unit index that is cast to GeneralModuleCore.Dtos.EUnitType. It starts at -1,
        /// which matches no unit, so GetOffsetMinValue and GetMaxValue throw until a unit has been
        /// assigned.
        /// </summary>
        private int _selectedOption = -1;
        private int _shape;
        private bool _isRealTimeInputEnabled;
        private float _minimumPerUnit;
        private float _minimumAmplitudePerUnit;
        private float _maximumPerUnit;
        private bool _isRunning;
        private Visibility _isCurrent;
        private Visibility _isAngle;
        private Visibility _isOpticalFeedback;

        /// <summary>
        /// Each field stores the value and its text form. The Text, plain and State properties of a
        /// field all read and set the same field.
        /// </summary>
        private FloatDataModel _amplitude = new FloatDataModel(0F);
        private FloatDataModel _frequency = new FloatDataModel(0F);
        private FloatDataModel _offset = new FloatDataModel(0F);
        private FloatDataModel _phaseDelay = new FloatDataModel(0F);

        /// <summary>
        /// Unity uses this constructor and supplies the axis.
        /// </summary>
        [InjectionConstructor]
        public InputSignalSignalGeneratorViewModel(EAxis axis)
        {
            Axis = axis;

            // The lambdas capture the constructor argument, which is the same value stored in
            // Axis.
            FrequencyFocusLostCommand = new DelegateCommand(() => FrequencyFocusLost(axis));
            AmplitudeFocusLostCommand = new DelegateCommand(() => AmplitudeFocusLost(axis));
            OffsetFocusLostCommand = new DelegateCommand(() => OffsetFocusLost(axis));
            PhaseDelayFocusLostCommand = new DelegateCommand(() => PhaseDelayFocusLost(axis));
        }

        /// <summary>
        /// Commits the phase delay. The state is updated first. The device write then starts with
        /// the real-time flag and with whether all five fields currently pass validation. The three
        /// methods below follow the same order for their own field.
        /// </summary>
        private void PhaseDelayFocusLost(EAxis axis)
        {
            ViewExecutorModule.ChangeValueInState(EInputSignalSignalGenerator.PhaseDelay, axis, _phaseDelay.Value);
            ViewExecutorModule.ChangeValueInDeviceAsync(EInputSignalSignalGenerator.PhaseDelay, axis, _phaseDelay.Value, _isRealTimeInputEnabled, this.IsValid());
        }

        private void OffsetFocusLost(EAxis axis)
        {
            ViewExecutorModule.ChangeValueInState(EInputSignalSignalGenerator.Offset, axis, _offset.Value);
            ViewExecutorModule.ChangeValueInDeviceAsync(EInputSignalSignalGenerator.Offset, axis, _offset.Value, _isRealTimeInputEnabled, this.IsValid());
        }

        private void AmplitudeFocusLost(EAxis axis)
        {
            ViewExecutorModule.ChangeValueInState(EInputSignalSignalGenerator.Amplitude, axis, _amplitude.Value);
            ViewExecutorModule.ChangeValueInDeviceAsync(EInputSignalSignalGenerator.Amplitude, axis, _amplitude.Value, _isRealTimeInputEnabled, this.IsValid());
        }

        private void FrequencyFocusLost(EAxis axis)
        {
            ViewExecutorModule.ChangeValueInState(EInputSignalSignalGenerator.Frequency, axis, _frequency.Value);
            ViewExecutorModule.ChangeValueInDeviceAsync(EInputSignalSignalGenerator.Frequency, axis, _frequency.Value, _isRealTimeInputEnabled, this.IsValid());
        }

        /// <summary>
        /// Sends the whole waveform for this axis in one call, along with the running flag, then
        /// checks the control mode against the selected unit.
        /// </summary>
        public void WriteValuesToDevice()
        {
            // If any field fails validation, nothing is sent and nothing is reported, so callers
            // get no sign that the write was skipped.
            if (IsValid())
            {
                // Shape is kept as an int and cast to EWaveformShape here. The arguments follow
                // the order shape, frequency, amplitude, offset, phase delay, which differs from
                // the field order.
                ViewExecutorModule.SetToDevice(IsRunning, new InputSignalSignalGeneratorAxisModel((EWaveformShape)_shape, _frequency.Value, _amplitude.Value, _offset.Value, _phaseDelay.Value));
                // to notify about WRONG CONTROL MODE
                ViewExecutorModule.NotifyIfWrongControlMode((GeneralModuleCore.Dtos.EUnitType)_selectedOption);
            }

        }

        /// <summary>
        /// The axis is given to the executor before the read, because GetValuesFromDevice passes no
        /// axis of its own.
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

        /// <summary>
        /// Rules are keyed by the Text property names, so errors attach to the editors bound to
        /// them. Amplitude and offset take limit functions that read the instance's unit at
        /// validation time. Frequency and phase delay use fixed limits from MrE2Constants.Limits.
        /// </summary>
        protected override void AddValidationRules()
        {
            // The amplitude range runs from 0 to the unit maximum, for example 0 to 0.3 for
            // Current and 0 to 1 for Angle or OpticalFeedback.
            Rules.AddRange(
                nameof(AmplitudeText), Localization.InputSignal_SignalGenerator_Validation_Amplitude, GetAmplitudeMinValue, GetMaxValue, axisValue => axisValue._amplitude.Value);
            // The offset range is symmetric around zero: -0.3 to 0.3 for Current, and -1 to 1 for
            // OpticalFeedback or Angle.
            Rules.AddRange(
                nameof(OffsetText), Localization.InputSignal_SignalGenerator_Validation_Offset, GetOffsetMinValue, GetMaxValue, axisValue => axisValue._offset.Value);
            Rules.AddRange(
                nameof(FrequencyText), Localization.InputSignal_SignalGenerator_Validation_Frequency, MrE2Constants.Limits.FrequencyMin, MrE2Constants.Limits.FrequencyMax, axisValue => axisValue._frequency.Value);
            Rules.AddRange(
                nameof(PhaseDelayText), Localization.InputSignal_SignalGenerator_Validation_PhaseDelay, MrE2Constants.Limits.PhaseDelayMin, MrE2Constants.Limits.PhaseDelayMax, axisValue => axisValue._phaseDelay.Value);
        }

        /// <summary>
        /// Records one field in the executor's state without touching the device. Shape and any
        /// other command match no case and do nothing.
        /// </summary>
        public void PropagateToModelMethod(EInputSignalSignalGenerator command)
        {
            switch (command)
            {
                case EInputSignalSignalGenerator.Amplitude:
                    ViewExecutorModule.ChangeValueInState(command, Axis, _amplitude.Value);
                    break;
                case EInputSignalSignalGenerator.Frequency:
                    ViewExecutorModule.ChangeValueInState(command, Axis, _frequency.Value);
                    break;
                case EInputSignalSignalGenerator.Offset:
                    ViewExecutorModule.ChangeValueInState(command, Axis, _offset.Value);
                    break;
                case EInputSignalSignalGenerator.PhaseDelay:
                    ViewExecutorModule.ChangeValueInState(command, Axis, _phaseDelay.Value);
                    break;
            }
        }

        /// <summary>
        /// The amplitude floor is 0 for every unit, matching MinimumAmplitudePerUnit. The parameter
        /// exists only to fit the rule signature.
        /// </summary>
        private double GetAmplitudeMinValue(InputSignalSignalGeneratorViewModel instance)
        {
            return 0;
        }

        /// <summary>
        /// These values must agree with the MinimumPerUnit values set in SelectedOption, or the
        /// slider and validation would allow different ranges.
        /// </summary>
        private double GetOffsetMinValue(InputSignalSignalGeneratorViewModel instance)
        {
            switch ((GeneralModuleCore.Dtos.EUnitType)instance.SelectedOption)
            {
                case GeneralModuleCore.Dtos.EUnitType.Current:
                    return -0.3;
                case GeneralModuleCore.Dtos.EUnitType.OpticalFeedback:
                    return -1;
                case GeneralModuleCore.Dtos.EUnitType.Angle:
                    return -1;
                default:
                    // Reached for the initial -1 or any other unit, so validating the offset
                    // before a unit is set throws.
                    throw new NotSupportedException(nameof(SelectedOption));
            }
        }

        /// <summary>
        /// Upper limit shared by amplitude and offset. It must agree with the MaximumPerUnit values
        /// set in SelectedOption.
        /// </summary>
        private double GetMaxValue(InputSignalSignalGeneratorViewModel instance)
        {
            switch ((GeneralModuleCore.Dtos.EUnitType)instance.SelectedOption)
            {
                case GeneralModuleCore.Dtos.EUnitType.Current:
                    return 0.3;
                case GeneralModuleCore.Dtos.EUnitType.OpticalFeedback:
                    return 1;
                case GeneralModuleCore.Dtos.EUnitType.Angle:
                    return 1;
                default:
                    throw new NotSupportedException(nameof(SelectedOption));
            }
        }

        /// <summary>
        /// Visibility of the unit-specific parts of the view. SetVisibility sets all three
        /// together, and once a known unit is selected exactly one is Visible.
        /// </summary>
        public Visibility IsCurrent
        {
            get
            {
                return _isCurrent;
            }
            set
            {
                SetProperty(ref _isCurrent, value);
            }
        }

        public Visibility IsAngle
        {
            get
            {
                return _isAngle;
            }
            set
            {
                SetProperty(ref _isAngle, value);
            }
        }

        public Visibility IsOpticalFeedback
        {
            get
            {
                return _isOpticalFeedback;
            }
            set
            {
                SetProperty(ref _isOpticalFeedback, value);
            }
        }

        /// <summary>
        /// Selecting a unit refreshes panel visibility and slider limits, then notifies the
        /// executor if the value actually changed.
        /// </summary>
        public int SelectedOption
        {
            get
            {
                return _selectedOption;
            }
            set
            {
                // Visibility and limits are refreshed even when the value is unchanged. Only the
                // executor notification depends on hasChanged.
                var hasChanged = SetProperty(ref _selectedOption, value);
                // An unknown value, including -1, matches no case and leaves visibility and the
                // per-unit limits as they were.
                switch ((GeneralModuleCore.Dtos.EUnitType)_selectedOption)
                {
                    case GeneralModuleCore.Dtos.EUnitType.Current:
                        // The arguments are ordered current, optical feedback, angle, as
                        // SetVisibility's parameters are.
                        SetVisibility(true, false, false);
                        MinimumPerUnit = -0.3f;
                        MaximumPerUnit = 0.3f;
                        break;
                    case GeneralModuleCore.Dtos.EUnitType.OpticalFeedback:
                        SetVisibility(false, true, false);
                        MinimumPerUnit = -1f;
                        MaximumPerUnit = 1f;
                        break;
                    case GeneralModuleCore.Dtos.EUnitType.Angle:
                        SetVisibility(false, false, true);
                        MinimumPerUnit = -1f;
                        MaximumPerUnit = 1f;
                        break;
                }
                // The amplitude minimum is set to 0 for every value, including unknown ones.
                MinimumAmplitudePerUnit = 0f;
                if (hasChanged)
                {
                    // Passes the real-time flag along with the new unit.
                    this.ViewExecutorModule.UnitChanged((GeneralModuleCore.Dtos.EUnitType)_selectedOption, _isRealTimeInputEnabled);
                }
            }
        }

        /// <summary>
        /// Passed with every device write and unit change. The setter itself sends nothing.
        /// </summary>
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

        /// <summary>
        /// Assigning a different value starts or stops the generator through the executor.
        /// Assigning the current value does nothing.
        /// </summary>
        public bool IsRunning
        {
            get
            {
                return _isRunning;
            }

            set
            {
                if (_isRunning != value)
                {
                    SetProperty(ref _isRunning, value);
                    // This also runs when OnViewExecutorChange copies the running state from the
                    // model, so executor updates reach ToggleRunning too.
                    ViewExecutorModule.ToggleRunning(Axis, value, _isRealTimeInputEnabled);
                }
            }
        }

        /// <summary>
        /// True only when none of the five named properties has a validation error. It is passed to
        /// every device write and gates WriteValuesToDevice.
        /// </summary>
        private bool IsValid()
        {
            return IsValid(nameof(Shape), nameof(AmplitudeText), nameof(OffsetText), nameof(FrequencyText), nameof(PhaseDelayText));
        }

        /// <summary>
        /// Maps each flag to Visible or Collapsed, so hidden panels take no layout space.
        /// </summary>
        private void SetVisibility(bool isCurrentVisible, bool isOpticalFeedbackVisible, bool isAngleVisible)
        {
            IsCurrent = isCurrentVisible ? Visibility.Visible : Visibility.Collapsed;
            IsOpticalFeedback = isOpticalFeedbackVisible ? Visibility.Visible : Visibility.Collapsed;
            IsAngle = isAngleVisible ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// Slider limits bound by the view. They are kept equal to the validation limits in
        /// GetOffsetMinValue and GetMaxValue.
        /// </summary>
        public float MinimumPerUnit
        {
            get
            {
                return _minimumPerUnit;
            }

            set
            {
                SetProperty(ref _minimumPerUnit, value);
            }
        }

        public float MinimumAmplitudePerUnit
        {
            get
            {
                return _minimumAmplitudePerUnit;
            }

            set
            {
                SetProperty(ref _minimumAmplitudePerUnit, value);
            }
        }

        public float MaximumPerUnit
        {
            get
            {
                return _maximumPerUnit;
            }

            set
            {
                SetProperty(ref _maximumPerUnit, value);
            }
        }

        /// <summary>
        /// Waveform shape index, cast to EWaveformShape when the whole waveform is written.
        /// </summary>
        public int Shape
        {
            get
            {
                return _shape;
            }
            set
            {
                // Unlike the numeric fields, a shape change goes straight to the device, and the
                // state update comes after it. There is no focus-lost step, and only a real change
                // is forwarded.
                if (SetProperty(ref _shape, value))
                {
                    ViewExecutorModule.ChangeValueInDeviceAsync(EInputSignalSignalGenerator.Shape, Axis, _shape, _isRealTimeInputEnabled, this.IsValid());
                    ViewExecutorModule.ChangeValueInState(EInputSignalSignalGenerator.Shape, Axis, _shape);
                }
            }
        }

        /// <summary>
        /// Bound to the editor text. It stores the input in _amplitude with an empty callback, so
        /// typing alone sends nothing; AmplitudeFocusLostCommand commits it. The amplitude
        /// validation rule is keyed to this property.
        /// </summary>
        public string AmplitudeText
        {
            get
            {
                return _amplitude.Representation;
            }
            set
            {
                SetProperty(ref _amplitude, value, x => { });
            }
        }

        /// <summary>
        /// Setter used by the slider and by OnViewExecutorChange. The device write is handed to
        /// SetWhenAvailable rather than run directly.
        /// </summary>
        public string Amplitude
        {
            get
            {
                return _amplitude.Representation;
            }
            set
            {
                // The write is queued only when the stored value changed and is not NaN. A NaN
                // value is stored but never sent.
                if (SetProperty(ref _amplitude, value) && !_amplitude.Value.IsNaN())
                    SetWhenAvailable(_amplitude, () => ViewExecutorModule.ChangeValueInDeviceAsync(EInputSignalSignalGenerator.Amplitude, Axis, _amplitude.Value, _isRealTimeInputEnabled, this.IsValid()));
            }
        }

        /// <summary>
        /// Writes the field's current value into the executor state through SetPropertyIfStable.
        /// The assigned string itself is ignored.
        /// </summary>
        public string AmplitudeState
        {
            get
            {
                return _amplitude.Representation;
            }
            set
            {
                SetPropertyIfStable(_amplitude, () => ViewExecutorModule.ChangeValueInState(EInputSignalSignalGenerator.Amplitude, Axis, _amplitude.Value));
            }
        }

        /// <summary>
        /// Same pattern as AmplitudeText. The frequency rule uses the fixed limits FrequencyMin and
        /// FrequencyMax.
        /// </summary>
        public string FrequencyText
        {
            get
            {
                return _frequency.Representation;
            }
            set
            {
                SetProperty(ref _frequency, value, x => { });
            }
        }

        /// <summary>
        /// Same pattern as Amplitude: only a changed value that is not NaN is queued for the
        /// device.
        /// </summary>
        public string Frequency
        {
            get
            {
                return _frequency.Representation;
            }
            set
            {
                if (SetProperty(ref _frequency, value) && !_frequency.Value.IsNaN())
                    SetWhenAvailable(_frequency, () => ViewExecutorModule.ChangeValueInDeviceAsync(EInputSignalSignalGenerator.Frequency, Axis, _frequency.Value, _isRealTimeInputEnabled, this.IsValid()));
            }
        }

        /// <summary>
        /// As with AmplitudeState, the assigned string is ignored and the stored frequency is
        /// recorded.
        /// </summary>
        public string FrequencyState
        {
            get
            {
                return _frequency.Representation;
            }
            set
            {
                SetPropertyIfStable(_frequency, () => ViewExecutorModule.ChangeValueInState(EInputSignalSignalGenerator.Frequency, Axis, _frequency.Value));
            }
        }

        /// <summary>
        /// Same pattern as AmplitudeText. The phase delay rule uses PhaseDelayMin and
        /// PhaseDelayMax.
        /// </summary>
        public string PhaseDelayText
        {
            get
            {
                return _phaseDelay.Representation;
            }
            set
            {
                SetProperty(ref _phaseDelay, value, x => { });
            }
        }

        /// <summary>
        /// Same pattern as Amplitude, applied to the phase delay.
        /// </summary>
        public string PhaseDelay
        {
            get
            {
                return _phaseDelay.Representation;
            }
            set
            {
                if (SetProperty(ref _phaseDelay, value) && !_phaseDelay.Value.IsNaN())
                    SetWhenAvailable(_phaseDelay, () => ViewExecutorModule.ChangeValueInDeviceAsync(EInputSignalSignalGenerator.PhaseDelay, Axis, _phaseDelay.Value, _isRealTimeInputEnabled, this.IsValid()));
            }
        }

        /// <summary>
        /// The assigned string is ignored and the stored phase delay is recorded in state.
        /// </summary>
        public string PhaseDelayState
        {
            get
            {
                return _phaseDelay.Representation;
            }
            set
            {
                SetPropertyIfStable(_phaseDelay, () => ViewExecutorModule.ChangeValueInState(EInputSignalSignalGenerator.PhaseDelay, Axis, _phaseDelay.Value));
            }
        }

        /// <summary>
        /// Same pattern as AmplitudeText. The offset rule uses GetOffsetMinValue and GetMaxValue,
        /// so a unit must be set before it is validated.
        /// </summary>
        public string OffsetText
        {
            get
            {
                return _offset.Representation;
            }
            set
            {
                SetProperty(ref _offset, value, x => { });
            }
        }

        /// <summary>
        /// Same pattern as Amplitude, applied to the offset.
        /// </summary>
        public string Offset
        {
            get
            {
                return _offset.Representation;
            }
            set
            {
                if (SetProperty(ref _offset, value) && !_offset.Value.IsNaN())
                    SetWhenAvailable(_offset, () => ViewExecutorModule.ChangeValueInDeviceAsync(EInputSignalSignalGenerator.Offset, Axis, _offset.Value, _isRealTimeInputEnabled, this.IsValid()));
            }
        }

        /// <summary>
        /// The assigned string is ignored and the stored offset is recorded in state.
        /// </summary>
        public string OffsetState
        {
            get
            {
                return _offset.Representation;
            }
            set
            {
                SetPropertyIfStable(_offset, () => ViewExecutorModule.ChangeValueInState(EInputSignalSignalGenerator.Offset, Axis, _offset.Value));
            }
        }

        /// <summary>
        /// Applies an update from the executor. A null model, or one marked ChangeForbidden, is
        /// ignored entirely.
        /// </summary>
        public override void OnViewExecutorChange(InputSignalSignalGeneratorModel model)
        {
            if (null == model || model.ChangeForbidden)
            {
                return;
            }

            // The running state is applied first and the unit before the values, so the limit
            // functions that validate the values see the model's unit, not the -1 of a view model
            // that has had no unit yet.
            if (IsRunning != model.IsRunning)
            {
                IsRunning = model.IsRunning;
            }

            if (_isRealTimeInputEnabled != model.IsRealTimeInputEnabled)
            {
                IsRealTimeInputEnabled = model.IsRealTimeInputEnabled;
            }

            if (SelectedOption != (int)model.Unit)
            {
                SelectedOption = (int)model.Unit;
            }

            // Values within 0.0001 count as equal. For example, a model value of 0.30004 against a
            // stored 0.3 differs by 0.00004, so the field is not rewritten and no device write is
            // queued.
            if (Math.Abs(_amplitude.Value - model.ValuesForAxis.Amplitude) > 0.0001)
            {
                // Goes through the plain Amplitude setter, so a differing model value is also
                // queued for the device by SetWhenAvailable. It is formatted with the current
                // culture.
                Amplitude = model.ValuesForAxis.Amplitude.ToString(CultureInfo.CurrentCulture);
            }

            if (Math.Abs(_offset.Value - model.ValuesForAxis.Offset) > 0.0001)
            {
                Offset = model.ValuesForAxis.Offset.ToString(CultureInfo.CurrentCulture);
            }

            if (Math.Abs(_frequency.Value - model.ValuesForAxis.Frequency) > 0.0001)
            {
                Frequency = model.ValuesForAxis.Frequency.ToString(CultureInfo.CurrentCulture);
            }

            if (Math.Abs(_phaseDelay.Value - model.ValuesForAxis.PhaseDelay) > 0.0001)
            {
                PhaseDelay = model.ValuesForAxis.PhaseDelay.ToString(CultureInfo.CurrentCulture);
            }

            // Shape is compared as an int and assigned last, through the setter that writes to
            // both device and state.
            if (_shape != (int)model.ValuesForAxis.Shape)
            {
                Shape = (int) model.ValuesForAxis.Shape;
            }
        }
    }
}
