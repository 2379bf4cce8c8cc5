/*
 * Looks up a device controller by entity id. It hands the id to the inherited Get of an
 * AbstractHolder keyed by EntityId.
 */
using GeneralModuleUi.Holders;
using MrE2ModuleSdk.Device;
using LorsaLix.Dtos;

namespace MrE2Module.Holders
{
    public class MrE2ForMr15Dash30DeviceControllerHolder: 
        AbstractHolder<EntityId, IMrE2ForMr15Dash30DeviceController>, IMrE2ForMr15Dash30DeviceControllerHolder
    {
        public IMrE2ForMr15Dash30DeviceController GetController(EntityId electronicsId)
        {
            return Get(electronicsId);
        }
    }
}
