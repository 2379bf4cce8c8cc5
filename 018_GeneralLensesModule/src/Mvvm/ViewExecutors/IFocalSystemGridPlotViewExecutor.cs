using System.Collections.Generic;
using System.Collections.ObjectModel;
using GeneralModuleUi.Mvvm.Module.ViewExecutor;

namespace GeneralLensesModule.Mvvm.ViewExecutors
{
  /// <summary>
  /// This view executor is a generic focal system (focal lens or liquid lens) grid view with
  /// following features:
  /// - Paged DataGrid with values (TGridRowType)
  /// - Chart with plot points
  /// - Getting values from a device
  /// - Updating the grid -> the plot is updated accordingly
  /// </summary>
  /// <typeparam name="TModel">View model containing model necessary for sync between view executor and view model</typeparam>
  /// <typeparam name="TGridRowType">Type of the row used for plot</typeparam>
  public interface IFocalSystemGridPlotViewExecutor<TModel, TGridRowType> : IDeviceValuesWidgetViewExecutor<TModel>
  {
    /// <summary>
    /// The page size is given in rows. In the base executor, changing it redraws the page without
    /// moving the offset.
    /// </summary>
    void ChangeGridValuesRowsPerPage(int pointsDataRowsPerPage);

    /// <summary>
    /// In the base executor, this does nothing when the next page would start past the last point.
    /// </summary>
    void StepPointsNextPage();

    /// <summary>
    /// In the base executor, the offset is clamped at 0.
    /// </summary>
    void StepPointsPreviousPage();

    void InsertRow(TGridRowType last);

    void DeleteRows(List<TGridRowType> deleteRowsList);

    void UpdateStepPoints(ObservableCollection<TGridRowType> value);
  }
}
