namespace LorsaLix.Dtos;

/// <summary>
/// Type and serial number of one electronic; equal when both are equal.
/// </summary>
public class ElectronicProperties
{
    public ElectronicProperties(ElectronicType type, string serialNumber)
    {
        Type = type;
        SerialNumber = serialNumber;
    }

    public ElectronicType Type { get; }

    public string SerialNumber { get; }

    public override bool Equals(object obj)
    {
        return obj is ElectronicProperties other && Equals(Type, other.Type) && SerialNumber == other.SerialNumber;
    }

    public override int GetHashCode()
    {
        return System.HashCode.Combine(Type, SerialNumber);
    }
}
