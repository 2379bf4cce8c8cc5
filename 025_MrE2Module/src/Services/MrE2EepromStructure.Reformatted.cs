/*
 * Splits a raw mirror EEPROM image into header fields, a data block and a trailing
 * customer-reserved block, and keeps the raw version bytes for the version CRC check.
 */
using System;

using GeneralModuleUi.Services;

using MrE2Module.Utils;

using LorsaLix;

namespace MrE2Module.Services
{
    public class MrE2EepromStructure : IEepromStructure
    {
        public MrE2EepromStructure(Byte[] eepromData)
        {
            VersionCrc = eepromData[0];

          
            // Version puts the low two bits of byte 2 above byte 1: bytes 0x34 and 0x07 give
            // 0x334, while SubVersion keeps byte 2's upper six bits unshifted, here 0x04.
            Version = (UInt16)((eepromData[2] & 0b00000011) << 8 |
                                eepromData[1]);

            SubVersion = (Byte)(eepromData[2] & 0b11111100);

            var dataCrc = new Byte[2];
            Array.Copy(eepromData, 3, dataCrc, 0, dataCrc.Length);
            // Both CRC bytes pass through ReverseArray before conversion, the same step
            // UpdateEepromCrc applies when it writes them back.
            LorsaLixConstants.ReverseArray(dataCrc);
            DataCrc = BitConverter.ToUInt16(dataCrc, 0);

            Versions = new Byte[]
                {
                    eepromData[1],
                    eepromData[2]
                };
            // For a 1024-byte image, Data spans indexes 5 to 1013 (1009 bytes) and
            // CustomerReserved takes the last ten, 1014 to 1023.
            Data = new Byte[eepromData.Length - MrE2Constants.EepromMirror.EepromStructureHeaderLength - MrE2Constants.EepromMirror.EepromStructureCustomerReservedLength];
            Array.Copy(eepromData, MrE2Constants.EepromMirror.EepromStructureHeaderLength, Data, 0, Data.Length);

            CustomerReserved = new Byte[MrE2Constants.EepromMirror.EepromStructureCustomerReservedLength];
            Array.Copy(eepromData, MrE2Constants.EepromMirror.MaxMirrorEepromIndex - MrE2Constants.EepromMirror.EepromStructureCustomerReservedLength, CustomerReserved, 0, CustomerReserved.Length);
        }

        public Byte VersionCrc { get; set; }

        public UInt16 Version { get; set; }

        public Byte SubVersion { get; set; }

        public Byte[] Versions { get; set; }

        public UInt16 DataCrc { get; set; }

        public Byte[] Data { get; set; }

        public Byte[] CustomerReserved { get; set; }
    }
}
