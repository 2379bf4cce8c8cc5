/*
 * Binds the input-system executor and model to the shared XPR input-system view model base, adding
 * no behaviour of its own.
 */
using GeneralXprActuatorsModule.Mvvm.ViewModels;
using XprDriverModule.Mvvm.Models;
using XprDriverModule.Mvvm.ViewExecutors;

namespace XprDriverModule.Mvvm.ViewModels
{
    public class InputSystemViewModel : AbstractXprInputSystemViewModel<IInputSystemViewExecutor, InputSystemModel, InputSystemViewModel>
    {
    }
}
