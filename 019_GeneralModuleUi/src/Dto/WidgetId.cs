using LorsaLix.Dtos;

namespace GeneralModuleUi.Dto;

/// <summary>
/// Identifier of an individual widget; each project/product specific widget has its own controller.
/// </summary>
public class WidgetId : AbstractCopy<WidgetId>
{
	/// <summary>
	/// Id of a widget as it is instantiated on Dashboard
	/// </summary>
    public EntityId Id { get; }

    /// <summary>
    /// Id of a device which the widget is intended to.
    /// </summary>
    public EntityId ElectronicId { get; }

    /// <summary>
    /// Id of a product on the top of which the Widget is running
    /// </summary>
    public EntityId ProductId { get; }

    /// <summary>
    /// Product properties of a product on which the widget has been launched.
    /// </summary>
    public ProductProperties ProductProperties { get; }

    public WidgetId(EntityId id, EntityId electronicId, EntityId productId, ProductProperties productProperties)
    {
	    Id = id;
	    ElectronicId = electronicId;
	    ProductId = productId;
	    ProductProperties = productProperties;
    }

    /// <summary>
    /// Only the inner Id values of the three entity ids are compared. ProductProperties is ignored,
    /// so widgets that differ only in properties are equal.
    /// </summary>
    protected bool Equals(WidgetId other)
        => Equals(Id?.Id, other.Id?.Id)
           && Equals(ElectronicId?.Id, other.ElectronicId?.Id)
           && Equals(ProductId?.Id, other.ProductId?.Id);

    public override bool Equals(object obj)
    {
        if (obj is null)
            return false;
        if (ReferenceEquals(this, obj))
            return true;
        // Requiring the exact same type keeps a subclass instance from equaling a base instance.
        if (obj.GetType() != GetType())
            return false;
        return Equals((WidgetId)obj);
    }

    public override int GetHashCode()
    {
	    // unchecked lets the multiply-by-397 and xor steps wrap on overflow instead of throwing in
	    // a checked build.
	    unchecked
	    {
            int hashCode = Id != null ? Id.GetHashCode() : 0;
            hashCode = (hashCode * 397) ^ (ElectronicId != null ? ElectronicId.GetHashCode() : 0);
            hashCode = (hashCode * 397) ^ (ProductId != null ? ProductId.GetHashCode() : 0);
            return hashCode;
        }
    }
}
