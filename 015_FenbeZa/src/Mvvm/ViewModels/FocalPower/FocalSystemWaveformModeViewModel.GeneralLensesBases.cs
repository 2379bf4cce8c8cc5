using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Windows.Input;
using FenbeZa.Mvvm.Models.FocalPower;
using FenbeZa.Mvvm.ViewExecutors.FocalPower;
using FenbeZa.Resources;
using GeneralLensesModule.Dtos;
using GeneralLensesModule.Mvvm.ViewModels;
using GeneralModuleUi.Dto;
using GeneralModuleUi.Mvvm.Module.Model;
using GeneralModuleUi.Mvvm.Module.ViewModel;
using LorsaLix;
using Prism.Commands;
using Unity;

namespace FenbeZa.Mvvm.ViewModels.FocalPower
{
    /// <summary>
    /// ViewModel for FocalSystemWaveformModeView
    /// </summary>
    public class
        FocalSystemWaveformModeViewModel : AbstractFocalSystemGridPlotViewModel<IFocalSystemWaveformModeViewExecutor,
            FocalSystemWaveformModeModel, FocalSystemWaveformModeViewModel, FocalWaveformDataRow>
    {
        private ObservableCollection<string> _waveformTypes;
        private string _selectedWaveform;
        private FloatDataModel _period;
        private FloatDataModel _rangeMin;
        private FloatDataModel _rangeMax;
        private ObservableCollection<string> _triggerTypes;
        private string _selectedTrigger;
        private float _minimumFocalPower;
        private float _maximumFocalPower;
        private bool _isRealTime;
        private FloatDataModel _numberOfStaircaseSteps;
        private bool _isModeSelected;
        private bool _isRunning;

        [Dependency("FocalSystemContinuousModeViewModelSpecificNameWaveform")]
        public FocalSystemContinuousModeViewModel ContinuousModeViewModel { get; set; }

        public ICommand? NumberOfStaircaseStepsFocusLostCommand { get; set; }
        public ICommand? PeriodFocusLostCommand { get; set; }
        public ICommand? RangeMaxFocusLostCommand { get; set; }
        public ICommand? RangeMinFocusLostCommand { get; set; }
        public ICommand? AddCurrentRowToGridCommand { get; set; }

        /// <summary>
        /// Constructor
        /// </summary>
        public FocalSystemWaveformModeViewModel() : base(5)
        {
            _waveformTypes = new ObservableCollection<string>();
            _period = new FloatDataModel(1000f);
            _rangeMin = new FloatDataModel(default);
            _rangeMax = new FloatDataModel(default);
            _numberOfStaircaseSteps = new FloatDataModel(default);
            NumberOfStaircaseStepsFocusLostCommand = new DelegateCommand(NumberOfStaircaseStepsFocusLost);
            PeriodFocusLostCommand = new DelegateCommand(PeriodFocusLost);
            RangeMaxFocusLostCommand = new DelegateCommand(RangeMaxFocusLost);
            RangeMinFocusLostCommand = new DelegateCommand(RangeMinFocusLost);
            AddCurrentRowToGridCommand = new DelegateCommand(AddCurrentRowToGrid);
            AddRowToGridCommand = new DelegateCommand(AddRowToGrid);
            DeleteRowsCommand = new DelegateCommand<object?>(DeleteRows);
            InsertRowCommand = new DelegateCommand<object?>(InsertRow);
            NextPageCommand = new DelegateCommand(() => ViewExecutorModule.StepPointsNextPage());
            PreviousPageCommand = new DelegateCommand(() => ViewExecutorModule.StepPointsPreviousPage());
            DataGridFocusLostCommand = new DelegateCommand<FocalWaveformDataRow?>(UpdatePlotValues);
        }

        /// <summary>
        /// Grid row edits and paging go to the view executor. The grid itself is refreshed from the
        /// model in OnViewExecutorChange.
        /// </summary>
        private void AddCurrentRowToGrid()
        {
            ViewExecutorModule.AddCurrentRowToGrid();
        }

        /// <summary>
        /// On focus loss the value is written to state first and then sent to the device. IsValid()
        /// is passed along so the device call knows whether the whole form currently passes
        /// validation.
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
        /// The period is truncated to int for both state and device, so a value of 1000.9 is sent
        /// as 1000.
        /// </summary>
        private void PeriodFocusLost()
        {
            ViewExecutorModule.ChangePeriodInState((int)_period.Value);
            ViewExecutorModule.ChangePeriodInDeviceAsync((int)_period.Value, _isRealTime, IsValid());
        }

        private void NumberOfStaircaseStepsFocusLost()
        {
            ViewExecutorModule.ChangeStaircaseInState((int)_numberOfStaircaseSteps.Value);
            ViewExecutorModule.ChangeStaircaseInDeviceAsync((int)_numberOfStaircaseSteps.Value, _isRealTime, IsValid());
        }

        /// <summary>
        /// Gets or sets value if drive is running in realtime
        /// </summary>
        public bool IsRealTime
        {
            get => _isRealTime;
            set => SetProperty(ref _isRealTime, value);
        }

        /// <summary>
        /// Only a change to true republishes the current waveform into state. Clearing the
        /// selection sends nothing.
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

        /// <summary>
        /// Gets waveformtype list
        /// </summary>
        public ObservableCollection<string> WaveformTypes
        {
            get => _waveformTypes;
            set => SetProperty(ref _waveformTypes, value);
        }

        /// <summary>
        /// Gets or sets selected waveformtype
        /// </summary>
        public string SelectedWaveform
        {
            get => _selectedWaveform;
            set
            {
                // The new value is compared against _selectedTrigger, not _selectedWaveform.
                if (_selectedTrigger != value)
                {
                    SetProperty(ref _selectedWaveform, value);
                    ViewExecutorModule.ChangeWaveformTypeInState(value);
                    // The device write goes through SetWhenAvailable keyed on _period.
                    SetWhenAvailable(_period, () => ViewExecutorModule.ChangeWaveformTypeInDeviceAsync(_selectedWaveform,
                        _isRealTime, IsValid()));
                }
            }
        }

        /// <summary>
        /// Gets or sets value if device running
        /// </summary>
        public bool IsRunning
        {
            get => _isRunning;
            // Every assignment, including one coming from the model, is passed on to
            // ToggleRunning.
            set
            {
                SetProperty(ref _isRunning, value);
                ViewExecutorModule.ToggleRunning(value);
            }
        }

        /// <summary>
        /// Gets trigger list
        /// </summary>
        public ObservableCollection<string> TriggerTypes
        {
            get => _triggerTypes;
            set => SetProperty(ref _triggerTypes, value);
        }

        /// <summary>
        /// Gets or sets selected trigger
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

        /// <summary>
        /// Gets or sets minimum boundary received from properties at initialization
        /// </summary>
        public float MinimumFocalPower
        {
            get => _minimumFocalPower;
            set => SetProperty(ref _minimumFocalPower, value);
        }

        /// <summary>
        /// Gets or sets maximum boundary received from properties at initialization
        /// </summary>
        public float MaximumFocalPower
        {
            get => _maximumFocalPower;
            set => SetProperty(ref _maximumFocalPower, value);
        }

        #region Getters and Setters

        /// <summary>
        /// Gets or sets period
        /// </summary>
        public string Period
        {
            get => _period.Representation;
            set
            {
                value = Math.Round(Convert.ToDouble(value)).ToString(CultureInfo.CurrentCulture);
                var stringValue = GeneralModuleUi.GeneralModuleUiConstants.DoubleStringToFloatString(value);
                // The device is only written when SetProperty reports a change and the parsed
                // value is not NaN.
                if (SetProperty(ref _period, stringValue, 3))
                {
                    if (!float.IsNaN(_period.Value))
                    {
                        SetWhenAvailable(_period, () =>
                            ViewExecutorModule.ChangePeriodInDeviceAsync((int)_period.Value, _isRealTime,
                                IsValid()));
                    }
                }
            }
        }

        /// <summary>
        /// State variable representation of period. This should be used to handle user input. Device input or app processed input should use <see cref="Period"/>. Once value is given (call from <see cref="PeriodState"/>), <see cref="Period"/> should be setted directly via <see cref="FloatDataModel.Set"/>
        /// </summary>
        public string PeriodState
        {
            get => _period.Representation;
            // This updates app state only. The device is written through Period or through the
            // focus-lost command.
            set => SetPropertyIfStable(_period, () => ViewExecutorModule.ChangePeriodInState((int)_period.Value));
        }

        /// <summary>
        /// Text representation of period. This should be used to represent period in view textboxes
        /// </summary>
        public string PeriodText
        {
            get => _period.Representation;
            set
            {
                // Only whole-number text is accepted. Input such as "12.5" or "" is ignored and
                // the previous period is kept.
                var containsNumber = int.TryParse(value, out var number);
                if (containsNumber)
                {
                    SetProperty(ref _period, number.ToString(), 3);
                }
            }
        }

        /// <summary>
        /// Gets or sets range minimal value
        /// </summary>
        public string RangeMin
        {
            get => _rangeMin.Representation;
            set
            {
                // The value is rounded to 3 decimals, so 1.23456 becomes 1.235.
                value = Math.Round(Convert.ToDouble(value), 3).ToString(CultureInfo.CurrentCulture);
                var stringValue = GeneralModuleUi.GeneralModuleUiConstants.DoubleStringToFloatString(value);
                // A new minimum is accepted only if it is strictly below the current maximum.
                // Equal or larger values are silently dropped.
                if (_rangeMax.Value > Convert.ToSingle(stringValue))
                {
                    if (SetProperty(ref _rangeMin, stringValue, 3))
                    {
                        if (!float.IsNaN(_rangeMin.Value))
                        {
                            SetWhenAvailable(_rangeMin, () =>
                                ViewExecutorModule.ChangeRangeMinInDeviceAsync(_rangeMin.Value, _isRealTime,
                                    IsValid()));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// State variable representation of rangeMin. This should be used to handle user input. Device input or app processed input should use <see cref="RangeMin"/>. Once value is given (call from <see cref="RangeMinState"/>), <see cref="RangeMin"/> should be setted directly via <see cref="FloatDataModel.Set"/>
        /// </summary>
        public string RangeMinState
        {
            get => _rangeMin.Representation;
            set => SetPropertyIfStable(_rangeMin, () => ViewExecutorModule.ChangeRangeMinInState(_rangeMin.Value));
        }

        /// <summary>
        /// Text representation of rangeMin. This should be used to represent rangeMin in view textboxes
        /// </summary>
        public string RangeMinText
        {
            get => _rangeMin.Representation;
            // Unlike RangeMin, this setter does no ordering check against the maximum. Ordering is
            // enforced only by the validation rules for the text property.
            set => SetProperty(ref _rangeMin, value, 3);
        }

        /// <summary>
        /// Gets or sets rangeMax
        /// </summary>
        public string RangeMax
        {
            get => _rangeMax.Representation;
            set
            {
                value = Math.Round(Convert.ToDouble(value), 3).ToString(CultureInfo.CurrentCulture);
                var stringValue = GeneralModuleUi.GeneralModuleUiConstants.DoubleStringToFloatString(value);
                // A new maximum must be strictly above the current minimum, or it is dropped
                // without writing state or device.
                if (_rangeMin.Value < Convert.ToSingle(stringValue) && SetProperty(ref _rangeMax, stringValue, 3))
                {
                    if (!float.IsNaN(_rangeMax.Value))
                    {
                        SetWhenAvailable(_rangeMax, () =>
                            ViewExecutorModule.ChangeRangeMaxInDeviceAsync(_rangeMax.Value, _isRealTime,
                                IsValid()));
                    }
                }
            }
        }

        /// <summary>
        /// State variable representation of rangeMax. This should be used to handle user input. Device input or app processed input should use <see cref="RangeMax"/>. Once value is given (call from <see cref="RangeMaxState"/>), <see cref="RangeMax"/> should be setted directly via <see cref="FloatDataModel.Set"/>
        /// </summary>
        public string RangeMaxState
        {
            get => _rangeMax.Representation;
            set => SetPropertyIfStable(_rangeMax, () => ViewExecutorModule.ChangeRangeMaxInState(_rangeMax.Value));
        }

        /// <summary>
        /// Text representation of rangeMax. This should be used to represent rangeMax in view textboxes
        /// </summary>
        public string RangeMaxText
        {
            get => _rangeMax.Representation;
            set => SetProperty(ref _rangeMax, value, 3);
        }

        /// <summary>
        /// Gets or sets numberOfStaircaseSteps value
        /// </summary>
        public string NumberOfStaircaseSteps
        {
            get => _numberOfStaircaseSteps.Representation;
            set
            {
                value = Math.Round(Convert.ToDouble(value)).ToString(CultureInfo.CurrentCulture);
                var stringValue = GeneralModuleUi.GeneralModuleUiConstants.DoubleStringToFloatString(value);
                if (SetProperty(ref _numberOfStaircaseSteps, stringValue, 3))
                {
                    if (!float.IsNaN(_numberOfStaircaseSteps.Value))
                    {
                        SetWhenAvailable(_numberOfStaircaseSteps, () =>
                            ViewExecutorModule.ChangeStaircaseInDeviceAsync((int)_numberOfStaircaseSteps.Value,
                                _isRealTime, IsValid()));
                    }
                }
            }
        }

        /// <summary>
        /// State variable representation of numberOfStaircaseSteps. This should be used to handle user input. Device input or app processed input should use <see cref="NumberOfStaircaseSteps"/>. Once value is given (call from <see cref="NumberOfStaircaseStepsState"/>), <see cref="NumberOfStaircaseSteps"/> should be setted directly via <see cref="FloatDataModel.Set"/>
        /// </summary>
        public string NumberOfStaircaseStepsState
        {
            get => _numberOfStaircaseSteps.Representation;
            set => SetPropertyIfStable(_numberOfStaircaseSteps,
                () => ViewExecutorModule.ChangeStaircaseInState((int)_numberOfStaircaseSteps.Value));
        }

        /// <summary>
        /// Text representation of numberOfStaircaseSteps. This should be used to represent numberOfStaircaseSteps in view textboxes
        /// </summary>
        public string NumberOfStaircaseStepsText
        {
            get => _numberOfStaircaseSteps.Representation;
            set
            {
                // Non-integer text is ignored, which leaves the previous step count in place.
                var containsNumber = int.TryParse(value, out var number);
                if (containsNumber)
                {
                    SetProperty(ref _numberOfStaircaseSteps, number.ToString(), 3);
                }
            }
        }

        #endregion
        /// <summary>
        /// Called when app initialized
        /// </summary>
        public override void PostConstructor()
        {
            // The continuous-mode view model is initialised first so that its model exists before
            // it is attached to this model. base.PostConstructor runs last, once that link is in
            // place.
            ContinuousModeViewModel.ViewExecutorPlatform.PostConstructor();
            ContinuousModeViewModel.PostConstructor();
            FocalSystemWaveformModeModel focalSystemWaveformModeModel = (FocalSystemWaveformModeModel)ViewExecutorPlatform.MvvmModel;
            focalSystemWaveformModeModel.ContinuousModeModel = (FocalSystemContinuousModeModel)ContinuousModeViewModel.ViewExecutorPlatform.MvvmModel;
            // The embedded continuous model is always forced into real-time mode here.
            focalSystemWaveformModeModel.ContinuousModeModel.IsRealTime = true;
            base.PostConstructor();
        }

        /// <summary>
        /// Called when element is registered to Unity
        /// </summary>
        public override void PostRegistration()
        {
            // Values are read from the device only after the continuous-mode view model has been
            // registered.
            ContinuousModeViewModel.PostRegistration();
            ViewExecutorModule.GetValuesFromDevice();
        }

        /// <summary>
        /// Sets minimumFocalPower and maximumFocalPower
        /// </summary>
        /// <param name="minimum"></param>
        /// <param name="maximum"></param>
        public void SetFocalPowerBoundaries(float minimum, float maximum)
        {
            MinimumFocalPower = minimum;
            MaximumFocalPower = maximum;
            // The range rules are added here rather than in AddValidationRules because the bounds
            // are known only once the device properties arrive.
            Rules.AddRange(nameof(RangeMaxText), Localization.FocalRange, _minimumFocalPower, _maximumFocalPower,
                x => x._rangeMax.Value, true, true);
            Rules.AddRange(nameof(RangeMinText), Localization.FocalRange, _minimumFocalPower, _maximumFocalPower,
                x => x._rangeMin.Value, true, true);
            // The initial range is set a quarter of the span inside each boundary. For example,
            // with boundaries −2 and 3 the span is 5, so the range starts at −0.75 and 1.75.
            ViewExecutorModule.ChangeRangeMinInState(MinimumFocalPower + (MaximumFocalPower - MinimumFocalPower) / 4);
            ViewExecutorModule.ChangeRangeMaxInState(MaximumFocalPower - (MaximumFocalPower - MinimumFocalPower) / 4);
            // The continuous-mode view model receives the same boundaries, so both screens
            // validate against one range.
            ContinuousModeViewModel.SetFocalPowerBoundaries(minimum, maximum);
        }

        protected override void AddValidationRules()
        {
            // The period must lie within 50–3000 and the staircase step count within 3–50. The
            // limits are passed as double.
            Rules.AddRange(nameof(PeriodText), Localization.Period, 50d, 3000d, x => x._period.Value, true, true);
            Rules.AddRange(nameof(NumberOfStaircaseStepsText), Localization.NumberOfStaircaseSteps, 3d, 50d,
                x => x._numberOfStaircaseSteps.Value, true, true);
        }

        /// <summary>
        /// Updates FocalSystemWaveformModeView<br />
        /// Updates are done asynchronously
        /// </summary>
        /// <param name="model">
        /// ViewExecutorModel containing updated values
        /// </param>
        public override void OnViewExecutorChange(FocalSystemWaveformModeModel? model)
        {
            // A null model is ignored, and the current screen values stay unchanged.
            if (model is null)
            {
                return;
            }

            // The trigger list is replaced before the selection is set, so the selected item
            // already exists in the new list.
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

            // Each field is assigned only when it differs from the model. Assigning through the
            // setters would otherwise send device writes and state changes again for values that
            // came from the state.
            if (!ObservableCollectionEquals(StepPointsChart, model.StepPointsChart))
            {
                StepPointsChart = model.StepPointsChart;
            }

            if (IsRealTime != model.IsRealTime)
            {
                IsRealTime = model.IsRealTime;
            }

            // Float values are compared with a tolerance of 0.0001 so that rounding differences do
            // not cause endless updates.
            // When the new maximum is not above the current minimum, the minimum is set first.
            if (model.RangeMax <= _rangeMin.Value &&
                !LorsaLixConstants.FloatEquals(_rangeMin.Value, model.RangeMin, 0.0001))
            {
                RangeMin = model.RangeMin.ToString(CultureInfo.CurrentCulture);
            }

            if (!LorsaLixConstants.FloatEquals(_rangeMax.Value, model.RangeMax, 0.0001))
            {
                // Otherwise maximum is set before minimum because each setter checks the other bound. For
                // example, when moving from 0..1 to 2..3, max 3 is accepted (3 > 0) and then min 2
                // is accepted (2 < 3). In the reverse order, min 2 would be rejected.
                RangeMax = model.RangeMax.ToString(CultureInfo.CurrentCulture);
            }

            if (!LorsaLixConstants.FloatEquals(_rangeMin.Value, model.RangeMin, 0.0001))
            {
                RangeMin = model.RangeMin.ToString(CultureInfo.CurrentCulture);
            }

            // Period and staircase are compared as truncated ints, so a fractional difference
            // alone does not trigger an update.
            if ((int)_period.Value != model.Period)
            {
                Period = model.Period.ToString(CultureInfo.CurrentCulture);
            }

            if ((int)_numberOfStaircaseSteps.Value != model.Staircase)
            {
                NumberOfStaircaseSteps = model.Staircase.ToString(CultureInfo.CurrentCulture);
            }

            if (PointsDataPageOffset != model.StepPointsPageOffset)
            {
                PointsDataPageOffset = model.StepPointsPageOffset;
            }

            if (PointsDataRowsPerPage != model.StepPointsRowsPerPage)
            {
                PointsDataRowsPerPage = model.StepPointsRowsPerPage;
            }

            if (PointsDataNumberOfRows != model.StepPointsNumberOfRows)
            {
                PointsDataNumberOfRows = model.StepPointsNumberOfRows;
            }

            // StepPoints is compared by reference, so any new instance from the model replaces the
            // rendered grid even when its contents are equal.
            if (!ReferenceEquals(StepPoints, model.RenderedStepPoints))
            {
                StepPoints = model.RenderedStepPoints;
            }

            if (!LorsaLixConstants.DoubleEquals(ProgressValue, model.ProgressValue, 0.0001))
            {
                ProgressValue = model.ProgressValue;
            }

            if (SettingPointsInProgress != model.SettingPointsInProgress)
            {
                SettingPointsInProgress = model.SettingPointsInProgress;
            }

            if (IsModeSelected != model.IsModeSelected)
            {
                IsModeSelected = model.IsModeSelected;
            }

            if (IsRunning != model.IsRunning)
            {
                IsRunning = model.IsRunning;
            }
        }

        /// <summary>
        /// Sets focalpower to device.
        /// </summary>
        public void SetToDevice()
        {
            // Every current value is sent in a single call. Period and staircase are truncated to
            // int.
            ViewExecutorModule.SetToDevice(_rangeMax.Value, _rangeMin.Value, _selectedWaveform, _selectedTrigger,
                (int)_period.Value, (int)_numberOfStaircaseSteps.Value);
        }

        /// <summary>
        /// This pairs each view model with the part of the model it renders, so updates reach both
        /// this screen and the embedded continuous-mode view model.
        /// </summary>
        protected override IList<(Func<FocalSystemWaveformModeViewModel, IWidgetViewModel> ViewModelSelector, Func<FocalSystemWaveformModeModel, AbstractWidgetModel> ModelSelector)>
            ViewModelsFunctionEventList =>
            new List<(Func<FocalSystemWaveformModeViewModel, IWidgetViewModel> ViewModelSelector, Func<FocalSystemWaveformModeModel, AbstractWidgetModel> ModelSelector)>()
                {
                    (viewModel => viewModel, model => model),
                    (viewModel => viewModel.ContinuousModeViewModel, model => model.ContinuousModeModel),
                };
    }
}
