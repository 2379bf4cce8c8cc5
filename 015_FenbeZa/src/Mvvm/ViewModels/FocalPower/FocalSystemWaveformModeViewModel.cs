/*
 * Keeps a waveform mode's settings in step between bound UI fields, the view executor's model
 * state and the device: range minimum and maximum, period, staircase step count, waveform and
 * trigger. Numeric settings live in FloatDataModel fields and are exposed through three string
 * properties each: a plain one that rounds, checks and sends to the device, a State one that
 * writes into executor state, and a Text one that validation rules are keyed on. Executor changes
 * come back through OnViewExecutorChange, which writes a value back only when it differs from the
 * current one. A nested continuous mode view model is set up and registered alongside this one and
 * shares its model through ContinuousModeModel.
 */
using FenbeZa.Dto;
using FenbeZa.Mvvm.Models.FocalPower;
using FenbeZa.Mvvm.ViewExecutors.FocalPower;
using FenbeZa.Resources;
using FenbeZa.Utils;
using GeneralModuleUi.Dto;
using GeneralModuleUi;
using GeneralModuleUi.Mvvm.Module.Model;
using GeneralModuleUi.Mvvm.Module.ViewModel;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Windows.Input;
using Prism.Commands;
using Unity;


namespace FenbeZa.Mvvm.ViewModels.FocalPower
{
    public class
        FocalSystemWaveformModeViewModel : AbstractFocalSystemGridPlotViewModel<IFocalSystemWaveformModeViewExecutor,
            FocalSystemWaveformModeModel, FocalSystemWaveformModeViewModel, FocalWaveformDataRow>
    {
        /// <summary>
        /// Written through the SelectedWaveform setter and by OnViewExecutorChange; SetToDevice
        /// sends it as it stands.
        /// </summary>
        private string _selectedWaveform;
        /// <summary>
        /// Stays null until OnViewExecutorChange first sees a trigger that differs from the current
        /// one and copies the model's trigger list.
        /// </summary>
        private ObservableCollection<string> _triggerTypes;
        private string _selectedTrigger;
        private float _minimumFocalPower;
        private float _maximumFocalPower;
        private bool _isRealTime;
        private bool _isModeSelected;
        private bool _isRunning;

        /// <summary>
        /// Resolved by name from the container; PostConstructor and PostRegistration drive its
        /// setup, so it must be injected before either runs.
        /// </summary>
        [Dependency(FenbeZaConstants.FocalSystemContinuousModeViewModelSpecificNameWaveform)]
        public FocalSystemContinuousModeViewModel ContinuousModeViewModel { get; set; }

        /// <summary>
        /// Starts as an empty collection, unlike the trigger list, and is replaced with a copy
        /// whenever the model's selected waveform differs.
        /// </summary>
        private ObservableCollection<string> _waveformTypes = new ObservableCollection<string>();

        public ICommand NumberOfStaircaseStepsFocusLostCommand { get; set; }
        public ICommand PeriodFocusLostCommand { get; set; }
        public ICommand RangeMaxFocusLostCommand { get; set; }
        public ICommand RangeMinFocusLostCommand { get; set; }
        public ICommand AddCurrentRowToGridCommand { get; set; }

        /// <summary>
        /// The period starts at 1000, while the range and step fields start at 0.
        /// </summary>
        private FloatDataModel _period = new FloatDataModel(1000);
        private FloatDataModel _rangeMin = new FloatDataModel(0);
        /// <summary>
        /// With both range bounds starting at 0, the RangeMin setter drops any new minimum at or
        /// above 0 until a larger maximum has been set.
        /// </summary>
        private FloatDataModel _rangeMax = new FloatDataModel(0);
        private FloatDataModel _numberOfStaircaseSteps = new FloatDataModel(0);

        /// <summary>
        /// Each focus-lost command pushes its current field value both to state and to the device,
        /// while paging and grid commands are forwarded to the executor.
        /// </summary>
        public FocalSystemWaveformModeViewModel() : base(5)
        {
            NumberOfStaircaseStepsFocusLostCommand = new DelegateCommand(NumberOfStaircaseStepsFocusLost);
            PeriodFocusLostCommand = new DelegateCommand(PeriodFocusLost);
            RangeMaxFocusLostCommand = new DelegateCommand(RangeMaxFocusLost);
            RangeMinFocusLostCommand = new DelegateCommand(RangeMinFocusLost);
            AddCurrentRowToGridCommand = new DelegateCommand(AddCurrentRowToGrid);
            AddRowToGridCommand = new DelegateCommand(AddRowToGrid);
            DeleteRowsCommand = new DelegateCommand<object>(DeleteRows);
            InsertRowCommand = new DelegateCommand<object>(InsertRow);
            NextPageCommand = new DelegateCommand(() =>
            {
                ViewExecutorModule.StepPointsNextPage();
            });
            PreviousPageCommand = new DelegateCommand(() =>
            {
                ViewExecutorModule.StepPointsPreviousPage();
            });
            // Grid edits are applied to the plot when the grid loses focus, receiving the edited
            // row.
            DataGridFocusLostCommand = new DelegateCommand<FocalWaveformDataRow>(UpdatePlotValues);
        }

        private void AddCurrentRowToGrid()
        {
            ViewExecutorModule.AddCurrentRowToGrid();
        }

        /// <summary>
        /// Writes to state first, then to the device, passing the real-time flag and the current
        /// validation result along with the value.
        /// </summary>
        private void RangeMinFocusLost()
        {
            ViewExecutorModule.ChangeRangeMinInState(_rangeMin.Value);
            ViewExecutorModule.ChangeRangeMinInDeviceAsync(_rangeMin.Value, _isRealTime, IsValid());
        }

        private void RangeMaxFocusLost()
        {
            ViewExecutorModule.ChangeRangeMaxInState(_rangeMax.Value);
            ViewExecutorModule.ChangeRangeMaxInDeviceAsync(_rangeMax.Value, _isRealTime, IsValid());
        }

        /// <summary>
        /// The float period is truncated to int before it is written, so 1000.9 would go out as
        /// 1000.
        /// </summary>
        private void PeriodFocusLost()
        {
            ViewExecutorModule.ChangePeriodInState((int) _period.Value);
            ViewExecutorModule.ChangePeriodInDeviceAsync((int) _period.Value, _isRealTime, IsValid());
        }

        private void NumberOfStaircaseStepsFocusLost()
        {
            ViewExecutorModule.ChangeStaircaseInState((int) _numberOfStaircaseSteps.Value);
            ViewExecutorModule.ChangeStaircaseInDeviceAsync((int) _numberOfStaircaseSteps.Value, _isRealTime,
                IsValid());
        }



        //####################################################################################################
        //######################################################################################
        //Properties

        public bool IsRealTime
        {
            get => _isRealTime;
            set => SetProperty(ref _isRealTime, value);
        }

        /// <summary>
        /// Private and not raised as a change; it is set only from OnViewExecutorChange, and a true
        /// value pushes the current waveform back into state.
        /// </summary>
        private bool IsModeSelected
        {
            get => _isModeSelected;
            set
            {
                _isModeSelected = value;
                if (value)
                {
                    ViewExecutorModule.ChangeWaveformTypeInState(SelectedWaveform);
                }
            }
        }

        public string SelectedWaveform
        {
            get => _selectedWaveform;
            set
            {
                if (_selectedTrigger == value) return;

                SetProperty(ref _selectedWaveform, value);
                ViewExecutorModule.ChangeWaveformTypeInState(value);

                // The device write is handed to SetWhenAvailable along with the period field, and
                // the lambda reads _selectedWaveform when it runs.
                SetWhenAvailable(_period, () =>
                {
                    ViewExecutorModule.ChangeWaveformTypeInDeviceAsync(_selectedWaveform, _isRealTime, IsValid());
                });
            }
        }

        /// <summary>
        /// Any assignment, including one from OnViewExecutorChange, also forwards the running flag
        /// to ToggleRunning.
        /// </summary>
        public bool IsRunning
        {
            get => _isRunning;
            set
            {
                SetProperty(ref _isRunning, value);
                ViewExecutorModule.ToggleRunning(value);
            }
        }

        public ObservableCollection<string> TriggerTypes
        {
            get => _triggerTypes;
            set => SetProperty(ref _triggerTypes, value);
        }

        /// <summary>
        /// Any assignment writes the trigger into executor state, even when it matches the current
        /// one.
        /// </summary>
        public string SelectedTrigger
        {
            get => _selectedTrigger;
            set
            {
                SetProperty(ref _selectedTrigger, value);
                ViewExecutorModule.ChangeTriggerInState(value);
            }
        }

        public float MinimumFocalPower
        {
            get => _minimumFocalPower;
            set => SetProperty(ref _minimumFocalPower, value);
        }

        public float MaximumFocalPower
        {
            get => _maximumFocalPower;
            set => SetProperty(ref _maximumFocalPower, value);
        }

        public string Period
        {
            get => _period.Representation;
            set
            {
                value = Math.Round(Convert.ToDouble(value), 0).ToString(CultureInfo.CurrentCulture);
                var tmpVal = GeneralModuleUiConstants.DoubleStringToFloatString(value);

                // Stops when SetProperty returns false, and a NaN period is kept in the field but
                // never sent to the device.
                if (!SetProperty(ref _period, tmpVal)) return;
                if (float.IsNaN(_period.Value)) return;

                SetWhenAvailable(_period, () =>
                {
                    ViewExecutorModule.ChangePeriodInDeviceAsync((int) _period.Value, _isRealTime, IsValid());
                });
            }
        }

        /// <summary>
        /// The incoming value is not read; SetPropertyIfStable is given the field, and its callback
        /// writes the current period into state.
        /// </summary>
        public string PeriodState
        {
            get => _period.Representation;
            set
            {
                SetPropertyIfStable(_period, () =>
                {
                    ViewExecutorModule.ChangePeriodInState((int) _period.Value);
                });
            }
        }

        /// <summary>
        /// Accepts only whole numbers, so "12.5" or an empty string leave the period unchanged; the
        /// period validation rule is keyed on this name.
        /// </summary>
        public string PeriodText
        {
            get => _period.Representation;
            set
            {
                if (int.TryParse(value, out var tmpVal))
                {
                    SetProperty(ref _period, tmpVal.ToString());
                }
            }
        }

        /// <summary>
        /// Rounds to three decimals, so "1.23456" becomes 1.235, and drops the value unless it is
        /// strictly below the current maximum.
        /// </summary>
        public string RangeMin
        {
            get => _rangeMin.Representation;
            set
            {
                value = Math.Round(Convert.ToDouble(value), 3).ToString(CultureInfo.CurrentCulture);
                var tmpVal = GeneralModuleUiConstants.DoubleStringToFloatString(value);

                if (_rangeMax.Value <= Convert.ToSingle(tmpVal)) return;
                if (!SetProperty(ref _rangeMin, tmpVal)) return;
                if (float.IsNaN(_rangeMin.Value)) return;

                SetWhenAvailable(_rangeMin, () =>
                {
                    ViewExecutorModule.ChangeRangeMinInDeviceAsync(_rangeMin.Value, _isRealTime, IsValid());
                });
            }
        }

        public string RangeMinState
        {
            get => _rangeMin.Representation;
            set
            {
                SetPropertyIfStable(_rangeMin, () =>
                {
                    ViewExecutorModule.ChangeRangeMinInState(_rangeMin.Value);
                });
            }
        }

        public string RangeMinText
        {
            get => _rangeMin.Representation;
            // Passes the raw string straight to SetProperty without rounding or the bound check
            // that RangeMin applies.
            set => SetProperty(ref _rangeMin, value);
        }

        /// <summary>
        /// Mirror of RangeMin: the new maximum is dropped unless it is strictly above the current
        /// minimum.
        /// </summary>
        public string RangeMax
        {
            get => _rangeMax.Representation;
            set
            {
                value = Math.Round(Convert.ToDouble(value), 3).ToString(CultureInfo.CurrentCulture);
                var tmpVal = GeneralModuleUiConstants.DoubleStringToFloatString(value);

                if (_rangeMin.Value >= Convert.ToSingle(tmpVal)) return;
                if (!SetProperty(ref _rangeMax, tmpVal)) return;
                if (float.IsNaN(_rangeMax.Value)) return;

                SetWhenAvailable(_rangeMax, () =>
                {
                    ViewExecutorModule.ChangeRangeMaxInDeviceAsync(_rangeMax.Value, _isRealTime, IsValid());
                });
            }
        }

        public string RangeMaxState
        {
            get => _rangeMax.Representation;
            set
            {
                SetPropertyIfStable(_rangeMax, () =>
                {
                    ViewExecutorModule.ChangeRangeMaxInState(_rangeMax.Value);
                });
            }
        }

        public string RangeMaxText
        {
            get => _rangeMax.Representation;
            set => SetProperty(ref _rangeMax, value);
        }

        /// <summary>
        /// Same path as Period: rounded to a whole number, NaN kept but not sent, device write
        /// handed to SetWhenAvailable.
        /// </summary>
        public string NumberOfStaircaseSteps
        {
            get => _numberOfStaircaseSteps.Representation;
            set
            {
                value = Math.Round(Convert.ToDouble(value), 0).ToString(CultureInfo.CurrentCulture);
                var tmpVal = GeneralModuleUiConstants.DoubleStringToFloatString(value);

                if (!SetProperty(ref _numberOfStaircaseSteps, tmpVal)) return;
                if (float.IsNaN(_numberOfStaircaseSteps.Value)) return;

                SetWhenAvailable(_numberOfStaircaseSteps, () =>
                {
                    ViewExecutorModule.ChangeStaircaseInDeviceAsync((int) _numberOfStaircaseSteps.Value, _isRealTime,
                        IsValid());
                });
            }
        }

        public string NumberOfStaircaseStepsState
        {
            get => _numberOfStaircaseSteps.Representation;
            set
            {
                SetPropertyIfStable(_numberOfStaircaseSteps, () =>
                {
                    ViewExecutorModule.ChangeStaircaseInState((int) _numberOfStaircaseSteps.Value);
                });
            }
        }

        /// <summary>
        /// Accepts only whole numbers, as PeriodText does; the staircase validation rule is keyed
        /// on this name.
        /// </summary>
        public string NumberOfStaircaseStepsText
        {
            get => _numberOfStaircaseSteps.Representation;
            set
            {
                if (int.TryParse(value, out var tmpVal))
                {
                    SetProperty(ref _numberOfStaircaseSteps, tmpVal.ToString());
                }
            }
        }

        /// <summary>
        /// The continuous view model's platform executor and the view model itself are set up
        /// first, so that its model can be attached as ContinuousModeModel, forced to real time,
        /// and then used by base.PostConstructor.
        /// </summary>
        public override void PostConstructor()
        {
            ContinuousModeViewModel.ViewExecutorPlatform.PostConstructor();
            ContinuousModeViewModel.PostConstructor();

            ViewExecutorModule.Model.ContinuousModeModel = ContinuousModeViewModel.ViewExecutorModule.Model;
            ViewExecutorModule.Model.ContinuousModeModel.IsRealTime = true;
            base.PostConstructor();
        }

        /// <summary>
        /// Registers the nested view model before asking the executor to read current values from
        /// the device.
        /// </summary>
        public override void PostRegistration()
        {
            ContinuousModeViewModel.PostRegistration();
            ViewExecutorModule.GetValuesFromDevice();
        }

        /// <summary>
        /// Range rules for both bound names use these limits, and the state range is set a quarter
        /// span inside them; for 0 and 8 the span is 8, so state gets minimum 2 and maximum 6.
        /// </summary>
        public void SetFocalPowerBoundaries(float minimum, float maximum)
        {
            MinimumFocalPower = minimum;
            MaximumFocalPower = maximum;
            // Rules.AddRange is called on each call, so repeated calls keep adding rules for the
            // same names.
            Rules.AddRange(
                nameof(RangeMaxText),
                Localization.FocalRange,
                _minimumFocalPower,
                _maximumFocalPower,
                x => x._rangeMax.Value,
                true,
                true
            );
            Rules.AddRange(
                nameof(RangeMinText),
                Localization.FocalRange,
                _minimumFocalPower,
                _maximumFocalPower,
                x => x._rangeMin.Value,
                true,
                true
            );
            ViewExecutorModule.ChangeRangeMinInState(MinimumFocalPower +
                                                     ((MaximumFocalPower - MinimumFocalPower) / 4));
            ViewExecutorModule.ChangeRangeMaxInState(MaximumFocalPower -
                                                     ((MaximumFocalPower - MinimumFocalPower) / 4));
            // Passes the same bounds to the nested continuous view model.
            ContinuousModeViewModel.SetFocalPowerBoundaries(minimum, maximum);
        }

        /// <summary>
        /// Period and staircase limits come from fixed constants, unlike the focal range limits,
        /// which wait for SetFocalPowerBoundaries.
        /// </summary>
        protected override void AddValidationRules()
        {
            Rules.AddRange(
                nameof(PeriodText),
                Localization.Period,
                FenbeZaConstants.Limits.PeriodMin,
                FenbeZaConstants.Limits.PeriodMax,
                x => x._period.Value,
                true,
                true
            );
            Rules.AddRange(
                nameof(NumberOfStaircaseStepsText),
                Localization.NumberOfStaircaseSteps,
                FenbeZaConstants.Limits.StaircaseMin,
                FenbeZaConstants.Limits.StaircaseMax,
                x => x._numberOfStaircaseSteps.Value,
                true,
                true
            );
        }

        public ObservableCollection<string> WaveformTypes
        {
            get => _waveformTypes;
            set => SetProperty(ref _waveformTypes, value);
        }

        /// <summary>
        /// A null model is ignored; each value is compared first so that setters with device writes
        /// are reached only on a real difference.
        /// </summary>
        public override void OnViewExecutorChange(FocalSystemWaveformModeModel model)
        {
            if (model == null) return;

            // The trigger list is replaced only when the selected trigger differs, so a changed
            // list with an unchanged selection is not picked up.
            if (SelectedTrigger != model.SelectedTrigger)
            {
                TriggerTypes = new ObservableCollection<string>(model.TriggerTypes);
                SelectedTrigger = model.SelectedTrigger;
            }

            if (SelectedWaveform != model.SelectedWaveform)
            {
                WaveformTypes = new ObservableCollection<string>(model.WaveformTypes);
                SelectedWaveform = model.SelectedWaveform;
            }

            if (!ObservableCollectionEquals(StepPointsChart, model.StepPointsChart))
                StepPointsChart = model.StepPointsChart;

            if (IsRealTime != model.IsRealTime)
                IsRealTime = model.IsRealTime;

            // Float values coming back from the model are compared with a tolerance. This keeps
            // rounding noise from writing the value back through the setter and re-sending it to
            // the device. When the new maximum is not above the current minimum, the minimum is set
            // first, since each setter drops a value on the wrong side of the other bound.
            if (model.RangeMax <= _rangeMin.Value && Math.Abs(_rangeMin.Value - model.RangeMin) > 0.0001)
                RangeMin = model.RangeMin.ToString(CultureInfo.CurrentCulture);

            // The float tolerance keeps rounding noise from reaching the RangeMax setter.
            if (Math.Abs(_rangeMax.Value - model.RangeMax) > 0.0001)
                RangeMax = model.RangeMax.ToString(CultureInfo.CurrentCulture);

            if (Math.Abs(_rangeMin.Value - model.RangeMin) > 0.0001)
                RangeMin = model.RangeMin.ToString(CultureInfo.CurrentCulture);

            // Compared after truncating the float period to int, so 1000.4 and 1000 count as
            // equal.
            if ((int) _period.Value != model.Period)
                Period = model.Period.ToString(CultureInfo.CurrentCulture);

            if ((int) _numberOfStaircaseSteps.Value != model.Staircase)
                NumberOfStaircaseSteps = model.Staircase.ToString(CultureInfo.CurrentCulture);

            if (PointsDataPageOffset != model.StepPointsPageOffset)
                PointsDataPageOffset = model.StepPointsPageOffset;

            if (PointsDataRowsPerPage != model.StepPointsRowsPerPage)
                PointsDataRowsPerPage = model.StepPointsRowsPerPage;

            if (PointsDataNumberOfRows != model.StepPointsNumberOfRows)
                PointsDataNumberOfRows = model.StepPointsNumberOfRows;

            // Compared by reference, unlike the chart, which goes through
            // ObservableCollectionEquals.
            if (StepPoints != model.RenderedStepPoints)
                StepPoints = model.RenderedStepPoints;

            if (Math.Abs(ProgressValue - model.ProgressValue) > 0.0001)
                ProgressValue = model.ProgressValue;

            if (SettingPointsInProgress != model.SettingPointsInProgress)
                SettingPointsInProgress = model.SettingPointsInProgress;

            if (IsModeSelected != model.IsModeSelected)
                IsModeSelected = model.IsModeSelected;

            // Checked last, so a change here calls ToggleRunning after every other value has been
            // applied.
            if (IsRunning != model.IsRunning)
                IsRunning = model.IsRunning;
        }

        /// <summary>
        /// Sends all settings in one call, maximum before minimum, with period and steps truncated
        /// to int.
        /// </summary>
        public void SetToDevice()
        {
            ViewExecutorModule.SetToDevice(_rangeMax.Value, _rangeMin.Value, _selectedWaveform, _selectedTrigger,
                (int) _period.Value,
                (int) _numberOfStaircaseSteps.Value);
        }

        /// <summary>
        /// Pairs each view model with the function that picks its model: this view model with its
        /// own model, and the continuous view model with ContinuousModeModel.
        /// </summary>
        protected override IList<(Func<FocalSystemWaveformModeViewModel, IWidgetViewModel>,
                Func<FocalSystemWaveformModeModel, AbstractWidgetModel>)>
            ViewModelsFunctionEventList =>
            new List<(Func<FocalSystemWaveformModeViewModel, IWidgetViewModel>, Func<FocalSystemWaveformModeModel,
                    AbstractWidgetModel>)>
            {
                (a => a, a => a),
                (a => a.ContinuousModeViewModel, a => a.ContinuousModeModel)
            };
    }
}
