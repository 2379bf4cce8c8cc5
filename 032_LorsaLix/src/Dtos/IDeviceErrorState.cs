using System;

namespace LorsaLix.Dtos
{
    // <summary>  Interface describes the device error </summary>
    public interface IDeviceErrorState
    {
        /// <summary>
        /// Type of the error
        /// </summary>
        EDeviceErrorType ErrorType { get; }
        /// <summary>
        /// Device error code
        /// </summary>
        int Code { get; }
    }

}
