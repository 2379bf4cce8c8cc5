namespace LorsaLix.Dtos;

/// <summary>
/// Type of an electronic, e.g. "MR-E-2"; SubType names a variant and may be null. Equal when both
/// are equal, so it can key dictionaries.
/// </summary>
public class ElectronicType
{
    public ElectronicType(string type, string subType = null)
    {
        Type = type;
        SubType = subType;
    }

    public string Type { get; }

    public string SubType { get; }

    public override bool Equals(object obj)
    {
        return obj is ElectronicType other && Type == other.Type && SubType == other.SubType;
    }

    public override int GetHashCode()
    {
        return System.HashCode.Combine(Type, SubType);
    }

    public override string ToString()
    {
        return SubType == null ? Type : $"{Type} ({SubType})";
    }
}
