/*
 * Declares a parameterless Initialize step; IPollingOfPortsManager extends it.
 */
namespace BelnoVia.Services
{
    public interface IInitializationManager
    {
        void Initialize();
    }
}
