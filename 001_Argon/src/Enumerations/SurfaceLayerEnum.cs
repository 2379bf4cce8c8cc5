/*
 * Surface layer kinds: None is 0, then crushed rock, asphalt and slab as 1 to 3; 255 means unset.
 */
namespace Argon.Enumerations
{
    public enum SurfaceLayerEnum : int
    {
        None = 0,
        CrushedRock,
        Asphalt,
        Slab,
        NotAssigned = 0xFF,
    }

}
