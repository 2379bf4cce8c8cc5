/*
 * Holds the data for the dialog that adds electronics: the Ethernet devices and COM ports found so
 * far, a finished flag for each search, and the known setups. The constructor only copies its
 * arguments, so no list is copied or null-checked.
 */
using System.Collections.Immutable;
using EvmeVo.Dtos;

namespace BelnoVia.Mvvm.Models
{
	public class AddElectronicsDialogModel
	{
		public AddElectronicsDialogModel(ImmutableList<EthernetDeviceDetailDto> ethernetDevices, bool isSearchFinished, ImmutableList<SetupDetailDto> setups, ImmutableList<DeviceDetailDto> dialogStateComPorts, bool isComportsSearchFinished)
		{
			EthernetDevices = ethernetDevices;
			IsSearchFinished = isSearchFinished;
			Setups = setups;
			// The COM port list comes from the dialogStateComPorts argument and is exposed as
			// ComPorts.
			ComPorts = dialogStateComPorts;
			IsComportsSearchFinished = isComportsSearchFinished;
		}

		public ImmutableList<DeviceDetailDto> ComPorts { get; set; }
		public ImmutableList<EthernetDeviceDetailDto> EthernetDevices { get; set; }
		public bool IsSearchFinished { get; set; }
		public ImmutableList<SetupDetailDto> Setups { get; set; }
		public bool IsComportsSearchFinished { get; set; }
	}
}
