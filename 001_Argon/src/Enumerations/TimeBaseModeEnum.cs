/*
 * Mode identifiers 0 to 3; TimeBaseMode supplies names only for values 1 to 3, and 255 means
 * unassigned.
 */
namespace Argon.Enumerations
{
    public enum TimeBaseModeEnum : int
    {
        Common = 0,
        TimeIndependent,
        GatheringTimeDependent,
        GeneralisedTimeDependent,
        NotAssigned = 0xFF
    }


}
