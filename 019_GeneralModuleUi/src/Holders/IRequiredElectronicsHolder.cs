/*
 * Contract for storing a list of required electronics entity ids and reading that list back.
 */
using LorsaLix.Dtos;
using System.Collections.Generic;

namespace GeneralModuleUi.Holders;

public interface IRequiredElectronicsHolder
{
    void StoreRequiredElectronics(List<EntityId> requiredElectronicsIds);
    List<EntityId> GetRequiredElectronics();
}
