/*
 * Declares operations on the products that electronics hold. It lists the products of one
 * electronic or all electronics, reads properties by electronic and product id, and adds, replaces
 * or removes products in a holder. Bulk changes take lists of ProductProperties, while
 * ReplaceProductInHolder takes ProductItemState values.
 */
using EvmeVo.Dtos;
using LorsaLix.Dtos;
using System.Collections.Generic;
using System.Collections.Immutable;

namespace EvmeVo.Services
{
    public interface IProductManager
    {
        IList<ProductItemState> GetProducts(ElectronicItemState id);

        IList<ElectronicItemState> GetAllElectronics();

        void ReplaceProductInHolder(ElectronicItemState electronic, ProductItemState oldProduct, ProductItemState newProduct);
        ImmutableList<KeyValuePair<string, string>> GetProperties(EntityId electronicsId, EntityId productId, ElectronicType electronicType);
        void AddProductsInHolder(ElectronicItemState electronic, List<ProductProperties> product);
        void RemoveProductFromHolder(ElectronicItemState electronic, List<ProductProperties> products);
        void AddProductsToExistingElectronic(ElectronicItemState electronic, List<ProductProperties> products);

        void RemoveAllProductsForElectronic(ElectronicItemState electronic);
    }
}
