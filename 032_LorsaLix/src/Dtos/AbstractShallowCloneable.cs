using System;

namespace LorsaLix.Dtos;

/// <summary>
/// Models cloned member by member; members that are objects are shared with the clone.
/// </summary>
public abstract class AbstractShallowCloneable : ICloneable
{
    public object Clone()
    {
        return MemberwiseClone();
    }
}
