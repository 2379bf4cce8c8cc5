using Xunit;

namespace PelmeTia.Tests;

/// <summary>
/// Autofocus sweeps on synthetic frames.
/// </summary>
public class AutofocusSweepTests
{
    [Fact]
    public void ContinuousCoarseSweep_WhenTheCameraStopsEarlyPairsTheFramesItGot()
    {
        var fake = new FakeLensAndCamera();
        var service = new AutofocusService();
        service.SetAutofocusFirstSweepPreset(fake.Lens, 0.25, -2, 2, 0.002, 0, 1, 0);
        // 16 trigger values are predicted; the camera gives 10 frames and then a null frame.
        fake.FramesLeft = 10;

        var (_, _, _, _, values, contrasts) = service.AutofocusFirstSweepContinuous(fake.Camera, fake.Lens, 0.25, -2, 2,
            0.002, false, 0, 1, 0, 0, 1, 16, 0.1f);

        Assert.Equal(10, contrasts.Count);
        Assert.Equal(10, values.Count);
    }

    [Fact]
    public void Autofocus_WithThePeakNearTheUpperEndMergesTheSweepsInAscendingOrder()
    {
        float lens = 0;

        // The sharpness peaks at 1.9 diopters; the coarse sweep from -2 to 2 passes 0.
        var results = new AutofocusService().Autofocus(-2, 2, diopter => lens = diopter,
            () => SyntheticFocus.Frame(lens - 1.4), 0, 0.25f, 0.05f);

        var merged = results.RealPlotValues.OpticalPower;
        Assert.Equal(merged.Order(), merged);
    }
}
