/*
 * Base view model for focal widgets that edit a paged grid of step points next to a chart.
 * Commands and the page-size setter forward grid edits, paging and chart updates to the view
 * executor. Subclasses copy the executor's model back into StepPoints, StepPointsChart and the
 * paging properties. Setting StepPoints rebuilds the page label from PointsDataPageOffset and
 * PointsDataNumberOfRows, so those two must be set first. Setting StepPointsChart recomputes the
 * x-axis separator from the last point.
 */
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using FenbeZa.Mvvm.ViewExecutors.FocalPower;
using GeneralModuleUi.Mvvm.Module.Model;
using GeneralModuleUi.Mvvm.Module.ViewModel;
using LiveCharts;
using LiveCharts.Defaults;
using LiveCharts.Wpf;
using Prism.Events;

namespace FenbeZa.Mvvm.ViewModels.FocalPower
{
    public abstract class AbstractFocalSystemGridPlotViewModel<TViewExecutor, TModel, TViewModel, TGridRowType> : AbstractWidgetRealTimeSliderViewModel<TViewExecutor, TModel, TViewModel>
        where TViewExecutor : IFocalSystemGridPlotViewExecutor<TModel, TGridRowType>
        where TModel : AbstractWidgetModel
        where TViewModel : AbstractWidgetViewModel<TViewExecutor, TModel, TViewModel>
    {
        private ObservableCollection<TGridRowType> _stepPoints = new ObservableCollection<TGridRowType>();

        /// <summary>
        /// Page sizes offered to the grid's rows-per-page selector.
        /// </summary>
        private ObservableCollection<int> _rowsPerPageOptions = new ObservableCollection<int>()
        {
            5,
            10,
            20
        };

        /// <summary>
        /// Starts with a single point at the origin, so the chart has one point before any model
        /// arrives.
        /// </summary>
        private ChartValues<ObservablePoint> _stepPointsChart = new ChartValues<ObservablePoint>(new[]
        {
            new ObservablePoint(0.0, 0.0)
        });

        private int _pointsDataPageOffset;
        private int _pointsDataNumberOfRows;
        private int _pointsDataRowsPerPage;

        private Visibility _progressVisibility;
        private string _pageDescription;
        private bool _settingPointsInProgress;
        private double _progressValue;
        private Separator _timeSeparator;

        /// <summary>
        /// Number of x-axis gaps the chart's last X value is split into; set only by the
        /// constructor.
        /// </summary>
        protected int NumberOfXAxisSeparators;
        public ICommand AddRowToGridCommand { get; set; }
        public ICommand DeleteRowsCommand { get; set; }
        public ICommand InsertRowCommand { get; set; }
        public ICommand NextPageCommand { get; set; }
        public ICommand PreviousPageCommand { get; set; }
        public ICommand DataGridFocusLostCommand { get; set; }
        
        
        
        public ObservableCollection<TGridRowType> StepPoints
        {
            get => _stepPoints;
            set
            {
                SetProperty(ref _stepPoints, value);

                // Builds the "first-last / total" label. For example, offset 10 with 5 rows on the
                // page gives "10-14 / N"; an empty page at offset 0 would give -1, which is
                // clamped to 0.
                int currentPage = PointsDataPageOffset + _stepPoints.Count - 1;
                currentPage = currentPage <= 0 ? 0 : currentPage;

                // PointsDataNumberOfRows is shown as the total, and negative values display as 0.
                int lastPage = PointsDataNumberOfRows;
                lastPage = lastPage < 0 ? 0 : lastPage;

                PageDescription = $"{PointsDataPageOffset}-{currentPage} / {lastPage}";

            }
        }

        protected void UpdatePlotValues(TGridRowType row)
        {
            // A null row sends the whole current page to the executor; a single row is wrapped in
            // its own one-item collection.
            ViewExecutorModule.UpdateStepPoints(row == null ? _stepPoints : new ObservableCollection<TGridRowType>{ row });
        }

        public bool SettingPointsInProgress
        {
            get => _settingPointsInProgress;
            set => SetProperty(ref _settingPointsInProgress, value);
        }

        public double ProgressValue
        {
            get => _progressValue;
            set => SetProperty(ref _progressValue, value);
        }

        public ChartValues<ObservablePoint> StepPointsChart
        {
            get => _stepPointsChart;
            set
            {
                SetProperty(ref _stepPointsChart, value);

                // The step spaces the separators evenly up to the last X value: a last X of 20
                // with 10 separators gives a step of 2. An empty chart, or a last X of 0, uses a
                // step of 1.
                double separatorStep = (_stepPointsChart.Count == 0 || _stepPointsChart.Last().X == 0)
                    ? 1
                    : Math.Abs(_stepPointsChart.Last().X / NumberOfXAxisSeparators);

                TimeSeparator = new Separator
                {
                    Step = separatorStep,
                    IsEnabled = true,
                    StrokeThickness = 1.0,
                };
            }
        }

        /// <summary>
        /// Subclasses choose how many x-axis separators the chart uses.
        /// </summary>
        protected AbstractFocalSystemGridPlotViewModel(int numberOfXAxisSeparators)
        {
            NumberOfXAxisSeparators = numberOfXAxisSeparators;
        }

        public Separator TimeSeparator
        {
            get => _timeSeparator;
            set => SetProperty(ref _timeSeparator, value);
        }

        public ObservableCollection<int> RowsPerPageOptions
        {
            get => _rowsPerPageOptions;
            set => SetProperty(ref _rowsPerPageOptions, value);
        }

        public int PointsDataPageOffset
        {
            get => _pointsDataPageOffset;
            set => SetProperty(ref _pointsDataPageOffset, value);
        }

        public int PointsDataNumberOfRows
        {
            get => _pointsDataNumberOfRows;
            set => SetProperty(ref _pointsDataNumberOfRows, value);
        }

        public int PointsDataRowsPerPage
        {
            get => _pointsDataRowsPerPage;
            set
            {
                SetProperty(ref _pointsDataRowsPerPage, value);
                // The executor is told the page size on every assignment, even when the value has
                // not changed.
                ViewExecutorModule.ChangeGridValuesRowsPerPage(_pointsDataRowsPerPage);
            }
        }

        public Visibility ProgressVisibility
        {
            get => _progressVisibility;
            set => SetProperty(ref _progressVisibility, value);
        }

        public string PageDescription
        {
            get => _pageDescription;
            set => SetProperty(ref _pageDescription, value);
        }

        protected void InsertRow(object rowsToInsert)
        {
            // The argument must be an IList whose items are all TGridRowType, such as a grid's
            // selected items; Cast throws otherwise.
            List<TGridRowType> rows = ((IList)rowsToInsert).Cast<TGridRowType>()
                .ToList();

            // With no selection this passes default, the same as AddRowToGrid; otherwise it uses
            // the last selected row.
            ViewExecutorModule.InsertRow(rows.Count == 0 ? default(TGridRowType) : rows.Last());
        }

        protected void DeleteRows(object rowsToDelete)
        {
            List<TGridRowType> rows = ((IList)rowsToDelete).Cast<TGridRowType>()
                .ToList();

            ViewExecutorModule.DeleteRows(rows);
        }

        protected void AddRowToGrid()
        {
            // Passes default rather than a row, so the executor decides where the new row goes.
            ViewExecutorModule.InsertRow((default(TGridRowType)));
        }

        /// <summary>
        /// Compares two charts point by point, allowing a tolerance of 0.0001 on X and Y. Different
        /// counts give false, and two empty charts give true.
        /// </summary>
        protected bool ObservableCollectionEquals(ChartValues<ObservablePoint> first, ChartValues<ObservablePoint> second)
        {   
            if (first.Count != second.Count)
            {
                return false;
            }

            int counter = 0;
            foreach (var observablePoint in first)
            {
                if (Math.Abs(observablePoint.X - second[counter].X) > 0.0001 ||
                    Math.Abs(observablePoint.Y - second[counter].Y) > 0.0001)
                {
                    return false;
                }
                
                ++counter;
            }

            return true;
        }
    }
}
