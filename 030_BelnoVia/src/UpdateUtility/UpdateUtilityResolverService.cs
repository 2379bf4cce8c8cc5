/*
 * Gathers every update utility registered with the platform resolver and picks one for an
 * electronic.
 */
using System.Collections.Generic;
using System.Linq;
using EvmeVo.Services;
using LorsaLix.Dtos;
using Unity;
using BelnoVia.Services;

namespace BelnoVia.UpdateUtility;

/// <summary>
/// A class responsible for gathering and providing all available update managers.
/// </summary>
public class UpdateUtilityResolverService : IUpdateUtilityResolverService
{
    private IPlatformContextResolver _platformContextResolver;

    [Dependency]
    public IPlatformContextResolver PlatformContextResolver
    {
        set { _platformContextResolver = value; }
    }

    public IList<IUpdateUtility> GetAll()
    {
        return _platformContextResolver.ResolveAll<IUpdateUtility>();
    }

    public List<string> GetAllSupportedDevices()
    {
        // Merges each utility's supported names, removes duplicates and sorts them. For example,
        // [B, A] and [A, C] give [A, B, C].
        return GetAll()
            .SelectMany(updateUtility => updateUtility.GetSupportedElectronic())
            .Distinct()
            .OrderBy(device => device)
            .ToList();
    }

    public IUpdateUtility? GetSupportedUpdateUtility(
        bool isDfuDirectUpdating,
        string? selectedSupportedElectronic,
        ElectronicType electronicType,
        EntityId electronicId)
    {
        // A direct DFU update picks the utility that lists the selected name; otherwise it picks
        // the utility that reports itself required for the electronic id. The result is null when
        // none matches, and SingleOrDefault throws if more than one does.
        return isDfuDirectUpdating
            ? GetAll().SingleOrDefault(updateManager => updateManager.GetSupportedElectronic().Contains(selectedSupportedElectronic))
            : GetAll().SingleOrDefault(updateManager => updateManager.IsSupportedRequiredUpdateManager(electronicId));
    }
}
