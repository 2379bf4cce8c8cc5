/*
 * Maps a lens serial number to a display name for Talvedex drivers.
 * TalvedexLensCategorizationService gives AbstractLensCategorizationService five lens types and an
 * unknown-lens label, and exposes the base CategorizeLens through ILensCategorizationService. Each
 * lens type takes its serial matching from an EL base class and adds a name ending in
 * "(Talvedex)". The controller uses the returned string as the product type.
 */
using GeneralModuleCore.Services;

namespace ZalvaNex.Services;

/// <summary>
/// Service for categorizing Talvedex lenses
/// </summary>
public class TalvedexLensCategorizationService : AbstractLensCategorizationService, ILensCategorizationService
{
    protected override string UnknownLens => "Unknown lens (Talvedex)";
    /// <summary>
    /// Built as a new five-element array on each access.
    /// </summary>
    protected override ILensType[] LensTypes => new ILensType[]
    {
        new El1030CTalvedexLens(),
        new El1030TalvedexLens(),
        new El1030TcTalvedexLens(),
        new El1640OfTalvedexLens(),
        new El1640TcTalvedexLens()
    };

    /// <summary>
    /// Routes the interface call to the base class's CategorizeLens; the lens types and unknown
    /// label above are the overrides available to it.
    /// </summary>
    string ILensCategorizationService.CategorizeLens(string serialNumber) => base.CategorizeLens(serialNumber);
}

public class El1030TalvedexLens : AbstractEl1030, ILensType
{
    public string GetLensType() => "EL-10-30 (Talvedex)";
    /// <summary>
    /// Serial-number matching comes from the EL-10-30 base class; this type only adds the Talvedex
    /// display name.
    /// </summary>
    bool ILensType.IsSerialNumberMatch(string serialNumber) => base.IsSerialNumberMatch(serialNumber);
}

/// <summary>
/// Follows the same pattern as El1030TalvedexLens, pairing base-class serial matching with a
/// Talvedex display name, as the lens types below also do.
/// </summary>
public class El1030CTalvedexLens : AbstractEl1030C, ILensType
{
    public string GetLensType() => "EL-10-30-C (Talvedex)";
    bool ILensType.IsSerialNumberMatch(string serialNumber) => base.IsSerialNumberMatch(serialNumber);
}

public class El1030TcTalvedexLens : AbstractEl1030Tc, ILensType
{
    public string GetLensType() => "EL-10-30-TC (Talvedex)";
    bool ILensType.IsSerialNumberMatch(string serialNumber) => base.IsSerialNumberMatch(serialNumber);
}

public class El1640TcTalvedexLens : AbstractEl1640Tc, ILensType
{
    public string GetLensType() => "EL-16-40-TC (Talvedex)";
    bool ILensType.IsSerialNumberMatch(string serialNumber) => base.IsSerialNumberMatch(serialNumber);
}

public class El1640OfTalvedexLens : AbstractEl1640Of, ILensType
{
    public string GetLensType() => "EL-16-40-OF (Talvedex)";
    bool ILensType.IsSerialNumberMatch(string serialNumber) => base.IsSerialNumberMatch(serialNumber);
}
