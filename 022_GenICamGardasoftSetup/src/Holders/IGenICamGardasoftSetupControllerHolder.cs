/*
 * Contract for the keyed store of setup controllers. It adds a lookup by electronics id to the
 * generic holder.
 */
using GeneralModuleUi.Holders;
using GenICamGardasoftSetup.Module;
using LorsaLix.Dtos;

namespace GenICamGardasoftSetup.Holders;

public interface IGenICamGardasoftSetupControllerHolder : IHolder<EntityId, IGenICamGardasoftController>
{
    public IGenICamGardasoftController GetController(EntityId electronicsId);
}
