using System;
using System.Text;
using GeneralModuleCore.Dtos;

namespace GeneralModuleCore.Resources
{
    public static class GeneralModuleCoreConstants
    {
        /// <summary>
        /// Copies length bytes of data from index on into a new array.
        /// </summary>
        public static byte[] SubArray(byte[] data, int index, int length)
        {
            var result = new byte[length];
            Array.Copy(data, index, result, 0, length);
            return result;
        }

        /// <summary>
        /// One byte per character (ASCII).
        /// </summary>
        public static byte[] StringToByteArray(string text)
        {
            return Encoding.ASCII.GetBytes(text);
        }

        /// <summary>
        /// Commands every ElE4 driver answers, whatever its firmware.
        /// </summary>
        public static class ElE4Constants
        {
            public static readonly ElE4CommandType Handshake = new ElE4CommandType("Handshake", "Hi", 2, "Hi");
            /// <summary>
            /// Reply: "Ns" and the 8-character serial number.
            /// </summary>
            public static readonly ElE4CommandType GetDriverSerialNumber = new ElE4CommandType("Get Driver Serial Number", "Ns", 2 + 8, "Ns");
            /// <summary>
            /// Reply: "Y" and the firmware type byte.
            /// </summary>
            public static readonly ElE4CommandType GetFirmwareType = new ElE4CommandType("Get Firmware Type", "Y", 1 + 1, "Y");
        }
    }
}
