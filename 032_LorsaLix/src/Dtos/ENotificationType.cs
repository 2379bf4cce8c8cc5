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
        Fail
    }
}
