/*
 * Board EEPROM read/write view model that reuses the shared read/write base and only sets the grid
 * to 16 rows.
 */
using MrE2Module.Mvvm.Models;
using MrE2Module.Mvvm.ViewExecutors;
using GeneralModuleUi.Mvvm.Module.ViewModel;



namespace MrE2Module.Mvvm.ViewModels
{
    public class BoardEepromReadWriteViewModel : AbstractEepromReadWriteViewModel<IBoardMrE2EepromReadWriteViewExecutor, BoardEepromReadWriteModel, BoardEepromReadWriteViewModel>
    {
        public BoardEepromReadWriteViewModel() => NumberOfRows = 16;
    }
}
