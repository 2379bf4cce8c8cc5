/*
 * Stores device controllers keyed by EntityId through the inherited AbstractHolder and adds
 * GetController, which returns what the inherited Get yields for an electronics id.
 */
using GenICamDriverModule.Device;
using LorsaLix;
using LorsaLix.Device;
using LorsaLix.Dtos;
using GenICamModuleSdk.Device;
using GeneralModuleUi.Holders;

namespace GenICamDriverModule.Holders;

public class GenICamDeviceControllerHolder : AbstractHolder<EntityId, IGenICamDeviceController>, IGenICamDeviceControllerHolder
{
    public IGenICamDeviceController GetController(EntityId electronicsId)
    {
        return Get(electronicsId);
    }

}
