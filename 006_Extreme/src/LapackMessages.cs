// Message and routine-name lookups the LAPACK and BLAS ports make by key in the library's message resources. The
// routine names of the generic ports sit in the library's hidden string table, which is not here: those lookups find
// no text.
namespace Extreme
{
    internal sealed class LapackMessages
    {
        internal static readonly LapackMessages Table = new LapackMessages();
        public string GetString(int key) { return Resources.GetString(key.ToString(System.Globalization.CultureInfo.InvariantCulture)); }
    }

    internal static class StringTable { public static string Get(int key) { return LapackMessages.Table.GetString(key); } }
    internal static class StringResources { public static string Get(int key) { return LapackMessages.Table.GetString(key); } }

    internal static partial class Resources
    {
        public static LapackMessages LapackMessages { get { return LapackMessages.Table; } }
        public static string ParameterWrongError { get { return GetString("ParameterWrongError"); } }
        public static string SSYRK { get { return GetString("SSYRK"); } }
        public static string STBMV { get { return GetString("STBMV"); } }
        public static string STBSV { get { return GetString("STBSV"); } }
    }

    internal static partial class Properties
    {
        internal static class Resources
        {
            public static string ParameterIndexInvalid { get { return GetString("ParameterIndexInvalid"); } }
            public static string ERR_PASSED_INVALID_ARGUMENT { get { return GetString("ERR_PASSED_INVALID_ARGUMENT"); } }
            public static string ZSYR2K { get { return GetString("ZSYR2K"); } }
            public static string ZSYRK { get { return GetString("ZSYRK"); } }
        }
    }
}

namespace Extreme.Mathematics.LinearAlgebra.Implementation
{
    internal static class HResult
    {
        public static string DOT_G_ParameterNotValid { get { return Resources.GetString("DOT_G_ParameterNotValid"); } }
    }
}
