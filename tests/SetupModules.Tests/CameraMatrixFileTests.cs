using System.Globalization;
using System.IO;
using FaceDetectionSetup.Mvvm.ViewExecutors;
using Xunit;

namespace SetupModules.Tests;

public class CameraMatrixFileTests
{
    // A matrix file with period decimals is read the same on a machine whose locale uses a decimal comma.
    [Fact]
    public void ACameraMatrixFileWithPeriodDecimalsIsReadUnderACommaLocale()
    {
        var path = Path.Combine(Directory.CreateTempSubdirectory().FullName, "matrix.csv");
        File.WriteAllLines(path, ["1000.5, 0, 960, 0, 1000, 540, 0, 0, 1", "0.1, 0.01, 0, 0, 0.001"]);
        var holder = new FaceDetectionSettingsHolder();
        var culture = CultureInfo.CurrentCulture;
        try
        {
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            Assert.True(holder.TryToLoadMatrix(path));
        }
        finally
        {
            CultureInfo.CurrentCulture = culture;
        }

        Assert.Equal(1000.5, holder.GetMtx().At<double>(0, 0));
        Assert.Equal(0.1, holder.GetDist().At<double>(0, 0));
    }
}
