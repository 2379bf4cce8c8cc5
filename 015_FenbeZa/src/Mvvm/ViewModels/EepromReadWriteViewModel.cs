/*
 * Connects the lens EEPROM read/write widget to its view executor and model types; the class adds
 * nothing to its generic base.
 */
using FenbeZa.Mvvm.Models;
using FenbeZa.Mvvm.ViewExecutors;
using GeneralLensesModule.Mvvm.ViewModels;

namespace FenbeZa.Mvvm.ViewModels
{
    public class EepromReadWriteViewModel : AbstractLensEepromReadWriteViewModel<IEepromReadWriteViewExecutor, EepromReadWriteModel, EepromReadWriteViewModel>
    {
        public EepromReadWriteViewModel()
        {
        }
    }
}
