/*
 * Declares a holder keyed by EntityId for GenICam device controllers, with a lookup by electronics
 * id.
 */
using GenICamModuleSdk.Device;
using GeneralModuleUi.Holders;
using LorsaLix.Dtos;

namespace GenICamDriverModule.Holders
{
    public interface IGenICamDeviceControllerHolder : IHolder<EntityId, IGenICamDeviceController>
    {
        IGenICamDeviceController GetController(EntityId electronicsId);
    }
}
