/*
 * Builds an EEPROM structure from a raw byte image, then computes CRC-CCITT checksums over its
 * version and data sections. It either writes them into the device's mirror EEPROM or compares
 * them with the stored ones.
 */
using GeneralModuleCore.Services;
using GeneralModuleUi.Services;
using MrE2Module.Utils;
using MrE2ModuleSdk.Device;
using LorsaLix;
using LorsaLix.Device;
using System;
using System.Text;

namespace MrE2Module.Services
{
	public class MrE2EepromStructureManager : IEepromStructureManager
	{
		readonly ICrcCcittManager _crcCcittManager = new CrcCcittManager();
		public IEepromStructure InitializeStructure(byte[] eepromData)
		{
			// Images shorter than MaxMirrorEepromIndex yield null, which CheckEepromCrc reports as
			// a failed check.
			return eepromData.Length < MrE2Constants.EepromMirror.MaxMirrorEepromIndex ? null : new MrE2EepromStructure(eepromData);
		}

		/// <summary>
		/// Both casts assume the MR-E2 controller and structure types; any other type throws
		/// InvalidCastException.
		/// </summary>
		public void UpdateEepromCrc(ISpecificDeviceController controller, IEepromStructure eepromStructure)
		{
			var versionCrc = _crcCcittManager.CrcCcitt8Bit(((MrE2EepromStructure) eepromStructure).Versions);
			((IMrE2ForMr15Dash30DeviceController) controller).SetMirrorEepromBytes(0, new []{versionCrc});

			var dataCrc = _crcCcittManager.CrcCcitt16Bit(((MrE2EepromStructure)eepromStructure).Data);
			// The 16-bit CRC bytes pass through ReverseArray before being written at mirror offset
			// 3.
			var dataCrcBytes = BitConverter.GetBytes(dataCrc);
			LorsaLixConstants.ReverseArray(dataCrcBytes);
			((IMrE2ForMr15Dash30DeviceController)controller).SetMirrorEepromBytes(3, dataCrcBytes);
		}

		public bool CheckEepromCrc(IEepromStructure eepromStructure)
		{
			if (eepromStructure == null)
				return false;
			var versionCrc = _crcCcittManager.CrcCcitt8Bit(((MrE2EepromStructure)eepromStructure).Versions);
			var dataCrc = _crcCcittManager.CrcCcitt16Bit(((MrE2EepromStructure)eepromStructure).Data);
			// Both computed checksums must equal the values stored in the image.
			return versionCrc == ((MrE2EepromStructure) eepromStructure).VersionCrc &&
			       dataCrc == ((MrE2EepromStructure) eepromStructure).DataCrc;
		}
	}
}
