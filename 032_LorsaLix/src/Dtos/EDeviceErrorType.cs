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
        NoError = 0,
        /// <summary>A present fault, more severe than any other state</summary>
        Critical = 4,
        /// <summary>Other names callers use for the states above</summary>
        None = NoError, Nothing = NoError, Notification = Warning, Error = Fail,
        ConnectionError = Disconnect, PortIsNotReress = Disconnect
    }

}
