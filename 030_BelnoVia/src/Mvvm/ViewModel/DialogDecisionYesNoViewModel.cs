/*
 * A yes/no confirmation dialog view model: the Yes and No commands store the answer in Result and
 * then close the Window passed as the command parameter, so the caller reads Result through
 * IReturnValueDialog<bool> once the dialog has closed.
 */
using System.Windows;
using System.Windows.Input;
using GeneralModuleUi.Mvvm;
using GeneralModuleUi.Mvvm.Platform;
using BelnoVia.Mvvm.ViewExecutors;
using BelnoVia.Mvvm.Models;
using BelnoVia.Redux.State;

namespace BelnoVia.Mvvm.ViewModel;

public class DialogDecisionYesNoViewModel :
    AbstractDialogViewModel<IDialogDecisionYesNoViewExecutor, DialogDecisionYesNoModel, ReduxState>, IReturnValueDialog<bool>
{
    public string Text { get; set; }

    /// <summary>
    /// Command to trigger callback for "YES"
    /// </summary>
    public ICommand YesCommand { get; set; }

    /// <summary>
    /// Command to trigger callback for "NO"
    /// </summary>
    public ICommand NoCommand { get; set; }
    public string SerialNumber { get; set; }
    public string Name { get; set; }
    public string Type { get; set; }

    private bool _result;

    public DialogDecisionYesNoViewModel()
    {
        // The parameter is cast with as, so anything that is not a Window reaches CloseDialog as
        // null.
        YesCommand = new RelayDialogCommand(parameter => CloseDialogYes(parameter as Window));
        NoCommand = new RelayDialogCommand(parameter => CloseDialogNo(parameter as Window));
    }

    private void CloseDialogYes(Window dialog)
    {
        Result = true;
        CloseDialog(dialog);
    }

    private void CloseDialogNo(Window dialog)
    {
        Result = false;
        CloseDialog(dialog);
    }

    protected override void OnViewExecutorChange(DialogDecisionYesNoModel model)
    {
    }

    /// <summary>
    /// The title is a fixed localized string and does not depend on Text or the device fields.
    /// </summary>
    public override string Title => BelnoVia.Resources.Localization.Localization.DisconnectElectronic;

    public bool Result { get => _result; set => _result = value; }
}
