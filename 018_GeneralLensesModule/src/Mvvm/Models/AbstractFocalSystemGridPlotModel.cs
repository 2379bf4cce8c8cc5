/*
 * Holds the shared state of a paged grid of step points and its chart. StepPoints is the full
 * list, and RenderedStepPoints is the visible page cut from it by StepPointsPageOffset and
 * StepPointsRowsPerPage. StepPointsChart holds the plotted points.
 */
using System.Collections.ObjectModel;
using GeneralModuleUi.Mvvm.Module.Model;
using LiveCharts;
using LiveCharts.Defaults;
using Prism.Mvvm;

namespace GeneralLensesModule.Mvvm.Models
{
  public abstract class AbstractFocalSystemGridPlotModel<TGridRowType> : AbstractWidgetModel
  {
    protected AbstractFocalSystemGridPlotModel(params ActionButtonContextMenuItem[] actionList)
      : base(actionList)
    {
      StepPoints = new ObservableCollection<TGridRowType>();
      RenderedStepPoints = new ObservableCollection<TGridRowType>();
      StepPointsChart = new ChartValues<ObservablePoint>();
      // Rows per page starts at zero, so the visible page stays empty until a page size is set.
      StepPointsRowsPerPage = 0;
      StepPointsPageOffset = 0;
      StepPointsNumberOfRows = 0;
    }

      public ObservableCollection<TGridRowType> StepPoints { get; set; }

      public ObservableCollection<TGridRowType> RenderedStepPoints { get; set; }

      public int StepPointsRowsPerPage { get; set; }

      public int StepPointsPageOffset { get; set; }

      public int StepPointsNumberOfRows { get; set; }

      public ChartValues<ObservablePoint> StepPointsChart { get; set; }

      public bool SettingPointsInProgress { get; set; }

      public double ProgressValue { get; set; }
  }
}
