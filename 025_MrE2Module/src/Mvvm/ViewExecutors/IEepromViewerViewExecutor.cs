/*
 * EEPROM viewer widget contract whose only extra operation is the synchronous ToggleXAxis.
 */
using GeneralModuleUi.Mvvm.Module.ViewExecutor;
using MrE2Module.Mvvm.Models;

namespace MrE2Module.Mvvm.ViewExecutors
{
    public interface IEepromViewerViewExecutor : IWidgetViewExecutor<EepromViewerModel>
    {
        void ToggleXAxis();
    }
}
