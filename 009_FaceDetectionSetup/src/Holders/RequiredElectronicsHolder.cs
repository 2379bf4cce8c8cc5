/*
 * Holds one list of required electronics ids, shared between the setup resolver and whoever reads
 * it later.
 */
using GeneralModuleUi.Holders;
using LorsaLix.Dtos;
using System.Collections.Generic;

namespace FaceDetectionSetup.Holders
{
    public class RequiredElectronicsHolder : IRequiredElectronicsHolder
    {
        private List<EntityId> _requiredElectronicsIds;

        public void StoreRequiredElectronics(List<EntityId> requiredElectronicsIds)
        {
            // The list reference is kept as passed, so each call replaces the previous list and
            // later changes to the caller's list show through. Until the first call,
            // GetRequiredElectronics returns null.
            _requiredElectronicsIds = requiredElectronicsIds;
        }

        public List<EntityId> GetRequiredElectronics()
        {
            return _requiredElectronicsIds;
        }
    }
}
