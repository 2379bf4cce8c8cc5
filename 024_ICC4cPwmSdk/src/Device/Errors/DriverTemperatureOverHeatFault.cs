/*
 * Constant Critical error state with code 0x100 (bit 8); DriverTemperatureWasOverheated holds the
 * Error-level bit 9 just above.
 */
using LorsaLix.Dtos;

namespace ICC4cPwmSdk.Device.Errors
{
    public class DriverTemperatureOverHeatFault : IDeviceErrorState
    {
        public EDeviceErrorType ErrorType
        {
            get { return EDeviceErrorType.Critical; }
        }

        public int Code
        {
            get { return 0x100; }
        }
    }
}
