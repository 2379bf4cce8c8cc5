/*
 * Adapts the general EEPROM read/write executor to lens EEPROMs. The size and row width come from
 * module constants, and each subclass chooses the bytes per message. The menu imports or exports
 * EEPROM data through the injected manager. New row data replaces Model.EepromData, and its
 * flattened bytes go to the subclass's UpdateDecodedStructure. Here CRC updates do nothing and
 * every CRC check passes. The explicit interface members send interface calls on to the base
 * class.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using GeneralModuleUi.Mvvm.Module.ViewExecutor;
using GeneralModuleUi.Mvvm.Module.Model;
using GeneralLensesModule.Services;
using GeneralLensesModule.Utils;
using GeneralModuleUi.Resources;
using log4net;
using LorsaLix.Dtos;
using Unity;
using IEepromStructure = GeneralModuleUi.Services.IEepromStructure;

namespace GeneralLensesModule.Mvvm.ViewExecutors
{
  public abstract class AbstractLensEepromReadWriteViewExecutor<TModel, TImportExportManager> : AbstractGeneralEepromReadWriteExecutor<TModel>,
    ILensEepromReadWriteViewExecutor<TModel>
    where TModel : AbstractEepromReadWriteModel
    where TImportExportManager : IEepromImportExportManager
  {
    protected static readonly ILog Logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

    protected AbstractLensEepromReadWriteViewExecutor(int bytesPerMessage)
      : base(GeneralLensesModuleConstants.Eeprom.EepromSize, GeneralLensesModuleConstants.Eeprom.BytesPerRow, 0, bytesPerMessage)
    {
    }

    /// <summary>
    /// Set by the Unity container through property injection; the menu actions use it, so it must
    /// be set before they run.
    /// </summary>
    [Dependency]
    public TImportExportManager ImportExportManager { protected get; set; }

    public override void ExecuteMenuItem(int actionItemId)
    {
      switch (actionItemId)
      {
        // Item 1 imports and item 2 exports; any other id does nothing.
        case 1:
          {
            ImportEepromDataFile();
            break;
          }
        case 2:
          {
            // When the product has no serial number, "ExportFile" is used as the file name; the
            // manager's result decides which notification is shown.
            ShowExportFailOrSuccessNotification(
                                                ImportExportManager.ExportEepromDataFile(Model.EepromData.ToImmutableList(),
                                                                                         WidgetId.ProductProperties
                                                                                                 .SerialNumber
                                                                                         ?? "ExportFile"));
            break;
          }
      }
    }

    private void ImportEepromDataFile()
    {
      var eepromData = ImportExportManager.ImportEepromDataFile();
      // A null result means the import failed, so the model is left unchanged.
      if (eepromData == null)
      {
        ShowNotification(Localization.ImportFailed, ENotificationType.Error);
        return;
      }

      // The CRC of the imported bytes is checked before they replace the model data.
      ValidateEepromCrc(EepromDataRowsToBytes(eepromData.ToList()));

      // The data is replaced before the page is rebuilt, so the visible rows come from the
      // imported file.
      DispatchChangeEepromDataAction(eepromData.ToList());

      UpdateRenderedEepromData();
      PropagateModelChange(Model);

      ShowNotification(Localization.ImportSuccess, ENotificationType.Info);
    }

    private void UpdateRenderedEepromData()
    {
      // Cuts the visible page from EepromDataPageOffset and EepromDataRowsPerPage, as the grid
      // executor does for step points.
      Model.RenderedEepromData = new ObservableCollection<GeneralModuleUi.Dto.EepromDataRow>(
                                                                                             Model.EepromData.Skip(
                                                                                                                   Model
                                                                                                                     .EepromDataPageOffset)
                                                                                                  .Take(
                                                                                                        Model
                                                                                                          .EepromDataRowsPerPage));
      Model.EepromDataNumberOfRows = Model.EepromData.Count;
    }

    public override void ToggleSettingsVisible()
    {
      Model.IsSettingVisible = !Model.IsSettingVisible;
      PropagateModelChange(Model);
    }

    public int GetNumberOfBytesInEeprom()
    {
      // Rounds up to whole rows: 100 bytes with 16-byte rows gives 6.25, then 7, then 112. The
      // rounded size also sets the highest index.
      var eepromSize = (int)Math.Ceiling(GetTotalNumberOfBytesInEeprom() / GeneralLensesModuleConstants.Eeprom.BytesPerRow) * GeneralLensesModuleConstants.Eeprom.BytesPerRow;
      UpdateMaxEepromIndex(eepromSize);
      return eepromSize;
    }

    /// <summary>
    /// Subclasses can override this to report a different size; by default it is the full EEPROM.
    /// </summary>
    protected virtual double GetTotalNumberOfBytesInEeprom()
    {
      return GeneralLensesModuleConstants.Eeprom.EepromSize;
    }
    protected override void DispatchChangeEepromDataAction(List<GeneralModuleUi.Dto.EepromDataRow> eepromData)
    {
      Model.EepromData = new ObservableCollection<GeneralModuleUi.Dto.EepromDataRow>(eepromData);

      // Rows that are null or have no bytes are skipped. Decoding is skipped when no bytes remain,
      // but the model is still sent on.
      var dataArray = eepromData.Where(data => data?.Bytes != null).SelectMany(dataRow => dataRow.Bytes).ToArray();
      if (dataArray.Length != 0)
      {
        UpdateDecodedStructure(dataArray);
      }

      PropagateModelChange(Model);
    }

    protected abstract void UpdateDecodedStructure(byte[] dataArray);

    protected override void UpdateEepromCrc(IEepromStructure eepromStructure)
    { }

    public override bool IsEepromCrcValid(IList<byte> eepromData)
    {
      return true;
    }

    public override List<GeneralModuleUi.Dto.EepromDataRow> GetEepromDataWithUpdatedCrcAfterWrite()
    {
      // An empty EepromData gives a null index, and the data is returned without reading the
      // device.
      var startIndex = Model.EepromData.FirstOrDefault()?.Index;
      if (startIndex == null)
      {
        return Model.EepromData.ToList();
      }

      // Rereads the first row from the device and copies the bytes over that row's array in place,
      // so the returned list carries the device's values.
      var bytesRead = GetEepromBytes((int)startIndex, EepromRowLength);
      if (bytesRead != null)
      {
        Array.Copy(bytesRead, Model.EepromData.First().Bytes, bytesRead.Length);
      }
      else
      {
        ShowNotification(Localization.FailedToReadEepromAfterWrite, ENotificationType.Error);
      }

      return Model.EepromData.ToList();
    }

    public override void WriteNewEepromValuesWithCrc(bool isCrcUpdate)
    {
      // isCrcUpdate has no effect here; the values are always written as they are.
      WriteValues();
    }

    /// <summary>
    /// Each of these sends calls made through IGeneralEepromReadWriteViewExecutor to the base class
    /// implementation.
    /// </summary>
    void IGeneralEepromReadWriteViewExecutor<TModel>.WriteEeprom(bool isCrcUpdate)
    {
      base.WriteEeprom(isCrcUpdate);
    }

    void IGeneralEepromReadWriteViewExecutor<TModel>.DeleteRows(List<GeneralModuleUi.Dto.EepromDataRow> deleteRows)
    {
      base.DeleteRows(deleteRows);
    }

    void IGeneralEepromReadWriteViewExecutor<TModel>.InsertRow(GeneralModuleUi.Dto.EepromDataRow selectedRow)
    {
      base.InsertRow(selectedRow);
    }

    void IGeneralEepromReadWriteViewExecutor<TModel>.ReadEeprom(int startIndex, int numberOfRows)
    {
      base.ReadEeprom(startIndex, numberOfRows);
    }

    void IGeneralEepromReadWriteViewExecutor<TModel>.ChangeVectorValuesRowsPerPage(int eepromDataRowsPerPage)
    {
      base.ChangeVectorValuesRowsPerPage(eepromDataRowsPerPage);
    }

    void IGeneralEepromReadWriteViewExecutor<TModel>.EepromDataNextPage()
    {
      base.EepromDataNextPage();
    }

    void IGeneralEepromReadWriteViewExecutor<TModel>.EepromDataPreviousPage()
    {
      base.EepromDataPreviousPage();
    }
  }
}
