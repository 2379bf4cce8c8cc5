/*
 * Discovers lighting drivers on the network by broadcasting a search message through the base
 * searcher. Each reply that starts with the expected prefix becomes a device entry keyed by the
 * sender's IP address.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using EvmeVo.Dtos;
using LorsaLix.Device;
using LorsaLix.Dtos;

namespace EvmeVo.Services
{
	public class GardasoftEthernetDeviceSearcher : AbstractEthernetDeviceSearcher, IEthernetDeviceSearcher
	{
		/// <summary>
		/// This port is stored with every discovered device, whatever port the reply came from.
		/// </summary>
		private int _gardasoftPort = 30313;

		public GardasoftEthernetDeviceSearcher()
			: base(30310, 30311, 2000, Encoding.UTF8.GetBytes("Gardasoft Search" + '\0'))
		{
		}

		protected override void RecieveMessage(byte[] receiveBuffer, IPEndPoint from, List<EthernetDeviceDetailDto> deviceList)
		{
			string receivedString = Encoding.UTF8.GetString(receiveBuffer);
			if (receivedString.StartsWith("Gardasoft"))
			{
				var device = ParseDevice(receivedString, from);

				if (device != null)
				{
					// Keeps one entry per IP address, so repeated replies from the same device are
					// ignored.
					var existedDevice = deviceList.SingleOrDefault(dev => dev.IpPair.IpAddress == device.IpPair.IpAddress);
					if (existedDevice == null)
					{
						deviceList.Add(device);
					}
				}
			}
		}

		private EthernetDeviceDetailDto ParseDevice(string receivedString, IPEndPoint from)
		{
			var splitted = receivedString.Split(new[] { ',' });
			// Replies from the unspecified address, or with fewer than three comma-separated
			// fields, yield no device. The third field is taken as the serial number.
			if (from.Address.ToString() == "0.0.0.0" || splitted.Length <= 2)
			{
				return null;
			}

			var serialNumber = splitted[2];
			var ethernetDeviceDetailDto = new EthernetDeviceDetailDto(new IpAddressPortPair(from.Address.ToString(), _gardasoftPort), new ElectronicItemState(
				serialNumber, new ElectronicProperties(new ElectronicType("Gardasoft-Driver"), serialNumber), null, false));

			return ethernetDeviceDetailDto;
		}
	}
}
