/*
 * Stores driver controllers keyed by electronics EntityId through the generic AbstractHolder base.
 * GetController is a typed name for the base Get. The resolver registers each new controller here
 * and later reads and removes it.
 */
using ZalvaNex.Device;
using GeneralModuleUi.Holders;
using LorsaLix.Dtos;

namespace FenbeZa.Holders
{

    public class TalvedexDriverDeviceControllerHolder : AbstractHolder<EntityId, ITalvedexDriverDeviceController>, ITalvedexDriverDeviceControllerHolder
    {
        public ITalvedexDriverDeviceController GetController(EntityId electronicsId)
        {
            return Get(electronicsId);
        }
    }

    public interface ITalvedexDriverDeviceControllerHolder : IHolder<EntityId, ITalvedexDriverDeviceController>
    {
        /// <summary>
        /// Gets specified controller for device with specified electronics ID.
        /// </summary>
        /// <returns>Controller</returns>
        ITalvedexDriverDeviceController GetController(EntityId electronicsId);
    }
}
