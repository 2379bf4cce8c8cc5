/*
 * Base view model for a paged grid of focal-system step points that are also plotted on a chart.
 * Grid edits come in as commands whose handlers hand the affected rows to the view executor
 * (ViewExecutorModule). Paging state lives in PointsDataPageOffset, PointsDataNumberOfRows and
 * PointsDataRowsPerPage. Assigning StepPoints builds the page label from that state, so offset and
 * row count must already be set when the page is assigned. Assigning StepPointsChart builds the
 * x-axis separator from NumberOfXAxisSeparators.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using GeneralLensesModule.Mvvm.ViewExecutors;
using GeneralLensesModule.Services;
using GeneralModuleUi.Mvvm.Module.Model;
using GeneralModuleUi.Mvvm.Module.ViewModel;
using LiveCharts;
using LiveCharts.Defaults;
using LiveCharts.Wpf;
using LorsaLix;
using Prism.Commands;

namespace GeneralLensesModule.Mvvm.ViewModels
{
    public abstract class AbstractFocalSystemGridPlotViewModel<TViewExecutor, TModel, TViewModel, TGridRowType> :
        AbstractWidgetRealTimeSliderViewModel<TViewExecutor, TModel, TViewModel>
        where TViewExecutor : IFocalSystemGridPlotViewExecutor<TModel, TGridRowType>
        where TModel : AbstractWidgetModel
        where TViewModel : AbstractWidgetViewModel<TViewExecutor, TModel, TViewModel>
    {
        // The observableCollection has to notify a change of value to update temperature data
        // ReSharper disable once PrivateFieldCanBeConvertedToLocalVariable
        private ObservableCollection<TGridRowType> _stepPoints = new ObservableCollection<TGridRowType>();

        /// <summary>
        /// Fixed page-size choices of 5, 10 and 20 rows.
        /// </summary>
        private ObservableCollection<int> _rowsPerPageOptions =
            new ObservableCollection<int> {5, 10, 20};

        /// <summary>
        /// Index of the first shown row within all data, used as the start of PageDescription.
        /// </summary>
        private int _pointsDataPageOffset;

        // Points data here
        private int _pointsDataNumberOfRows;
        private int _pointsDataRowsPerPage;

        private Visibility _progressVisibility;
        private string _pageDescription;
        private bool _settingPointsInProgress;
        private double _progressValue;

        /// <summary>
        /// Starts with one point at the origin; the initializer skips the property setter, so
        /// TimeSeparator stays null until StepPointsChart is assigned.
        /// </summary>
        private ChartValues<ObservablePoint> _stepPointsChart = new ChartValues<ObservablePoint>
            {new ObservablePoint(0, 0)};

        /// <summary>
        /// Divisor that spreads the x-axis separators: the separator step is the last chart X
        /// divided by this count.
        /// </summary>
        protected int NumberOfXAxisSeparators;

        protected AbstractFocalSystemGridPlotViewModel(int numberOfXAxisSeparators)
        {
            NumberOfXAxisSeparators = numberOfXAxisSeparators;
        }

        public ICommand AddRowToGridCommand { get; set; }
        public ICommand DeleteRowsCommand { get; set; }
        public ICommand InsertRowCommand { get; set; }
        public ICommand NextPageCommand { get; set; }
        public ICommand PreviousPageCommand { get; set; }
        public ICommand DataGridFocusLostCommand { get; set; }

        private Separator _timeSeparator;

        public ObservableCollection<TGridRowType> StepPoints
        {
            get => _stepPoints;
            set
            {
                SetProperty(ref _stepPoints, value);

                // Index of the last shown row, e.g. offset 10 with 5 rows gives 14 and the label
                // "10-14 / N"; an empty first page would give -1, which is clamped to 0.
                var lastRow = PointsDataPageOffset + _stepPoints.Count - 1;
                lastRow = lastRow <= 0 ? 0 : lastRow;

                // A negative total is shown as 0.
                var dataRows = PointsDataNumberOfRows;
                dataRows = dataRows < 0 ? 0 : dataRows;

                PageDescription = $@"{PointsDataPageOffset}-{lastRow} / {dataRows}";
            }
        }

        /// <summary>
        /// A null row refreshes the plot from the whole current page; otherwise only that row is
        /// sent, wrapped in a new collection.
        /// </summary>
        protected void UpdatePlotValues(TGridRowType row)
        {
            ViewExecutorModule.UpdateStepPoints(row == null
                ? StepPoints
                : new ObservableCollection<TGridRowType> {row});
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
                // Step is |last X / NumberOfXAxisSeparators|, e.g. last X 120 with 6 separators
                // gives 20; an empty chart or a last X of 0 falls back to step 1.
                var separator = new Separator
                {
                    Step = _stepPointsChart.Count == 0 ? 1 :
                        _stepPointsChart.Last().X == 0 ? 1 :
                        Math.Abs(_stepPointsChart.Last().X / NumberOfXAxisSeparators),
                    IsEnabled = true,
                    StrokeThickness = 1
                };
                TimeSeparator = separator;
            }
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
                // The executor gets the page size on every assignment, even when SetProperty sees
                // no change.
                SetProperty(ref _pointsDataRowsPerPage, value);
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
            // The argument must be an IList whose items are TGridRowType, such as the grid's
            // selected items. Only the last item reaches the executor, and an empty list passes
            // default, which is the same as AddRowToGrid.
            var mList = ((System.Collections.IList) rowsToInsert).Cast<TGridRowType>().ToList();
            ViewExecutorModule.InsertRow(mList.Count != 0 ? mList.Last() : default(TGridRowType));
        }

        protected void DeleteRows(object rowsToDelete)
        {
            // Same IList precondition as InsertRow; the whole selection is copied into a list and
            // handed over in one call.
            var toDelete = ((System.Collections.IList) rowsToDelete).Cast<TGridRowType>().ToList();
            ViewExecutorModule.DeleteRows(toDelete);
        }

        protected void AddRowToGrid()
        {
            ViewExecutorModule.InsertRow(default(TGridRowType));
        }

        protected bool ObservableCollectionEquals(ChartValues<ObservablePoint> first,
            ChartValues<ObservablePoint> second)
        {
            // Collections of different length are unequal without comparing any point.
            if (first.Count != second.Count) return false;

            var index = 0;
            var returnValue = true;
            foreach (var value in first)
            {
                // Points match when both X and Y agree through DoubleEquals with 1e-4, e.g.
                // (1.00001, 2) against (1.00002, 2). The loop keeps going after a mismatch and
                // reports the result only at the end.
                if (!LorsaLixConstants.DoubleEquals(value.X, second[index].X, 1e-4) ||
                    !LorsaLixConstants.DoubleEquals(value.Y, second[index].Y, 1e-4))
                {
                    returnValue = false;
                }

                index++;
            }

            return returnValue;
        }
    }
}
