/*
 * Keeps an in-memory map from each electronic's state to the products attached to it, held as
 * ProductItemState lists. Products are registered, extended, replaced and removed per electronic.
 * The map is a plain Dictionary keyed by ElectronicItemState, so lookups depend on that type's
 * equality. GetProperties also uses the inherited GetController and ContextResolver to turn a
 * product's properties into key/value pairs.
 */
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using EvmeVo.Dtos;
using LorsaLix.Device;
using LorsaLix.Dtos;

namespace EvmeVo.Services
{
    public class ProductManager : IoManager, IProductManager
    {
        private readonly IDictionary<ElectronicItemState, IList<ProductItemState>> _productHolder =
            new Dictionary<ElectronicItemState, IList<ProductItemState>>();

        public IList<ProductItemState> GetProducts(ElectronicItemState id)
        {
            // Returns the stored list itself, so changes a caller makes to it change the holder
            // too. An unknown electronic gives null.
            if (_productHolder.ContainsKey(id))
            {
                return _productHolder[id];
            }
            return null;
        }

        public IList<ElectronicItemState> GetAllElectronics()
        {
            return _productHolder.Keys.ToList();
        }

        public void ReplaceProductInHolder(ElectronicItemState electronic, ProductItemState oldProduct, ProductItemState newProduct)
        {
            // Throws KeyNotFoundException for an unknown electronic. If oldProduct is not in the
            // list, IndexOf returns -1 and the list indexer throws.
            _productHolder[electronic][_productHolder[electronic].IndexOf(oldProduct)] = newProduct;
        }

        public ImmutableList<KeyValuePair<string, string>> GetProperties(EntityId electronicId, EntityId productId, ElectronicType electronicType)
        {
            // The electronic is found by its Id rather than by key equality. SingleOrDefault
            // throws if two stored electronics share that Id.
            var electronic = _productHolder.Keys.SingleOrDefault(item => Equals(item.Id, electronicId));

            if (electronic == null)
            {
                return null;
            }

            var productItem = _productHolder[electronic].SingleOrDefault(product => Equals(product.Id, productId));

            // GetController resolves the controller by electronic id. The cast throws if that
            // controller does not implement ISpecificDeviceController.
            var deviceController = (ISpecificDeviceController)GetController(electronicId);

            if (deviceController != null)
            {
                // If the product id was not found, productItem is null, the predicate matches
                // nothing, and electronicProduct is null.
                var electronicProduct =
                        deviceController.ProductTypesList.SingleOrDefault(
                            product => productItem != null && product.SerialNumber.Equals(productItem.Properties.SerialNumber));

                var productPropertiesKeys = ContextResolver.ResolveAll<IPropertyWithKey>(electronicType);

                // Each property id must map to exactly one resolved key; Single throws when there
                // is none or more than one.
                return deviceController.GetProductProperties(electronicProduct)
                                       .Select(property => new KeyValuePair<string, string>(
                                                                productPropertiesKeys.Single(key => key.Id == property.Id).Key,
                                                                property.Property
                                                           )
                                              ).ToList().ToImmutableList();
            }

            return null;
        }

        public void AddProductsInHolder(ElectronicItemState electronic, List<ProductProperties> productList)
        {
            IList<ProductItemState> productItemList = new List<ProductItemState>();
            productList.ForEach(product => productItemList.Add(new ProductItemState(product.SerialNumber, electronic.Id, product)));
            // Dictionary.Add throws if this electronic is already registered.
            // AddProductsToExistingElectronic extends an existing entry instead.
            _productHolder.Add(electronic, productItemList);
        }

        public void RemoveProductFromHolder(ElectronicItemState electronic, List<ProductProperties> products)
        {
            if (_productHolder.ContainsKey(electronic))
            {
                // The matches are copied with ToList first, because removing from the list while
                // enumerating it directly would throw.
                foreach (var product in _productHolder[electronic]
                                            .Where(product => products.Contains(product.Properties))
                                            .ToList()
                                        )
                {
                    _productHolder[electronic].Remove(product);
                }
            }
        }

        public void AddProductsToExistingElectronic(ElectronicItemState electronic, List<ProductProperties> products)
        {
            // Products for an electronic that was never registered are silently ignored.
            if (_productHolder.ContainsKey(electronic))
            {
                products.ForEach(product => _productHolder[electronic].Add(new ProductItemState(product.SerialNumber, electronic.Id, product)));
            }
        }

        public void RemoveAllProductsForElectronic(ElectronicItemState electronic)
        {
            // Dictionary.Remove returns false without throwing when the electronic is absent.
            _productHolder.Remove(electronic);
        }
    }
}
