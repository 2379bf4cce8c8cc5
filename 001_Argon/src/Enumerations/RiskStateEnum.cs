/*
 * Risk bands spaced by tens, so ordering by value gives Negligible, ALARP, Intolerable; unset is
 * -1.
 */
namespace Argon.Enumerations
{
    public enum RiskStateEnum : int
    {
        Negligible = 10,
        ALARP = 20,
        Intolerable = 30,
        NotAssigned = -1
    }
}
