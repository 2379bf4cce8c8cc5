using GeneralXprActuatorsModule.Mvvm.ViewExecutors;
using XprDriverModule.Mvvm.Models;

namespace XprDriverModule.Mvvm.ViewExecutors
{
    public interface IInputSystemViewExecutor : IXprInputSystemViewExecutor<InputSystemModel>
    {
    }
}
