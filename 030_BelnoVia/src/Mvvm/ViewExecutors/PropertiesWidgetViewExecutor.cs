/*
 * Fills the properties widget model with key/value rows and images for the electronic or product
 * this widget is bound to.
 */
using System.Collections.Immutable;
using GeneralModuleUi.Mvvm.Module.ViewExecutor;
using BelnoVia.Mvvm.Models;
using BelnoVia.Redux.State;
using BelnoVia.Services;
using EvmeVo.Services;
using LorsaLix.Dtos;
using Unity;

namespace BelnoVia.Mvvm.ViewExecutors;

public class PropertiesWidgetViewExecutor : AbstractWidgetViewExecutor<PropertiesWidgetModel>, IPropertiesWidgetViewExecutor
{
    private IElectronicsManager _electronicsManager;
    private IModuleImageResolverService _moduleImageResolverService;
    private IProductManager _productManager;

    [Dependency]
    public IProductManager ProductManager
    {
        set => _productManager = value;
    }
    
    [Dependency]
    public IElectronicsManager ElectronicsManager
    {
        set => _electronicsManager = value;
    }

    [Dependency]
    public IModuleImageResolverService ModuleImageResolverService
    {
        set => _moduleImageResolverService = value;
    }

    /// <summary>
    /// The model starts with an empty property list so it exists before the first LoadProperties.
    /// </summary>
    public override void PostConstructor()
    {
        Model = new PropertiesWidgetModel(ImmutableList<KeyValuePair<string, string>>.Empty);
    }

    public void LoadProperties(ElectronicType electronicType, ProductType? productType)
    {
        var moduleImage = _moduleImageResolverService.TryResolve(electronicType);
        // The default Properties widget and its mobile copy show electronic-level properties; any
        // other widget id shows product properties for its ProductId. A null result becomes an
        // empty list.
        var immutableList = WidgetId.Id.Id == WorkspaceState.WidgetDefaultIds.Properties || WidgetId.Id.Id == WorkspaceState.WidgetDefaultIds.MobilePropertiesCopy ? _electronicsManager.GetProperties(WidgetId.ElectronicId, electronicType) : _productManager.GetProperties(WidgetId.ElectronicId, WidgetId.ProductId, electronicType);
        immutableList ??= ImmutableList<KeyValuePair<string, string>>.Empty;
        
        // Cleared on every load, so a secondary image from an earlier call does not linger when
        // the check below fails.
        Model.SecondaryImage = null;
        // Only for subtypes containing "Iris" (an ordinal, case-sensitive match) with a product: a
        // ChipType row is added, and a secondary image is built from a product type made of that
        // subtype.
        if (electronicType != null && electronicType.SubType?.Contains("Iris") == true && productType != null)
        {
            immutableList = immutableList.Add(new KeyValuePair<string, string>("ChipType", productType.SubType));
            if (moduleImage != null && !string.IsNullOrEmpty(productType.SubType))
            {
                Model.SecondaryImage = moduleImage.GetImage(WidgetId.ElectronicId, electronicType, new ProductType(productType.SubType)) as System.Windows.Controls.UserControl;
            }
        }

        // The image is null when no resolver exists or when the returned object isn't a
        // UserControl.
        Model.Image = moduleImage?.GetImage(WidgetId.ElectronicId, electronicType, productType) as System.Windows.Controls.UserControl;
        Model.Properties = immutableList;
        
        // The model is changed in place and then propagated so the view picks up all the new
        // values at once.
        PropagateModelChange(Model);
    }

}
