/*
 * Splits a raw EEPROM mirror image into a five-byte header, a data block and a trailing
 * customer-reserved block. Byte 0 holds the version CRC, bytes 1 and 2 the version and
 * sub-version, and bytes 3 and 4 the data CRC.
 */
using GeneralModuleUi.Services;
using LorsaLix;
using System;
using MrE2Module.Utils;

namespace MrE2Module.Services
{
	public class MrE2EepromStructure :IEepromStructure
	{
		public MrE2EepromStructure(byte[] eepromData)
		{
			VersionCrc = eepromData[0];
			// The low two bits of byte 2 become the top bits of a ten-bit version above byte 1,
			// and its upper six bits stay in place as SubVersion. For example, bytes 0x34 and 0x07
			// give Version 0x334 and SubVersion 0x04.
			Version = (ushort) (((eepromData[2] & 3) << 8) | eepromData[1]);
			SubVersion = (byte) (eepromData[2] & 252);
			var data = new byte[2];
			Array.Copy(eepromData, 3, data, 0, data.Length);
			// The manager applies the same ReverseArray call before writing these two bytes, so
			// the stored CRC read here and the CRC written there use one byte layout.
			LorsaLixConstants.ReverseArray(data);
			DataCrc = BitConverter.ToUInt16(data, 0);
			// Keeps the two raw version bytes because the version CRC is computed over them.
			Versions = new [] { eepromData[1], eepromData[2]};
			// For a 1024-byte image this copies 1009 bytes from index 5, ending just before the
			// reserved block at index 1014.
			Data = new byte[eepromData.Length - MrE2Constants.EepromMirror.EepromStructureHeaderLength - MrE2Constants.EepromMirror.EepromStructureCustomerReservedLength];
			Array.Copy(eepromData, MrE2Constants.EepromMirror.EepromStructureHeaderLength, Data, 0, Data.Length);
			CustomerReserved = new byte[MrE2Constants.EepromMirror.EepromStructureCustomerReservedLength];
			Array.Copy(eepromData, MrE2Constants.EepromMirror.MaxMirrorEepromIndex - MrE2Constants.EepromMirror.EepromStructureCustomerReservedLength, CustomerReserved, 0, CustomerReserved.Length);
		}

		public byte VersionCrc { get; set; }
		public ushort Version { get; set; }
		public byte SubVersion { get; set; }
		public byte[] Versions { get; set; }
		public ushort DataCrc { get; set; }
		public byte[] Data { get; set; }
		public byte[] CustomerReserved { get; set; }
	}
}
