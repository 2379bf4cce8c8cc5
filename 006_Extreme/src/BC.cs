namespace Extreme
{
    // Index helpers of the sparse structure graphs (StructureGraph, IJxStructure).
    internal static partial class BC
    {
        /// <summary>Writes the start of each list (the prefix sums of <paramref name="counts"/>) into
        /// <paramref name="starts"/> and returns the total; counts {2,0,3} give starts {0,2,2} and 5.</summary>
        internal static int FromJ(int[] counts, int[] starts)
        {
            int sum = 0;
            for (int i = 0; i < counts.Length; i++)
            {
                starts[i] = sum;
                sum += counts[i];
            }
            return sum;
        }
    }
}
