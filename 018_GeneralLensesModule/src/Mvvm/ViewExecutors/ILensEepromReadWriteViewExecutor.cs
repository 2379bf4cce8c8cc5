/*
 * Extends the general EEPROM executor contract with the EEPROM byte count, which the view model
 * divides by 8 to get its rows.
 */
using GeneralModuleUi.Mvvm.Module.ViewExecutor;
using GeneralModuleUi.Mvvm.Module.Model;

namespace GeneralLensesModule.Mvvm.ViewExecutors
{
  public interface ILensEepromReadWriteViewExecutor<TModel> : IGeneralEepromReadWriteViewExecutor<TModel>
    where TModel : AbstractEepromReadWriteModel
  {
    int GetNumberOfBytesInEeprom();
  }
}
