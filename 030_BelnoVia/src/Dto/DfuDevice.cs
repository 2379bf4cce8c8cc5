/*
 * Identifies a device by id and display name. Two instances are equal when both match, and
 * ToString shows only the name.
 */
namespace BelnoVia.Dto
{
    public class DfuDevice
    {
        public DfuDevice(string id, string name)
        {
            Name = name;
            Id = id;
        }

        public string Name { get; set; }
        public string Id { get; set; }

        public override bool Equals(object obj)
        {
            return obj is DfuDevice d && Equals(Id, d.Id) && Equals(Name, d.Name);
        }
        public override int GetHashCode()
        {
            // A null id or name contributes 0 to the hash.
            return ((Id?.GetHashCode() ?? 0) * 397) ^ (Name?.GetHashCode() ?? 0);
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
