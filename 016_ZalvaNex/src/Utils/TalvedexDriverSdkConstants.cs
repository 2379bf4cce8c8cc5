namespace ZalvaNex.Utils;

public static class TalvedexDriverSdkConstants
{
    /// <summary>
    /// Set by the module registrar before any controller is built; a controller reads it once, in
    /// its constructor, to take the simulated transporter.
    /// </summary>
    public static bool IsDevelopment;
}
