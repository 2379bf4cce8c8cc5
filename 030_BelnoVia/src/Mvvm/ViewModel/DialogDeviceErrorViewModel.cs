/*
 * Shows the errors of one electronic item and lets the user reset them. Both the list and the
 * reset go through the view executor with ElectronicItemState, which has to be assigned before
 * either is used.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using GeneralModuleUi.Mvvm;
using GeneralModuleUi.Mvvm.Platform;
using BelnoVia.Redux.State;
using BelnoVia.Mvvm.ViewExecutors;
using BelnoVia.Mvvm.Models;
using EvmeVo.Dtos;

namespace BelnoVia.Mvvm.ViewModel;

public class DialogDeviceErrorViewModel : AbstractDialogViewModel<IDialogDeviceErrorViewExecutor, DialogDeviceErrorModel, ReduxState>
{
    /// <summary>
    /// Note: this is only for calling the method "ClearErrorFlags" to clear the error flags of the respective device
    /// </summary>
    public ElectronicItemState ElectronicItemState { get; set; }

    public ICommand ResetErrorFlagsCommand { get; set; }
    public DialogDeviceErrorViewModel()
    {
        ResetErrorFlagsCommand = new RelayDialogCommand(parameter => ClearFlags(parameter as Window));
    }

    private void ClearFlags(Window dialog)
    {
        // Flags are cleared first, then the window passed as the command parameter is closed.
        ViewExecutor.ClearErrorFlags(ElectronicItemState);
        CloseDialog(dialog);
    }

    /// <summary>
    /// Evaluated on every read, so each binding refresh queries the executor again.
    /// </summary>
    public List<DeviceError> ErrorList => ViewExecutor.GetErrorList(ElectronicItemState);

    protected override void OnViewExecutorChange(DialogDeviceErrorModel model)
    {
    }

    public override string Title => Resources.Localization.Localization.ErrorStatus;
}
