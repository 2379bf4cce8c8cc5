/*
 * Drives the electronics section of the toolbox: connecting devices picked in a dialog, renaming,
 * selecting and disconnecting them, and keeping the Redux store and the product view in step. Each
 * connection goes through the electronics manager, and then UpdateElectronicUi resolves unknown
 * products, dispatches the add and changed actions and refreshes products. A setup connects its
 * COM, Ethernet and other devices first, and connects the setup itself last with the ids of the
 * established devices. Disconnecting walks the store's electronics list so that setups needing a
 * device are disconnected before that device, each only once, and every resulting action is
 * dispatched together.
 */
using System.Collections.Immutable;
using GeneralModuleUi.Mvvm.Platform;
using BelnoVia.Mvvm.Models;
using BelnoVia.Redux.Actions;
using BelnoVia.Redux.Selectors;
using BelnoVia.Redux.State;
using BelnoVia.Resources.Localization;
using Localization = BelnoVia.Resources.Localization;
using BelnoVia.Services;
using EvmeVo.Dtos;
using EvmeVo.Services;
using LorsaLix.Device;
using LorsaLix.Dtos;
using LorsaLix.Services;
using Redux;
using Unity;

namespace BelnoVia.Mvvm.ViewExecutors;

public class ElectronicsViewExecutor : AbstractAddRemoveWidgetViewExecutor<IElectronicsSelector, ElectronicsModel, ReduxState>, IElectronicsViewExecutor, IViewExecutor<ElectronicsModel>
{
    /// <summary>
    /// These fields are filled only through the write-only [Dependency] properties below, which the
    /// Unity container sets.
    /// </summary>
    private IProductManager _productManager;
    private IProductViewExecutor _productViewExecutor;
    private IElectronicsManager _electronicsManager;
    private IElectronicDisconnectHandler _electronicDisconnectHandler;
    private IElectronicsDialogService _electronicsDialogService;

    [Dependency]
    public IElectronicsManager ElectronicsManager
    {
        set => _electronicsManager = value;
    }
    
    [Dependency]
    public IProductViewExecutor ProductViewExecutor
    {
        set => _productViewExecutor = value;
    }
    [Dependency]
    public IProductManager ProductManager
    {
        set => _productManager = value;
    }

    [Dependency]
    public IElectronicDisconnectHandler ElectronicDisconnectHandler
    {
        set => _electronicDisconnectHandler = value;
    }

    [Dependency]
    public IElectronicsDialogService ElectronicsDialogService
    {
        set => _electronicsDialogService = value;
    }

    [Dependency]
    public IContextResolverManager ContextResolverManager
    {
        set {}
    }

    /// <summary>
    /// Bundles the electronics list, the toolbox expanded flag, the section expanded flag and the
    /// selection into one value tuple, whose Equals compares each element in turn.
    /// </summary>
    protected override object GetRelatedTreeParts(ReduxState state)
    {
        return (state.ToolboxState.Electronics.List,
            state.ToolboxState.ToolboxProperties.Expanded,
            state.ToolboxState.Electronics.Expanded,
            state.ToolboxState.Electronics.Selected);
    }
    
    /// <summary>
    /// The current name is passed as the starting text, and the factory builds the rename action
    /// from whatever text the user enters.
    /// </summary>
    public void RenameSelectedElectronic(ElectronicItemState selectedElectronic)
    {
        RenameSelectedItem(selectedElectronic, selectedElectronic.Id.Name,
            Localization.Localization.Electronics,
            newText => new RenameItemAction<ElectronicItemState>(selectedElectronic, newText));
    }

    /// <summary>
    /// Nothing happens when the dialog returns null. A result with a Setup takes the setup path;
    /// otherwise the COM port device is used when present, else the Ethernet device.
    /// </summary>
    public async Task AddElectronic()
    {
        var electronicSelectionResult = GetElectronicSelectionResult();
        if (electronicSelectionResult != null)
        {
            if (electronicSelectionResult.Setup != null)
            {
                await ConnectSetup(electronicSelectionResult.Setup);
            }
            else
            {
                var electronicItemState = electronicSelectionResult.ComPortDevice != null
                    ? _electronicsManager.Connect(electronicSelectionResult.ComPortDevice)
                    : _electronicsManager.Connect(electronicSelectionResult.EthernetDevice);

                // On failure, the electronic item of the same COM-or-Ethernet device is still
                // passed to Disconnect after the error notification, which has a timeout of 5000.
                if (electronicItemState == null)
                {
                    ShowNotification(Localization.Localization.FailedToConnectElectronic,
                        ENotificationType.ERROR, 5000);
                    _electronicsManager.Disconnect(electronicSelectionResult.ComPortDevice != null
                        ? electronicSelectionResult.ComPortDevice.ElectronicItem
                        : electronicSelectionResult.EthernetDevice.ElectronicItem);
                    return;
                }

                await UpdateElectronicUi(electronicItemState);
            }
        }
    }

    /// <summary>
    /// Unknown products are handled before the actions are dispatched, so the product list for this
    /// electronic is rebuilt before the store records it; the product view is refreshed last.
    /// </summary>
    private async Task UpdateElectronicUi(ElectronicItemState electronic)
    {
        HandleUnknownProducts(electronic);

        await Dispatch(
            new AddElectronicAction(electronic),
            new ElectronicChangedAction(electronic)
        );
        _productViewExecutor.RefreshProduct();
    }

    /// <summary>
    /// Returns with no change when no IUnknownProductSelectionService resolves for the electronic's
    /// type (the resolve throws or gives null) or when it reports no requests. Otherwise it asks
    /// the user for a product type per request, then has the device controller reassign products
    /// and replaces this electronic's products with the controller's type list.
    /// </summary>
    private void HandleUnknownProducts(ElectronicItemState electronic)
    {
        IUnknownProductSelectionService? unknownProductSelectionService;
        try
        {
            unknownProductSelectionService = ContextResolver
                .Resolve<IUnknownProductSelectionService>(electronic.Properties.Type);
        }
        catch (ResolutionFailedException)
        {
            return;
        }

        if (unknownProductSelectionService == null)
        {
            return;
        }

        var unknownProductSelectionRequests = unknownProductSelectionService
            .GetUnknownProductSelectionRequests(electronic.Id);

        if (unknownProductSelectionRequests == null || unknownProductSelectionRequests.Count == 0)
        {
            return;
        }

        foreach (var unknownProductSelectionRequest in unknownProductSelectionRequests)
        {
            var selectedProductType = _electronicsDialogService.SelectUnknownProductType(
                electronic,
                unknownProductSelectionRequest
            );

            // An empty or whitespace answer skips only that request, and the other requests still
            // run.
            if (string.IsNullOrWhiteSpace(selectedProductType))
            {
                continue;
            }

            unknownProductSelectionService.ApplyUnknownProductSelection(
                electronic.Id,
                unknownProductSelectionRequest.ProductSerialNumber,
                selectedProductType
            );
        }

        // Reached whenever at least one request existed, even if every answer was blank, so
        // products are always reassigned after the dialog loop.
        var specificDeviceController = ContextResolver
            .Resolve<IDeviceControllerResolver>(electronic.Properties.Type).Get(electronic.Id);

        specificDeviceController.AssignProducts(false);

        // Removing before adding keeps the product manager from holding both the old and the new
        // entries for this electronic.
        _productManager.RemoveAllProductsForElectronic(electronic);
        _productManager.AddProductsInHolder(electronic, specificDeviceController.ProductTypesList.ToList());
    }

    /// <summary>
    /// COM and Ethernet devices that connect have their ids collected and are added to the UI at
    /// once. The first failure shows a notification and returns, and devices connected earlier stay
    /// connected. Other setup devices are only connected: their ids are not collected, no UI update
    /// is made, and a failure there does not call Disconnect.
    /// </summary>
    private async Task ConnectSetup(SetupDetailDto devicePort)
    {
        var requiredElectronics = new List<EntityId>();
        foreach (var device in devicePort.ComDevices)
        {
            var establishedElectronicItemState = _electronicsManager.Connect(device);

            if (establishedElectronicItemState == null)
            {
                ShowNotification(Localization.Localization.FailedToConnect, ENotificationType.ERROR,
                    5000);
                _electronicsManager.Disconnect(device.ElectronicItem);
                return;
            }
            requiredElectronics.Add(establishedElectronicItemState.Id);
            await UpdateElectronicUi(establishedElectronicItemState);
        }

        foreach (var device in devicePort.EthernetDevices)
        {
            var establishedElectronicItemState = _electronicsManager.Connect(device);

            if (establishedElectronicItemState == null)
            {
                ShowNotification(Localization.Localization.FailedToConnect, ENotificationType.ERROR,
                    5000);
                _electronicsManager.Disconnect(device.ElectronicItem);
                return;
            }
            requiredElectronics.Add(establishedElectronicItemState.Id);
            await UpdateElectronicUi(establishedElectronicItemState);
        }

        foreach (var device in devicePort.OtherSetupDevices)
        {
            var establishedElectronicItemState = _electronicsManager.Connect(device);
            
            if (establishedElectronicItemState == null)
            {
                ShowNotification(Localization.Localization.FailedToConnect, ENotificationType.ERROR,
                    5000);
                return;
            }
        }

        // The setup entry itself is connected last, given the ids of the COM and Ethernet devices
        // collected above.
        var electronicItemState = _electronicsManager.Connect(devicePort, requiredElectronics);

        if (electronicItemState == null)
        {
            ShowNotification(Localization.Localization.FailedToConnect, ENotificationType.ERROR,
                5000);
            return;
        }

        await UpdateElectronicUi(electronicItemState);
    }


    public ElectronicSelectionResult? GetElectronicSelectionResult()
    {
        return _electronicsDialogService.SelectElectronic();
    }
    
    /// <summary>
    /// Disconnects every listed electronic, asking per item, and passes null so that no electronic
    /// is selected afterwards.
    /// </summary>
    public async Task DisconnectAll()
    {
        await DisconnectCollection(Store.GetState().ToolboxState.Electronics.List, null, removeWidgets: true, skipAsking: false);
    }

    private async Task DisconnectCollection(IEnumerable<ElectronicItemState> electronics, ElectronicItemState? selected, bool removeWidgets, bool skipAsking)
    {
        // All actions are gathered first and dispatched in a single call, and the product view is
        // refreshed after that.
        var actions = await GetActionsForEachElectronic(electronics, selected, removeWidgets, skipAsking);
        await Dispatch(actions);
        _productViewExecutor.RefreshProduct();
    }

    /// <summary>
    /// When asking applies (skipAsking false and removeWidgets true), a declined electronic is
    /// skipped together with its dependants; when removeWidgets is false, no dialog is shown.
    /// processedIds keeps an item reached from two listed devices from being disconnected twice.
    /// Example: devices A and B, and setup S requiring both; listing A then B gives S, A, B.
    /// ElectronicChangedAction is added only when at least one item was accepted, so declining
    /// every item dispatches an empty list.
    /// </summary>
    private async Task<IList<IAction>> GetActionsForEachElectronic(IEnumerable<ElectronicItemState> electronics, ElectronicItemState? selected, bool removeWidgets, bool skipAsking)
    {
        bool wasDeleted = false;
        var actions = new List<IAction>();
        var processedIds = new HashSet<string>(StringComparer.Ordinal);

        foreach (var one in electronics)
        {
            if (!skipAsking && removeWidgets && !GetDialogResult(one))
            {
                continue;
            }

            wasDeleted = true;

            foreach (var electronicItemState in GetDisconnectTargets(one))
            {
                if (!processedIds.Add(GetElectronicKey(electronicItemState)))
                {
                    continue;
                }

                // The handler finishes before the action is queued; the queued actions reach the
                // store only after the whole loop.
                await _electronicDisconnectHandler.DisconnectElectronic(electronicItemState, removeWidgets);
                actions.Add(new DisconnectElectronicAction(electronicItemState));
            }
        }
        
        if (wasDeleted)
            actions.Add(new ElectronicChangedAction(selected));
        
        return actions;
    }

    /// <summary>
    /// Targets come from the current store list in post order: dependants first, then the
    /// electronic itself.
    /// </summary>
    private IEnumerable<ElectronicItemState> GetDisconnectTargets(ElectronicItemState electronic)
    {
        var electronics = Store.GetState().ToolboxState.Electronics.List;
        var visited = new HashSet<string>(StringComparer.Ordinal);
        var orderedTargets = new List<ElectronicItemState>();

        CollectDisconnectTargets(electronic, electronics, visited, orderedTargets);
        return orderedTargets;
    }

    /// <summary>
    /// Depth first: each Setup whose RequiredDevices holds this electronic's id is collected before
    /// this electronic is appended, so a setup always comes before a device it needs. visited stops
    /// repeats and cycles. Example: device D is needed by setup S1, and S1 is needed by setup S2;
    /// the order is S2, S1, D.
    /// </summary>
    private void CollectDisconnectTargets(ElectronicItemState electronic, IList<ElectronicItemState> allElectronics,
        ISet<string> visited, IList<ElectronicItemState> orderedTargets)
    {
        var currentKey = GetElectronicKey(electronic);
        if (!visited.Add(currentKey))
        {
            return;
        }

        foreach (var childSetup in allElectronics
                     .Where(setup => setup.ConnectionType == EConnectionType.Setup)
                     .Where(setup => setup.RequiredDevices.Contains(electronic.Id))
                     .ToList())
        {
            CollectDisconnectTargets(childSetup, allElectronics, visited, orderedTargets);
        }

        orderedTargets.Add(electronic);
    }

    /// <summary>
    /// Keys are the string form of the inner Id of the EntityId, compared ordinally in the sets
    /// above.
    /// </summary>
    private static string GetElectronicKey(ElectronicItemState electronic)
    {
        return electronic.Id.Id.ToString();
    }

    private bool GetDialogResult(ElectronicItemState electronic)
    {
        return _electronicsDialogService.ConfirmDisconnect(electronic);
    }

    /// <summary>
    /// Systems are looked up by the new selection's type and by its first product's type, with null
    /// passed through when nothing is selected or it has no products; the selection change is
    /// dispatched in the same call.
    /// </summary>
    public async void SelectedElectronicChanged(ElectronicItemState? selectedElectronics)
    {
        await Dispatch(
            new RefreshSystemsAction(
                SystemsManager.GetAvailableSystemsList(selectedElectronics?.Properties.Type,
                    _productManager.GetProducts(selectedElectronics)?.FirstOrDefault()?.Properties.Type)),
            new ElectronicChangedAction(selectedElectronics)
        );
        _productViewExecutor.RefreshProduct();   
    }

    public void ToggleElectronicsCollapse()
    {
        Dispatch(new ToggleElectronicsCollapseAction());
    }
    
    /// <summary>
    /// The next selection comes from the store's selected item, not from the argument: the item
    /// after it, or the one before it when it is last, and none when the list has one item.
    /// Example: [A,B,C] with B selected gives C; with C selected gives B; with no matching
    /// selection, IndexOf gives -1 and A is chosen.
    /// </summary>
    public async Task Disconnect(ElectronicItemState selected, bool removeWidgets = true)
    {
        var electronicsState = Store.GetState().ToolboxState.Electronics;
        var selectedIndex = electronicsState.List.IndexOf(electronicsState.Selected);
        var newSelected = electronicsState.List.Count == 1 ? null :(
            selectedIndex == electronicsState.List.Count - 1 
                ? electronicsState.List[electronicsState.List.Count - 2] 
                : electronicsState.List[selectedIndex + 1]);
        await DisconnectCollection([selected], newSelected, removeWidgets, skipAsking: false);
    }

    public void ShowErrorWindow(ElectronicItemState electronic)
    {
        _electronicsDialogService.ShowDeviceError(electronic);
    }
}
