namespace GeneralModuleCore.Services
{
    public interface ICrcCcittManager
    {
        byte CrcCcitt8Bit(byte[] bytes);

        ushort CrcCcitt16Bit(byte[] bytes);
    }

    /// <summary>
    /// CRC-16-CCITT: polynomial 0x1021, start value 0xFFFF, bits not reflected, no final xor
    /// ("123456789" gives 0x29B1). The 8-bit CRC uses the CCITT polynomial 0x07 from 0
    /// ("123456789" gives 0xF4).
    /// </summary>
    public class CrcCcittManager : ICrcCcittManager
    {
        public byte CrcCcitt8Bit(byte[] bytes)
        {
            byte crc = 0;
            foreach (var b in bytes)
            {
                crc ^= b;
                for (var bit = 0; bit < 8; bit++)
                {
                    crc = (crc & 0x80) != 0 ? (byte)((crc << 1) ^ 0x07) : (byte)(crc << 1);
                }
            }

            return crc;
        }

        public ushort CrcCcitt16Bit(byte[] bytes)
        {
            ushort crc = 0xFFFF;
            foreach (var b in bytes)
            {
                crc ^= (ushort)(b << 8);
                for (var bit = 0; bit < 8; bit++)
                {
                    crc = (crc & 0x8000) != 0 ? (ushort)((crc << 1) ^ 0x1021) : (ushort)(crc << 1);
                }
            }

            return crc;
        }
    }
}
