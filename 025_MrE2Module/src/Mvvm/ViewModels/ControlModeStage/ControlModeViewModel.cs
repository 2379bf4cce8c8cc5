/*
 * View model that joins the control-mode choice for the horizontal and vertical axes with child
 * view models for open-loop PID and angle PID on each axis, and for resonant amplitude on the
 * vertical axis only. The children are injected by name and post-constructed here, and their
 * models are attached to this widget's ControlModeModel so that one model carries all of them. The
 * start command first sends the settings of the child for each axis's selected mode, then writes
 * the control mode register for both axes. Mode selections go to the executor, and model updates
 * come back through OnViewExecutorChange.
 */
using MrE2Module.Mvvm.Models.ControlModeStage;
using MrE2Module.Mvvm.ViewExecutors.ControlModeStage;
using Prism.Commands;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Windows.Input;
using GeneralModuleUi.Dto;
using GeneralModuleUi.Mvvm.Module.Model;
using GeneralModuleUi.Mvvm.Module.ViewModel;
using MrE2ModuleSdk.Dto;
using Unity;

namespace MrE2Module.Mvvm.ViewModels.ControlModeStage
{
    public class ControlModeViewModel : AbstractWidgetViewModel<IControlModeViewExecutor, ControlModeModel,
        ControlModeViewModel>
    {
        /// <summary>
        /// Named Unity registrations pick the X or Y instance of each child view model.
        /// </summary>
        [Dependency("ControlModeOfPidViewModelX")]
        public ControlModeOfPidViewModel ControlModeOfPidViewModelX { get; set; }

        [Dependency("ControlModeOfPidViewModelY")]
        public ControlModeOfPidViewModel ControlModeOfPidViewModelY { get; set; }

        [Dependency("ControlModeAnglePidViewModelX")]
        public ControlModeAnglePidViewModel ControlModeAnglePidViewModelX { get; set; }

        [Dependency("ControlModeAnglePidViewModelY")]
        public ControlModeAnglePidViewModel ControlModeAnglePidViewModelY { get; set; }

        [Dependency("ControlModeResonantAmplitudeViewModelY")]
        public ControlModeResonantAmplitudeViewModel ControlModeResonantAmplitudeViewModelY { get; set; }

        /// <summary>
        /// Bound to ChangeControlModeRegisters in the constructor.
        /// </summary>
        public ICommand StartButtonCommand { get; set; }

        private int _selectedModeX;

        private int _selectedModeY;

        /// <summary>
        /// Set from the executor at registration; it decides whether the start command drives the Y
        /// resonant child at all.
        /// </summary>
        private bool _isResonantAmplitude;

        public bool IsResonantAmplitude
        {
            get => _isResonantAmplitude;
            set => SetProperty(ref _isResonantAmplitude, value);
        }

        public ControlModeViewModel()
        {
            StartButtonCommand = new DelegateCommand(ChangeControlModeRegisters);
        }

        /// <summary>
        /// Example: with resonant amplitude available, X as AngleClosedLoop and Y as OpenLoop, the
        /// resonant child is disabled, then the Y open-loop PID and the X angle PID send their
        /// values, and then both registers are written.
        /// </summary>
        private void ChangeControlModeRegisters()
        {
            if (IsResonantAmplitude)
            {
                // Resonant amplitude exists only on Y: its values are sent when it is selected,
                // and otherwise the child is told to disable.
                if(_selectedModeY.Equals((int)EMrE2ControlModeSystems.ResonantAmplitude))
                    ControlModeResonantAmplitudeViewModelY.SetValues();
                else
                    ControlModeResonantAmplitudeViewModelY.SetDisabled();
            }

            // For each axis, only the child for the selected mode sends values; modes with no
            // child here send nothing.
            if (_selectedModeX.Equals((int)EMrE2ControlModeSystems.OpenLoop))
                ControlModeOfPidViewModelX.SetValues();

            if (_selectedModeY.Equals((int)EMrE2ControlModeSystems.OpenLoop))
                ControlModeOfPidViewModelY.SetValues();

            if (_selectedModeX.Equals((int)EMrE2ControlModeSystems.AngleClosedLoop))
                ControlModeAnglePidViewModelX.SetValues();

            if (_selectedModeY.Equals((int)EMrE2ControlModeSystems.AngleClosedLoop))
                ControlModeAnglePidViewModelY.SetValues();

            // The registers are written last, after the children's values; X maps to Horizontal
            // and Y to Vertical.
            ViewExecutorModule.ChangeControlModeRegister((EMrE2ControlModeSystems)_selectedModeX, EAxis.Horizontal);
            ViewExecutorModule.ChangeControlModeRegister((EMrE2ControlModeSystems)_selectedModeY, EAxis.Vertical);
        }

        public int SelectedModeX
        {
            get => _selectedModeX;
            set
            {
                // The executor hears of a mode change only when the value really changes, and this
                // also holds for changes coming from OnViewExecutorChange.
                if (SetProperty(ref _selectedModeX, value))
                {
                    ViewExecutorModule.SelectedModeChanged((EMrE2ControlModeSystems)_selectedModeX, EAxis.Horizontal);
                }
            }
        }

        public int SelectedModeY
        {
            get => _selectedModeY;
            set
            {
                if (SetProperty(ref _selectedModeY, value))
                {
                    ViewExecutorModule.SelectedModeChanged((EMrE2ControlModeSystems)_selectedModeY, EAxis.Vertical);
                }
            }
        }

        /// <summary>
        /// Pairs each child view model selector with the part of ControlModeModel it belongs to;
        /// the first pair maps this view model to the whole model.
        /// </summary>
        protected override IList<(Func<ControlModeViewModel, IWidgetViewModel> VxWidgetViewModel,
            Func<ControlModeModel, AbstractWidgetModel> VxModel)> ViewModelsFunctionEventList =>
            new List<(Func<ControlModeViewModel, IWidgetViewModel> viewModelFunc,
                Func<ControlModeModel, AbstractWidgetModel> modelFunc)>
            {
                (a => a, a => a),
                (a => a.ControlModeOfPidViewModelX, a => a.OfPidModelX),
                (a => a.ControlModeOfPidViewModelY, a => a.OfPidModelY),
                (a => a.ControlModeAnglePidViewModelX, a => a.AnglePidModelX),
                (a => a.ControlModeAnglePidViewModelY, a => a.AnglePidModelY),
                (a => a.ControlModeResonantAmplitudeViewModelY, a => a.ResonantAmplitudeModelY)
            };

        public override void PostConstructor()
        {
            // Executors are post-constructed first, then the child view models, so that each
            // child's MvvmModel can be read and attached below.
            ControlModeOfPidViewModelX.ViewExecutorPlatform.PostConstructor();
            ControlModeOfPidViewModelY.ViewExecutorPlatform.PostConstructor();
            ControlModeAnglePidViewModelX.ViewExecutorPlatform.PostConstructor();
            ControlModeAnglePidViewModelY.ViewExecutorPlatform.PostConstructor();
            ControlModeResonantAmplitudeViewModelY.ViewExecutorModule.PostConstructor();

            ControlModeOfPidViewModelX.PostConstructor();
            ControlModeOfPidViewModelY.PostConstructor();
            ControlModeAnglePidViewModelX.PostConstructor();
            ControlModeAnglePidViewModelY.PostConstructor();
            ControlModeResonantAmplitudeViewModelY.PostConstructor(); 

            // Each cast must match the child model's type, or an InvalidCastException is thrown.
            ViewExecutorModule.Model.OfPidModelX =
                (ControlModeOfPidModel)ControlModeOfPidViewModelX.ViewExecutorPlatform.MvvmModel;
            ViewExecutorModule.Model.OfPidModelY =
                (ControlModeOfPidModel)ControlModeOfPidViewModelY.ViewExecutorPlatform.MvvmModel;
            ViewExecutorModule.Model.AnglePidModelX =
                (ControlModeAnglePidModel)ControlModeAnglePidViewModelX.ViewExecutorPlatform.MvvmModel;
            ViewExecutorModule.Model.AnglePidModelY =
                (ControlModeAnglePidModel)ControlModeAnglePidViewModelY.ViewExecutorPlatform.MvvmModel;
            ViewExecutorModule.Model.ResonantAmplitudeModelY =
                (ControlModeResonantAmplitudeModel)ControlModeResonantAmplitudeViewModelY.ViewExecutorPlatform.MvvmModel;

            // The base post-construction runs last, once all child models are attached.
            base.PostConstructor();
        }

        public override void PostRegistration()
        {
            // Set before the children register, and read later by the start command.
            IsResonantAmplitude = ViewExecutorModule.IsResonantAmplitudeAvailable();

            ControlModeOfPidViewModelX.PostRegistration();
            ControlModeOfPidViewModelY.PostRegistration();
            ControlModeAnglePidViewModelX.PostRegistration();
            ControlModeAnglePidViewModelY.PostRegistration();
            ControlModeResonantAmplitudeViewModelY.PostRegistration();
            // The parent loads device values only after all children have registered.
            ViewExecutorModule.GetValuesFromDevice();
        }
        
        public override void PostCloseWidget()
        {
            // Only the resonant child gets the close, which stops its periodic update, and it runs
            // before the base close.
            ControlModeResonantAmplitudeViewModelY.PostCloseWidget();
            base.PostCloseWidget();
        }

        public override void PostReopenWidget()
        {
            // Reopening mirrors closing: the resonant child restarts its update before the base
            // reopen.
            ControlModeResonantAmplitudeViewModelY.PostReopenWidget();
            base.PostReopenWidget();
        }

        public override void OnViewExecutorChange(ControlModeModel model)
        {
            if (model is null)
            {
                return;
            }

            // Goes through the setters, so a value that differs also notifies the executor through
            // SelectedModeChanged.
            SelectedModeX = model.SelectedModeX;
            SelectedModeY = model.SelectedModeY;
        }
    }
}
