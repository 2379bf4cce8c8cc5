/*
 * Edits the offset and scale of input conditioning for one axis and sends them to a view executor,
 * both as state and as device writes. Each value is held in one FloatDataModel behind three string
 * properties: a text property that only stores the value, a plain property that also requests an
 * asynchronous device write, and a state property that updates the executor's state. Losing focus
 * on either text box writes state first and then the device. WriteValuesToDevice sends both values
 * at once, but only when both pass their range rules. Reports from the executor come back through
 * OnViewExecutorChange.
 */
using System;
using System.Globalization;
using System.Windows.Input;
using MrE2Module.Mvvm.Models.InputConditioningStage;
using MrE2Module.Mvvm.ViewExecutors.InputConditioningStage;
using MrE2Module.Resources.Localization;
using MrE2Module.Utils;
using MrE2ModuleSdk.Dto;
using GeneralModuleUi.Dto;
using GeneralModuleUi.Mvvm.Module.ViewModel;
using Prism.Commands;
using Unity;

namespace MrE2Module.Mvvm.ViewModels.InputConditioningStage {
    /// <summary>
    /// View model for offset and scaling of input conditioning.
    /// </summary>
    public class InputConditioningOffsetAndScalingViewModel : AbstractWidgetRealTimeSliderViewModel<
        IInputConditioningOffsetAndScalingViewExecutor, InputConditioningOffsetAndScalingModel, InputConditioningOffsetAndScalingViewModel
    > {
        /// <summary>
        /// Set once at construction and used by PostRegistration, WriteValuesToDevice and the
        /// property setters.
        /// </summary>
        private EAxis Axis { get; set; }

        /// <summary>
        /// Command when the focus of the offset text box is lost.
        /// </summary>
        public ICommand OffsetFocusLostCommand { get; set; }
        
        /// <summary>
        /// Command when the focus of the scale text box is lost.
        /// </summary>
        public ICommand ScaleFocusLostCommand { get; set; }
        
        private FloatDataModel _offset = new FloatDataModel(0.0f);

        /// <summary>
        /// Scale starts at 1 and offset at 0; these values stand until the executor reports device
        /// values.
        /// </summary>
        private FloatDataModel _scale = new FloatDataModel(1.0f);

        /// <summary>
        /// Forwarded with every device write, so each write carries whether real-time input is on.
        /// </summary>
        private bool _isRealTimeInputEnabled;
        
        /// <summary>
        /// View model constructor
        /// </summary>
        /// <param name="axis">Axis of the visibility</param>
        [InjectionConstructor]
        public InputConditioningOffsetAndScalingViewModel(EAxis axis) {
            Axis = axis;
            // Both commands capture the constructor's axis argument, which is the same value
            // stored in Axis.
            OffsetFocusLostCommand = new DelegateCommand(() => { OffsetFocusLost(axis); });
            ScaleFocusLostCommand = new DelegateCommand(() => { ScaleFocusLost(axis); });
        }
        
        /// <summary>
        ///  Command to change the scale of the input conditioning when the focus is lost
        /// </summary>
        private void ScaleFocusLost(EAxis axis)
        {
            // State is updated before the device write starts. The device call also receives the
            // validity of both fields, not only of the scale.
            ViewExecutorModule.ChangeValueInState(EInputConditioningOffsetAndScaling.Scale, axis, _scale.Value);
            ViewExecutorModule.ChangeValueInDeviceAsync(EInputConditioningOffsetAndScaling.Scale, axis, _scale.Value, _isRealTimeInputEnabled,  IsValid());
        }
        
        /// <summary>
        /// Command to change the offset of the input conditioning when the focus is lost
        /// </summary>
        private void OffsetFocusLost(EAxis axis)
        {
            ViewExecutorModule.ChangeValueInState(EInputConditioningOffsetAndScaling.Offset, axis, _offset.Value);
            ViewExecutorModule.ChangeValueInDeviceAsync(EInputConditioningOffsetAndScaling.Offset, axis, _offset.Value, _isRealTimeInputEnabled, IsValid());
        }

        /// <summary>
        /// Passes the current values to the device.
        /// Triggered when the device starts the input conditioning functions
        /// </summary>
        public void WriteValuesToDevice()
        {
            // Offset and scale must both be in range; otherwise nothing is sent and no error is
            // raised here.
            if (IsValid())
            {
                ViewExecutorModule.SetValues(Axis, _offset.Value, _scale.Value);
            }
        }

        public override void PostRegistration()
        {
            // The axis is set before values are requested so that the read runs for this axis.
            ViewExecutorModule.SetAxis(Axis);
            ViewExecutorModule.GetValuesFromDevice();
        }

        protected override void AddValidationRules()
        {
            // Rules are keyed by OffsetText and ScaleText, but those names share their fields with
            // Offset, OffsetState, Scale and ScaleState. The check therefore reflects whichever
            // property last wrote the value.
            Rules.AddRange(nameof(OffsetText), Localization.InputConditioning_OffsetAndScale_Validation_Offset, from: MrE2Constants.Limits.OffsetMin, to: MrE2Constants.Limits.OffsetMax, x => x._offset.Value);
            Rules.AddRange(nameof(ScaleText), Localization.InputConditioning_OffsetAndScale_Validation_Scale, from: MrE2Constants.Limits.ScaleMin, to: MrE2Constants.Limits.ScaleMax, x => x._scale.Value);
        }

        private bool IsValid()
        {
            return IsValid(nameof(OffsetText), nameof(ScaleText));
        }

        public bool IsRealTimeInputEnabled
        {
            get => _isRealTimeInputEnabled;
            set => SetProperty(ref _isRealTimeInputEnabled, value);
        }

        public string OffsetText
        {
            get => _offset.Representation;
            set => SetProperty(ref _offset, value);
        }

        public string Offset
        {
            get => _offset.Representation;
            set
            {
                // A device write is requested only when SetProperty reports a change and the
                // parsed float is not NaN. float.Equals treats NaN as equal to NaN, so this test
                // catches NaN where == would not.
                if (SetProperty(ref _offset, value) && !_offset.Value.Equals(float.NaN))
                {
                    SetWhenAvailable(_offset, () =>
                    {
                        ViewExecutorModule.ChangeValueInDeviceAsync(EInputConditioningOffsetAndScaling.Offset, Axis, _offset.Value, _isRealTimeInputEnabled, IsValid());
                    });
                }
            }
        }

        public string OffsetState
        {
            get => _offset.Representation;
            set
            {
                // The callback reads _offset.Value; whether and when it runs is left to
                // SetPropertyIfStable.
                SetPropertyIfStable(_offset, () =>
                {
                    ViewExecutorModule.ChangeValueInState(EInputConditioningOffsetAndScaling.Offset, Axis, _offset.Value);
                });
            }
        }

        public string ScaleText
        {
            get => _scale.Representation;
            set => SetProperty(ref _scale, value);
        }

        public string Scale
        {
            get => _scale.Representation;
            set
            {
                // This uses the same gate as Offset: a changed, non-NaN scale leads to a device
                // write through SetWhenAvailable.
                if (SetProperty(ref _scale, value) && !_scale.Value.Equals(float.NaN))
                {
                    SetWhenAvailable(_scale, () =>
                    {
                        ViewExecutorModule.ChangeValueInDeviceAsync(EInputConditioningOffsetAndScaling.Scale, Axis, _scale.Value, _isRealTimeInputEnabled, IsValid());
                    });
                }
            }
        }

        public string ScaleState
        {
            get => _scale.Representation;
            set
            {
                SetPropertyIfStable(_scale, () =>
                {
                    ViewExecutorModule.ChangeValueInState(EInputConditioningOffsetAndScaling.Scale, Axis, _scale.Value);
                });
            }
        }
        
        public override void OnViewExecutorChange(InputConditioningOffsetAndScalingModel model)
        {
            // Null models and ChangeForbidden models are ignored entirely, including their
            // real-time flag.
            if (model == null)
            {
                return;
            }

            if (model.ChangeForbidden)
            {
                return;
            }
            
            // A tolerance of 0.0001 keeps near-equal reports from rewriting the field. A current
            // 0.5 against a reported 0.50005 differs by 0.00005 and is skipped, while 0.5 against
            // 0.5002 is applied.
            if (Math.Abs(_offset.Value - model.ValuesForAxis.Offset) > 0.0001)
            {
                // Assigning through Offset rather than OffsetText sends the reported value down
                // the same SetProperty and SetWhenAvailable path as a user edit.
                Offset = model.ValuesForAxis.Offset.ToString(CultureInfo.CurrentCulture);
            }

            if (Math.Abs(_scale.Value - model.ValuesForAxis.Scale) > 0.0001)
            {
                Scale = model.ValuesForAxis.Scale.ToString(CultureInfo.CurrentCulture);
            }

            // The flag is copied only when it differs. Later focus-lost and setter writes then
            // pass the model's real-time state to the device.
            if (_isRealTimeInputEnabled != model.IsRealTimeInputEnabled)
            {
                IsRealTimeInputEnabled = model.IsRealTimeInputEnabled;
            }
        }
    }
}
