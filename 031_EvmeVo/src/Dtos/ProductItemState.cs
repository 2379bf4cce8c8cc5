using LorsaLix.Dtos;

namespace EvmeVo.Dtos
{
    /// <summary>
    /// One product of a connected electronic. Made from a name, it gets a new unique id; equal when id,
    /// electronic and properties are.
    /// </summary>
    public class ProductItemState : AbstractCopy<ProductItemState>
    {
        public ProductItemState(string name, EntityId electronicsId, ProductProperties properties)
            : this(ElectronicItemState.NewId(name), electronicsId, properties)
        {
        }

        public ProductItemState(EntityId id, EntityId electronicsId, ProductProperties properties)
        {
            Id = id;
            ElectronicsId = electronicsId;
            Properties = properties;
        }

        public EntityId Id { get; }

        public EntityId ElectronicsId { get; }

        public ProductProperties Properties { get; }

        /// <summary>
        /// Whether the product's module lets it be removed safely now.
        /// </summary>
        public bool IsSafelyRemoveAvailable { get; set; }

        public override bool Equals(object obj)
        {
            return obj is ProductItemState other && Equals(Id, other.Id) && Equals(ElectronicsId, other.ElectronicsId) &&
                   Equals(Properties, other.Properties);
        }

        public override int GetHashCode()
        {
            return System.HashCode.Combine(Id, ElectronicsId, Properties);
        }
    }
}
