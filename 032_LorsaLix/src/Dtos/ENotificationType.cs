using System;

namespace LorsaLix.Dtos
{
    /// <summary>
    /// Type of notification
    /// </summary>
    public enum ENotificationType
    {
        /// <summary>Warning message</summary>
        Warning = 0,
        /// <summary>Success message</summary>
        Success,
        /// <summary>Fail message</summary>
        Fail,
        /// <summary>Other names callers use for the same three kinds</summary>
        Error = Fail, ERROR = Fail, FAIL = Fail, Failed = Fail, Failure = Fail,
        SUCCESS = Success, Ok = Success, Info = Success, INFORMATION = Success
    }
}
