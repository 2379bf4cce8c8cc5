/*
 * Gives the EEPROM read/write base view model this module's executor, model and view model types
 * and adds no members.
 */
using FenbeZa.Mvvm.Models;
using FenbeZa.Mvvm.ViewExecutors;
using GeneralLensesModule.Mvvm.ViewModels;

namespace FenbeZa.Mvvm.ViewModels;

public class EepromReadWriteViewModel(): AbstractLensEepromReadWriteViewModel<IEepromReadWriteViewExecutor, EepromReadWriteModel, EepromReadWriteViewModel>
{
    
}
