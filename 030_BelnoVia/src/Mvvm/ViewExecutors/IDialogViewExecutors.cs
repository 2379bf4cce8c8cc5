using GeneralModuleUi.Mvvm.Platform;
using BelnoVia.Mvvm.Models;

namespace BelnoVia.Mvvm.ViewExecutors
{
    public interface IDialogInputViewExecutor : IViewExecutor<DialogInputModel> { }

    public interface IDialogDecisionYesNoViewExecutor : IViewExecutor<DialogDecisionYesNoModel> { }

    public interface IPortNotRespondingViewExecutor : IViewExecutor<PortNotRespondingModel> { }
}
