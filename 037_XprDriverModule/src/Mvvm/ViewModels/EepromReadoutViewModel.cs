/*
 * Binds the EEPROM readout executor and model to the shared XPR read/write view model base, adding
 * no behaviour of its own.
 */
using GeneralXprActuatorsModule.Mvvm.ViewModels;
using XprDriverModule.Mvvm.Models;
using XprDriverModule.Mvvm.ViewExecutors;

namespace XprDriverModule.Mvvm.ViewModels
{
    public class EepromReadoutViewModel : AbstarctXprEepromReadWriteViewModel<IEepromReadoutViewExecutor, EepromReadoutModel, EepromReadoutViewModel>
    {
    }
}
