/*
 * Keeps the last list of required electronics ids that was handed to it.
 */
using System.Collections.Generic;
using GeneralModuleUi.Holders;
using LorsaLix.Dtos;

namespace GenICamGardasoftSetup.Holders;

public class RequiredElectronicsHolder : IRequiredElectronicsHolder
{
    private List<EntityId> _requiredElectronicsIds;

    public void StoreRequiredElectronics(List<EntityId> requiredElectronicsIds)
    {
        // Keeps the caller's list reference, not a copy. Each call replaces the previous list, and
        // the getter returns null before the first call.
        _requiredElectronicsIds = requiredElectronicsIds;
    }
    
    public List<EntityId> GetRequiredElectronics()
    {
        return _requiredElectronicsIds;
    }
}
