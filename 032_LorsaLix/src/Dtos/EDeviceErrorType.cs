namespace LorsaLix.Dtos
{
    /// <summary>
    /// Error types
    /// </summary>
    public enum EDeviceErrorType
    {
        /// <summary>It states a problem, no severe effect, not serious problem</summary>
        Warning = 1,
        /// <summary>It states a problem, which could cause a failure, done indupt proper</summary>
        Fail = 2,
        /// <summary>Device has been disconnected</summary>
        Disconnect = 3,
        /// <summary>No error occured</summary>
        NoError = 0
    }

}
