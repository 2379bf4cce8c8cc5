/*
 * Mirror EEPROM read/write view model that reuses the shared read/write base and only sets the
 * grid to 128 rows.
 */
using MrE2Module.Mvvm.Models;
using MrE2Module.Mvvm.ViewExecutors;
using GeneralModuleUi.Mvvm.Module.ViewModel;



namespace MrE2Module.Mvvm.ViewModels
{
    public class MirrorEepromReadWriteViewModel : AbstractEepromReadWriteViewModel<IMirrorMrE2EepromReadWriteViewExecutor, MirrorEepromReadWriteModel, MirrorEepromReadWriteViewModel>
    {
        public MirrorEepromReadWriteViewModel() => NumberOfRows = 128;
    }
}
