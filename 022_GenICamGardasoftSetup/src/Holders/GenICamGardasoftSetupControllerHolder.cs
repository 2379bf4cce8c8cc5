/*
 * Looks up the controller for an electronics id through the keyed store that the generic base
 * holder provides.
 */
using GeneralModuleUi.Holders;
using GenICamGardasoftSetup.Module;
using LorsaLix.Dtos;

namespace GenICamGardasoftSetup.Holders;

public class GenICamGardasoftSetupControllerHolder : AbstractHolder<EntityId, IGenICamGardasoftController>, IGenICamGardasoftSetupControllerHolder
{
    public IGenICamGardasoftController GetController(EntityId electronicsId)
    {
        return Get(electronicsId);
    }
}
