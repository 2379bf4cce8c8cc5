/*
 * Edits the three PID gains for one axis as culture-formatted strings and exchanges them with a
 * view executor. PostRegistration binds the axis and asks for device values. Those values return
 * through OnViewExecutorChange and are copied into the properties only when they differ. Each gain
 * keeps its float and text together in one FloatDataModel, and SetValues sends the three floats to
 * the executor.
 */
using System;
using System.Globalization;
using GeneralModuleUi.Mvvm.Module.ViewModel;
using MrE2Module.Mvvm.Models.ControlModeStage;
using MrE2Module.Mvvm.ViewExecutors.ControlModeStage;
using MrE2Module.Resources.Localization;
using MrE2Module.Utils;
using MrE2ModuleSdk.Dto;
using GeneralModuleUi.Dto;
using Unity;

namespace MrE2Module.Mvvm.ViewModels.ControlModeStage
{
    public class ControlModeOfPidViewModel : AbstractWidgetViewModel<IControlModeOfPidViewExecutor, ControlModeOfPidModel, ControlModeOfPidViewModel>
    {
        /// <summary>
        /// Axis of the visibility
        /// </summary>
        /// <returns>Axis of the visibility</returns>
        private EAxis Axis { get; set; }

        /// <summary>
        /// The gains start at 0. Validation and SetValues read their float Value, while the bound
        /// properties read their text Representation.
        /// </summary>
        private FloatDataModel _pGain = new FloatDataModel(0.0f);

        private FloatDataModel _iGain = new FloatDataModel(0.0f);
        
        private FloatDataModel _dGain = new FloatDataModel(0.0f);

        /// <summary>
        /// View model constructor
        /// </summary>
        /// <param name="axis">Axis of the visibility</param>
        [InjectionConstructor]
        public ControlModeOfPidViewModel(EAxis axis)
        {
            Axis = axis;
        }

        public override void PostRegistration()
        {
            // The axis is set first so that the following device read runs for this view model's
            // axis.
            ViewExecutorModule.SetAxis(Axis);
            GetValuesFromDevice();
        }

        public void GetValuesFromDevice()
        {
            ViewExecutorModule.GetValuesFromDevice();
        }

        public void SetValues()
        {
            // No validation result is checked or passed here; the current floats are forwarded as
            // they are.
            ViewExecutorModule.SetValues(_pGain.Value, _iGain.Value,_dGain.Value);
        }

        protected override void AddValidationRules()
        {
            // All three gains are checked against the same PID gain limits, and each rule is keyed
            // by its property name.
            Rules.AddRange(nameof(PGain), Localization.ControlMode_PID_PGain, from: MrE2Constants.Limits.PidGainMin, to: MrE2Constants.Limits.PidGainMax, x => x._pGain.Value);
            Rules.AddRange(nameof(IGain), Localization.ControlMode_PID_IGain, from: MrE2Constants.Limits.PidGainMin, to: MrE2Constants.Limits.PidGainMax, x => x._iGain.Value);
            Rules.AddRange(nameof(DGain), Localization.ControlMode_PID_DGain, from: MrE2Constants.Limits.PidGainMin, to: MrE2Constants.Limits.PidGainMax, x => x._dGain.Value);
        }

        public string PGain
        {
            get => _pGain.Representation;
            set => SetProperty(ref _pGain, value);
        }

        public string IGain
        {
            get => _iGain.Representation;
            set => SetProperty(ref _iGain, value);
        }

        public string DGain
        {
            get => _dGain.Representation;
            set => SetProperty(ref _dGain, value);
        }

        public override void OnViewExecutorChange(ControlModeOfPidModel model)
        {
            // Nothing is copied from a null model or from one flagged ChangeForbidden.
            if (model == null)
            {
                return;
            }

            if (model.ChangeForbidden)
            {
                return;
            }
            
            // Any nonzero difference counts, so the model's value is formatted with the current
            // culture and written through the property setter. Equal values, such as 0 against 0
            // at start, cause no write.
            if (Math.Abs(_pGain.Value - model.PGain) > 0)
            {
                PGain = model.PGain.ToString(CultureInfo.CurrentCulture);
            }

            if (Math.Abs(_iGain.Value - model.IGain) > 0)
            {
                IGain = model.IGain.ToString(CultureInfo.CurrentCulture);
            }

            if (Math.Abs(_dGain.Value - model.DGain) > 0)
            {
                DGain = model.DGain.ToString(CultureInfo.CurrentCulture);
            }
        }
    }
}
