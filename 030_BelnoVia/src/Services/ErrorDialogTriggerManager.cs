/*
 * Reacts to device errors raised by port polling. Initialize subscribes to
 * IPollingOfPortsManager.ErrorDetected. Each error is written into the Redux store, and a
 * non-responding port additionally opens a dialog on the UI thread that offers reconnect,
 * disconnect, or a switch to another port. An action that fails sends control back through
 * HandlePortNotResponding, which reopens the dialog, so the cycle repeats until an action succeeds
 * or the user picks a different port with a mismatched type. Once the dialog chain returns, the
 * electronic's error in the store is reset to Nothing.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using LorsaLix.Services;
using BelnoVia.Mvvm.ViewExecutors;
using Microsoft.Extensions.Logging;
using LorsaLix.Device;
using LorsaLix.Dtos;
using Unity;
using BelnoVia.Dto;
using EvmeVo.Dtos;
using EvmeVo.Services;
using BelnoVia.Redux;
using BelnoVia.Redux.Actions;
using BelnoVia.Redux.State;

namespace BelnoVia.Services;

public class ErrorDialogTriggerManager : IErrorDialogTriggerManager, IInitializationManager
{
    private static readonly ILogger Logger = JalvinixLoggingFactory.CreateLogger(MethodBase.GetCurrentMethod()?.DeclaringType);

    private IPollingOfPortsManager _pollingOfPortsManager;
    private IElectronicsManager _electronicsManager;
    private IElectronicsViewExecutor _electronicsViewExecutor;
    private global::Redux.IStore<ReduxState> _store;
    private IProductViewExecutor _productViewExecutor;
    private IElectronicPortChangeHandler _electronicPortChangeHandler;

    private IPortNotRespondingDialogService _portNotRespondingDialogService;

    [Dependency]
    public IProductViewExecutor ProductViewExecutor
    {
        set => _productViewExecutor = value;
    }

    [Dependency]
    public IElectronicPortChangeHandler ElectronicPortChangeHandler
    {
        set => _electronicPortChangeHandler = value;
    }

    [Dependency]
    public IElectronicsViewExecutor ElectronicsViewExecutor
    {
        set => _electronicsViewExecutor = value;
    }

    [Dependency]
    public global::Redux.IStore<ReduxState> Store
    {
        set => _store = value;
    }

    [Dependency]
    public IElectronicsManager ElectronicsManager
    {
        set => _electronicsManager = value;
    }

    [Dependency]
    public IPortNotRespondingDialogService PortNotRespondingDialogService
    {
        set => _portNotRespondingDialogService = value;
    }

    [Dependency]
    public IPollingOfPortsManager PollingOfPortsManager
    {
        set => _pollingOfPortsManager = value;
    }

    /// <summary>
    /// Needs PollingOfPortsManager to be injected first. Calling it twice subscribes twice, so each
    /// error would be handled twice.
    /// </summary>
    public void Initialize()
    {
        _pollingOfPortsManager.ErrorDetected += ErrorDetected;
    }

    /// <summary>
    /// Every error type is dispatched to the store; only PortIsNotReress leads on to the dialog.
    /// </summary>
    private void ErrorDetected(ElectronicItemState devicePort, EDeviceErrorType errorType)
    {
        Logger.LogInformation("Device error detected for electronic {ElectronicId}: {ErrorType}.",
            devicePort?.Id,
            errorType);
        _store.Dispatch(new ChangeElectronicError(devicePort.Id, errorType));
        if (errorType.Equals(EDeviceErrorType.PortIsNotReress))
        {
            HandlePortNotResponding(devicePort);
        }
    }

    private void HandlePortNotResponding(ElectronicItemState selectedDevicePort)
    {
        Logger.LogWarning(
            "Handling port not responding for electronic {ElectronicId} ({ElectronicType}, serial {SerialNumber}).",
            selectedDevicePort?.Id,
            selectedDevicePort?.Properties?.Type?.Type,
            selectedDevicePort?.Properties?.SerialNumber);

        // The electronics state is read once, before the dialog, and that snapshot is what the
        // dialog service receives.
        var electronics = _store.GetState().ToolboxState.Electronics;
        var devicePort = selectedDevicePort;

        // Dispatcher.Invoke blocks the calling thread until the dialog and the chosen action have
        // finished. The async method is waited on synchronously inside the dispatcher call.
        Application.Current.Dispatcher?.Invoke(() =>
        {
            CloseBlockingFullScreenWindows();
            OpenChooseActionDialogAsync(devicePort, electronics).GetAwaiter().GetResult();
        });

        // Runs after every nested reopening has returned, so the stored error is cleared once per
        // level of retry.
        _store.Dispatch(new ChangeElectronicError(selectedDevicePort.Id, EDeviceErrorType.Nothing));
    }

    /// <summary>
    /// Closes only windows that meet every condition at once: visible, borderless, non-resizable,
    /// not in the taskbar, topmost, and painted with a solid black brush. A window with a gradient
    /// or any other color stays open.
    /// </summary>
    private static void CloseBlockingFullScreenWindows()
    {
        if (Application.Current == null)
        {
            return;
        }

        var blockingWindows = Application.Current.Windows
            .OfType<Window>()
            .Where(window => window.IsVisible)
            .Where(window => window.WindowStyle == WindowStyle.None)
            .Where(window => window.ResizeMode == ResizeMode.NoResize)
            .Where(window => !window.ShowInTaskbar)
            .Where(window => window.Topmost)
            .Where(window => window.Background is SolidColorBrush { Color: var color } &&
                             color == System.Windows.Media.Colors.Black)
            .ToList();

        foreach (var window in blockingWindows)
        {
            window.Close();
        }
    }

    private async Task OpenChooseActionDialogAsync(ElectronicItemState devicePort, ElectronicsState electronics)
    {
        // The two toggles bracket the modal Show call, so the shadow overlay is switched on and
        // then back off. A result other than the three listed cases does nothing further.
        _store.Dispatch(new ToggleShadowWindowAction());
        var result = _portNotRespondingDialogService.Show(devicePort, electronics);
        _store.Dispatch(new ToggleShadowWindowAction());

        Logger.LogInformation("Port not responding dialog result for electronic {ElectronicId}: {DialogResult}.",
            devicePort?.Id,
            result);

        switch (result)
        {
            case EPortUnreachableActions.Reconnect:
                Reconnect(devicePort);
                break;
            case EPortUnreachableActions.Disconnect:
                await Disconnect(devicePort);
                break;
            case EPortUnreachableActions.DifferentPort:
                await ConnectToDifferent(devicePort);
                break;
        }
    }

    /// <summary>
    /// The true flag is passed through to the view executor. If the same item, by equality, is
    /// still in the store's electronic list afterwards, the dialog is shown again.
    /// </summary>
    private async Task Disconnect(ElectronicItemState devicePort)
    {
        Logger.LogInformation("Disconnect requested from port not responding dialog for electronic {ElectronicId}.", devicePort?.Id);
        await _electronicsViewExecutor.Disconnect(devicePort, true);
        if (_store.GetState().ToolboxState.Electronics.List.Contains(devicePort))
        {
            Logger.LogWarning("Electronic {ElectronicId} is still present after disconnect attempt, reopening dialog.", devicePort?.Id);
            HandlePortNotResponding(devicePort);
        }
    }

    /// <summary>
    /// On success, ElectronicChangedAction is dispatched and the selected electronic's products are
    /// refreshed with false. On failure, the dialog reopens.
    /// </summary>
    private void Reconnect(ElectronicItemState devicePort)
    {
        Logger.LogInformation("Reconnect requested from port not responding dialog for electronic {ElectronicId}.", devicePort?.Id);
        var success = _electronicsManager.Reconnect(devicePort);
        if (!success)
        {
            Logger.LogWarning("Reconnect failed for electronic {ElectronicId}, reopening dialog.", devicePort?.Id);
            HandlePortNotResponding(devicePort);
            return;
        }

        Logger.LogInformation("Reconnect succeeded for electronic {ElectronicId}. Refreshing products.", devicePort?.Id);
        _store.Dispatch(new ElectronicChangedAction(devicePort));
        _productViewExecutor.RefreshProductsOfSelectedElectronic(false);
    }

    /// <summary>
    /// Cancelling the port selection reopens the dialog. Choosing the original port falls back to
    /// Reconnect. A type mismatch is only logged, and no dialog follows.
    /// </summary>
    private async Task ConnectToDifferent(ElectronicItemState devicePort)
    {
        Logger.LogInformation("Try different port requested for electronic {ElectronicId}.", devicePort?.Id);
        var newPort = _electronicsViewExecutor.GetElectronicSelectionResult();
        if (newPort == null)
        {
            Logger.LogInformation("Different port selection canceled for electronic {ElectronicId}.", devicePort?.Id);
            HandlePortNotResponding(devicePort);
            return;
        }

        // When both interfaces are set, the COM port wins; Ethernet is used only when
        // ComPortDevice is null.
        var selectedInterface = newPort.ComPortDevice ?? (IConnectionInterfaceDeviceDetail)newPort.EthernetDevice;
        if (IsSamePort(devicePort, selectedInterface.ElectronicItem))
        {
            Logger.LogInformation("Selected port matches the original port for electronic {ElectronicId}. Falling back to reconnect.", devicePort?.Id);
            Reconnect(devicePort);
            return;
        }

        if (!IsSameElectronicType(devicePort, selectedInterface))
        {
            Logger.LogWarning(
                "Selected different port has mismatched type for electronic {ElectronicId}. Original: {OriginalType}, Selected: {SelectedType}.",
                devicePort?.Id,
                devicePort?.Properties?.Type?.Type,
                selectedInterface?.ElectronicItem?.Properties?.Type?.Type);
            return;
        }

        // The old device is disconnected, with false, before the new connection is attempted. A
        // failed attempt leaves neither port connected.
        await DisconnectPreviousDevice(devicePort);
        var connect = newPort.ComPortDevice != null
            ? _electronicsManager.Connect(newPort.ComPortDevice)
            : _electronicsManager.Connect(newPort.EthernetDevice);

        if (connect == null)
        {
            Logger.LogWarning("Connecting to a different port failed for electronic {ElectronicId}.", devicePort?.Id);
            // A null result from Connect counts as failure, and the chosen item is disconnected.
            // On success, the port-change handler swaps the old electronic for the new one.
            _electronicsManager.Disconnect(selectedInterface.ElectronicItem);
        }
        else
        {
            Logger.LogInformation("Electronic {ElectronicId} was moved to a different port as {NewElectronicId}.", devicePort?.Id, connect?.Id);
            _electronicPortChangeHandler.ReplaceDisconnectedElectronic(devicePort, connect, selectedInterface.ElectronicItem);
        }
    }

    private bool IsSamePort(ElectronicItemState devicePort, ElectronicItemState newPort)
    {
        // Equality is decided by the selected item's Equals, so that item must not be null.
        return newPort.Equals(devicePort);
    }

    private async Task DisconnectPreviousDevice(ElectronicItemState devicePort)
    {
        await _electronicsViewExecutor.Disconnect(devicePort, false);
    }

    private static bool IsSameElectronicType(ElectronicItemState devicePort, IConnectionInterfaceDeviceDetail newPort)
    {
        // Compares the full ElectronicType objects, not just their inner Type values.
        return (newPort.ElectronicItem.Properties.Type.Equals(devicePort.Properties.Type));
    }
}
