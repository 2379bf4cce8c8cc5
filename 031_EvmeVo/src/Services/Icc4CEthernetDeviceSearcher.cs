/*
 * Handles replies for a UDP device search run by the base searcher. The constructor passes the
 * base two port numbers, the value 2000 and the ASCII bytes of a probe string. Each reply is
 * decoded as UTF-8, and only replies starting with one of two controller prefixes are parsed. A
 * parsed device is added unless one with the same IP address is already in the list.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using EvmeVo.Dtos;
using LorsaLix.Device;

namespace EvmeVo.Services
{
    public class Icc4CEthernetDeviceSearcher : AbstractEthernetDeviceSearcher, IEthernetDeviceSearcher
    {
        public Icc4CEthernetDeviceSearcher()
            : base(30320, 30321, 2000, Encoding.ASCII.GetBytes("VelrolioSearch"))
        {
        }

        protected override void RecieveMessage(byte[] receiveBuffer, IPEndPoint from, List<EthernetDeviceDetailDto> deviceList)
        {
            var receivedString = Encoding.UTF8.GetString(receiveBuffer);
            if (receivedString.StartsWith("ICC4con") || receivedString.StartsWith("ICC1con"))
            {
                // The second prefix marks the single-channel variant, which ParseDevice records as
                // a subtype on the type.
                var device = ParseDevice(receivedString, from, receivedString.StartsWith("ICC1con"));

                // Devices with an already-listed IP are never added, so SingleOrDefault sees at
                // most one match and does not throw.
                if (device != null && deviceList.SingleOrDefault(dev => dev.IpPair.IpAddress == device.IpPair.IpAddress) == null)
                {
                    deviceList.Add(device);
                }
            }
        }

        private EthernetDeviceDetailDto ParseDevice(string receivedString, IPEndPoint from, bool isIcc1c)
        {
            var split = receivedString.Split('-');
            if (from.Address.ToString().Equals("0.0.0.0") || split.Length < 2)
            {
                return null;
            }

            var parsedSerialNummber = split[1];
            parsedSerialNummber = parsedSerialNummber == "\0\0\0\0\0\0\0\0" ? "NoSerialNumber" : parsedSerialNummber;

            return new EthernetDeviceDetailDto(
                new IpAddressPortPair(from.Address.ToString(), 5000), new ElectronicItemState(parsedSerialNummber == "NoSerialNumber" ? from.Address.ToString() : parsedSerialNummber,
                            new LorsaLix.Dtos.ElectronicProperties(
            new LorsaLix.Dtos.ElectronicType("ICC-4C", isIcc1c ? "ICC-1C" : null), parsedSerialNummber)));
        }
    }
}
