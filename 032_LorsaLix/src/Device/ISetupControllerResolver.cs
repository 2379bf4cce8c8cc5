/*
 * Declares resolving a setup from its id, electronic type, required electronics ids and any number
 * of controllers, and unregistering by electronic id.
 */
using LorsaLix.Dtos;
using System.Collections.Generic;

namespace LorsaLix.Device;

public interface ISetupControllerResolver
{
    void Resolve(EntityId setupId, ElectronicProperties electronicType, List<EntityId> requiredElectronicsIds, params ISpecificDeviceController[] controllerList);
    void Unregister(EntityId electronicId);
}
