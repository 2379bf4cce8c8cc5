using System.Drawing;

namespace Argon.Properties
{
    /// <summary>
    /// The program's images and icons. The art is absent, so each is a blank placeholder.
    /// </summary>
    internal class Resources
    {
        private static Icon BlankIcon()
        {
            using (var stream = typeof(Resources).Assembly.GetManifestResourceStream("Argon.Properties.Blank.ico"))
            {
                return new Icon(stream);
            }
        }

        private static Bitmap BlankImage()
        {
            return new Bitmap(16, 16);
        }

        internal static Bitmap About { get { return BlankImage(); } }
        internal static Bitmap Argon1 { get { return BlankImage(); } }
        internal static Icon ArgonDocB { get { return BlankIcon(); } }
        internal static Icon percentage1 { get { return BlankIcon(); } }
        internal static Bitmap lightning { get { return BlankImage(); } }
        internal static Bitmap action_add_16xMD { get { return BlankImage(); } }
        internal static Bitmap DeleteHS { get { return BlankImage(); } }
        internal static Bitmap CopyHS { get { return BlankImage(); } }
        internal static Bitmap PasteHS { get { return BlankImage(); } }
        internal static Bitmap PencilTool_206 { get { return BlankImage(); } }
        internal static Bitmap Save_6530 { get { return BlankImage(); } }
        internal static Bitmap ImportOrLoad_8600 { get { return BlankImage(); } }
        internal static Icon users_ico { get { return BlankIcon(); } }
        internal static Icon user_ico { get { return BlankIcon(); } }
        internal static Bitmap user_16xLG { get { return BlankImage(); } }
        internal static Bitmap gear_16xLG { get { return BlankImage(); } }
    }
}
