using System;

namespace LorsaLix.Dtos
{
    /// <summary>  Interface describes the device error </summary>

    public interface IDeviceError
    {
        /// <summary>
        /// Type of the error
        /// </summary>
        EDeviceErrorType ErrorType { get; }
        /// <summary>
        /// Device error code
        /// </summary>
        int Code { get; }
        /// <summary>
        /// Error message
        /// </summary>
        string ErrorMessage { get; }
    }

}
