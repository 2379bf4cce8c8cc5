/*
 * Holds the state of a focal power widget that shows a grid and a plot. A generic base keeps the
 * full list of step rows, the page of rows actually rendered, the paging counters and the chart
 * points, along with progress fields used while points are written to a device. The analog-mode
 * model fixes the row type and adds two flags.
 */
using FenbeZa.Dto;

namespace FenbeZa.Mvvm.Models.FocalPower
{
    public class FocalSystemAnalogModeModel : AbstractFocalSystemGridPlotModel<FocalAnalogDataRow>
    {
        public FocalSystemAnalogModeModel() : base()
        {
            // The analog transition flag starts off, and IsModeSelected keeps its default of
            // false.
            IsAnalogTransition = false;
        }

        public bool IsAnalogTransition { get; set; }

        public bool IsModeSelected { get; set; }
    }

    public abstract class AbstractFocalSystemGridPlotModel<TGridRowType> : GeneralModuleUi.Mvvm.Module.Model.AbstractWidgetModel
    {
        protected AbstractFocalSystemGridPlotModel(params GeneralModuleUi.Mvvm.Module.Model.ActionButtonContextMenuItem[] actionList)
            : base(actionList)
        {
            StepPoints = new System.Collections.ObjectModel.ObservableCollection<TGridRowType>();
            RenderedStepPoints = new System.Collections.ObjectModel.ObservableCollection<TGridRowType>();
            StepPointsChart = new LiveCharts.ChartValues<LiveCharts.Defaults.ObservablePoint>();

            // The collections start empty and the paging counters start at zero, so a new model
            // shows no rows until rows are loaded.
            StepPointsRowsPerPage = 0;
            StepPointsPageOffset = 0;
            StepPointsNumberOfRows = 0;
        }

        public System.Collections.ObjectModel.ObservableCollection<TGridRowType> StepPoints { get; set; }

        public System.Collections.ObjectModel.ObservableCollection<TGridRowType> RenderedStepPoints { get; set; }

        public int StepPointsRowsPerPage { get; set; }

        public int StepPointsPageOffset { get; set; }

        public int StepPointsNumberOfRows { get; set; }

        public LiveCharts.ChartValues<LiveCharts.Defaults.ObservablePoint> StepPointsChart { get; set; }

        public bool SettingPointsInProgress { get; set; }

        public double ProgressValue { get; set; }
    }
}
