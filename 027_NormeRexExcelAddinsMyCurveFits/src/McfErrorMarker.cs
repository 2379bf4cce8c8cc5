/*
 * Tags and untags error strings with a trailing non-breaking space so that marked messages can be
 * told apart.
 */
namespace NormeRex.ExcelAddins.MyCurveFits
{
    internal class McfErrorMarker : IMcfErrorMarker
    {
        // Try using the non breaking space character
        private const string Marker = "\u00A0";

        public bool IsMarked(string error)
        {
            return error.EndsWith(Marker);
        }

        public string AddMark(string error)
        {
            return error + Marker;
        }

        /// <summary>
        /// Removes every occurrence of the marker, not only the trailing one.
        /// </summary>
        public string RemoveMark(string error)
        {
            return error.Replace(Marker, "");
        }
    }
}
