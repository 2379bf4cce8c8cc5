/*
 * Widget executor for EEPROM data rows: it reads a range given by start index and row count,
 * writes with or without a CRC update, inserts a row at a selected row, deletes rows, pages
 * forward and back, changes rows per page and toggles settings.
 */
using GeneralModuleUi.Dto;
using System.Collections.Generic;

namespace GeneralModuleUi.Mvvm.Module.ViewExecutor;

public interface IGeneralEepromReadWriteViewExecutor<TModel> : IWidgetViewExecutor<TModel>
{
    void WriteEeprom(bool isCrcUpdate);
    void DeleteRows(List<EepromDataRow> deleteRows);
    void InsertRow(EepromDataRow selectedRow);
    void ToggleSettingsVisible();
    void ReadEeprom(int startIndex, int numberOfRows);
    void ChangeVectorValuesRowsPerPage(int eepromDataRowsPerPage);
    void EepromDataNextPage();
    void EepromDataPreviousPage();
}
