/*
 * Finds usable devices from three sources: COM ports that are not already connected, Ethernet
 * searchers and setup searchers. Each COM port is identified by connecting to it briefly through
 * the first initialization controller that reports support for it. The Ethernet and setup
 * searchers run concurrently. Ethernet devices that are already connected are dropped. Every
 * result list is finally reduced to electronics whose type name appears in
 * EvmeVoConstants.LoadedModules. The searcher and manager properties are filled by Unity through
 * [Dependency], so they must be set before any method is called.
 */
using Microsoft.Extensions.Logging;
using EvmeVo.Dtos;
using EvmeVo.KnowledgeBase;
using LorsaLix.Device;
using LorsaLix.Services;
using System.Collections.Immutable;
using System.Reflection;
using Unity;

namespace EvmeVo.Services;

public interface IDeviceDiscoveryService
{
    DeviceDetailDto? TryToConnect(IDevicePort devicePort);

    ImmutableList<DeviceDetailDto> GetAvailablePorts();

    Task<ImmutableList<EthernetDeviceDetailDto>> GetAvailableEthernetDevices();

    Task<ImmutableList<SetupDetailDto>> GetAvailableSetups(List<DeviceDetailDto> comportDevices, List<EthernetDeviceDetailDto> ethernetDevices,
        long availableSetupNumber);
}

/// <summary>
/// Discovers devices on COM ports and the network and returns only those whose type is in
/// EvmeVoConstants.LoadedModules.
/// </summary>
public class DeviceDiscoveryService : IoManager, IDeviceDiscoveryService
{
    private static readonly ILogger Logger = JalvinixLoggingFactory.CreateLogger(MethodBase.GetCurrentMethod()?.DeclaringType);

    [Dependency]
    public IEthernetDeviceSearcher[] EthernetDeviceSearchers { private get; set; }

    [Dependency]
    public ISetupSearcher[] SetupSearchers { private get; set; }

    [Dependency]
    public IElectronicProvider ElectronicProvider { private get; set; }

    [Dependency]
    public IComportManager ComportManager { private get; set; }

    [Dependency]
    public IConnectedInterfacesManager ConnectedInterfacesManager { private get; set; }

    public DeviceDetailDto? TryToConnect(IDevicePort devicePort)
    {
        Logger.LogInformation("Trying to identify device on COM port {PortName}.", devicePort?.Name);

        // No controller means the port is skipped. Connect is never attempted in that case.
        var initController = GetSupportedInitializationController(devicePort);
        if (initController == null)
        {
            Logger.LogInformation("No supported initialization controller found for COM port {PortName}.", devicePort?.Name);
            return null;
        }

        Logger.LogInformation("Initialization controller {ControllerType} selected for COM port {PortName}.",
            initController.GetType().Name, devicePort?.Name);

        if (!initController.Connect(devicePort))
        {
            Logger.LogWarning("Initialization connect failed for COM port {PortName} using controller {ControllerType}.",
                devicePort?.Name, initController.GetType().Name);
            // The controller is disconnected even after a failed Connect, so it is closed on the
            // failure path as well as the success path.
            initController.Disconnect(true);
            return null;
        }

        // The literal "NoSerialNumber" is replaced by the port name. A device on COM3 without a
        // serial number therefore gets Id "COM3", which keeps ids per port distinct.
        var electronicItemState = new ElectronicItemState(
            initController.ElectronicsType.SerialNumber == "NoSerialNumber" ? devicePort.Name : initController.ElectronicsType.SerialNumber,
            initController.ElectronicsType,
            LorsaLix.Dtos.EConnectionType.Comport
        );
        var deviceDetail = new DeviceDetailDto(devicePort, electronicItemState);

        Logger.LogInformation("Detected electronic {ElectronicSerial} of type {ElectronicType} on COM port {PortName}.",
            deviceDetail.ElectronicItem.Id,
            deviceDetail.ElectronicItem.Properties.Type.Type,
            devicePort?.Name);

        // The probe connection is closed before the detail is returned. The caller receives only
        // the port and the detected state.
        initController.Disconnect(true);
        return deviceDetail;
    }

    public ImmutableList<DeviceDetailDto> GetAvailablePorts()
    {
        // GetAvailablePortEnumerable is lazy, so ToImmutableList is the point where every free
        // port is actually probed, one after another. This happens before ProvideElectronics sees
        // the list.
        var detailDtos = ElectronicProvider.ProvideElectronics(GetAvailablePortEnumerable().ToImmutableList());

        return FilterDevicesByLoadedModules(detailDtos);
    }

    public async Task<ImmutableList<EthernetDeviceDetailDto>> GetAvailableEthernetDevices()
    {
        // This is a plain List, not a concurrent collection. The searcher tasks add to it at the
        // same time, so every AddRange is done under a lock on the list.
        var concurrentBag = new List<EthernetDeviceDetailDto>();
        var availableEthernetDevices = new List<Task>();
        // One Task.Run is started per searcher, and WhenAll waits for all of them. If any searcher
        // throws, the await rethrows and no list is returned.
        foreach (var searcher in EthernetDeviceSearchers)
            availableEthernetDevices.Add(Task.Run(async () =>
            {
                var ethernetSearchResults = await searcher.SearchDevices();
                lock (concurrentBag)
                {
                    concurrentBag.AddRange(ethernetSearchResults);
                }
            }));

        await Task.WhenAll(availableEthernetDevices);

        var connected = ConnectedInterfacesManager.GetAllConnectedIpPairs();
        // A found device is hidden when some connected pair has an equal IP address and an Id that
        // contains the device's Id. Equal IP alone is not enough.
        var result = concurrentBag.Where(device => 
            !connected.Any(connectedIp => 
                connectedIp.IpAddress.Equals(device.IpPair.IpAddress) && connectedIp.Id.Contains(device.IpPair.Id)));

        return FilterDevicesByLoadedModules(result.ToImmutableList());
    }

    public async Task<ImmutableList<SetupDetailDto>> GetAvailableSetups
        (List<DeviceDetailDto> comportDevices, List<EthernetDeviceDetailDto> ethernetDevices,
            long availableSetupNumber)
    {
        var concurrentBag = new List<SetupDetailDto>();
        var availableEthernetDevices = new List<Task>();
        // Every setup searcher receives the same device lists and availableSetupNumber. Their
        // results are merged under the same lock-and-WhenAll pattern as the Ethernet search.
        foreach (var searcher in SetupSearchers)
            availableEthernetDevices.Add(Task.Run(async () =>
            {
                var ethernetSearchResults = await searcher.GetSetups(comportDevices, ethernetDevices, availableSetupNumber);
                lock (concurrentBag)
                {
                    concurrentBag.AddRange(ethernetSearchResults);
                }
            }));

        await Task.WhenAll(availableEthernetDevices);

        return FilterSetupsByLoadedModules(concurrentBag.ToImmutableList());
    }

    private IInterceptorInitializationController? GetSupportedInitializationController(IDevicePort? devicePort)
    {
        // Registration order decides which controller wins when several support the port. The
        // result is null when none do.
        return ContextResolver.ResolveAll<IInterceptorInitializationController>()
            .FirstOrDefault(initController => initController.IsSupportedController(devicePort));
    }

    private ImmutableList<DeviceDetailDto> FilterDevicesByLoadedModules(ImmutableList<DeviceDetailDto> devices)
    {
        // Any null along the chain from device to type name drops the device instead of throwing.
        // A device whose Properties is null is simply filtered out.
        return devices.Where(device =>
        {
            var loadedModuleName = device?.ElectronicItem?.Properties?.Type?.Type;
            return loadedModuleName != null && EvmeVoConstants.LoadedModules.Contains(loadedModuleName);
        }).ToImmutableList();
    }

    private ImmutableList<EthernetDeviceDetailDto> FilterDevicesByLoadedModules(ImmutableList<EthernetDeviceDetailDto> devices)
    {
        // Unlike the COM port filter, this one dereferences the whole chain directly.
        return devices.Where(device => EvmeVoConstants.LoadedModules.Contains(device.ElectronicItem.Properties.Type.Type)).ToImmutableList();
    }

    private ImmutableList<SetupDetailDto> FilterSetupsByLoadedModules(ImmutableList<SetupDetailDto> devices)
    {
        return devices.Where(setup => EvmeVoConstants.LoadedModules.Contains(setup.ElectronicItem.Properties.Type.Type)).ToImmutableList();
    }

    private IEnumerable<DeviceDetailDto> GetAvailablePortEnumerable()
    {
        var allPorts = ComportManager.GetAllComPorts();

        var alreadyConnectedPorts = ConnectedInterfacesManager.GetAllConnectedComPorts();
        Logger.LogInformation(
            "Scanning COM ports. Found ports: {AllPorts}. Already connected ports: {ConnectedPorts}.",
            string.Join(", ", allPorts.Select(port => port?.Name ?? "<null>")),
            string.Join(", ", alreadyConnectedPorts.Select(port => port?.Name ?? "<null>")));

        // Except drops ports found among the connected ones, using the port objects' equality. It
        // also yields each remaining port only once, even if GetAllComPorts listed it twice.
        foreach (var devicePort in allPorts.Except(alreadyConnectedPorts))
        {
            // Because this method is an iterator, each port is probed only when the caller
            // enumerates up to it. A port that cannot be identified is logged and skipped.
            var deviceDetail = TryToConnect(devicePort);
            if (deviceDetail != null)
            {
                Logger.LogInformation(
                    "COM port {PortName} is available as electronic {ElectronicId} ({ElectronicType}).",
                    devicePort?.Name,
                    deviceDetail.ElectronicItem.Id,
                    deviceDetail.ElectronicItem.Properties.Type.Type);
                yield return deviceDetail;
            }
            else
            {
                Logger.LogInformation(
                    "COM port {PortName} did not resolve to a supported available electronic.",
                    devicePort?.Name);
            }
        }
    }
}
