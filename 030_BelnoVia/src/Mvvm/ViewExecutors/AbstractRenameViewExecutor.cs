/*
 * Adds a rename flow for selectable items. RenameSelectedItem runs the prompt inside OpenDialog
 * together with a ToggleShadowWindowAction. AskForRenaming opens an input dialog from a template.
 * Only when a name comes back does it turn the name into an action through the caller's factory
 * and dispatch it. Unity fills the dialog service and context resolver through set-only properties
 * that write the protected fields.
 */
using GeneralModuleUi.Redux;
using Localization = BelnoVia.Resources.Localization.Localization;
using BelnoVia.Mvvm.ViewModel;
using BelnoVia.Redux.Actions;
using BelnoVia.Redux.State;
using BelnoVia.Services;
using EvmeVo.Services;
using Redux;
using Unity;

namespace BelnoVia.Mvvm.ViewExecutors;

public abstract class AbstractRenameViewExecutor<TSelector, TModel, TRootState> : AbstractNotificationEnabledViewExecutor<TSelector, TModel, TRootState> where TSelector : ISelector<TModel, TRootState> where TRootState : ReduxState
{
    protected IDialogService DialogService;
    protected IPlatformContextResolver ContextResolver;

    /// <summary>
    /// Unity sets this through property injection; subclasses read the protected DialogService
    /// field, not this property.
    /// </summary>
    [Dependency]
    public IDialogService DialogService1
    {
        set => DialogService = value;
    }

    [Dependency]
    public IPlatformContextResolver PlatformContextResolver
    {
        set => ContextResolver = value;
    }

    protected void RenameSelectedItem(object selectedItem, string name, string category, Func<string, IAction> action)
    {
        OpenDialog(() =>
        {
            AskForRenaming(selectedItem, name, category, action);
        }, new ToggleShadowWindowAction());
    }

    private void AskForRenaming(object selectedItem, string name, string category, Func<string, IAction> action)
    {
        DialogInputViewModel model = new(name, $"{Localization.Rename} {category}", Localization.NewName);
        string? renamedName = DialogService.OpenDialogFromTemplate<string>(model);
        // The dialog is already shown before this check, so a null selectedItem still prompts the
        // user but dispatches nothing. The same happens when the dialog returns no name.
        if (selectedItem == null || renamedName == null)
        {
            return;
        }

        var setupRenamed = action.Invoke(renamedName);
        Dispatch(setupRenamed);
    }
}
