/*
 * Adds decoding of temperature-series lens EEPROM data and export of the decoded structure.
 * Whenever the base executor stores new row bytes, UpdateDecodedStructure asks the injected
 * decoders which one supports those bytes. It saves that decoder's result in the model, where menu
 * item 7 can export it.
 */
using GeneralLensesModule.Mvvm.Models;
using GeneralLensesModule.Services;
using GeneralModuleUi.Mvvm.Module.ViewExecutor;
using LorsaLix.Dtos;

namespace GeneralLensesModule.Mvvm.ViewExecutors
{
  using System.Linq;

  using EepromDecodersModule.EepromDecoders;

  using EepromDecoders = EepromDecodersModule.EepromDecoders;

  using Unity;


  public abstract class AbstractLensWithTemperatureSeriesReadWriteViewExecutor<TModel, TImportExportManager> : AbstractLensEepromReadWriteViewExecutor<TModel, TImportExportManager>,
  ILensEepromReadWriteViewExecutor<TModel>
  where TModel : AbstractLensEepromReadWriteModel
  where TImportExportManager : ILensEepromImportExportManager
  {
    protected AbstractLensWithTemperatureSeriesReadWriteViewExecutor(int bytesPerMessage)
      : base(bytesPerMessage)
    {
    }

    /// <summary>
    /// Injected by Unity. Each entry is asked about every byte array, and SingleOrDefault allows at
    /// most one to report support.
    /// </summary>
    [Dependency]
    public ILensEepromStructureDecoder[] LensEepromStructureDecoders { protected get; set; }

    public override void ExecuteMenuItem(int actionItemId)
    {
      // The base class handles items 1 and 2; item 7 adds export of the decoded structure, named
      // by serial number or ExportFile.
      base.ExecuteMenuItem(actionItemId);

      if (actionItemId == 7)
      {
        ShowExportFailOrSuccessNotification(
                                            ImportExportManager.ExportDecodedEeprom(
                                                                                    Model.DecodedEeprom,
                                                                                    WidgetId.ProductProperties
                                                                                            .SerialNumber
                                                                                    ?? "ExportFile"));
      }
    }

    protected override void UpdateDecodedStructure(byte[] dataArray)
    {
        try
        {
          // SingleOrDefault returns null when no decoder matches, which sets DecodedEeprom to
          // null, and it throws when several match. That exception and any decoding error are
          // logged and shown for 5000 ms, and the model keeps its old value.
          var decoder =
            LensEepromStructureDecoders.SingleOrDefault(
                                                        decode => decode.IsSupported(dataArray));

          Model.DecodedEeprom = decoder?.DecodeEeprom(dataArray);
      }
      catch (System.Exception e)
      {
        Logger.Error(e);
        ShowNotification(GeneralModuleUi.Resources.Localization.FailedToDecodeEeprom, ENotificationType.Error, 5000);
      }
    }

    /// <summary>
    /// These are re-implemented here so that interface calls on this type still reach the base
    /// class members.
    /// </summary>
    void IGeneralEepromReadWriteViewExecutor<TModel>.WriteEeprom(bool isCrcUpdate)
    {
      base.WriteEeprom(isCrcUpdate);
    }

    void IGeneralEepromReadWriteViewExecutor<TModel>.DeleteRows(System.Collections.Generic.List<GeneralModuleUi.Dto.EepromDataRow> deleteRows)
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
