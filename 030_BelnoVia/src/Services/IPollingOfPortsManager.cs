/*
 * Adds an initialization-managed event that reports a device and its error type when an error is
 * detected.
 */
using System;
using EvmeVo.Dtos;
using LorsaLix.Dtos;

namespace BelnoVia.Services
{
    public interface IPollingOfPortsManager : IInitializationManager
    {
        event Action<ElectronicItemState, EDeviceErrorType> ErrorDetected;
    }
}
