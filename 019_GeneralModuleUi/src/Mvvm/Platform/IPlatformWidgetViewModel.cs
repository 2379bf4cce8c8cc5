/*
 * Platform view model that adds registration of electronic and product types and a post-creation
 * hook.
 */
using GeneralModuleUi.Mvvm.Module.ViewModel;
using LorsaLix.Dtos;

namespace GeneralModuleUi.Mvvm.Platform;

public interface IPlatformWidgetViewModel : IWidgetViewModel
{
    void RegisterElectronicProductType(ElectronicType electronicType, ProductType productType);
    void PostCreatingWidget();
}
