/*
 * Two-value internal choice; First is zero, Second is one.
 */
namespace Extreme
{
    internal enum SecondaryChoice
    {
        First,
        Second
    }
}
