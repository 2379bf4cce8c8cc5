/*
 * Edits four limits of a linear output stage for one axis (current limit, average-limit period,
 * average-limit sum and cooldown period) and moves them between the view, the view executor's
 * state and the device. Each value lives in one FloatDataModel field that three string properties
 * share. The *Text properties serve editing and validation. The plain-named properties take values
 * pushed from the executor and request a device write. The *State properties only update executor
 * state. Losing focus on an input commits the edited value to state and then to the device,
 * passing the real-time flag and the combined validity. PostRegistration binds the executor to the
 * axis and then loads the device values.
 */
using System;
using System.Globalization;
using System.Windows.Input;
using GeneralModuleUi.Dto;
using GeneralModuleUi.Mvvm.Module.ViewModel;
using MrE2Module.Mvvm.Models.OutputStage;
using MrE2Module.Mvvm.ViewExecutors.OutputStage;
using MrE2Module.Resources.Localization;
using MrE2Module.Utils;
using MrE2ModuleSdk.Dto;
using Unity;
using DelegateCommand = Prism.Commands.DelegateCommand;

namespace MrE2Module.Mvvm.ViewModels.OutputStage
{
    public class OutputSignalLinearOutputStageViewModel : AbstractWidgetRealTimeSliderViewModel<
        IOutputSignalLinearOutputStageViewExecutor,
        OutputSignalLinearOutputStageModel, OutputSignalLinearOutputStageViewModel>
    {
        /// <summary>
        /// Set once in the constructor and read by WriteValuesToDevice, PostRegistration and the
        /// executor-facing setters. The focus-lost commands instead use the constructor argument
        /// captured in their lambdas, which holds the same value.
        /// </summary>
        private EAxis Axis { get; set; }
        /// <summary>
        /// Kept in step with the executor model by OnViewExecutorChange and passed with every
        /// asynchronous device write in this class; WriteValuesToDevice does not pass it.
        /// </summary>
        private bool _isRealTime = false;

        #region commands
        public ICommand CurrentLimitFocusLostCommand { get; set; }
        public ICommand AverageLimitPeriodFocusLostCommand { get; set; } 
        public ICommand AverageLimitSumFocusLostCommand { get; set; }
        public ICommand CooldownPeriodFocusLostCommand { get; set; }
        #endregion

        #region device values

        /// <summary>
        /// Each field starts at 0 and is the single backing store for its Text, plain and State
        /// properties, so a change made through any one of them shows through the other two.
        /// </summary>
        private FloatDataModel _currentLimit = new FloatDataModel(0f);
        private FloatDataModel _averageLimitPeriod = new FloatDataModel(0f);
        private FloatDataModel _averageLimitSum = new FloatDataModel(0f);
        private FloatDataModel _cooldownPeriod = new FloatDataModel(0f);
        #endregion

        [InjectionConstructor]
        public OutputSignalLinearOutputStageViewModel(EAxis axis)
        {
            Axis = axis;

            #region commands
            // Each lambda captures axis, so a command always targets the axis this instance was
            // built for.
            CurrentLimitFocusLostCommand = new DelegateCommand(() => CurrentLimitFocusLost(axis));
            AverageLimitPeriodFocusLostCommand = new DelegateCommand(() => AverageLimitPeriodFocusLost(axis));
            AverageLimitSumFocusLostCommand = new DelegateCommand(() => AverageLimitSumFocusLost(axis));
            CooldownPeriodFocusLostCommand = new DelegateCommand(() => CooldownPeriodFocusLost(axis));
            #endregion
        }

        #region commands actions
        /// <summary>
        /// All four focus-lost handlers follow the same order: record the field value in executor
        /// state first, then request the device write with the real-time flag and the result of
        /// IsValid(). Validity covers all four fields, so one out-of-range neighbour marks this
        /// write invalid too.
        /// </summary>
        private void CooldownPeriodFocusLost(EAxis axis)
        {
            ViewExecutorModule.ChangeValueInState(EOutputSignalLinearOutputStage.CooldownPeriod, axis, _cooldownPeriod.Value);
            ViewExecutorModule.ChangeValueInDeviceAsync(EOutputSignalLinearOutputStage.CooldownPeriod, axis, _cooldownPeriod.Value, _isRealTime, IsValid());
        }

        private void AverageLimitSumFocusLost(EAxis axis)
        {
            ViewExecutorModule.ChangeValueInState(EOutputSignalLinearOutputStage.AverageLimitSum, axis, _averageLimitSum.Value);
            ViewExecutorModule.ChangeValueInDeviceAsync(EOutputSignalLinearOutputStage.AverageLimitSum, axis, _averageLimitSum.Value, _isRealTime, IsValid());
        }

        private void AverageLimitPeriodFocusLost(EAxis axis)
        {
            ViewExecutorModule.ChangeValueInState(EOutputSignalLinearOutputStage.AverageLimitPeriod, axis, _averageLimitPeriod.Value);
            ViewExecutorModule.ChangeValueInDeviceAsync(EOutputSignalLinearOutputStage.AverageLimitPeriod, axis, _averageLimitPeriod.Value, _isRealTime, IsValid());
        }

        private void CurrentLimitFocusLost(EAxis axis)
        {
            ViewExecutorModule.ChangeValueInState(EOutputSignalLinearOutputStage.CurrentLimit, axis, _currentLimit.Value);
            ViewExecutorModule.ChangeValueInDeviceAsync(EOutputSignalLinearOutputStage.CurrentLimit, axis, _currentLimit.Value, _isRealTime, IsValid());
        }
        #endregion

        /// <summary>
        /// Writes to device and state only when every field passes its range rule; if any one
        /// fails, nothing is written, not even the valid ones. The order is fixed: current limit,
        /// average-limit period, average-limit sum, cooldown period.
        /// </summary>
        public void WriteValuesToDevice()
        {
            if (IsValid())
            {
                ViewExecutorModule.ChangeValueInDeviceAndState(EOutputSignalLinearOutputStage.CurrentLimit, Axis, _currentLimit.Value);
                ViewExecutorModule.ChangeValueInDeviceAndState(EOutputSignalLinearOutputStage.AverageLimitPeriod, Axis, _averageLimitPeriod.Value);
                ViewExecutorModule.ChangeValueInDeviceAndState(EOutputSignalLinearOutputStage.AverageLimitSum, Axis, _averageLimitSum.Value);
                ViewExecutorModule.ChangeValueInDeviceAndState(EOutputSignalLinearOutputStage.CooldownPeriod, Axis, _cooldownPeriod.Value);
            }
        }

        /// <summary>
        /// The axis is set on the executor before values are requested, so the read happens only
        /// after the executor has been given this instance's axis.
        /// </summary>
        public override void PostRegistration()
        {
            ViewExecutorModule.SetAxis(Axis);
            ViewExecutorModule.GetValuesFromDevice();
        }

        #region validation
        /// <summary>
        /// Each rule binds a Text property name to a localized message, a min/max pair from
        /// MrE2Constants.Limits and a selector on the backing field, so the check reads the stored
        /// number rather than the text. IsValid() below queries exactly these four names.
        /// </summary>
        protected override void AddValidationRules()
        {
            Rules.AddRange(nameof(CurrentLimitText),
                Localization.OutputSignal_LinearOutputStage_Validation_CurrentLimit,
                MrE2Constants.Limits.CurrentLimitMin,MrE2Constants.Limits.CurrentLimitMax, x => x._currentLimit.Value);
            Rules.AddRange(nameof(AverageLimitPeriodText),
                Localization.OutputSignal_LinearOutputStage_Validation_AverageLimitPeriod,
                MrE2Constants.Limits.AverageLimitPeriodMin,MrE2Constants.Limits.AverageLimitPeriodMax, x => x._averageLimitPeriod.Value);
            Rules.AddRange(nameof(AverageLimitSumText),
                Localization.OutputSignal_LinearOutputStage_Validation_AverageLimitSum,
                MrE2Constants.Limits.AverageLimitSumMin,MrE2Constants.Limits.AverageLimitSumMax, x => x._averageLimitSum.Value);
            Rules.AddRange(nameof(CooldownPeriodText),
                Localization.OutputSignal_LinearOutputStage_Validation_CooldownPeriod,
                MrE2Constants.Limits.CooldownPeriodMin, MrE2Constants.Limits.CooldownPeriodMax, x => x._cooldownPeriod.Value);
        }
        #endregion

        public bool IsRealTimeInputEnabled
        {
            get => _isRealTime;
            set => SetProperty(ref _isRealTime, value);
        }

        /// <summary>
        /// The view edits through these; the setter only stores into the shared field, and the
        /// executor hears of the value when the matching focus-lost command runs.
        /// </summary>
        public string CurrentLimitText
        {
            get => _currentLimit.Representation;
            set => SetProperty(ref _currentLimit, value);
        }

        public string AverageLimitPeriodText
        {
            get => _averageLimitPeriod.Representation;
            set => SetProperty(ref _averageLimitPeriod, value);
        }

        public string AverageLimitSumText
        {
            get => _averageLimitSum.Representation;
            set => SetProperty(ref _averageLimitSum, value);
        }

        public string CooldownPeriodText
        {
            get => _cooldownPeriod.Representation;
            set => SetProperty(ref _cooldownPeriod, value);
        }

        /// <summary>
        /// True only when all four Text properties pass their range rules.
        /// </summary>
        private bool IsValid()
        {
            return IsValid(nameof(CurrentLimitText), nameof(AverageLimitPeriodText),
                nameof(AverageLimitSumText), nameof(CooldownPeriodText));
        }

        #region ViewExecutor
        /// <summary>
        /// Receives values pushed from the executor through OnViewExecutorChange. A device write is
        /// requested only when SetProperty reports a change and the stored value is not NaN; a
        /// value that comes out as NaN still updates the field but is not forwarded.
        /// </summary>
        public string CurrentLimit
        {
            get => _currentLimit.Representation;
            set
            {
                var hasChanges = SetProperty(ref _currentLimit, value);
                if (hasChanges && !double.IsNaN(_currentLimit.Value))
                {
                    SetWhenAvailable(_currentLimit, () =>
                    {
                        ViewExecutorModule.ChangeValueInDeviceAsync(EOutputSignalLinearOutputStage.CurrentLimit, Axis, _currentLimit.Value, _isRealTime, IsValid());
                    });
                }
            }
        }

        public string AverageLimitPeriod
        {
            get => _averageLimitPeriod.Representation;
            set
            {
                var hasChanges = SetProperty(ref _averageLimitPeriod, value);
                if (hasChanges && !double.IsNaN(_averageLimitPeriod.Value))
                {
                    SetWhenAvailable(_averageLimitPeriod, () =>
                    {
                        ViewExecutorModule.ChangeValueInDeviceAsync(EOutputSignalLinearOutputStage.AverageLimitPeriod, Axis, _averageLimitPeriod.Value, _isRealTime, IsValid());
                    });
                }
            }
        }

        public string AverageLimitSum
        {
            get => _averageLimitSum.Representation;
            set
            {
                var hasChanges = SetProperty(ref _averageLimitSum, value);
                if (hasChanges && !double.IsNaN(_averageLimitSum.Value))
                {
                    SetWhenAvailable(_averageLimitSum, () =>
                    {
                        ViewExecutorModule.ChangeValueInDeviceAsync(EOutputSignalLinearOutputStage.AverageLimitSum, Axis, _averageLimitSum.Value, _isRealTime, IsValid());
                    });
                }
            }
        }

        public string CooldownPeriod
        {
            get => _cooldownPeriod.Representation;
            set
            {
                var hasChanges = SetProperty(ref _cooldownPeriod, value);
                if (hasChanges && !double.IsNaN(_cooldownPeriod.Value))
                {
                    SetWhenAvailable(_cooldownPeriod, () =>
                    {
                        ViewExecutorModule.ChangeValueInDeviceAsync(EOutputSignalLinearOutputStage.CooldownPeriod, Axis, _cooldownPeriod.Value, _isRealTime, IsValid());
                    });
                }
            }
        }

        /// <summary>
        /// Updates executor state only, through SetPropertyIfStable on the shared field; no device
        /// write is requested from these setters.
        /// </summary>
        public string CurrentLimitState
        {
            get => _currentLimit.Representation;
            set
            {
                SetPropertyIfStable(_currentLimit,
                    () => ViewExecutorModule.ChangeValueInState(EOutputSignalLinearOutputStage.CurrentLimit, Axis, _currentLimit.Value));
            }
        }

        public string AverageLimitPeriodState
        {
            get => _averageLimitPeriod.Representation;
            set
            {
                SetPropertyIfStable(_averageLimitPeriod,
                    () => ViewExecutorModule.ChangeValueInState(EOutputSignalLinearOutputStage.AverageLimitPeriod, Axis, _averageLimitPeriod.Value));
            }
        }

        public string AverageLimitSumState
        {
            get => _averageLimitSum.Representation;
            set
            {
                SetPropertyIfStable(_averageLimitSum,
                    () => ViewExecutorModule.ChangeValueInState(EOutputSignalLinearOutputStage.AverageLimitSum, Axis, _averageLimitSum.Value));
            }
        }

        public string CooldownPeriodState
        {
            get => _cooldownPeriod.Representation;
            set
            {
                SetPropertyIfStable(_cooldownPeriod,
                    () => ViewExecutorModule.ChangeValueInState(EOutputSignalLinearOutputStage.CooldownPeriod, Axis, _cooldownPeriod.Value));
            }
        }

        /// <summary>
        /// Applies an executor model to this view model. A null model, or one with ChangeForbidden
        /// set, is ignored entirely, the real-time flag included.
        /// </summary>
        public override void OnViewExecutorChange(OutputSignalLinearOutputStageModel model)
        {
            if (model == null)
                return;

            if (model.ChangeForbidden)
                return;

            // A value is reassigned only when it differs from the field by more than 0.0001. With
            // the field at 2.5, a model value of 2.50005 is skipped, while 2.6 is formatted in the
            // current culture and assigned to CurrentLimit, whose setter then requests a device
            // write.
            if (Math.Abs(_currentLimit.Value - model.CurrentLimit) > 0.0001)
            {
                CurrentLimit = model.CurrentLimit.ToString(CultureInfo.CurrentCulture);
            }
            if (Math.Abs(_averageLimitPeriod.Value - model.AverageLimitPeriod) > 0.0001)
            {
                AverageLimitPeriod = model.AverageLimitPeriod.ToString(CultureInfo.CurrentCulture);
            }
            if (Math.Abs(_averageLimitSum.Value - model.AverageLimitSum) > 0.0001)
            {
                AverageLimitSum = model.AverageLimitSum.ToString(CultureInfo.CurrentCulture);
            }
            if (Math.Abs(_cooldownPeriod.Value - model.CooldownPeriod) > 0.0001)
            {
                CooldownPeriod = model.CooldownPeriod.ToString(CultureInfo.CurrentCulture);
            }
            // Copied last and only on change. It goes straight to the property, so no device write
            // follows from it.
            if (_isRealTime != model.IsRealTimeInputEnabled)
            {
                IsRealTimeInputEnabled = model.IsRealTimeInputEnabled;
            }
        }
        #endregion
    }
}
