/*
 * Returns the executing assembly's version and assumes the assembly name always carries one.
 */
using System.Reflection;

namespace GeneralModuleUi.Services;

/// <inheritdoc cref="IAssemblyVersionManager"/>
public class AssemblyVersionManager : IAssemblyVersionManager
{
    /// <inheritdoc cref="IAssemblyVersionManager.GetAssemblyVersion"/>
    public System.Version GetAssemblyVersion()
    {
        return Assembly.GetExecutingAssembly().GetName().Version!;
    }
}
