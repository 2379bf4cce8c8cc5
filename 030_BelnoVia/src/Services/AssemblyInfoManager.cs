using System.IO;
using System.Reflection;

namespace BelnoVia.Services
{
    /// <summary>
    /// Version, build date and the product attributes of the program (the entry assembly unless another
    /// is given).
    /// </summary>
    public class AssemblyInfoManager : IAssemblyInfoManager
    {
        private static Assembly Program => Assembly.GetEntryAssembly() ?? typeof(AssemblyInfoManager).Assembly;

        public Version GetProjectsAssemblyVersion()
        {
            return Program.GetName().Version;
        }

        public string GetFormatedVersion()
        {
            var version = GetProjectsAssemblyVersion();
            return $"{version.Major}.{version.Minor}.{version.Build}";
        }

        /// <summary>
        /// The link time stored in the PE header of the assembly file, in the target time zone (local
        /// by default).
        /// </summary>
        public DateTime GetLinkerTime(Assembly assembly, TimeZoneInfo target = null)
        {
            const int peHeaderOffset = 60;
            const int linkerTimestampOffset = 8;

            var buffer = new byte[2048];
            using (var stream = new FileStream(assembly.Location, FileMode.Open, FileAccess.Read))
                stream.ReadExactly(buffer, 0, buffer.Length);

            var secondsSince1970 = BitConverter.ToInt32(buffer, BitConverter.ToInt32(buffer, peHeaderOffset) + linkerTimestampOffset);
            var linkTimeUtc = DateTime.UnixEpoch.AddSeconds(secondsSince1970);
            return TimeZoneInfo.ConvertTimeFromUtc(linkTimeUtc, target ?? TimeZoneInfo.Local);
        }

        public string GetAssemblyDate(Assembly assembly = null)
        {
            return GetLinkerTime(assembly ?? Program).ToShortDateString();
        }

        public string GetTrademark(Assembly assembly = null)
        {
            return (assembly ?? Program).GetCustomAttribute<AssemblyTrademarkAttribute>()?.Trademark;
        }

        public string GetCompanyName(Assembly assembly = null)
        {
            return (assembly ?? Program).GetCustomAttribute<AssemblyCompanyAttribute>()?.Company;
        }

        public string GetCopyright(Assembly assembly = null)
        {
            return (assembly ?? Program).GetCustomAttribute<AssemblyCopyrightAttribute>()?.Copyright;
        }

        public string GetProductName(Assembly assembly = null)
        {
            return (assembly ?? Program).GetCustomAttribute<AssemblyProductAttribute>()?.Product;
        }

        public string GetDescription(Assembly assembly = null)
        {
            return (assembly ?? Program).GetCustomAttribute<AssemblyDescriptionAttribute>()?.Description;
        }
    }
}
