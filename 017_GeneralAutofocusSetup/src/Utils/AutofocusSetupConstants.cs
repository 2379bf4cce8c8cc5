/*
 * Shared constants for the autofocus setup: a menu index, storage path pieces, granularity
 * portions and increments, and one recorded sweep kept as example data for curve fitting.
 */
using System.Collections.Generic;

namespace GeneralAutofocusSetup.Utils
{
  public static class AutofocusSetupConstants
  {
    public const int ReadMinMAxCurrentMenuItem = 1;

    /// <summary>
    /// Both ends carry a backslash, so it can sit between a base folder and CalibrationFileName
    /// without adding separators. ResultName likewise starts with one.
    /// </summary>
    public const string CalibrationLocalPath = "\\Velrolio\\Velrolio Cockpit\\Autofocus\\";
    public const string CalibrationFileName = "result_save_path.txt";
    public const string ResultName = "\\AutofocusResult.png";

    public const double LowGranularityPortion = 1.25;
    public const double MiddleGranularityPortion = 0.7;

    /// <summary>
    /// The increments rise from 1 through 5 and 10 to 100, from the finest granularity to the
    /// skipping one.
    /// </summary>
    public const int HighGranularityIncrement = 1;
    public const int MiddleGranularityIncrement = 5;
    public const int LowGranularityIncrement = 10;
    public const int SkippingGranularityIncrement = 100;


    /// <summary>
    /// The two lists pair by index, with 32 diopters and 32 contrasts. The threshold lies between
    /// the tail contrasts, which are about 39, and the peak.
    /// </summary>
    public static class FitInitialization
    {
      public const double ThresholdExample = 46.68192875282829;
      /// <summary>
      /// Coarse steps of 0.4 run from -3.064, then steps of 0.04 from -1.864 to -1.184, then 0.4
      /// again from -0.664. These step sizes match the default sweep deltas. The value -1.864
      /// appears twice.
      /// </summary>
      public static readonly List<double> DiopterExample = new List<double>()
      {
        -3.063999891281128,
        -2.6639997959136963,
        -2.2639997005462646,
        -1.8639997243881226,
        -1.8639997243881226,
        -1.8239997625350952,
        -1.7839998006820679,
        -1.7439998388290405,
        -1.7039998769760132,
        -1.6639999151229858,
        -1.6239999532699585,
        -1.5839999914169312,
        -1.5440000295639038,
        -1.5040000677108765,
        -1.4640001058578491,
        -1.4240001440048218,
        -1.3840001821517944,
        -1.344000220298767,
        -1.3040002584457397,
        -1.2640002965927124,
        -1.224000334739685,
        -1.1840003728866577,
        -0.6639997959136963,
        -0.2639997899532318,
        0.13600021600723267,
        0.5360002517700195,
        0.9360002279281616,
        1.3360002040863037,
        1.7360001802444458,
        2.136000156402588,
        2.5360002517700195,
        2.936000347137451
      };

      /// <summary>
      /// The peak is 309.1 at index 11, which pairs with -1.584 diopters. The two -1.864 entries
      /// score 135.3 and 93.1.
      /// </summary>
      public static readonly List<double> ContrastExample = new List<double>()
      {
        54.990381135425054,
        65.60599901160678,
        73.58356534390836,
        135.3115847233824,
        93.13253091593046,
        165.18220402724035,
        192.86459571245555,
        225.06103181916313,
        253.5509208372799,
        279.87325214046484,
        306.80078777353106,
        309.10127419883736,
        296.7177649599314,
        266.1471246899785,
        228.81913105320285,
        191.1399131201409,
        158.2639520740509,
        131.75850058955115,
        114.86141258977555,
        101.47221332678924,
        92.9248175296268,
        86.9528863192249,
        68.52924036805695,
        56.2139490808023,
        48.98363405949361,
        45.64079942245741,
        44.412038709537406,
        43.096954226944895,
        41.7863513562486,
        39.69435136782157,
        39.04384167413454,
        39.41812726278563
      };
    }
  }
}
