/*
 * Drives the resonant amplitude control for one axis. It keeps enabled state, desired amplitude
 * and the measured values (amplitude, current, frequency) in step with the view executor's model.
 * Updates from the model arrive through `OnViewExecutorChange`, and user actions go back through
 * the view executor. `PostRegistration` sets the axis, then reads from the device, then starts
 * periodic updates. Closing the widget stops those updates and reopening restarts them. The
 * desired amplitude is a single `FloatDataModel` shared by three string properties, one of which
 * is validated against the configured limits.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Globalization;
using GeneralModuleUi.Dto;
using GeneralModuleUi.Mvvm.Module.ViewModel;
using MrE2Module.Mvvm.Models.ControlModeStage;
using MrE2Module.Mvvm.ViewExecutors.ControlModeStage;
using MrE2Module.Resources.Localization;
using MrE2Module.Utils;
using MrE2ModuleSdk.Dto;
using Unity;

namespace MrE2Module.Mvvm.ViewModels.ControlModeStage
{
    public class ControlModeResonantAmplitudeViewModel : AbstractWidgetViewModel<IControlModeResonantAmplitudeViewExecutor,
        ControlModeResonantAmplitudeModel, ControlModeResonantAmplitudeViewModel>
    {
        /// <summary>
        /// Set only in the constructor. It is passed to the executor at registration and with every
        /// desired-amplitude state change.
        /// </summary>
        private EAxis Axis { get; set; }

        /// <summary>
        /// One backing store for three string properties: they read its `Representation`, while
        /// validation and the executor calls use its float `Value`.
        /// </summary>
        private FloatDataModel _desiredMechanicalAmplitude = new(0F);

        private bool _isEnabled;

        private float _actualMechanicalAmplitude;

        private float _drivingFrequency;

        private float _drivingCurrent;

        /// <summary>
        /// Unity uses this constructor, so the axis must be supplied when the view model is
        /// resolved.
        /// </summary>
        [InjectionConstructor]
        public ControlModeResonantAmplitudeViewModel(EAxis axis)
        {
            Axis = axis;
        }

        public override void OnViewExecutorChange(ControlModeResonantAmplitudeModel model)
        {
            if (model is null)
            {
                return;
            }

            if (IsEnabled != model.IsEnabled)
            {
                IsEnabled = model.IsEnabled;
            }

            // The desired amplitude is not overwritten while the model sets `ChangeForbidden`. It
            // is formatted with the current culture because the property takes text.
            if (!model.ChangeForbidden && Math.Abs(_desiredMechanicalAmplitude.Value - model.DesiredMechanicalAmplitude) > 0.0001)
            {
                DesiredMechanicalAmplitude =
                    model.DesiredMechanicalAmplitude.ToString(CultureInfo.CurrentCulture);
            }

            // Each measured value is copied only when it differs by more than 0.0001. For example,
            // 1.2345 against 1.23456 differs by 0.00006, so nothing is set and no change
            // notification is raised.
            if (Math.Abs(ActualMechanicalAmplitude - model.ActualMechanicalAmplitude) > 0.0001)
            {
                ActualMechanicalAmplitude = model.ActualMechanicalAmplitude;
            }

            if (Math.Abs(DrivingCurrent - model.DrivingCurrent) > 0.0001)
            {
                DrivingCurrent = model.DrivingCurrent;
            }

            if (Math.Abs(DrivingFrequency - model.DrivingFrequency) > 0.0001)
            {
                DrivingFrequency = model.DrivingFrequency;
            }
        }

        public float ActualMechanicalAmplitude
        {
            get => _actualMechanicalAmplitude;
            set => SetProperty(ref _actualMechanicalAmplitude, value);
        }

        public float DrivingCurrent
        {
            get => _drivingCurrent;
            set => SetProperty(ref _drivingCurrent, value);
        }

        public float DrivingFrequency
        {
            get => _drivingFrequency;
            set => SetProperty(ref _drivingFrequency, value);
        }

        public bool IsEnabled
        {
            get => _isEnabled;
            set
            {
                // `SetProperty` returns true only on a real change, so the executor's `SetEnabled`
                // runs once per change, including changes made from the model.
                if (SetProperty(ref _isEnabled, value))
                {
                    ViewExecutorModule.SetEnabled(value);
                }
            }
        }

        public string DesiredMechanicalAmplitudeText
        {
            get => _desiredMechanicalAmplitude.Representation;
            set => SetProperty(ref _desiredMechanicalAmplitude, value);
        }

        public string DesiredMechanicalAmplitude
        {
            get => _desiredMechanicalAmplitude.Representation;
            set => SetProperty(ref _desiredMechanicalAmplitude, value);
        }

        public string DesiredMechanicalAmplitudeState
        {
            get => _desiredMechanicalAmplitude.Representation;
            // Ignores `value`. It passes the shared field to `SetPropertyIfStable` with a callback
            // that sends this axis and the field's float to the state.
            set => SetPropertyIfStable(_desiredMechanicalAmplitude, () =>
                ViewExecutorModule.ChangeDesiredAmplitudeValueInState(Axis, _desiredMechanicalAmplitude.Value));
        }

        public override void PostRegistration()
        {
            // The axis is set first so that reading from the device and starting updates already
            // target the right axis.
            ViewExecutorModule.SetAxis(Axis);
            ViewExecutorModule.GetValuesFromDevice();
            ViewExecutorModule.StartUpdatingModel();
        }

        public override void PostCloseWidget()
        {
            base.PostCloseWidget();
            // Base close handling runs before model updates are stopped.
            ViewExecutorModule.StopUpdatingModel();
        }

        public override void PostReopenWidget()
        {
            base.PostReopenWidget();
            ViewExecutorModule.RestartUpdatingModel();
        }

        protected override void AddValidationRules()
        {
            // The range rule is attached to `DesiredMechanicalAmplitudeText` and checks the float
            // `Value` against the min and max limits, so a read through either of the other two
            // string properties is not what this rule names.
            Rules.AddRange(nameof(DesiredMechanicalAmplitudeText), Localization.ResonantAmplitude_DesiredMechanicalAmplitude_ValidationRule,
                MrE2Constants.Limits.DesiredMechanicalAmplitudeMin,
                MrE2Constants.Limits.DesiredMechanicalAmplitudeMax,
                x => x._desiredMechanicalAmplitude.Value,
                true,
                true);
        }

        public void SetValues()
        {
            // Sends the values even when the text fails validation, together with the validity
            // flag, so the executor decides what to do with an invalid entry.
            ViewExecutorModule.SetValues(_isEnabled, _desiredMechanicalAmplitude.Value,
                IsValid(nameof(DesiredMechanicalAmplitudeText)));
        }

        public void SetDisabled()
        {
            ViewExecutorModule.SetDisabled();
        }
    }
}
