/*
 * Declares the product panel's actions: renaming, refreshing and selecting products, collapsing
 * the panel, adding a system widget and safe removal.
 */
using EvmeVo.Dtos;
using BelnoVia.Mvvm.Models;
using GeneralModuleUi.Mvvm.Platform;
using BelnoVia.Dto;

namespace BelnoVia.Mvvm.ViewExecutors
{
    public interface IProductViewExecutor : IViewExecutor<ProductModel>
    {
        void RenameSelectedProduct(ProductItemState selectedProduct);

        void RefreshProduct();

        void AddNotExistingWidget(SystemState selectedSystem);

        void ProductChanged(ProductItemState selectedProduct);
        
        void ToggleProductCollapse();

        /// <summary>
        /// isPeriodic defaults to false, so a plain call is a one-off refresh.
        /// </summary>
        void RefreshProductsOfSelectedElectronic(bool isPeriodic = false);

        void PeriodicProductRefresh(ElectronicItemState electronic);
        
        void SafelyRemove();
    }
}
