/*
 * Holds the constants shared across the module: rounding precision, the temperature polling
 * interval, view model registration names, and numeric limits for waveform and analog input.
 */
namespace FenbeZa.Utils;

public static class FenbeZaConstants
{
  /// <summary>
  /// The number of decimal places values are rounded to.
  /// </summary>
  public const int RoundDecimals = 3;
  /// <summary>
  /// No unit is declared here; callers set how this value is read.
  /// </summary>
  public const int TemperatureReadInterval = 2000;

  /// <summary>
  /// Must equal the names used when the view models are registered in TalvedexDriverRegistrar.
  /// </summary>
  public const string FocalSystemContinuousModeViewModelSpecificName = "FocalSystemContinuousModeViewModelSpecificName";
  /// <summary>
  /// The waveform variant's name; it must match its registration as well.
  /// </summary>
  public const string FocalSystemContinuousModeViewModelSpecificNameWaveform = "FocalSystemContinuousModeViewModelSpecificNameWaveform";


  public class Limits
  {
    public const float PeriodMin = 50;
    public const float PeriodMax = 3000;
    public const float StaircaseMin = 3;
    public const float StaircaseMax = 50;

    public const float MinimumVoltage = 0;
    public const float MaximumVoltage = 10;
    /// <summary>
    /// Together with the minimum below, analog points must number from 2 to 10.
    /// </summary>
    public const int MaximumNumberOfAnalogPoints = 10;
    public const int MinimumNumberOfAnalogPoints = 2;
    public const int MaximumNumberOfWaveformPoints = 20;
  }
}
