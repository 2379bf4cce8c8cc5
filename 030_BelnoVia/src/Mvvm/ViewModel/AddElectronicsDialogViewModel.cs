/*
 * Drives a dialog with three tabs for choosing electronics: serial ports (tab 0), Ethernet devices
 * (tab 1) and setups (tab 2). Searches run through the view executor, and their results come back
 * as a model in OnViewExecutorChange. That method refreshes the bound lists, keeps or resets each
 * tab's selection, and updates the found flags. The found flags and the selected tab together
 * decide ConnectDisplayed. Connecting builds a result from the current tab's selection and closes
 * the dialog, where the caller reads it through Result.
 */
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using GeneralModuleUi.Mvvm;
using GeneralModuleUi.Mvvm.Platform;
using BelnoVia.Mvvm.Models;
using BelnoVia.Mvvm.ViewExecutors;
using BelnoVia.Redux.State;
using BelnoVia.Resources.Localization;
using Localization = BelnoVia.Resources.Localization.Localization;
using EvmeVo.Dtos;
using System.Linq;

namespace BelnoVia.Mvvm.ViewModel;

/// <summary>
/// Represents the view model for managing the process of adding electronic equipment via selectable devices.
/// </summary>
public class AddElectronicsDialogViewModel : AbstractDialogViewModel<IAddElectronicsDialogViewExecutor, AddElectronicsDialogModel, ReduxState>,
    IReturnValueDialog<ElectronicSelectionResult>
{
    /// <summary>
    /// Each list is replaced with a new collection only when the model's contents differ, so it is
    /// never edited in place here.
    /// </summary>
    private ObservableCollection<DeviceDetailDto>? _itemList;
    private ObservableCollection<EthernetDeviceDetailDto>? _ethernetItemList;
    private ObservableCollection<SetupDetailDto>? _setupItemList;
    private DeviceDetailDto? _selectedItem;
    private EthernetDeviceDetailDto? _selectedEthernetItem;
    private SetupDetailDto? _selectedSetup;
    private ElectronicSelectionResult? _result;
    private bool _devicesFound;
    private bool _ethernetDevicesFound;
    private int _selectedTabIndex;
    /// <summary>
    /// Starts false and is recomputed for the active tab whenever the tab changes or a
    /// search-finished flag changes.
    /// </summary>
    private bool _connectDisplayed = false;
    private bool _comportsDisplayed = true;
    private bool _isComportsOnly;
    private bool _isSearchFinished;
    private bool _setupsFound;
    private bool _isComPortsSearchFinished;

    public AddElectronicsDialogViewModel()
    {
        ConnectCommand = new RelayDialogCommand(parameter => ConnectToDevice(parameter as Window));
        // Tab 0 re-scans only serial ports, bracketing the scan with finished false/true. Tab 2
        // runs the full search. Tab 1 does nothing here because Ethernet has its own command.
        RefreshCommand = new Prism.Commands.DelegateCommand(async void () =>
        {
            if (SelectedTabIndex == 0)
            {
                ViewExecutor.SearchComportFinished(false);
                await ViewExecutor.SearchComPorts();
                ViewExecutor.SearchComportFinished(true);
            }
            else if (SelectedTabIndex == 2)
            {
                await Search();
            }

        });
        // The finished flag is cleared before the scan and set after it, so bound views can show
        // progress while the Ethernet search runs.
        SearchEthernetDevicesCommand = new Prism.Commands.DelegateCommand(async void () =>
        {
            ViewExecutor.SearchFinished(false);
            await ViewExecutor.SearchEthernetDevices();
            ViewExecutor.SearchFinished(true);
        });
    }

    public ICommand ConnectCommand { get; set; }
    public ICommand RefreshCommand { get; set; }
    public ICommand SearchEthernetDevicesCommand { get; set; }
    
    

    public ObservableCollection<DeviceDetailDto>? DeviceDetails
    {
        get => _itemList;
        set => SetProperty(ref _itemList, value);
    }

    public ObservableCollection<EthernetDeviceDetailDto>? EthernetDeviceDetails
    {
        get => _ethernetItemList;
        set => SetProperty(ref _ethernetItemList, value);
    }

    public ObservableCollection<SetupDetailDto> SetupList
    {
        get => _setupItemList;
        set => SetProperty(ref _setupItemList, value);
    }

    

    public int SelectedTabIndex
    {
        get => _selectedTabIndex;
        // The visibility flags are computed from the incoming value before SetProperty stores it.
        // Any index other than 1 or 2 falls back to the serial-port state, for example index 0
        // with DevicesFound true gives ConnectDisplayed true and ComportsDisplayed true.
        set
        {
            ConnectDisplayed = DevicesFound; // COMPORTS TAB
            ComportsDisplayed = true;
            if (value == 1) // ETHERNET TAB
            {
                ConnectDisplayed = EthernetDevicesFound;
                ComportsDisplayed = false;
            }
            else if (value == 2)
            {
                ConnectDisplayed = SetupsFound;
                ComportsDisplayed = true;
            }
            
            SetProperty(ref _selectedTabIndex, value);
        }
    }
    
    public bool ConnectDisplayed
    {
        get => _connectDisplayed;
        set
        {
            SetProperty(ref _connectDisplayed, value);
        }
    }


    public bool DevicesFound
    {
        get => _devicesFound;
        // ConnectDisplayed is set from this value whatever tab is active. The tab-specific value
        // is applied again when the tab changes or a search-finished flag changes.
        set
        {
            ConnectDisplayed = value;
            SetProperty(ref _devicesFound, value);
        }
    }

    public bool EthernetDevicesFound
    {
        get => _ethernetDevicesFound;
        set
        {
            SetProperty(ref _ethernetDevicesFound, value);
        }
    }

    public bool IsComPortsSearchFinished
    {
        get => _isComPortsSearchFinished;
        set => SetProperty(ref _isComPortsSearchFinished, value);
    }

    public DeviceDetailDto? SelectedItem
    {
        get => _selectedItem;
        set => SetProperty(ref _selectedItem, value);
    }

    public bool IsSearchFinished
    {
        get => _isSearchFinished;
        set => SetProperty(ref _isSearchFinished, value);
    }

    public EthernetDeviceDetailDto? SelectedEthernetItem
    {
        get => _selectedEthernetItem;
        set => SetProperty(ref _selectedEthernetItem, value);
    }

    public SetupDetailDto? SelectedSetup
    {
        get => _selectedSetup;
        set => SetProperty(ref _selectedSetup, value);
    }
    
    public bool ComportsDisplayed
    {
        get => _comportsDisplayed;
        set
        {
            SetProperty(ref _comportsDisplayed, value);
        }
    }
    
    /// <summary>
    /// Handles the logic to connect to the selected device.
    /// </summary>
    /// <param name="window">The window associated with the dialog.</param>
    private void ConnectToDevice(Window? window)
    {
        switch (SelectedTabIndex)
        {
            case 0:
                _result = new ElectronicSelectionResult(_selectedItem!, null, null);
                
                break;
            case 1:
                _result = new ElectronicSelectionResult(null, _selectedEthernetItem, null);
                break;
            case 2:
                _result = new ElectronicSelectionResult(null, null, SelectedSetup);
                break;
        }
        
        CloseDialog(window);
    }

    /// <summary>
    /// A null model leaves all state as it is.
    /// </summary>
    protected override void OnViewExecutorChange(AddElectronicsDialogModel? model)
    {
        if (model is null)
            return;
        
        // SequenceEqual compares element by element in order, using the DTOs' default equality. An
        // unchanged list therefore keeps its existing collection instance and its current
        // selection.
        if (EthernetDeviceDetails == null || !EthernetDeviceDetails.SequenceEqual(model.EthernetDevices))
        {
            EthernetDeviceDetails = new ObservableCollection<EthernetDeviceDetailDto>(model.EthernetDevices);   
        }

        if (SetupList == null || !SetupList.SequenceEqual(model.Setups))
        {
            SetupList = new ObservableCollection<SetupDetailDto>(model.Setups);   
        }
        
        if (DeviceDetails == null || !DeviceDetails.SequenceEqual(model.ComPorts))
        {
            DeviceDetails = new ObservableCollection<DeviceDetailDto>(model.ComPorts);   
        }

        // After each update the first entry is selected only when nothing is selected or the
        // current selection is no longer in the list.
        if (DeviceDetails.Count > 0)
        {
            DevicesFound = true;
            if (SelectedItem == null || !DeviceDetails.Contains(SelectedItem))
                SelectedItem = DeviceDetails.First();
        }
        else
        {
            DevicesFound = false;
        }
        
        if (EthernetDeviceDetails.Count > 0)
        {
            EthernetDevicesFound = true;
            if (SelectedEthernetItem == null || !EthernetDeviceDetails.Contains(SelectedEthernetItem))
                SelectedEthernetItem = EthernetDeviceDetails.First();
        }
        else
        {
            EthernetDevicesFound = false;
        }

        if (SetupList.Count > 0)
        {
            SetupsFound = true;
            if (SelectedSetup == null || !SetupList.Contains(SelectedSetup))
                SelectedSetup = SetupList.First();
        }
        else
        {
            SetupsFound = false;
        }

        // ConnectDisplayed is recomputed only when this flag actually flips, using the same
        // tab-to-flag mapping as the SelectedTabIndex setter.
        if (IsComPortsSearchFinished != model.IsComportsSearchFinished)
        {
            IsComPortsSearchFinished = model.IsComportsSearchFinished;
            ConnectDisplayed = DevicesFound; // COMPORTS TAB
            if (SelectedTabIndex == 1) // ETHERNET TAB
                ConnectDisplayed = EthernetDevicesFound;
            if (SelectedTabIndex == 2)
                ConnectDisplayed = SetupsFound;

        }

        // Same recomputation for the overall search flag. Because of this, the visibility correct
        // for the active tab wins over the tab-independent value that the DevicesFound setter
        // assigned earlier in this method.
        if (IsSearchFinished != model.IsSearchFinished)
        {
            IsSearchFinished = model.IsSearchFinished;
            ConnectDisplayed = DevicesFound; // COMPORTS TAB
            if (SelectedTabIndex == 1) // ETHERNET TAB
                ConnectDisplayed = EthernetDevicesFound;
            if (SelectedTabIndex == 2)
                ConnectDisplayed = SetupsFound;
        }
    }

    /// <summary>
    /// Marks the serial-port search finished as soon as the ports are scanned, which can be before
    /// the Ethernet search completes.
    /// </summary>
    private async Task SearchComPortsAsync()
    {
        await ViewExecutor.SearchComPorts();
        ViewExecutor.SearchComportFinished(true);
    }

    /// <summary>
    /// Searches for available serial devices, ethernet devices and setups.
    /// </summary>
    private async Task Search()
    {
        // Both finished flags are cleared first so the views treat every list as pending until
        // each stage reports completion.
        ViewExecutor.SearchFinished(false);
        ViewExecutor.SearchComportFinished(false);
        
        // The serial-port and Ethernet scans run concurrently. The setup search starts only after
        // both have finished, and the overall finished flag is set last.
        var x = SearchComPortsAsync();
        var y = ViewExecutor.SearchEthernetDevices();
        await Task.WhenAll(x,y);
        await ViewExecutor.SearchSetups();
        
        ViewExecutor.SearchFinished(true);
    }
    
    public bool SetupsFound
    {
        get => _setupsFound;
        set =>  SetProperty(ref _setupsFound, value);
    }

    public override string Title => Localization.AddElectronics_Title;

    /// <summary>
    /// The setter assigns the field without raising a change notification, unlike the bound
    /// properties above.
    /// </summary>
    public ElectronicSelectionResult? Result
    {
        get => _result;
        set => _result = value;
    }

    public bool IsComportsOnly
    {
        get => _isComportsOnly;
        set => SetProperty(ref _isComportsOnly, value);
    }

    /// <summary>
    /// Opening the dialog starts the full search across all three tabs.
    /// </summary>
    public override void OnDialogOpen() => Search();
}
