namespace BelnoVia.Services
{
    /// <summary>
    /// Shows the port-not-responding dialog when polling finds an electronic that stopped answering.
    /// </summary>
    public interface IErrorDialogTriggerManager : IInitializationManager
    {
    }
}
