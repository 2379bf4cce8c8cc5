/*
 * Describes one channel's input signal as a selected-system name plus one settings object for each
 * of three sources: USB UART, signal generator and arbitrary vector.
 */
namespace MrE2Module.Dto
{
    public class ConfigFileInputSignalStageSingleChannel
    {
        public ConfigFileInputSignalStageSingleChannel(string selectedSystem, ConfigFileInputSignalUsbUartSystem usbUartSystem, ConfigFIleInputSignalSignalGenerator signalGeneratorSystem, ConfigFileInputSignalArbitraryVector arbitraryVectorSystem)
        {
            SelectedSystem = selectedSystem;
            UsbUartSystem = usbUartSystem;
            SignalGeneratorSystem = signalGeneratorSystem;
            ArbitraryVectorSystem = arbitraryVectorSystem;
        }

        /// <summary>
        /// Kept as free text. Nothing here checks that it names one of the three sources held
        /// below.
        /// </summary>
        public string SelectedSystem { get; set; }
        public ConfigFileInputSignalUsbUartSystem UsbUartSystem { get; set; }
        public ConfigFIleInputSignalSignalGenerator SignalGeneratorSystem { get; set; }
        public ConfigFileInputSignalArbitraryVector ArbitraryVectorSystem { get; set; }
    }
}
