/*
 * Declares one call that checks whether an application update exists.
 */
namespace BelnoVia.Services
{
    public interface IApplicationUpdateManager
    {
        void CheckForUpdate();
    }
}
