using System.IO;

namespace BelnoVia.Properties
{
    internal static class Resources
    {
        /// <summary>
        /// Release notes as CSV text: a heading line, then Date,Version,Notes per release.
        /// </summary>
        internal static string ReleaseNotes
        {
            get
            {
                using var stream = typeof(Resources).Assembly.GetManifestResourceStream("BelnoVia.Properties.ReleaseNotes.csv");
                using var reader = new StreamReader(stream);
                return reader.ReadToEnd();
            }
        }
    }
}
