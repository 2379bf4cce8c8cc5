/*
 * Keeps XPR driver controllers keyed by electronics EntityId. GetController is a named lookup that
 * simply returns the base holder's Get result for that id.
 */
using GeneralModuleUi.Holders;
using XprDriverModuleSdk.Device;
using LorsaLix.Dtos;

namespace XprDriverModule.Holders
{
    public interface IXprDriverDeviceControllerHolder : IHolder<EntityId, IXprDriverDeviceController>
    {
        IXprDriverDeviceController GetController(EntityId electronicsId);
    }

    public class XprDriverDeviceControllerHolder : AbstractHolder<EntityId, IXprDriverDeviceController>, IXprDriverDeviceControllerHolder
    {
        public IXprDriverDeviceController GetController(EntityId electronicsId)
        {
            return Get(electronicsId);
        }
    }
}
