namespace Extreme
{
    /// <summary>
    /// Status of a variable in the bounded simplex basis of WFB (see WFB's bound rule).
    /// </summary>
    internal enum BFB : byte
    {
        /// <summary>Basic.</summary>
        O,
        /// <summary>Nonbasic free variable (no finite bound).</summary>
        Z,
        /// <summary>Nonbasic fixed variable (equal bounds).</summary>
        AB,
        /// <summary>Nonbasic at its lower bound.</summary>
        BB,
        /// <summary>Nonbasic at its upper bound.</summary>
        CB,
    }
}
