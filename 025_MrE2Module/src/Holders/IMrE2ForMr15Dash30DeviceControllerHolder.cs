/*
 * Holder of IMrE2ForMr15Dash30DeviceController instances keyed by EntityId. GetController returns
 * the one that belongs to a given electronics id.
 */
using MrE2ModuleSdk.Device;
using LorsaLix.Dtos;
using GeneralModuleUi.Holders;

namespace MrE2Module.Holders
{
    public interface IMrE2ForMr15Dash30DeviceControllerHolder : IHolder<EntityId, IMrE2ForMr15Dash30DeviceController>
    {
        IMrE2ForMr15Dash30DeviceController GetController(EntityId electronicsId);
    }
}
