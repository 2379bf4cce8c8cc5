/*
 * Shows the device's step points as a paged grid. Model.StepPoints holds every row, and
 * Model.RenderedStepPoints holds only the visible page, which starts at StepPointsPageOffset and
 * holds StepPointsRowsPerPage rows. Every paging action changes the offset or the page size,
 * rebuilds the visible page and then sends the model on with PropagateModelChange. Subclasses
 * rebuild StepPoints in UpdatePlotPoints, which UpdatePlot runs before the page is cut.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using GeneralModuleUi.Mvvm.Module.ViewExecutor;
using GeneralLensesModule.Mvvm.Models;
using GeneralModuleUi.Resources;
using log4net;
using LorsaLix.Dtos;

namespace GeneralLensesModule.Mvvm.ViewExecutors
{
  public abstract class AbstractFocalSystemGridPlotViewExecutor<TModel, TGridRowType> : AbstractWidgetViewExecutor<TModel>,
    IFocalSystemGridPlotViewExecutor<TModel, TGridRowType>
    where TModel : AbstractFocalSystemGridPlotModel<TGridRowType>
  {
    public void ChangeGridValuesRowsPerPage(int pointsDataRowsPerPage)
    {
      // The offset is kept as it is, so the new page still starts at the same row instead of
      // snapping to a multiple of the new size.
      Model.StepPointsRowsPerPage = pointsDataRowsPerPage;
      UpdateRenderedPlotPoints();
      PropagateModelChange(Model);
    }

    protected void UpdateRenderedPlotPoints()
    {
      // Skip and Take return an empty page when the offset is past the end, and a short page near
      // the end.
      Model.RenderedStepPoints = new ObservableCollection<TGridRowType>( Model.StepPoints.Skip(Model.StepPointsPageOffset).Take(Model.StepPointsRowsPerPage));
      Model.StepPointsNumberOfRows = Model.StepPoints.Count;
    }

    public void StepPointsNextPage()
    {
      if (Model.StepPointsPageOffset >= 0)
      {
        // With offset 10, 10 rows and 25 points, this gives 20 and shows rows 20 to 24; from
        // offset 20 it gives 30, which is not below 25, so nothing changes.
        var nextPageIndex = Model.StepPointsPageOffset + Model.StepPointsRowsPerPage;
        if (nextPageIndex < Model.StepPoints.Count)
        {
          Model.StepPointsPageOffset = nextPageIndex;
          UpdateRenderedPlotPoints();
          PropagateModelChange(Model);
        }
      }
    }

    public void StepPointsPreviousPage()
    {
      if (Model.StepPointsPageOffset >= 0)
      {
        var nextPageIndex = Model.StepPointsPageOffset - Model.StepPointsRowsPerPage;
        // Clamped at the first row: with offset 5 and 10 rows, -5 becomes 0.
        Model.StepPointsPageOffset = nextPageIndex >= 0
          ? nextPageIndex
          : 0;

        UpdateRenderedPlotPoints();
        PropagateModelChange(Model);
      }
    }

    protected void UpdatePlot()
    {
      // Points are rebuilt first so that the page is cut from the new data.
      UpdatePlotPoints();
      UpdateRenderedPlotPoints();
      PropagateModelChange(Model);
    }

    public abstract void InsertRow(TGridRowType selectedRow);

    public abstract void DeleteRows(List<TGridRowType> deleteRowsList);

    public abstract void UpdateStepPoints(ObservableCollection<TGridRowType> newRenderedStepPoints);

    protected double GetLinearExtrapolation(double x, double x0, double x1, double y0, double y1)
    {
      // Equal x values would divide by zero, so the mean of the two y values is returned instead.
      if (x1 - x0 == 0)
      {
        return (y0 + y1) / 2;
      }

      // With x=2, x0=0, x1=4, y0=10 and y1=20, this gives 10 + 2*10/4 = 15; an x outside x0..x1
      // extends the same line.
      return y0 + (x - x0) * (y1 - y0) / (x1 - x0);
    }

    public abstract Task GetValuesFromDevice();

    protected abstract void UpdatePlotPoints();
  }
}
