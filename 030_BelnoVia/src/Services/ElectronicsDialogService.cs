/*
 * Opens the electronics dialogs: selecting an electronic, confirming a disconnect, showing a
 * device error and choosing a type for an unknown product. Each method resolves a view model from
 * the platform resolver and fills it from the given electronic or request. It then opens the
 * dialog through the dialog service inside OpenWithShadow, which dispatches the shadow toggle
 * before and after the dialog.
 */
using System;
using System.Linq;
using GeneralModuleUi.Mvvm.Platform;
using BelnoVia.Mvvm.ViewModel;
using BelnoVia.Redux.Actions;
using BelnoVia.Redux.State;
using BelnoVia.Resources.Localization;
using EvmeVo.Dtos;
using EvmeVo.Services;
using LorsaLix.Services;
using Redux;
using Unity;

namespace BelnoVia.Services;

public class ElectronicsDialogService : IElectronicsDialogService
{
    private IPlatformContextResolver _contextResolver;
    private IDialogService _dialogService;
    private IStore<ReduxState> _store;

    [Dependency]
    public IPlatformContextResolver PlatformContextResolver
    {
        set { _contextResolver = value; }
    }

    [Dependency]
    public IDialogService DialogService
    {
        set { _dialogService = value; }
    }

    [Dependency]
    public IStore<ReduxState> Store
    {
        set { _store = value; }
    }

    public ElectronicSelectionResult SelectElectronic()
    {
        var viewModel = _contextResolver.Resolve<AddElectronicsDialogViewModel>();
        // The three detail properties are set to null before opening, so the dialog starts with
        // none of them set.
        viewModel.DeviceDetails = null;
        viewModel.EthernetDeviceDetails = null;
        viewModel.SetupList = null;

        return OpenWithShadow(() => _dialogService.OpenDialogFromTemplate<ElectronicSelectionResult>(viewModel));
    }

    public bool ConfirmDisconnect(ElectronicItemState electronic)
    {
        var viewModel = _contextResolver.Resolve<DialogDecisionYesNoViewModel>();
        viewModel.Text = Localization.DisconnectElectronicMessage;
        viewModel.SerialNumber = electronic.Properties.SerialNumber;
        viewModel.Name = electronic.Id.Name;
        // The displayed type prefers the subtype and falls back to the main type when the subtype
        // is null.
        viewModel.Type = electronic.Properties.Type.SubType ?? electronic.Properties.Type.Type;

        return OpenWithShadow(() => _dialogService.OpenDialogFromTemplate<bool>(viewModel));
    }

    public void ShowDeviceError(ElectronicItemState electronic)
    {
        var viewModel = _contextResolver.Resolve<DialogDeviceErrorViewModel>();
        viewModel.ElectronicItemState = electronic;

        OpenWithShadow(() =>
        {
            // This overload returns nothing, so the lambda returns true only to fit Func<T>, and
            // the result is discarded.
            _dialogService.OpenDialogFromTemplate(viewModel);
            return true;
        });
    }

    public string SelectUnknownProductType(ElectronicItemState electronic, UnknownProductSelectionRequest request)
    {
        var viewModel = _contextResolver.Resolve<UnknownProductSelectionDialogViewModel>();
        var electronicTypeDisplayName = electronic.Properties.Type.SubType ?? electronic.Properties.Type.Type;

        viewModel.ProductSerialNumber = request.ProductSerialNumber;
        viewModel.Description = $"Select the connected product type for {electronicTypeDisplayName} unknown device.";

        foreach (var availableType in request.AvailableTypes)
        {
            viewModel.AvailableTypes.Add(availableType);
        }

        // A blank or missing suggestion selects the first available type. For example, a
        // suggestion of "" with types A and B selects A. With no available types the selection is
        // null.
        viewModel.SelectedType = string.IsNullOrWhiteSpace(request.SuggestedType)
            ? viewModel.AvailableTypes.FirstOrDefault()
            : request.SuggestedType;

        return OpenWithShadow(() => _dialogService.OpenDialogFromTemplate<string>(viewModel));
    }

    private T OpenWithShadow<T>(Func<T> action)
    {
        // The shadow is toggled on entry and again in finally, so the two toggles stay paired even
        // if the dialog throws.
        _store.Dispatch(new ToggleShadowWindowAction());

        try
        {
            return action();
        }
        finally
        {
            _store.Dispatch(new ToggleShadowWindowAction());
        }
    }
}
