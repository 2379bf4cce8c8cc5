/*
 * Holds one curve as two lists, contrast and optical power, that pair by index.
 */
namespace PelmeTia;

public class DiopterContrastPoints
{
    /// <summary>
    /// Keeps the caller's list references, so later changes to them show here.
    /// </summary>
    public DiopterContrastPoints(List<double> contrast, List<double> opticalPower)
    {
        Contrast = contrast;
        OpticalPower = opticalPower;
    }
    public List<double> Contrast { get; set; }
    public List<double> OpticalPower { get; set; }
}
