/*
 * One row of EEPROM content: its index and its byte array, which is stored by reference rather
 * than copied.
 */
namespace GeneralModuleUi.Dto
{
    public class EepromDataRow
    {
        public EepromDataRow(int index, byte[] bytes)
        {
            Index = index;
            Bytes = bytes;
        }

        public int Index { get; set; }
        public byte[] Bytes { get; set; }
    }
}
