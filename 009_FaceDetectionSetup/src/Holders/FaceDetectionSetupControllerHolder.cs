/*
 * Keeps face detection setup controllers keyed by entity id. GetController only wraps the base
 * holder's Get, and FaceDetectionSetupResolver fills and empties the holder through Register and
 * Unregister.
 */
using FaceDetectionSetup.Module;
using GeneralModuleUi.Holders;
using LorsaLix.Dtos;

namespace FaceDetectionSetup.Holders
{
    public interface IFaceDetectionSetupControllerHolder : IHolder<EntityId, IFaceDetectionSetupController>
    {
        IFaceDetectionSetupController GetController(EntityId electronicsId);
    }

    public class FaceDetectionSetupControllerHolder : AbstractHolder<EntityId, IFaceDetectionSetupController>, IFaceDetectionSetupControllerHolder
    {
        /// <summary>
        /// The key must be the setupId that the resolver passed to Register, even though the
        /// parameter is named electronicsId.
        /// </summary>
        public IFaceDetectionSetupController GetController(EntityId electronicsId)
        {
            return Get(electronicsId);
        }
    }
}
