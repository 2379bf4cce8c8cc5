using GeneralModuleUi.Mvvm.Module.ViewModel;
using GeneralModuleUi.Post;
using LorsaLix.Device;
using CylaTo.Logging;
using CylaTo.Module;
using Unity;
using Unity.Resolution;
using System.Windows.Controls;
using LorsaLix.UI;

namespace GeneralModuleUi.Device;

/// <summary>
/// Full ui device system.
/// </summary>
/// <typeparam name="TCoreSystem">A core (logic) system for an electronic device</typeparam>
/// <typeparam name="TViewModel">ViewModel for a widget selections and its device underlying execution</typeparam>
/// <typeparam name="TView">Graphic interface view for a widget selections and its device underlying execution</typeparam>
public abstract class AbstractUiModuleDeviceSystem<TCoreSystem, TViewModel, TView> : AbstractUiDeviceSystem<TCoreSystem, TViewModel, TView>, IUiDeviceSystem<TCoreSystem, TView>
	where TCoreSystem : IDeviceSystem, new()
	where TViewModel : IWidgetViewModel
	where TView : UserControl, new()
{
	protected IContextResolver ContextResolver;
	
	[Dependency]
	public IContextResolver ContextResolver1 { set => ContextResolver = value; }
	
	protected override TViewModel ResolveViewModel() => ContextResolver.Resolve<TViewModel>();
}
