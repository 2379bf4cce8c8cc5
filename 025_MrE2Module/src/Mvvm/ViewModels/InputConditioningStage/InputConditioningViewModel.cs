using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Windows.Input;
using MrE2Module.Mvvm.Models.InputConditioningStage;
using MrE2Module.Mvvm.ViewExecutors.InputConditioningStage;
using MrE2Module.Resources.Localization;
using MrE2ModuleSdk.Dto;
using GeneralModuleUi.Mvvm.Module.Model;
using GeneralModuleUi.Mvvm.Module.ViewModel;
using Prism.Commands;
using Unity;

namespace MrE2Module.Mvvm.ViewModels.InputConditioningStage
{
    /// <summary>
    /// Parent widget for the X and Y offset-and-scaling view models. It starts their device writes
    /// and mirrors selection and real-time mode from its model.
    /// </summary>
    public class InputConditioningViewModel :  AbstractWidgetViewModel<IInputConditioningViewExecutor, InputConditioningModel, InputConditioningViewModel>
    {
        /// <summary>
        /// Command to set all values of selected input functions to the device
        /// </summary>
        public ICommand ToggleRunningCommand { get; set; }

        private ImmutableList<string> _inputConditionings;

        private string _selectedConditioningX;

        private string _selectedConditioningY;

        private bool _isStartButtonVisibleAndEnabled = true;

        private bool _isRealTimeInputEnabled;

        /// <summary>
        /// Constructor of the view model
        /// </summary>
        public InputConditioningViewModel()
        {
            ToggleRunningCommand = new DelegateCommand(SetToDevice);
        }

        /// <summary>
        /// Method, that sets all values to the device, if selected input conditioning
        /// function is offset and scaling.
        /// </summary>
        public void SetToDevice()
        {
            // Compares against the localized display name, so the selection must be the string
            // from the current resources. A null selection writes nothing for that axis.
            if (string.Equals(SelectedConditioningX, Localization.OffsetAndScaling))
            {
                OffsetAndScalingViewModelX.WriteValuesToDevice();
            }

            if (string.Equals(SelectedConditioningY, Localization.OffsetAndScaling))
            {
                OffsetAndScalingViewModelY.WriteValuesToDevice();
            }
        }

        /// <summary>
        /// Reference to Offset And Scaling ViewModel for X-Axis
        /// </summary>
        [Dependency("InputConditioningOffsetAndScaleViewModelX")]
        public InputConditioningOffsetAndScalingViewModel OffsetAndScalingViewModelX { get; set; }

        /// <summary>
        /// Reference to Offset And Scaling ViewModel for Y-Axis
        /// </summary>
        [Dependency("InputConditioningOffsetAndScaleViewModelY")]
        public InputConditioningOffsetAndScalingViewModel OffsetAndScalingViewModelY { get; set; }
        
        /// <summary>
        /// List of available input conditioning functions
        /// </summary>
        public ImmutableList<string> InputConditionings
        {
            get => _inputConditionings;
            set => SetProperty(ref _inputConditionings, value);
        }

        /// <summary>
        /// Name of the currently selected conditioning function
        /// </summary>
        public string SelectedConditioningX
        {
            get => _selectedConditioningX;
            set
            {
                // OnViewExecutorChange reassigns the selection on every update. This guard stops
                // SelectionChanged from being called again for an unchanged value.
                if (_selectedConditioningX != value)
                {
                    SetProperty(ref _selectedConditioningX, value);
                    ViewExecutorModule.SelectionChanged(value, EAxis.X);
                }
            }
        }

        public string SelectedConditioningY
        {
            get => _selectedConditioningY;
            set
            {
                if (_selectedConditioningY != value)
                {
                    SetProperty(ref _selectedConditioningY, value);
                    ViewExecutorModule.SelectionChanged(value, EAxis.Y);
                }
            }
        }

        /// <summary>
        ///  Determines if the start button should be visible and enabled (true)
        /// or invisible and disabled (false).
        /// </summary>
        public bool IsStartButtonVisibleAndEnabled
        {
            get => _isStartButtonVisibleAndEnabled;
            set => SetProperty(ref _isStartButtonVisibleAndEnabled, value);
        }

        /// <summary>
        /// Defines if real time mode for values is enabled and listening,
        /// or disabled and not listening. Default value is false.
        /// </summary>
        public bool IsRealTimeInputEnabled
        {
            get => _isRealTimeInputEnabled;
            set
            {
                // The executor is told before the field changes, on every assignment, even when
                // the value is the same.
                ViewExecutorModule.ToggleRealTime(value);
                SetProperty(ref _isRealTimeInputEnabled, value);
            }
        }
        
        /// <inheritdoc />
        protected override IList<(
            Func<InputConditioningViewModel, IWidgetViewModel> VxWidgetViewModel,
            Func<InputConditioningModel, AbstractWidgetModel> VxModel
            )> ViewModelsFunctionEventList =>
            new List<(
                Func<InputConditioningViewModel, IWidgetViewModel> widgetViewModelGetter,
                Func<InputConditioningModel, AbstractWidgetModel> widgetModelGetter
                )>
            {
                (a => a, a => a),
                (a => a.OffsetAndScalingViewModelX, a => a.OffsetAndScalingX),
                (a => a.OffsetAndScalingViewModelY, a => a.OffsetAndScalingY)
            };

        public override void PostConstructor()
        {
            // Child executor platforms are set up first, then the child view models, so their
            // MvvmModel instances can be linked below.
            OffsetAndScalingViewModelX.ViewExecutorPlatform.PostConstructor();
            OffsetAndScalingViewModelY.ViewExecutorPlatform.PostConstructor();
            OffsetAndScalingViewModelX.PostConstructor();
            OffsetAndScalingViewModelY.PostConstructor();
            
            // These casts throw InvalidCastException if a platform holds another model type.
            var inputConditioningModel = (InputConditioningModel)ViewExecutorPlatform.MvvmModel;

            inputConditioningModel.OffsetAndScalingX =
                (InputConditioningOffsetAndScalingModel)OffsetAndScalingViewModelX.ViewExecutorPlatform.MvvmModel;

            inputConditioningModel.OffsetAndScalingY =
                (InputConditioningOffsetAndScalingModel)OffsetAndScalingViewModelY.ViewExecutorPlatform.MvvmModel;
            
            // Runs last, after OffsetAndScalingX and OffsetAndScalingY are linked. The model
            // getters in ViewModelsFunctionEventList read those properties.
            base.PostConstructor();
        }

        public override void PostRegistration()
        {
            // Each child sets its axis and then reads its values from the device.
            OffsetAndScalingViewModelX.PostRegistration();
            OffsetAndScalingViewModelY.PostRegistration();
        }

        public override void OnViewExecutorChange(InputConditioningModel model)
        {
            if (model == null)
            {
                return;
            }

            // Selections go through their setters, which notify the executor only when the value
            // differs.
            InputConditionings = model.InputConditionings;
            SelectedConditioningX = model.SelectedConditioningX;
            SelectedConditioningY = model.SelectedConditioningY;

            // While real-time is on, the start button is hidden and disabled. The mode is only
            // set when it actually changes; the button follows the model on every update, also
            // when it echoes a mode the user already set.
            if (IsRealTimeInputEnabled != model.IsRealTime)
            {
                IsRealTimeInputEnabled = model.IsRealTime;
            }
            IsStartButtonVisibleAndEnabled = !model.IsRealTime;
        }
    }
}
