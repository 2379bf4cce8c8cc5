using GeneralModuleUi.Mvvm.Module.ViewExecutor;
using MrE2Module.Mvvm.Models;

namespace MrE2Module.Mvvm.ViewExecutors
{
    public interface IMirrorMrE2EepromReadWriteViewExecutor : IGeneralEepromReadWriteViewExecutor<MirrorEepromReadWriteModel>
    {
    }
}
