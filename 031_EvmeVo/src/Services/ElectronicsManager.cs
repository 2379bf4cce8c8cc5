/*
 * Drives device discovery and connection on top of the per-type resolvers from IoManager.
 * Discovery probes every COM port not in use through the first initialization controller that
 * accepts it, runs all Ethernet and setup searchers in parallel, and keeps only results whose type
 * is a loaded module. A connect resolves a type-specific controller, connects it and, on success,
 * registers its products and starts polling. COM and Ethernet connects also record the port or IP
 * pair in ConnectedInterfacesManager, which discovery reads to skip interfaces already in use. A
 * setup is built from controllers already registered for its member devices.
 */
using EvmeVo.Dtos;
using LorsaLix;
using LorsaLix.Device;
using LorsaLix.Device.Exceptions;
using LorsaLix.Dtos;
using CylaTo.Collapsion;
using CylaTo.Collections;
using CylaTo.FOV;
using CylaTo.Logging;
using CylaTo.Module;
using CylaTo.Sis;
using Unity;
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.ComponentModel.Composition;
using System.Linq;
using System.Timers;
using EvmeVo.KnowledgeBase;
using System.Threading.Tasks;
using ContextResolver = EvmeVo.Services.ContextResolver;
using Timer = System.Timers.Timer;
using EvmeVo.Holders;
using CylaTo;
using CylaTo.Crash;
using System.Linq.Expressions;

namespace EvmeVo.Services
{
    /// <summary>
    /// Finds, connects and disconnects serial, Ethernet and setup devices, and keeps only those
    /// whose type is listed in EvmeVoConstants.LoadedModules.
    /// </summary>
    public class ElectronicsManager : IoManager, IElectronicsManager
    {
        [ImportMany]
        public IEnumerable<Lazy<IModuleRegistrar, IModuleRegistrarMetadata>> Registrators;

        /// <summary>
        /// Unity fills the array; each searcher runs as its own task in
        /// GetAvailableEthernetDevices.
        /// </summary>
        [Dependency]
        public IEthernetDeviceSearcher[] EthernetDeviceSearchers { private get; set; }

        /// <summary>
        /// Each setup searcher runs as its own task in GetAvailableSetups and gets the same device
        /// lists.
        /// </summary>
        [Dependency]
        public ISetupSearcher[] SetupSearchers { private get; set; }

        /// <summary>
        /// Counts setups connected through Connect(SetupDetailDto) and is passed to each setup
        /// searcher; it is only incremented in this class.
        /// </summary>
        private long _availableSetupNumber;
        private IProductManager _productManager;
        private IElectronicProvider _electronicProvider;
        private IConnectionManager _connectionManager;

        [Dependency]
        public IProductManager ProductManager
        {
            set => _productManager = value;
        }

        [Dependency]
        public IElectronicProvider ElectronicProvider
        {
            set => _electronicProvider = value;
        }

        [Dependency]
        public IConnectionManager ConnectionManager
        {
            set => _connectionManager = value;
        }

        [Dependency]
        public IComportManager ComportManager { private get; set; }

        [Dependency]
        public IConnectedInterfacesManager ConnectedInterfacesManager { private get; set; }

        /// <summary>
        /// Looks up the controllers already registered for each COM, Ethernet and other member
        /// device, in that order, so those devices must be connected first. It then hands them to
        /// the setup resolver under the setup id. The returned state is flagged as a setup, so
        /// Disconnect later only unregisters it from the setup resolver.
        /// </summary>
        public ElectronicItemState Connect(SetupDetailDto setup, List<EntityId> requiredElectronics)
        {
            var subSetups = new List<ISpecificDeviceController>();

            foreach (var comDevice in setup.ComDevices)
            {
                var devicePort = GetResolver(comDevice.ElectronicItem.Properties.Type)
                    .Get(comDevice.ElectronicItem.Id);
                subSetups.Add(devicePort);
            }

            foreach (var devicePort in setup.EthernetDevices)
            {
                var device = GetResolver(devicePort.ElectronicItem.Properties.Type).Get(devicePort.ElectronicItem.Id);
                subSetups.Add(device);
            }

            foreach (var setupDevice in setup.OtherSetupDevices)
            {
                var device = GetResolver(setupDevice.ElectronicItem.Properties.Type).Get(setupDevice.ElectronicItem.Id);
                subSetups.Add(device);
            }

            // Member controllers are passed in the same COM, Ethernet, other order used to collect
            // them.
            GetSetupResolver(setup.ElectronicItem.Properties.Type).Resolve(setup.ElectronicItem.Id,
                setup.ElectronicItem.Properties, requiredElectronics, subSetups.ToArray());

            var electronicState =
                new ElectronicItemState(setup.ElectronicItem.Id, setup.ElectronicItem.Properties, requiredElectronics,
                    true);
            // The counter changes only after Resolve returns, so a throwing Resolve leaves it
            // unchanged.
            _availableSetupNumber += 1;
            return electronicState;
        }

        /// <summary>
        /// Disconnecting a setup leaves its member devices connected.
        /// </summary>
        public void Disconnect(ElectronicItemState electronic)
        {
            if (electronic.IsSetup)
            {
                GetSetupResolver(electronic.Properties.Type).Unregister(electronic.Id);
                return;
            }

            // Polling stops before the controller is disconnected and unregistered. Removing the
            // interface last lets the next discovery offer the port or IP again.
            _connectionManager.StopPollingPort(electronic);
            var device = GetResolver(electronic.Properties.Type).Get(electronic.Id);
            (device as IDeviceController)?.Disconnect(true);
            GetResolver(electronic.Properties.Type).Unregister(electronic.Id);
            ConnectedInterfacesManager.RemoveInterface(electronic.Id);
        }

        /// <summary>
        /// Probes a port without keeping it open: the initialization controller is disconnected on
        /// both the failed and the successful path.
        /// </summary>
        public DeviceDetailDto TryToConnect(IDevicePort devicePort)
        {
            var initializationController = GetSupportedInitializationController(devicePort);

            // Null means that no registered initialization controller recognises this port.
            if (initializationController == null)
                return null;

            if (!initializationController.Connect(devicePort))
            {
                initializationController.Disconnect(true);
                return null;
            }

            // When the device reports the serial number "NoSerialNumber", the port name is used as
            // the item id instead.
            var device = new DeviceDetailDto(devicePort,
                new ElectronicItemState(
                    initializationController.ElectronicsType.SerialNumber == "NoSerialNumber"
                        ? devicePort.Name
                        : initializationController.ElectronicsType.SerialNumber,
                    initializationController.ElectronicsType,
                    isSetup: false));
            initializationController.Disconnect(true);
            return device;
        }

        /// <summary>
        /// The order returned by ResolveAll decides which controller wins when more than one
        /// accepts the same port.
        /// </summary>
        private IInterceptorInitializationController GetSupportedInitializationController(IDevicePort devicePort)
        {
            return ContextResolver.ResolveAll<IInterceptorInitializationController>().FirstOrDefault(initController =>
                initController.IsSupportedController(devicePort));
        }

        /// <summary>
        /// Resolves a COM-port controller for the device type and connects it to the probed port.
        /// On success the port is recorded, so GetAvailablePorts no longer probes it.
        /// </summary>
        public ElectronicItemState Connect(DeviceDetailDto device)
        {
            var specificController = GetResolver(device.ElectronicItem.Properties.Type).Resolve(
                device.ElectronicItem.Properties, device.ElectronicItem.Id, EConnectionType.ComPort);
            var connectionResult = specificController.Connect(device.Port);
            var electronicItemState = ElectronicItemState(connectionResult, specificController, device.ElectronicItem);

            // Null signals a failed connection, and the port is then not recorded.
            if (electronicItemState == null)
                return null;

            ConnectedInterfacesManager.AddComport(electronicItemState.Id, device.Port);
            return electronicItemState;
        }

        /// <summary>
        /// Shared final step of each single-device Connect. The electronic provider decides whether
        /// the bool counts as connected. On success, products are assigned and added to the product
        /// holder, then polling starts. The new state takes its properties from the controller's
        /// ElectronicsType rather than from the probed item.
        /// </summary>
        private ElectronicItemState ElectronicItemState(bool connectionResult,
            ISpecificDeviceController specificController, ElectronicItemState deviceElectronicItem)
        {
            if (!_electronicProvider.IsConnected(connectionResult))
                return null;

            specificController.AssignProducts(false);
            var electronicItemState = new ElectronicItemState(deviceElectronicItem.Id,
                specificController.ElectronicsType, isSetup: false);
            _productManager.AddProductsInHolder(electronicItemState, specificController.ProductTypesList.ToList());
            _connectionManager.StartPollingPort(electronicItemState);
            return electronicItemState;
        }

        public ElectronicItemState Connect(EthernetDeviceDetailDto device)
        {
            var specificController = GetResolver(device.ElectronicItem.Properties.Type).Resolve(device.ElectronicItem.Properties, device.ElectronicItem.Id.Copy(),EConnectionType.Ethernet);

            bool connectionResult;
            // Camera devices connect with their GenTL producer alongside the IP pair, and other
            // Ethernet devices with the IP pair alone. In both cases only the IP pair is recorded
            // afterwards.
            if (device is EthernetCameraDeviceDetailDto cameraDevice)
            {
                connectionResult = specificController.Connect(new CameraIpAddressPortPair(cameraDevice.IpPair, cameraDevice.GenTlProducer));
            }
            else
            {
                connectionResult = specificController.Connect(device.IpPair);
            }
            var electronicItemState = ElectronicItemState(connectionResult, specificController, device.ElectronicItem);
            
            if (electronicItemState == null)
                return null;

            ConnectedInterfacesManager.AddIpPair(electronicItemState.Id, device.IpPair);
            return electronicItemState;
        }

        /// <summary>
        /// Uses the Ethernet connection type and, unlike the other single-device overloads, records
        /// no interface in ConnectedInterfacesManager.
        /// </summary>
        public ElectronicItemState Connect(OtherSetupDevice device)
        {
            var specificController = GetResolver(device.ElectronicItem.Properties.Type).Resolve(
                device.ElectronicItem.Properties, device.ElectronicItem.Id.Copy(), EConnectionType.Ethernet);
            var connectionResult = specificController.Connect(device.DeviceInfo);
            return ElectronicItemState(connectionResult, specificController, device.ElectronicItem);
        }

        /// <summary>
        /// Finds the controller by id across all configured types and returns null when none is an
        /// ISpecificDeviceController.
        /// </summary>
        public ImmutableList<KeyValuePair<string, string>> GetProperties(EntityId electronicId,
            ElectronicType electronicType)
        {
            if (GetController(electronicId) is ISpecificDeviceController specificController)
            {
                // Maps each property id to its display key from the type's context. Single throws
                // if a property id has no key or more than one.
                var propertiesKeys = ContextResolver.ResolveAll<IPropertyWithKey>(electronicType);

                var propertiesValues = specificController.GetElectronicProperties().Select(property =>
                        new KeyValuePair<string, string>(
                            propertiesKeys.Single(key => key.Id == property.Id).Key,
                            property.Property))
                    .ToList();

                return propertiesValues.ToImmutableList();
            }

            return null;
        }

        /// <summary>
        /// Returns true when no controller is registered for the device. Polling restarts only when
        /// the controller's Reconnect succeeds.
        /// </summary>
        public bool Reconnect(ElectronicItemState device)
        {
            var controller = GetResolver(device.Properties.Type).Get(device.Id);

            if (controller == null)
                return true;

            var result = controller.Reconnect();
            if (result)
            {
                _connectionManager.StartPollingPort(device);
            }

            return result;
        }

        public ImmutableList<DeviceDetailDto> GetAvailablePorts()
        {
            // COM ports are probed lazily inside the enumeration, which ToImmutableList runs to
            // completion before the provider sees the list.
            var portList = _electronicProvider.ProvideElectronics(GetAvailablePortEnumerable().ToImmutableList());
            
            return FilterDevicesByLoadedModules(portList);
        }

        /// <summary>
        /// List.Contains compares the type string with ordinal equality, so the case must match
        /// exactly.
        /// </summary>
        private ImmutableList<DeviceDetailDto> FilterDevicesByLoadedModules(ImmutableList<DeviceDetailDto> devices)
        {
            return devices.Where(device => EvmeVoConstants.LoadedModules.Contains(device.ElectronicItem.Properties.Type.Type)).ToImmutableList();
        }

        public async Task<ImmutableList<EthernetDeviceDetailDto>> GetAvailableEthernetDevices()
        {
            var ethernetDevices = new List<EthernetDeviceDetailDto>();
            var searchTasks = new List<Task>();

            foreach (var searcher in EthernetDeviceSearchers)
            {
                searchTasks.Add(Task.Run(async () =>
                {
                    var foundDevices = await searcher.SearchDevices();
                    lock (ethernetDevices)
                    {
                        ethernetDevices.AddRange(foundDevices);
                    }
                }));
            }

            // If any searcher throws, awaiting WhenAll rethrows and the results of the others are
            // discarded.
            await Task.WhenAll(searchTasks);

            var connected = this.ConnectedInterfacesManager.GetAllConnectedIpPairs();

            // A device counts as connected when its IP address matches any connected pair,
            // whatever the port.
            var notConnectedDevices = ethernetDevices.Where(device =>
                !connected.Any(connectedIp => connectedIp.IpAddress.Equals(device.IpPair.IpAddress)));

            var notConnectedDevicesImmutable = notConnectedDevices.ToImmutableList();

            var devices = FilterDevicesByLoadedModules(notConnectedDevicesImmutable);
            return devices;
        }

        private ImmutableList<EthernetDeviceDetailDto> FilterDevicesByLoadedModules(ImmutableList<EthernetDeviceDetailDto> devices)
        {
            return devices.Where(device => EvmeVoConstants.LoadedModules.Contains(device.ElectronicItem.Properties.Type.Type)).ToImmutableList();
        }

        public async Task<ImmutableList<SetupDetailDto>> GetAvailableSetups(List<DeviceDetailDto> comportDevices,
            List<EthernetDeviceDetailDto> ethernetDevices)
        {
            var setups = new List<SetupDetailDto>();
            var searchTasks = new List<Task>();

            foreach (var searcher in SetupSearchers)
            {
                searchTasks.Add(Task.Run(async () =>
                {
                    // Each task reads the setup counter when it runs, so a setup connected during
                    // the search can change the value a later task sees.
                    var foundSetups = await searcher.GetSetups(comportDevices, ethernetDevices, _availableSetupNumber);
                    lock (setups)
                    {
                        setups.AddRange(foundSetups);
                    }
                }));
            }

            await Task.WhenAll(searchTasks);
            return FilterSetupsByLoadedModules(setups.ToImmutableList());
        }

        private ImmutableList<SetupDetailDto> FilterSetupsByLoadedModules(ImmutableList<SetupDetailDto> devices)
        {
            return devices.Where(setup => EvmeVoConstants.LoadedModules.Contains(setup.ElectronicItem.Properties.Type.Type)).ToImmutableList();
        }

        private IEnumerable<DeviceDetailDto> GetAvailablePortEnumerable()
        {
            var ports = ComportManager.GetAllComPorts();
            var connected = ConnectedInterfacesManager.GetAllConnectedComPorts();
            // Except also drops duplicate ports and uses the port type's equality. Each remaining
            // port is opened and closed by TryToConnect.
            foreach (var port in ports.Except(connected))
            {
                var tryToConnect = TryToConnect(port);
                if (tryToConnect != null)
                {
                    yield return tryToConnect;
                }
            }
        }
    }
}
