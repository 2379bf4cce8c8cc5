/*
 * Shows the dialog for a port that does not respond and returns the action the user picks.
 */
using System.Linq;
using GeneralModuleUi.Mvvm.Platform;
using BelnoVia.Dto;
using BelnoVia.Mvvm.ViewModel;
using BelnoVia.Redux.State;
using EvmeVo.Dtos;
using EvmeVo.Services;
using Unity;

namespace BelnoVia.Services;

public class PortNotRespondingDialogService : IPortNotRespondingDialogService
{
    private IPlatformContextResolver _contextResolver;
    private IDialogService _dialogService;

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

    public EPortUnreachableActions Show(ElectronicItemState devicePort, ElectronicsState electronics)
    {
        var viewModel = _contextResolver.Resolve<PortNotRespondingDialogViewModel>();
        // The name comes from the matching entry in the electronics list, not from the port
        // itself. It is null when no entry matches, and SingleOrDefault throws if two entries
        // match.
        viewModel.Name = electronics.List.SingleOrDefault(electronic => electronic.Id.Equals(devicePort.Id))?.Id.Name;
        // Only the subtype is shown here, and it may be null.
        viewModel.Type = devicePort.Properties.Type.SubType;
        viewModel.SerialNumber = devicePort.Properties.SerialNumber;

        return _dialogService.OpenDialogFromTemplate<EPortUnreachableActions>(viewModel);
    }
}
