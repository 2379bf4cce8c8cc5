/*
 * Numbers 0 to 2 for a closed folder, an open folder and a curve; NotAssigned is 255.
 */
namespace Argon.DesignCurves.Forms
{
    public enum ImageListStandardCurveEnum : int
    {
        FolderClosed = 0,
        FolderOpen = 1,
        Curve = 2,
        NotAssigned = 0xFF
    }

 
}
