/*
 * Declares paging and row editing for a device values grid, generic over its model and row type.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using FenbeZa.Dto;
using FenbeZa.Mvvm.Models.FocalPower;
using GeneralModuleUi.Mvvm.Module.ViewExecutor;

namespace FenbeZa.Mvvm.ViewExecutors.FocalPower
{
    public interface IFocalSystemGridPlotViewExecutor<TModel, TGridRowType> : IDeviceValuesWidgetViewExecutor<TModel>
    {
        void ChangeGridValuesRowsPerPage(Int32 pointsDataRowsPerPage);
        void StepPointsNextPage();
        void StepPointsPreviousPage();
        /// <summary>
        /// Inserts take a single row, while deletions take a list of rows.
        /// </summary>
        void InsertRow(TGridRowType last);
        void DeleteRows(List<TGridRowType> deleteRowsList);
        void UpdateStepPoints(ObservableCollection<TGridRowType> value);
    }
}
