/*
 * Holds the FoV setup controllers keyed by entity id, plus one list of required electronics ids.
 * FovSetupControllerHolder looks controllers up through the inherited Get.
 * RequiredElectronicsHolder keeps a single list reference, and each store call replaces it.
 */
using GeneralModuleUi.Holders;
using LorsaLix.Dtos;
using System.Collections.Generic;
using FoVSetup.Module;

namespace FoVSetup.Holders;

public interface IFovSetupControllerHolder : IHolder<EntityId, IFovSetupController>
{
    IFovSetupController GetController(EntityId electronicsId);
}

public class FovSetupControllerHolder : AbstractHolder<EntityId, IFovSetupController>, IFovSetupControllerHolder
{
    public IFovSetupController GetController(EntityId electronicsId)
    {
        return Get(electronicsId);
    }
}

public class RequiredElectronicsHolder : IRequiredElectronicsHolder
{
    private List<EntityId> _requiredElectronicsIds;

    public void StoreRequiredElectronics(List<EntityId> requiredElectronicsIds)
    {
        // Keeps the caller's list reference as is, so later changes the caller makes to that list
        // show up here.
        _requiredElectronicsIds = requiredElectronicsIds;
    }

    public List<EntityId> GetRequiredElectronics()
    {
        // Returns null until StoreRequiredElectronics has been called.
        return _requiredElectronicsIds;
    }
}
