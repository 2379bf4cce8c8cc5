/*
 * Compares two ElectronicItemState values by their ErrorType, Id, Properties, ConnectionType and
 * RequiredDevices, and only when both have the same runtime type. Its hash code mixes the same
 * five fields, so items it treats as equal also hash the same.
 */
using System.Diagnostics.CodeAnalysis;

namespace EvmeVo.Dtos;

public class ElectronicItemStateErrorTypeComparer : IEqualityComparer<ElectronicItemState>
{
    public bool Equals(ElectronicItemState? x, ElectronicItemState? y)
    {
        if (ReferenceEquals(x, y)) return true;
        if (ReferenceEquals(x, null)) return false;
        if (ReferenceEquals(y, null)) return false;
        if (x.GetType() != y.GetType()) return false;
        return x.ErrorType == y.ErrorType && Equals(x.Id, y.Id) && Equals(x.Properties, y.Properties) &&
               x.ConnectionType == y.ConnectionType && Equals(x.RequiredDevices, y.RequiredDevices);
    }

    public int GetHashCode([DisallowNull] ElectronicItemState obj)
    {
        // Each step multiplies the running hash by 397 and XORs in the next field. Null fields
        // count as 0, so two items that differ only in which fields are null can still collide.
        return (((((int)obj.ErrorType * 397) ^ (obj.Id != null ? obj.Id.GetHashCode() : 0)) * 397 ^
                 (obj.Properties != null ? obj.Properties.GetHashCode() : 0)) * 397 ^
                (int)obj.ConnectionType) * 397 ^ (obj.RequiredDevices != null ? obj.RequiredDevices.GetHashCode() : 0);
    }
}
