namespace LorsaLix.Dtos;

/// <summary>
/// Type and serial number of one product; equal when both are equal.
/// </summary>
public class ProductProperties
{
    public ProductProperties(ProductType type, string serialNumber)
    {
        Type = type;
        SerialNumber = serialNumber;
    }

    public ProductType Type { get; }

    public string SerialNumber { get; }

    public override bool Equals(object obj)
    {
        return obj is ProductProperties other && Equals(Type, other.Type) && SerialNumber == other.SerialNumber;
    }

    public override int GetHashCode()
    {
        return System.HashCode.Combine(Type, SerialNumber);
    }
}
