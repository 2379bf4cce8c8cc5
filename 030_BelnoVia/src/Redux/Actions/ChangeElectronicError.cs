/*
 * Redux action pairing an electronic's EntityId with a new device error type, using a primary
 * constructor.
 */
using Redux;
using LorsaLix.Dtos;

namespace BelnoVia.Redux.Actions;

public class ChangeElectronicError(EntityId electronicId, EDeviceErrorType errorType) : IAction
{
    public EntityId ElectronicId { get; set; } = electronicId;
    public EDeviceErrorType ErrorType { get; set; } = errorType;
}
