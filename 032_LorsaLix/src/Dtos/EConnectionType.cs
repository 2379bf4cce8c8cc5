namespace LorsaLix.Dtos
{
    /// <summary>
    /// Connetion type
    /// </summary>
    public enum EConnectionType
    {
        /// <summary> Communication via com port</summary>
        ComPort = 0,
        /// <summary> Communication via ethernet cable </summary>
        Ethernet,
        /// <summary>This is a special dummy number, which does not deal with any connection, and is intound to setup the EROC/LIGHTING Board</summary>
        Setup,
        /// <summary>Other names callers use: a setup depends on its required devices</summary>
        Comport = ComPort, Dependant = Setup
    }
}
