/*
 * Holds two floats, Current and Xy, which the constructor sets and the setters can change
 * afterwards.
 */
namespace MrE2Module.Dto
{
    public class ConfigFileInputSignalUsbUartSystem
    {
        public ConfigFileInputSignalUsbUartSystem(float current, float xy)
        {
            Current = current;
            Xy = xy;
        }

        public float Current { get; set; }
        public float Xy { get; set; }
    }
}
