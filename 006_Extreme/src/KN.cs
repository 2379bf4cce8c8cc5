namespace Extreme
{
    /// <summary>
    /// Status of a variable in a simplex basis. The simplex and least-squares code use the
    /// named members; the dual simplex code uses the short ones, which are the same values.
    /// </summary>
    internal enum KN : byte
    {
        Basic,
        LowerBounded,
        UpperBounded,
        FixedAtBounds,
        FreeZero,

        O = Basic,
        AB = LowerBounded,
        BB = UpperBounded,
        Z = FixedAtBounds,
        V = FreeZero,
    }
}
