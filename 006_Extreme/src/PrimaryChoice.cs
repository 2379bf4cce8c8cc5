/*
 * Two-value internal choice; First is zero and the default.
 */
namespace Extreme
{
    internal enum PrimaryChoice
    {
        First,
        Second
    }
}
