/*
 * Shows a list of key/value properties plus a primary and a secondary image for a widget. After
 * the widget is created or reopened, it asks the view executor module to load properties for its
 * ElectronicType and ProductType. The model passed to OnViewExecutorChange then supplies the
 * values that are displayed.
 */
using System.Collections.Immutable;
using System.Windows.Controls;
using GeneralModuleUi.Mvvm.Platform;
using BelnoVia.Mvvm.Models;
using BelnoVia.Mvvm.ViewExecutors;

namespace BelnoVia.Mvvm.ViewModel;

public class PropertiesWidgetViewModel : AbstractPlatformWidgetViewModel<IPropertiesWidgetViewExecutor, PropertiesWidgetModel,
    PropertiesWidgetViewModel>
{
    private ImmutableList<KeyValuePair<string, string>>? _properties;
    private UserControl? _image;
    private UserControl? _secondaryImage;
        
    public override void OnViewExecutorChange(PropertiesWidgetModel? model)
    {
        if(model == null) return;
            
        // The explicit RaisePropertyChanged tells bindings to reread the list even when the same
        // list instance is assigned again.
        this.Properties = model.Properties;
        RaisePropertyChanged(nameof(Properties));
            
        Image = model.Image;
        SecondaryImage = model.SecondaryImage;
    }

    public ImmutableList<KeyValuePair<string, string>>? Properties
    {
        get => _properties;
        set => SetProperty(ref _properties, value);
    }

    public UserControl? Image
    {
        get => _image;
        set => SetProperty(ref _image, value);
    }

    public UserControl? SecondaryImage
    {
        get => _secondaryImage;
        set => SetProperty(ref _secondaryImage, value);
    }
        
    /// <summary>
    /// Creating and reopening the widget both trigger the same load, so properties are fetched
    /// fresh in either case.
    /// </summary>
    public override void PostCreatingWidget()
    {
        ViewExecutorModule.LoadProperties(ElectronicType, ProductType);
    }
        
    public override void PostReopenWidget()
    {
        ViewExecutorModule.LoadProperties(ElectronicType, ProductType);
    }
}
