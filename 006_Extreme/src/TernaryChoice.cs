/*
 * Three-value internal choice numbered 0 to 2; First is the default.
 */
namespace Extreme
{
    internal enum TernaryChoice
    {
        First,
        Second,
        Third,
    }
}
