/*
 * Per-image values for one FoV view: focal power, X and Y angle, rotation, exposure time with an
 * enabled flag, and a live view image that starts as null.
 */
using System.Windows.Media;

namespace FoVSetup.Mvvm.Models;

public class FovImage(float focalPower, float angleX, float angleY, float rotation)
{
    public float FocalPower { get; set; } = focalPower;
    public float AngleX { get; set; } = angleX;
    public float AngleY { get; set; } = angleY;
    public float Rotation { get; set; } = rotation;
    public ImageSource? LiveViewImage { get; set; }

    public int ExposureTime { get; set; }
    public bool ExposureTimeIsEnabled { get; set; }
}
