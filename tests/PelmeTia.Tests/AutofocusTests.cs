using OpenCvSharp;
using Xunit;

namespace PelmeTia.Tests;

/// <summary>
/// The autofocus jobs on synthetic frames whose sharpness peaks at SyntheticFocus.Peak.
/// </summary>
public class AutofocusTests
{
    private const double Tolerance = 0.05;

    [Fact]
    public void BestFocus_FindsTheSharpestDiopterOfAColorImageStack()
    {
        var stack = Enumerable.Range(0, 40).Select(i => -2 + 0.1 * i)
            .Select(diopter => (Diopter: diopter, Image: SyntheticFocus.Frame(diopter, color: true))).ToList();

        var bestFocus = new VelrolioAutofocusApi().BestFocus(stack);

        Assert.InRange(bestFocus, SyntheticFocus.Peak - Tolerance, SyntheticFocus.Peak + Tolerance);
    }

    [Fact]
    public void Autofocus_SweepsTheLensAndLeavesItAtTheBestFocus()
    {
        float lens = 0;

        using var image = new VelrolioAutofocusApi().Autofocus(-2, 2, diopter => lens = diopter,
            () => SyntheticFocus.Frame(lens), 0, 0.25f, 0.05f);

        Assert.InRange(lens, SyntheticFocus.Peak - Tolerance, SyntheticFocus.Peak + Tolerance);
        Assert.Equal(96, image.Width);
    }

    [Fact]
    public void FastAutoFocus_RunsBothTriggeredSweepsAndSetsTheLensByFocalPower()
    {
        var fake = new FakeLensAndCamera();
        var service = new AutofocusService();
        // The coarse stair is preset before the autofocus runs, as the setup does when fast
        // autofocus is switched on.
        service.SetAutofocusFirstSweepPreset(fake.Lens, 0.25, -2, 2, 0.002, 0, 1, 0);

        var results = service.FastAutoFocus(-2, 2, null, null, 0, 0.25f, 0.05f, fake.Lens, fake.Camera,
            0, 0, 96, 96, 1, 1, 0, 0, 1000, 16, 0.1f);

        Assert.InRange(results.BestFocus, SyntheticFocus.Peak - Tolerance, SyntheticFocus.Peak + Tolerance);
        Assert.Equal(results.BestFocus, fake.StaticFocalPower, 3);
        Assert.Equal(16, results.FftContrastPoints.Contrast.Count);
        Assert.Equal(0, fake.CameraParameters["TriggerMode"]);
    }

    [Fact]
    public void FastAutoFocus_WithoutFramesRestoresTheLiveStreamStopsTheLensAndRethrows()
    {
        var fake = new FakeLensAndCamera { FramesLeft = 0 };

        Assert.ThrowsAny<Exception>(() => new AutofocusService().FastAutoFocus(-2, 2, null, null, 0, 0.25f,
            0.05f, fake.Lens, fake.Camera, 0, 0, 96, 96, 1, 1, 0, 0, 1000, 16, 0.1f));

        Assert.False(fake.GeneratorRunning);
        Assert.Equal(0, fake.CameraParameters["TriggerMode"]);
    }

    [Fact]
    public void OptimizeCurveFit_RecoversTheLorentzianPeakAndFallsBackToAFlatLineOnFlatData()
    {
        var x = Enumerable.Range(0, 21).Select(i => -2 + 0.2 * i).ToArray();
        var y = x.Select(value => 9 / Math.PI * (0.36 / (Math.Pow(value - 0.7, 2) + 0.1296)) + 10).ToArray();
        IAutofocusService service = new AutofocusService();

        var (amp, center, width, shift) = service.OptimizeCurveFit(x, y, 1, 0, 1, 9);
        var flat = service.OptimizeCurveFit(x, x.Select(_ => 4.0).ToArray(), 1, 0, 1, 0);

        Assert.Equal(0.7, center, 3);
        Assert.Equal(10, shift, 2);
        Assert.Equal(9 / (Math.PI * 0.36), amp * amp / (Math.PI * width * width), 2);
        Assert.Equal(0, flat.Item1);
        Assert.Equal(4, flat.Item4, 6);
    }

    [Fact]
    public void BestFocus_ReportsOverExposureWhenSaturatedFramesGiveNoFiniteSharpness()
    {
        var stack = Enumerable.Range(0, 5).Select(i => (Diopter: i * 0.5, Image: new Mat(32, 32, MatType.CV_32FC3,
            new Scalar(double.PositiveInfinity, double.PositiveInfinity, double.PositiveInfinity)))).ToList();

        Assert.Throws<OverExposureException>(() => new VelrolioAutofocusApi().BestFocus(stack));
    }

    [Fact]
    public void SharpnessScores_RankTheFocusedFrameAboveABlurredOne()
    {
        IAutofocusService service = new AutofocusService();
        using var sharp = SyntheticFocus.Frame(SyntheticFocus.Peak);
        using var blurred = SyntheticFocus.Frame(SyntheticFocus.Peak + 1);

        Assert.True(service.Variance(sharp) > service.Variance(blurred));
        Assert.True(service.Fourier(sharp) > service.Fourier(blurred));
    }
}
