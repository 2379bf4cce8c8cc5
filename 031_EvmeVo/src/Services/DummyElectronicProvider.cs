/*
 * Supplies a fixed set of five simulated serial devices when the real device list comes back
 * empty, and otherwise passes the given list through unchanged. Each simulated device sits on its
 * own COM port, numbered 3 to 7. Each one uses the first VID/PID pair from the known list and has
 * a serial number equal to its name, so later setup searchers can combine these devices the same
 * way they combine real hardware.
 */
using System.Collections.Immutable;
using System.Linq;
using EvmeVo.Dtos;
using EvmeVo.KnowledgeBase;
using LorsaLix.Device;
using LorsaLix.Dtos;

namespace EvmeVo.Services
{
	public class DummyElectronicProvider : IElectronicProvider
	{
		public ImmutableList<DeviceDetailDto> ProvideElectronics(ImmutableList<DeviceDetailDto> devices)
		{
			if (devices.IsEmpty)
			{
				return CreateDummyDevices();
			}
			return devices;
		}

		/// <summary>
		/// Reports a connection whatever flag it receives, so callers never see this provider as
		/// disconnected.
		/// </summary>
		public bool IsConnected(bool success)
		{
			return true;
		}

		private ImmutableList<DeviceDetailDto> CreateDummyDevices()
		{
			// For every simulated device, the second ElectronicType argument and the third state
			// argument stay null and the final flag is false.
			DeviceDetailDto device1 = new DeviceDetailDto(
				new ComPort(3, EvmeVoConstants.JalvinixVidPidList.First().Item1, EvmeVoConstants.JalvinixVidPidList.First().Item2),
				new ElectronicItemState("DVLP1234", new ElectronicProperties(new ElectronicType("MR-E-2", null), "DVLP1234"), null, false));

			DeviceDetailDto device2 = new DeviceDetailDto(
				new ComPort(4, EvmeVoConstants.JalvinixVidPidList.First().Item1, EvmeVoConstants.JalvinixVidPidList.First().Item2),
				new ElectronicItemState("ICC4C123", new ElectronicProperties(new ElectronicType("ICC-4C", null), "ICC4C123"), null, false));

			DeviceDetailDto device3 = new DeviceDetailDto(
				new ComPort(5, EvmeVoConstants.JalvinixVidPidList.First().Item1, EvmeVoConstants.JalvinixVidPidList.First().Item2),
				new ElectronicItemState("ECC1C123", new ElectronicProperties(new ElectronicType("ECC-1C", null), "ECC1C123"), null, false));

			DeviceDetailDto device4 = new DeviceDetailDto(
				new ComPort(6, EvmeVoConstants.JalvinixVidPidList.First().Item1, EvmeVoConstants.JalvinixVidPidList.First().Item2),
				new ElectronicItemState("GARD1234", new ElectronicProperties(new ElectronicType("Gardasoft-Driver", null), "GARD1234"), null, false));

			DeviceDetailDto device5 = new DeviceDetailDto(
				new ComPort(7, EvmeVoConstants.JalvinixVidPidList.First().Item1, EvmeVoConstants.JalvinixVidPidList.First().Item2),
				new ElectronicItemState("ABCD4567", new ElectronicProperties(new ElectronicType("XPR-Driver", null), "ABCD4567"), null, false));


			return ImmutableList.Create(device1, device2, device3, device4, device5);
		}
	}
}
