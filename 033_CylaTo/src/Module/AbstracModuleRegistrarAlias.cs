namespace CylaTo.Module
{
    /// <summary>
    /// The older, misspelt name of AbstractModuleRegistrar: its registrars get the fuller base.
    /// </summary>
    public abstract class AbstracModuleRegistrar : AbstractModuleRegistrar
    {
    }
}
