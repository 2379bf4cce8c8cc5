/*
 * Key-value EEPROM widget contract whose only extra operation, ReadoutEeprom, runs asynchronously.
 */
using System.Threading.Tasks;
using GeneralModuleUi.Mvvm.Module.ViewExecutor;
using MrE2Module.Mvvm.Models;

namespace MrE2Module.Mvvm.ViewExecutors
{
    public interface IEepromKeyValueViewExecutor : IWidgetViewExecutor<EepromKeyValueModel>
    {
        Task ReadoutEeprom();
    }
}
