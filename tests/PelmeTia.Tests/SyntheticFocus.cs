using OpenCvSharp;

namespace PelmeTia.Tests;

/// <summary>
/// Frames of a checkerboard whose blur grows with the distance of the lens from the focal
/// position Peak, so sharpness peaks there.
/// </summary>
internal static class SyntheticFocus
{
    public const double Peak = 0.5;

    public static Mat Frame(double diopter, bool color = false)
    {
        using var board = new Mat(96, 96, MatType.CV_8UC1);
        for (var y = 0; y < board.Rows; y++)
            for (var x = 0; x < board.Cols; x++)
                board.Set(y, x, (byte)((x / 8 + y / 8) % 2 == 0 ? 40 : 200));
        var frame = new Mat();
        Cv2.GaussianBlur(board, frame, new Size(0, 0), 0.5 + 4 * Math.Abs(diopter - Peak));
        if (color) Cv2.CvtColor(frame, frame, ColorConversionCodes.GRAY2BGR);
        return frame;
    }
}
