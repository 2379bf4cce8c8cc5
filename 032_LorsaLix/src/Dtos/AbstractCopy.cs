namespace LorsaLix.Dtos;

/// <summary>
/// Base of the immutable-style states: Copy() gives a new object holding the same member values
/// (shallow), so the caller can change its members without touching the original.
/// </summary>
public abstract class AbstractCopy<T> where T : AbstractCopy<T>
{
    public T Copy()
    {
        return (T)MemberwiseClone();
    }
}
