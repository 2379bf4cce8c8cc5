using System.IO;
using GeneralModuleUi.Services;

namespace MrE2Module.Services
{
    /// <summary>
    /// Opens files for the import manager (the framework declares IStreamProviderManager but holds no implementation).
    /// </summary>
    public class StreamProviderManager : IStreamProviderManager
    {
        public StreamReader GetReader(string filePath) => new StreamReader(filePath);
    }
}
