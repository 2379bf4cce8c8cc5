/*
 * Shared base for focal power widgets that show a list of step points both as a plot and as a
 * paged grid. Subclasses fill Model.StepPoints and implement the device and editing operations.
 * This class keeps Model.RenderedStepPoints as the visible page, computed from
 * StepPointsPageOffset and StepPointsRowsPerPage. Each public paging method updates those model
 * fields, rebuilds the page and then calls PropagateModelChange.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using GeneralModuleUi.Mvvm.Module.ViewExecutor;
using FenbeZa.Holders;
using FenbeZa.Mvvm.Models.FocalPower;
using ZalvaNex.Device;
using GeneralModuleUi.Mvvm.Module;
using Unity;

namespace FenbeZa.Mvvm.ViewExecutors.FocalPower
{
    public abstract class AbstractFocalSystemGridPlotViewExecutor<TModel, TGridRowType> : AbstractWidgetViewExecutor<TModel>, IFocalSystemGridPlotViewExecutor<TModel, TGridRowType>
        where TModel : AbstractFocalSystemGridPlotModel<TGridRowType>
    {
        public abstract void InsertRow(TGridRowType selectedRow);
        public abstract void DeleteRows(List<TGridRowType> deleteRowsList);
        public abstract void UpdateStepPoints(ObservableCollection<TGridRowType> newRenderedStepPoints);
        public abstract Task GetValuesFromDevice();
        protected abstract void UpdatePlotPoints();
        
        public void ChangeGridValuesRowsPerPage(int pointsDataRowsPerPage)
        {
            // The page offset is kept, so the new page starts at the same point index with a
            // different number of rows.
            Model.StepPointsRowsPerPage = pointsDataRowsPerPage;
            UpdateRenderedPlotPoints();
            PropagateModelChange(Model);
        }
        
        protected void UpdateRenderedPlotPoints()
        {
            // With 25 points, 10 rows per page and offset 20, Skip(20).Take(10) gives the last 5
            // points, indices 20 to 24.
            Model.RenderedStepPoints = new ObservableCollection<TGridRowType>(Model.StepPoints.Skip(Model.StepPointsPageOffset).Take(Model.StepPointsRowsPerPage));
            Model.StepPointsNumberOfRows = Model.StepPoints.Count;
        }

        public void StepPointsNextPage()
        {
            if (Model.StepPointsPageOffset >= 0)
            {
                var newOffset = Model.StepPointsPageOffset + Model.StepPointsRowsPerPage;
                // With 25 points, offset 20 and 10 per page, newOffset 30 is not below 25, so the
                // offset stays and no change is propagated.
                if (newOffset < Model.StepPoints.Count)
                {
                    Model.StepPointsPageOffset = newOffset;
                    UpdateRenderedPlotPoints();
                    PropagateModelChange(Model);
                }
            }
        }

        public void StepPointsPreviousPage()
        {
            if (Model.StepPointsPageOffset >= 0)
            {
                var newOffset = Model.StepPointsPageOffset - Model.StepPointsRowsPerPage;
                // Clamps at the first page, so offset 5 with 10 rows per page goes to 0 rather
                // than -5.
                Model.StepPointsPageOffset = newOffset >= 0 ? newOffset : 0;
                UpdateRenderedPlotPoints();
                PropagateModelChange(Model);
            }
        }

        protected void UpdatePlot()
        {
            // Runs the subclass hook first so the page slice and row count are taken from any
            // StepPoints it changes.
            UpdatePlotPoints();
            UpdateRenderedPlotPoints();
            PropagateModelChange(Model);
        }
    }
}
