/*
 * Widget view model base that also records the electronic and product type it was created for, set
 * together through RegisterElectronicProductType. It offers PostCreatingWidget as an empty hook
 * that subclasses may override to run code after the widget is created.
 */
using LorsaLix.Dtos;

using GeneralModuleUi.Mvvm.Module.Model;
using GeneralModuleUi.Mvvm.Module.ViewExecutor;
using GeneralModuleUi.Mvvm.Module.ViewModel;

namespace GeneralModuleUi.Mvvm.Platform
{
    public abstract class AbstractPlatformWidgetViewModel<TViewExecutor, TModel, TViewModel> : AbstractWidgetViewModel<TViewExecutor, TModel, TViewModel>, IPlatformWidgetViewModel where TViewExecutor : IWidgetViewExecutor<TModel> where TModel : AbstractWidgetModel where TViewModel : AbstractWidgetViewModel<TViewExecutor, TModel, TViewModel>
    {

        public ElectronicType ElectronicType { get; set; }

        public ProductType ProductType { get; set; }

        /// <summary>
        /// Both properties keep whatever values are passed; nothing here checks the pair.
        /// </summary>
        public void RegisterElectronicProductType(ElectronicType electronicType, ProductType productType)
        {
            ElectronicType = electronicType;
            ProductType = productType;
        }

        public virtual void PostCreatingWidget()
        {
        }
    }
}
