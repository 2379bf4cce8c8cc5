/*
 * Keeps camera controllers keyed by EntityId, using the generic holder's register, lookup and
 * unregister operations.
 */
using BasicCameraModuleSdk.Device;
using GeneralModuleUi.Holders;
using LorsaLix.Dtos;

namespace BasicCameraModule.Holders
{
    public interface IBasicCameraDeviceControllerHolder : IHolder<EntityId, IBasicCameraDeviceController>
    {
        IBasicCameraDeviceController GetController(EntityId electronicId);
    }
    public class BasicCameraDeviceControllerHolder : AbstractHolder<EntityId, IBasicCameraDeviceController>, IBasicCameraDeviceControllerHolder
    {
        /// <summary>
        /// Typed alias for the base lookup by electronic id.
        /// </summary>
        public IBasicCameraDeviceController GetController(EntityId electronicId)
        {
            return base.Get(electronicId);
        }
    }

    internal class ProductControllerHolder
    {
    }
}
