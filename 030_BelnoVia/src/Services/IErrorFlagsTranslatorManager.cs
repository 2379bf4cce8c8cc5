using LorsaLix.Dtos;

namespace BelnoVia.Services
{
    public interface IErrorFlagsTranslatorManager
    {
        /// <summary>
        /// Provides text to be shown in context menu based on error flag
        /// </summary>
        /// <param name="electronicId">Electronic ID</param>
        /// <param name="error">Error key</param>
        /// <returns>String to be shown in context menu</returns>
        string GetErrorMessage(ElectronicType electronicId, IDeviceErrorState error);
    }
}
