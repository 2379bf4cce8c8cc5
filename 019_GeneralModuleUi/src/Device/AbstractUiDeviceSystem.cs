/*
 * Builds one widget's user interface for a device system. GetUiWidget takes a view model from the
 * subclass hook ResolveViewModel and binds it to a newly created view. It then registers the
 * widget identifier on the view model and packs view, view model and executor platform into a
 * WidgetUi. Id builds a new core system on every read.
 */
using GeneralModuleUi.Dto;
using GeneralModuleUi.Dto.Validation;
using GeneralModuleUi.Holders;
using GeneralModuleUi.Mvvm.Base.ViewModel;
using GeneralModuleUi.Mvvm.Module.ViewModel;
using GeneralModuleUi.Post;
using LorsaLix.Device;
using System.Windows.Controls;
using GeneralModuleUi.ExecutorMechanism;

namespace GeneralModuleUi.Device;

public abstract class AbstractUiDeviceSystem<TCoreSystem, TViewModel, TView> 
	where TCoreSystem : IDeviceSystem, new()
	where TViewModel : IWidgetViewModel 
	where TView : UserControl, new()
{

	public abstract string Label { get; }
	
	protected abstract TViewModel ResolveViewModel();

	public WidgetUi GetUiWidget(WidgetId widgetId)
	{
		var specificViewModel = ResolveViewModel();

		//important view and view model are tight together
		var view = new TView { DataContext = specificViewModel };

		specificViewModel.RegisterWidgetId(widgetId);
		
		return new WidgetUi(view, specificViewModel, specificViewModel.ViewExecutorPlatform);
	}
    
    public long Id => new TCoreSystem().Id;
}
