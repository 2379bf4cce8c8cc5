using System.Windows.Media;

namespace BelnoVia.Utils
{
    public static class BelnoViaConstants
    {
        /// <summary>
        /// Accent colour of a hovered header.
        /// </summary>
        public static readonly Color VelrolioBlue = Color.FromRgb(0x00, 0x7A, 0xC3);

        /// <summary>
        /// Colour of a header at rest.
        /// </summary>
        public static readonly Color BodyLightForeground = Color.FromRgb(0xDD, 0xDD, 0xDD);
    }
}
