/*
 * Edits the PID gains and cut-off frequency for one axis as culture-formatted strings and
 * exchanges them with a view executor. PostRegistration binds the axis and requests device values.
 * The executor reports back through OnViewExecutorChange, which copies only the values that differ
 * into the properties. Each value lives in one FloatDataModel that holds both a float and its
 * text, so several string properties can share one field. SetValues sends all four floats together
 * with a validity result built from the range rules.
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
    public class ControlModeAnglePidViewModel : AbstractWidgetViewModel<IControlModeAnglePidViewExecutor, ControlModeAnglePidModel, ControlModeAnglePidViewModel>
    {
        /// <summary>
        /// Axis of the visibility
        /// </summary>
        /// <returns>Axis of the visibility</returns>
        private EAxis Axis { get; set; }

        /// <summary>
        /// All four values start at 0. The validation rules and executor calls read their float
        /// Value, while the bound string properties read their text Representation.
        /// </summary>
        private FloatDataModel _pGain = new FloatDataModel(0.0f);

        private FloatDataModel _iGain = new FloatDataModel(0.0f);
        
        private FloatDataModel _dGain = new FloatDataModel(0.0f);
        
        private FloatDataModel _cutOffFrequency = new FloatDataModel(0.0f);

        /// <summary>
        /// View model constructor
        /// </summary>
        /// <param name="axis">Axis of the visibility</param>
        [InjectionConstructor]
        public ControlModeAnglePidViewModel(EAxis axis)
        {
            Axis = axis;
        }

        public override void PostRegistration()
        {
            // The axis is handed to the executor before the device read is requested, so that read
            // runs with this view model's axis already set.
            ViewExecutorModule.SetAxis(Axis);
            GetValuesFromDevice();
        }

        public void GetValuesFromDevice()
        {
            ViewExecutorModule.GetValuesFromDevice();
        }

        public void SetValues()
        {
            // The validity flag, which covers PGain, IGain, DGain and CutOffFrequency, is passed alongside the
            // values.
            ViewExecutorModule.SetValues(_pGain.Value, _iGain.Value,_dGain.Value, _cutOffFrequency.Value, IsValid());
        }

        protected override void AddValidationRules()
        {
            // Each rule is keyed by property name. The three gains share the PID gain limits,
            // while the cut-off frequency uses its own limits.
            Rules.AddRange(nameof(PGain), Localization.ControlMode_PID_PGain, from: MrE2Constants.Limits.PidGainMin, to: MrE2Constants.Limits.PidGainMax, x => x._pGain.Value);
            Rules.AddRange(nameof(IGain), Localization.ControlMode_PID_IGain, from: MrE2Constants.Limits.PidGainMin, to: MrE2Constants.Limits.PidGainMax, x => x._iGain.Value);
            Rules.AddRange(nameof(DGain), Localization.ControlMode_PID_DGain, from: MrE2Constants.Limits.PidGainMin, to: MrE2Constants.Limits.PidGainMax, x => x._dGain.Value);
            Rules.AddRange(nameof(CutOffFrequency), Localization.ControlMode_PID_CutOffFrequency, from: MrE2Constants.Limits.CutOffFrequencyMin, to: MrE2Constants.Limits.CutOffFrequencyMax, x => x._cutOffFrequency.Value);
        }

        private bool IsValid()
        {
            // Only these four names are checked, so the result covers exactly the rules added in
            // AddValidationRules.
            return IsValid(nameof(PGain), nameof(IGain), nameof(DGain), nameof(CutOffFrequency));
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

        public override void OnViewExecutorChange(ControlModeAnglePidModel model)
        {
            // A null model, or one flagged ChangeForbidden, leaves every value untouched.
            if (model == null)
            {
                return;
            }

            if (model.ChangeForbidden)
            {
                return;
            }
            
            // The gains count any difference at all, so even a tiny float deviation rewrites the
            // property through its setter as current-culture text; a current 1.5 against a
            // reported 1.5 writes nothing.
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

            // The cut-off frequency uses a tolerance instead: a current 100 against a reported
            // 100.00005 differs by 0.00005, below 0.0001, and is left as it is.
            if (!model.ChangeForbidden && Math.Abs(_cutOffFrequency.Value - model.CutOffFrequency) > 0.0001)
            {
                CutOffFrequency = model.CutOffFrequency.ToString(CultureInfo.CurrentCulture);
            }
        }

        /// <summary>
        /// CutOffFrequencyText, CutOffFrequency and CutOffFrequencyState all read and write the
        /// same backing field, so a change through one shows in the others.
        /// </summary>
        public string CutOffFrequencyText
        {
            get => _cutOffFrequency.Representation;
            set => SetProperty(ref _cutOffFrequency, value);
        }

        public string CutOffFrequency
        {
            get => _cutOffFrequency.Representation;
            set => SetProperty(ref _cutOffFrequency, value);
        }

        public string CutOffFrequencyState
        {
            get => _cutOffFrequency.Representation;
            set
            {
                // The callback forwards the float currently held in _cutOffFrequency to the
                // executor's state; whether and when it runs is decided by SetPropertyIfStable.
                SetPropertyIfStable(_cutOffFrequency, () =>
                {
                    ViewExecutorModule.ChangeCutOffFrequencyValueInState(_cutOffFrequency.Value);
                });
            }
        }
    }
}
