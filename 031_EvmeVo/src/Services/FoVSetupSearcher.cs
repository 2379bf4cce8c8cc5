/*
 * Pairs GenICam cameras with lighting drivers and MR-E-2 boards to produce numbered field-of-view
 * setups on a thread-pool task, handling drivers on COM ports first and Ethernet drivers second. A
 * single counter runs across both passes, so setup numbers continue from the COM pass into the
 * Ethernet pass.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using EvmeVo.Dtos;
using EvmeVo.Resources.Localization;
using LorsaLix.Dtos;

namespace EvmeVo.Services
{
	/// <summary>
	/// Builds field-of-view setups: every combination of one lighting driver, two distinct GenICam
	/// cameras (the mirror camera first, then the wide camera, as FovSetupResolver takes them) and one
	/// MR-E-2 board.
	/// </summary>
	public class FoVSetupSearcher : ISetupSearcher
	{	
		public async Task<List<SetupDetailDto>> GetSetups(List<DeviceDetailDto> comportDevices, List<EthernetDeviceDetailDto> ethernetDevices, long availableSetupNumber)
		{
			return await Task.Run(() => GetSetupsList(comportDevices, ethernetDevices, availableSetupNumber));
		}

		private List<SetupDetailDto> GetSetupsList(List<DeviceDetailDto> comportDevices, List<EthernetDeviceDetailDto> ethernetDevices, long availableSetupNumber)
		{
			// COM drivers match either of two type strings, while Ethernet drivers match only one.
			// Both queries are deferred and run when their loops start.
			var gardasoftDevices = comportDevices.Where(device => device.ElectronicItem.Properties.Type.Type == "Gardasoft-Driver" || device.ElectronicItem.Properties.Type.Type == "ElE4Driver");
			var ethernetGardasoft = ethernetDevices.Where(device => device.ElectronicItem.Properties.Type.Type == "Gardasoft-Driver");

			List<EthernetDeviceDetailDto> ethCameras = ethernetDevices.Where(device => device.ElectronicItem.Properties.Type.Type == "GenICamCamera").ToList();
			List<DeviceDetailDto> mre2Boards = comportDevices.Where(device => device.ElectronicItem.Properties.Type.Type == "MR-E-2").ToList();

			var setupList = new List<SetupDetailDto>();

			foreach (var gardasoft in gardasoftDevices)
			{
				// Pairs are ordered, so each two distinct cameras appear twice, once in each role;
				// three cameras and one board give six setups per driver.
				foreach (var ethCamera in ethCameras)
				foreach (var wideCamera in ethCameras.Except(new[] { ethCamera }))
				{
					foreach (var board in mre2Boards)
					{
						// Incremented before use, so starting from 5 the first setup is numbered
						// 6.
						availableSetupNumber++;

						// Both cameras go in the Ethernet list, and the driver goes before the
						// board in the COM list. The serial text joins the number, both camera
						// serial numbers, the driver serial number and the board serial number
						// with commas.
						setupList.Add(
							new SetupDetailDto(new List<EthernetDeviceDetailDto>() { ethCamera, wideCamera },
							new List<DeviceDetailDto>() { gardasoft, board },
							new ElectronicItemState($"{Localization.FovSetupName} ({availableSetupNumber})",
								new ElectronicProperties(new ElectronicType("FoVSetup"), $"FoVSetup{availableSetupNumber},{ethCamera.ElectronicItem.Properties.SerialNumber},{wideCamera.ElectronicItem.Properties.SerialNumber},{gardasoft.ElectronicItem.Properties.SerialNumber},{board.ElectronicItem.Properties.SerialNumber}"), null, true), new List<OtherSetupDevice>()));
					}
				}
			}

			// For an Ethernet driver, both cameras and the driver go in the Ethernet list and
			// only the board goes in the COM list.
			foreach (var gardasoft in ethernetGardasoft)
			{
				foreach (var camera in ethCameras)
				foreach (var wideCamera in ethCameras.Except(new[] { camera }))
				{
					foreach (var board in mre2Boards)
					{
						availableSetupNumber++;
						setupList.Add(
							new SetupDetailDto(new List<EthernetDeviceDetailDto>() { camera, wideCamera, gardasoft },
							new List<DeviceDetailDto>() { board },
							new ElectronicItemState(
								$"{Localization.FovSetupName} ({availableSetupNumber})",
								new ElectronicProperties(new ElectronicType("FoVSetup"), $"FoVSetup" +
									$"{availableSetupNumber},{camera.ElectronicItem.Properties.SerialNumber},{wideCamera.ElectronicItem.Properties.SerialNumber},{gardasoft.ElectronicItem.Properties.SerialNumber},{board.ElectronicItem.Properties.SerialNumber}"), null, true), new List<OtherSetupDevice>()));
					}
				}
			}

			return setupList;
		}
	}
}
