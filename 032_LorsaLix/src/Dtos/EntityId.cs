namespace LorsaLix.Dtos;

/// <summary>
/// Identifies an electronic, product, system or widget. Two ids are equal when their Id is equal;
/// the Name is only the label shown and may change.
/// </summary>
public class EntityId : AbstractCopy<EntityId>
{
    public EntityId(long id, string name)
    {
        Id = id;
        Name = name;
    }

    public long Id { get; }

    public string Name { get; set; }

    public override bool Equals(object obj)
    {
        return obj is EntityId other && other.GetType() == GetType() && Id == other.Id;
    }

    public override int GetHashCode()
    {
        return Id.GetHashCode();
    }

    public override string ToString()
    {
        return $"{Name} ({Id})";
    }
}
