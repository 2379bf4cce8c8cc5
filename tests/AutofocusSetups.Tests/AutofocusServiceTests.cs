using GeneralAutofocusSetup.Device;
using GeneralAutofocusSetup.Services;
using ICC4cPwmSdk.Device;
using PelmeTia.Tests;
using Xunit;

namespace AutofocusSetups.Tests;

/// <summary>
/// The autofocus services: the coarse and fine sweeps with the Lorentzian fit, over a simulated lens
/// and camera.
/// </summary>
public class AutofocusServiceTests
{
    private const double Tolerance = 0.05;
    private static readonly ICC4cPwmSdk.Dtos.EChannel EChannel0 = ICC4cPwmSdk.Dtos.EChannel.Channel0;

    [Fact]
    public void BasicCameraAutofocus_SweepsCoarseThenFineAndLeavesTheLensAtTheFittedPeak()
    {
        float lens = 0;

        var results = new AutofocusBasicCamServiceManager().Autofocus(new AutofocusBasicCamParameters(null,
            () => SyntheticFocus.Frame(lens, color: true), 0, 0, 96, 96, value => lens = value, 0, -2, 3));

        Assert.InRange(results.BestFocus, SyntheticFocus.Peak - Tolerance, SyntheticFocus.Peak + Tolerance);
        Assert.Equal(results.BestFocus, lens);
        Assert.Equal(13, results.FftContrastPoints.OpticalPower.Count);
        Assert.Equal(5000, results.FittedPlotValues.Contrast.Count);
    }

    [Fact]
    public void BasicCameraAutofocus_WithThePeakNearTheUpperEndMergesTheSweepsInAscendingOrder()
    {
        float lens = 0;

        // The sharpness peaks at 1.9 diopters; the coarse sweep from -2 to 2 passes 0.
        var results = new AutofocusBasicCamServiceManager().Autofocus(new AutofocusBasicCamParameters(null,
            () => SyntheticFocus.Frame(lens - 1.4, color: true), 0, 0, 96, 96, value => lens = value, 0, -2, 2, 0.05f, 0.25f));

        var merged = results.RealPlotValues.OpticalPower;
        Assert.Equal(merged.Order(), merged);
    }

    [Fact]
    public void GenICamAutofocus_CropsTheCameraKeepingItsExposureAndPausesBufferEventsDuringTheSweeps()
    {
        var bench = new Bench();
        var lensDriver = new GeneralSetupLensDriver(null, null, bench.Lens);

        var results = new AutofocusServiceManager().Autofocus(new AutofocusParameters(bench.Camera, lensDriver,
            bench.Camera.GetMatImage, 8, 16, 64, 48, lensDriver.SetDiopter, 0, -2, 3));

        Assert.InRange(results.BestFocus, SyntheticFocus.Peak - Tolerance, SyntheticFocus.Peak + Tolerance);
        Assert.Equal(results.BestFocus, bench.FocalPower, 5);
        var calls = bench.CameraFake.Calls.Select(call => call.Name).ToList();
        Assert.Equal(new object[] { 64L, 48L, 8L, 16L }, Assert.Single(bench.CameraFake.CallsTo("SetPixelSizeAndOffset")));
        Assert.True(calls.IndexOf("ResetPixelSizeAndOffset") < calls.IndexOf("SetPixelSizeAndOffset"));
        Assert.Equal(new object[] { 5000.0 }, Assert.Single(bench.CameraFake.CallsTo("SetExposureTime")));
        Assert.True(calls.IndexOf("UnregisterNewBufferEvent") < calls.LastIndexOf("GetMatImage"));
        Assert.True(calls.IndexOf("RegisterNewBufferEvent") > calls.LastIndexOf("GetMatImage"));
        Assert.Equal(new object[] { EChannel0, EInputSignalStageSystem.StaticInput }, bench.LensFake.CallsTo("SetInputSignalStageSystem")[0]);
    }

    [Fact]
    public void FastAutofocusSweeps_DriveEveryStairOfTheRange()
    {
        var bench = new Bench();
        var service = new PelmeTia.AutofocusService();

        var stairs = new[] { (-2, 2, 0.1f), (0, 2, 0.1f), (-5, 5, 0.2f), (-2, 2, 0.25f) }
            .Select(range => service.SetAutofocusFirstSweepPreset(bench.Lens, range.Item3, range.Item1, range.Item2, 0.002, 0, 1, 0).Item1);
        service.AutofocusSecondSweepStatic(bench.Camera, bench.Lens, 0.1f, -2, 2, 0.002, false, 0, 1000, 0, 0.1f, 1);

        Assert.Equal(new[] { 40, 20, 50, 16 }, stairs);
        Assert.Equal(40d, bench.LensFake.CallsTo("SetValue").Single(call => (int)call[0] == 24843)[1]);
    }

    [Fact]
    public void SharpnessScores_RankTheFocusedFrameAboveABlurredOne()
    {
        var service = new AutofocusServiceManager();
        using var sharp = SyntheticFocus.Frame(SyntheticFocus.Peak);
        using var blurred = SyntheticFocus.Frame(SyntheticFocus.Peak + 1);

        Assert.True(service.Variance(sharp) > service.Variance(blurred));
        Assert.True(service.Fourier(sharp) > service.Fourier(blurred));
        Assert.True(service.Tenengrad(sharp) > service.Tenengrad(blurred));
    }
}
