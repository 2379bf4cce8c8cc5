/*
 * Constant Error-severity state with code 0x200 (bit 9), one bit above the Critical
 * DriverTemperatureOverHeatFault code 0x100.
 */
using LorsaLix.Dtos;

namespace ICC4cPwmSdk.Device.Errors
{
    public class DriverTemperatureWasOverheated : IDeviceErrorState
    {
        public EDeviceErrorType ErrorType
        {
            get { return EDeviceErrorType.Error; }
        }

        public int Code
        {
            get { return 0x200; }
        }
    }
}
