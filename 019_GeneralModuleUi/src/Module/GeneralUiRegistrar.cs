using System.Reflection;
using CylaTo.Module;
using Unity;

namespace GeneralModuleUi.Module;

public class GeneralUiRegistrar : AbstractModuleRegistrar
{
    protected override Assembly AssemblyRegistrar => Assembly.GetExecutingAssembly();

    /// <summary>
    /// Registers nothing here, so this module adds no container types of its own.
    /// </summary>
    protected override void RegisterModule(UnityContainer container, bool isDevelopment)
    {
        // All types are currently registered in the main project where a registrar with the same assembly version exists.
    }

    /// <summary>
    /// Module id used for registration; keep it unique among registrars.
    /// </summary>
    public override string Id => "GeneralUi";
}
