/*
 * Declares resolving a specific device controller from electronic properties, id and connection
 * type, then getting or unregistering controllers by electronic id.
 */
using LorsaLix.Dtos;

namespace LorsaLix.Device;

public interface IDeviceControllerResolver
{
    ISpecificDeviceController Resolve(ElectronicProperties electronicProperties, EntityId id, EConnectionType connectionType);

    ISpecificDeviceController Get(EntityId electronicId);

    void UnregisterAll();

    void Unregister(EntityId electronicId);
}
