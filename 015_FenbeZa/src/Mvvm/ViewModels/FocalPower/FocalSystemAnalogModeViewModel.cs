/*
 * Analog-mode focal system widget: a paged grid of analog step points plus a chart, with bounds
 * for focal power and an analog-transition flag. Grid edits, paging and the "add current point"
 * action go to the view executor. The executor's model is copied back field by field, and only
 * values that differ are assigned.
 */
using System;
using System.Windows.Input;
using FenbeZa.Dto;
using FenbeZa.Mvvm.Models;
using FenbeZa.Mvvm.Models.FocalPower;
using FenbeZa.Mvvm.ViewExecutors.FocalPower;
using LiveCharts;
using LiveCharts.Defaults;
using Prism.Commands;

namespace FenbeZa.Mvvm.ViewModels.FocalPower
{
    public class FocalSystemAnalogModeViewModel : AbstractFocalSystemGridPlotViewModel<IFocalSystemAnalogModeViewExecutor, FocalSystemAnalogModeModel, FocalSystemAnalogModeViewModel, FocalAnalogDataRow>
    {
        private bool _isAnalogTransition;

        /// <summary>
        /// Default bounds of 0 to 1 hold until SetFocalPowerBoundaries is called.
        /// </summary>
        private float _focalPowerMaximum = 1.0f;
        private float _focalPowerMinimum;
        
        public ICommand AddCurrentRowToGridCommand { get; set; }

        /// <summary>
        /// Uses ten x-axis separators on the chart.
        /// </summary>
        public FocalSystemAnalogModeViewModel() : base(10)
        {
            AddRowToGridCommand = new DelegateCommand(AddRowToGrid);
            DeleteRowsCommand = new DelegateCommand<object>(DeleteRows);
            InsertRowCommand = new DelegateCommand<object>(InsertRow);
            NextPageCommand = new DelegateCommand(() => ViewExecutorModule.StepPointsNextPage());
            PreviousPageCommand = new DelegateCommand(() => ViewExecutorModule.StepPointsPreviousPage());
            // When the grid loses focus, the edited row is sent to the executor as a one-row plot
            // update.
            DataGridFocusLostCommand = new DelegateCommand<FocalAnalogDataRow>(UpdatePlotValues);
            AddCurrentRowToGridCommand = new DelegateCommand(() => ViewExecutorModule.AddCurrentAnalogPoint());
        }

        public bool IsAnalogTransition
        {
            get => _isAnalogTransition;
            set 
            {
                // The executor is notified only on a real change, so assigning the same value
                // again does not call it.
                if (_isAnalogTransition != value)
                {
                    SetProperty(ref _isAnalogTransition, value);
                    ViewExecutorModule.IsAnalogTransitionChanged(value);
                }
            }
        }

        public float FocalPowerMaximum
        {
            get => _focalPowerMaximum;
            set => SetProperty(ref _focalPowerMaximum, value);
        }

        public float FocalPowerMinimum
        {
            get => _focalPowerMinimum;
            set => SetProperty(ref _focalPowerMinimum, value);
        }

        /// <summary>
        /// Loads the current values from the device once the widget is registered.
        /// </summary>
        public override void PostRegistration()
        {
            ViewExecutorModule.GetValuesFromDevice();
        }

        public void SetFocalPowerBoundaries(float minimum, float maximum)
        {
            FocalPowerMinimum = minimum;
            FocalPowerMaximum = maximum;
            // The bounds are stored here for binding and also passed to the executor.
            ViewExecutorModule.SetFocalPowerBoundaries(minimum, maximum);
        }

        public override void OnViewExecutorChange(FocalSystemAnalogModeModel model)
        {
            if (model == null)
            {
                return;
            }

            // The chart is replaced only when a point differs by more than the tolerance, which
            // avoids redrawing it and rebuilding the separator.
            if (!ObservableCollectionEquals(StepPointsChart, model.StepPointsChart))
            {
                StepPointsChart = model.StepPointsChart;
            }

            // Offset and total rows are updated before StepPoints, because the StepPoints setter
            // reads them to build the page label.
            if (PointsDataPageOffset != model.StepPointsPageOffset)
            {
                PointsDataPageOffset = model.StepPointsPageOffset;
            }

            // The guard matters because the setter also sends the page size to the executor.
            if (PointsDataRowsPerPage != model.StepPointsRowsPerPage)
            {
                PointsDataRowsPerPage = model.StepPointsRowsPerPage;
            }

            if (PointsDataNumberOfRows != model.StepPointsNumberOfRows)
            {
                PointsDataNumberOfRows = model.StepPointsNumberOfRows;
            }

            // This compares references, so a new collection from the model replaces the grid even
            // when its rows are equal.
            if (StepPoints != model.RenderedStepPoints)
            {
                StepPoints = model.RenderedStepPoints;
            }

            if (Math.Abs(ProgressValue - model.ProgressValue) > 0.0001)
            {
                ProgressValue = model.ProgressValue;
            }

            if (SettingPointsInProgress != model.SettingPointsInProgress)
            {
                SettingPointsInProgress = model.SettingPointsInProgress;
            }

            // Assigning through the property also calls IsAnalogTransitionChanged on the executor
            // with the model's value.
            if (IsAnalogTransition != model.IsAnalogTransition)
            {
                IsAnalogTransition = model.IsAnalogTransition;
            }
        }

        public void SetToDevice()
        {
            ViewExecutorModule.SetToDevice();
        }
    }
}
