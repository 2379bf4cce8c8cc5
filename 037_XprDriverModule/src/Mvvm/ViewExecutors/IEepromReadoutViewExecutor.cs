using GeneralModuleUi.Mvvm.Module.ViewExecutor;
using XprDriverModule.Mvvm.Models;

namespace XprDriverModule.Mvvm.ViewExecutors
{
    public interface IEepromReadoutViewExecutor : IGeneralEepromReadWriteViewExecutor<EepromReadoutModel>
    {
    }
}
