/*
 * Continuous-mode focal power widget: a single focal power value with range validation and a
 * real-time input flag. The value is held in a FloatDataModel and exposed through three string
 * properties. FocalPower stores the value and sends it to the device, FocalPowerState updates the
 * executor's state, and FocalPowerText only stores it and is the key for the range rule. Model
 * changes from the executor are copied back through FocalPower and IsRealTimeInputEnabled.
 */
using System.Globalization;
using System.Windows.Input;
using FenbeZa.Mvvm.Models.FocalPower;
using FenbeZa.Mvvm.ViewExecutors.FocalPower;
using GeneralModuleUi;
using GeneralModuleUi.Dto;
using GeneralModuleUi.Mvvm.Module.ViewModel;
using GeneralModuleUi.Resources;
using Prism.Commands;

namespace FenbeZa.Mvvm.ViewModels.FocalPower
{
    public class FocalSystemContinuousModeViewModel :
        AbstractWidgetRealTimeSliderViewModel<IFocalSystemContinuousModeViewExecutor, FocalSystemContinuousModeModel, FocalSystemContinuousModeViewModel>
    {
        private FloatDataModel _focalPower = new FloatDataModel(0f);

        /// <summary>
        /// A range of -30 to 30 is used until SetFocalPowerBoundaries supplies the device's bounds.
        /// </summary>
        private FloatDataModel _focalPowerMinimum = new FloatDataModel(-30f);
        private FloatDataModel _focalPowerMaximum = new FloatDataModel(30f);

        private bool _isRealTime;
        
        public ICommand FocalPowerFocusLostCommand { get; set; }
        
        public FocalSystemContinuousModeViewModel()
        {
            FocalPowerFocusLostCommand = new DelegateCommand(FocalPowerFocusLost);
        }

        private void FocalPowerFocusLost()
        {
            // When the field loses focus, the value is first written to the state and then sent to
            // the device, together with the real-time flag and the current validity.
            ViewExecutorModule.ChangeValueInState(_focalPower.Value);
            ViewExecutorModule.ChangeValueInDeviceAsync(_focalPower.Value, _isRealTime, IsValid());
        }

        public override void PostRegistration()
        {
            ViewExecutorModule.GetValuesFromDevice();
        }

        public void SetFocalPowerBoundaries(float minimum, float maximum)
        {
            FocalPowerMinimum = minimum;
            FocalPowerMaximum = maximum;
            
            // Registers the range rule under the FocalPowerText key using the new bounds, so
            // IsValid reflects them.
            Rules.AddRange("FocalPowerText", Localization.FocalPower, _focalPowerMinimum.Value, _focalPowerMaximum.Value, x => x._focalPower.Value);
        }

        public bool IsRealTimeInputEnabled
        {
            get => _isRealTime;
            set => SetProperty(ref _isRealTime, value);
        }

        public float FocalPowerMinimum
        {
            get => _focalPowerMinimum.Value;
            set => SetProperty(ref _focalPowerMinimum, value.ToString(CultureInfo.CurrentCulture));
        }

        public float FocalPowerMaximum
        {
            get => _focalPowerMaximum.Value;
            set => SetProperty(ref _focalPowerMaximum, value.ToString(CultureInfo.CurrentCulture));
        }

        public string FocalPower
        {
            get => _focalPower.Representation;
            set
            {
                // The incoming text is converted to its float form before it is stored.
                string newValue = GeneralModuleUiConstants.DoubleStringToFloatString(value);
                
                // Stops when the stored value did not change or does not parse to a number, so NaN
                // never reaches the device.
                if (!SetProperty(ref _focalPower, newValue) || float.IsNaN(_focalPower.Value))
                {
                    return;
                }

                // The device update is passed to SetWhenAvailable with the parsed value, the
                // real-time flag and the validity.
                SetWhenAvailable(_focalPower, () => ViewExecutorModule.ChangeValueInDeviceAsync(_focalPower.Value, _isRealTime, IsValid()));
            }
        }

        public string FocalPowerState
        {
            get => _focalPower.Representation;
            set
            {
                // Does not use the incoming value; it hands the current _focalPower to
                // SetPropertyIfStable along with a state update.
                SetPropertyIfStable(_focalPower, () => ViewExecutorModule.ChangeValueInState(_focalPower.Value));
            }
        }

        public string FocalPowerText
        {
            get => _focalPower.Representation;
            // Stores the text without any device or state call; only the validation rule keyed on
            // this name reads it.
            set => SetProperty(ref _focalPower, value);
        }

        private bool IsValid()
        {
            return IsValid(nameof(FocalPowerText));
        }

        public void SetToDevice()
        {
            // An out-of-range value is never written to the device by this method.
            if (!IsValid())
            {
                return;
            }
            
            ViewExecutorModule.FocalPowerSetToDevice(_focalPower.Value);
        }

        public override void OnViewExecutorChange(FocalSystemContinuousModeModel model)
        {
            if (model == null)
            {
                return;
            }

            // Updates only when the model differs by more than 0.0001. The value goes through the
            // FocalPower setter, so it is also passed to the device update path.
            if (System.Math.Abs(_focalPower.Value - model.FocalPower) > 0.0001)
            {
                FocalPower = model.FocalPower.ToString(CultureInfo.CurrentCulture);
            }

            if (_isRealTime != model.IsRealTime)
            {
                IsRealTimeInputEnabled = model.IsRealTime;
            }
        }
    }
}
