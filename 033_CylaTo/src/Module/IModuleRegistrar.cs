/*
 * Contract each module exposes: an Id plus one call registering its types into a Unity container.
 */
using Unity;
namespace CylaTo.Module
{
    public interface IModuleRegistrar
    {
        void Register(UnityContainer container, bool isDevelopment);

        string Id { get; }
    }
}
