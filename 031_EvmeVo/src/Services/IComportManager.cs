/*
 * Contract for a manager that returns COM ports as an IEnumerable of ComPort.
 */
using System.Collections.Generic;
using LorsaLix.Device;

namespace EvmeVo.Services
{
    public interface IComportManager
    {
        IEnumerable<ComPort> GetAllComPorts();
    }
}
