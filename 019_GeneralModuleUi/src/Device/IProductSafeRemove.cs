/*
 * Contract for safely removing a product, given its electronic id and properties, plus a check of
 * whether removal is available.
 */
using LorsaLix.Dtos;

namespace GeneralModuleUi.Device
{
    public interface IProductSafeRemove
    {
        void SafelyRemoveProduct(EntityId electronicId, ProductProperties productProperties);
        bool IsAvailable(EntityId electronicId, ProductProperties productProperties);
    }
}
