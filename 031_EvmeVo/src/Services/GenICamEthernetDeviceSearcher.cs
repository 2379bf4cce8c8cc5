/*
 * Walks every transport-layer system, its interfaces and their devices, and builds one camera
 * detail entry per serial number found. SearchDevices runs this synchronous walk on a thread-pool
 * task. Each system and interface is opened only if it was closed and is closed again afterwards,
 * with two instance fields recording its prior state. Each device is opened briefly to read its
 * details and then closed, and a serial seen under several systems is merged into the existing
 * entry instead of being added again. An exception outside the per-device open ends the search
 * with an empty list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using System.Threading.Tasks;
using BGAPI2;
using BGAPI2.Exceptions;
using log4net;
using EvmeVo.Dtos;
using LorsaLix.Device;

namespace EvmeVo.Services
{
    public class GenICamEthernetDeviceSearcher : IEthernetDeviceSearcher
    {
        private static readonly ILog Logger = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// These flags are instance state, overwritten for each system and interface, so that only
        /// what this walk opened gets closed at the end of that iteration.
        /// </summary>
        private bool _systemWasOpen;
        private bool _interfaceWasOpen;

        public async Task<List<EthernetDeviceDetailDto>> SearchDevices()
        {
            return await Task.Run(GetGenICamEthernetDevices);
        }

        private List<EthernetDeviceDetailDto> GetGenICamEthernetDevices()
        {
            Logger.Info("Camera search started.");

            var devices = new List<EthernetDeviceDetailDto>();

            try
            {
                SystemList.Instance.Refresh();

                foreach (var sys in SystemList.Instance.Values)
                {
                    Logger.Info("Camera system: " + sys.DisplayName + ".");

                    // Systems with these two display names are skipped, so devices reachable only
                    // through them are never listed.
                    if (sys.DisplayName == "USB3 Vision devices" ||
                        sys.DisplayName == "SI GEV TL")
                    {
                        continue;
                    }

                    _systemWasOpen = sys.IsOpen;
                    if (!_systemWasOpen)
                    {
                        sys.Open();
                    }

                    sys.Interfaces.Refresh(100);

                    foreach (var inter in sys.Interfaces.Values)
                    {
                        _interfaceWasOpen = inter.IsOpen;
                        if (!_interfaceWasOpen)
                        {
                            inter.Open();
                        }

                        inter.Devices.Refresh(200);

                        foreach (BGAPI2.Device device in inter.Devices.Values)
                        {
                            // Devices that are already open are skipped, as are devices whose
                            // vendor equals the excluded name, so neither is opened here.
                            if (device.IsOpen || device.Vendor == "Gardasoft") continue;

                            try
                            {
                                device.Open();
                            }
                            catch (Exception e)
                            {
                                // The failure is logged only when the exception implements
                                // IException, but in every case the device is skipped and the walk
                                // moves on.
                                var ie = e as IException;
                                if (ie != null)
                                    Logger.Error("System: " + sys.DisplayName + ", Device: " + device.DisplayName + ", Error: " +
                                                 ie.GetErrorDescription());

                                continue;
                            }

                            // The same camera can appear under several systems. The later system's
                            // name is added to the existing entry's producer list, and it becomes
                            // the chosen producer only when the device vendor equals the system's
                            // Version string. The casts hold because only
                            // EthernetCameraDeviceDetailDto instances are ever added.
                            if (devices.Any(cam => cam.ElectronicItem.Properties.SerialNumber == device.SerialNumber))
                            {
                                var dev = devices.First(cam =>
                                    cam.ElectronicItem.Properties.SerialNumber == device.SerialNumber);

                                ((EthernetCameraDeviceDetailDto) dev).AvailableGenTlProducers.Add(sys.DisplayName);

                                if (device.Vendor == sys.Version)
                                {
                                    ((EthernetCameraDeviceDetailDto) dev).GenTlProducer = sys.DisplayName;
                                }

                                device.Close();
                            }
                            else
                            {
                                IpAddressPortPair ipPair;

                                if (device.TLType == "GEV")
                                {
                                    // The address is read from the interface's node list as a
                                    // packed 32-bit value and split into dotted bytes, most
                                    // significant first; for example 0xC0A8010A becomes
                                    // 192.168.1.10.
                                    var ip = (long) inter.NodeList["GevDeviceIPAddress"].Value;

                                    ipPair = new IpAddressPortPair(
                                        string.Format("{0}.{1}.{2}." + "{3}",
                                            (ip & 0xFF000000) >> 24,
                                            (ip & 0x00FF0000) >> 16,
                                            (ip & 0x0000FF00) >> 8,
                                            ip & 0x000000FF),
                                        0,
                                        device.Id
                                    );
                                }
                                else
                                {
                                    // Non-GEV devices have no IP, so the address field carries
                                    // "USB " plus the model; the port is 0 in both branches.
                                    ipPair = new IpAddressPortPair("USB " + device.Model, 0, device.Id);
                                }

                                // A new entry starts with this system as both its chosen producer
                                // and its only available producer.
                                devices.Add(new EthernetCameraDeviceDetailDto(
                                    ipPair,
                                    new ElectronicItemState(device.Vendor + " " + device.Model,
                                        new LorsaLix.Dtos.ElectronicProperties(
                                            new LorsaLix.Dtos.ElectronicType("GenICamCamera"),
                                            device.SerialNumber
                                        )),
                                    sys.DisplayName,
                                    new List<string> { sys.DisplayName }
                                ));

                                device.Close();
                            }
                        }

                        if (!_interfaceWasOpen)
                        {
                            inter.Close();
                        }
                    }

                    if (!_systemWasOpen)
                    {
                        sys.Close();
                    }
                }

                return devices;
            }
            catch (Exception ex)
            {
                Logger.Error("Camera search failed: " + ex.Message, ex);
                // Any devices collected before the exception are discarded and the caller receives
                // an empty list.
                return new List<EthernetDeviceDetailDto>();
            }
        }
    }
}
