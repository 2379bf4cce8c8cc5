using System.Reactive.Linq;
using GeneralModuleUi.Device;
using GeneralModuleUi.Dto;
using GeneralModuleUi.Mvvm.Platform;
using GeneralModuleUi.Redux;
using BelnoVia.Dto;
using BelnoVia.Holders;
using BelnoVia.Redux.Actions;
using BelnoVia.Redux.State;
using BelnoVia.Services;
using BelnoVia.Utils;
using EvmeVo.Dtos;
using LorsaLix.Dtos;
using Unity;

namespace BelnoVia.Mvvm.ViewExecutors;

/// <summary>
/// Base of the executors that place system widgets on dashboards: it builds the widget of a module or
/// platform system for an electronic and product, registers it with the view holder and wires it to
/// the store.
/// </summary>
public abstract class AbstractAddRemoveWidgetViewExecutor<TSelector, TModel, TRootState> : AbstractRenameViewExecutor<TSelector, TModel, TRootState>
    where TSelector : ISelector<TModel, TRootState> where TRootState : ReduxState
{
    protected ISystemsManager SystemsManager;
    protected IWidgetViewHolder WidgetViewHolder;

    [Dependency]
    public ISystemsManager SystemsManager1
    {
        set => SystemsManager = value;
    }

    [Dependency]
    public IWidgetViewHolder WidgetViewHolder1
    {
        set => WidgetViewHolder = value;
    }

    /// <summary>
    /// Asked for on use, since the systems executor derives from this class itself.
    /// </summary>
    protected ISystemsViewExecutor SystemsViewExecutor => ContextResolver.Resolve<ISystemsViewExecutor>();

    /// <summary>
    /// Adds the system's widget for the selected electronic (and product, unless the system belongs to
    /// the electronic) to the selected dashboard, unless that dashboard already shows it.
    /// </summary>
    public void AddNotExistingWidget(SystemState selectedSystem)
    {
        var state = Store.GetState();
        var electronic = state.ToolboxState.Electronics.Selected;
        var product = selectedSystem.IsResolvedByElectronic ? null : state.ToolboxState.Products.Selected;
        var widgetId = CreateWidgetId(selectedSystem, electronic, product);
        var dashboard = state.WorkspaceState.Dashboards[state.WorkspaceState.SelectedDashboardIndex];

        if (dashboard.WidgetList.Any(widget => Equals(widget.WidgetWrapperId.WidgetId, widgetId)))
            return;

        AddWidgetToDashboard(selectedSystem, electronic, product);
    }

    /// <summary>
    /// A widget already shown on another dashboard is shown again with its view and model; otherwise a
    /// new one is built. A dashboardId of -1 means the selected dashboard.
    /// </summary>
    public void AddWidgetToDashboard(SystemState selectedSystem, ElectronicItemState selectedElectronics, ProductItemState selectedProducts, long dashboardId = -1)
    {
        var widgetId = CreateWidgetId(selectedSystem, selectedElectronics, selectedProducts);
        var existing = Store.GetState().WorkspaceState.AllWidgetList.FirstOrDefault(widget => widget.Id.Equals(widgetId));
        WidgetContentState content;

        if (existing != null && WidgetViewHolder.WidgetAlreadyOnOtherDashboard(widgetId))
        {
            content = existing.Content;
            WidgetViewHolder.GetWidgetViewModel(widgetId).PostReopenWidget();
        }
        else
        {
            var widgetUi = CreateWidgetUi(selectedSystem, selectedElectronics, selectedProducts, widgetId);
            if (widgetUi == null)
                return;

            existing?.Content.CancellationToken?.Cancel();
            content = new WidgetContentState(widgetUi.Executor.MvvmModel, new CancellationTokenSource());
            WidgetViewHolder.RegisterView(widgetId, widgetUi.View, widgetUi.ViewModel);
            ConnectWidget(widgetUi, widgetId, content.CancellationToken);
        }

        Dispatch(new AddSystemToDashboardAction(widgetId, selectedSystem, content, dashboardId, false));
        SystemsViewExecutor.Refresh();
    }

    private static WidgetId CreateWidgetId(SystemState system, ElectronicItemState electronic, ProductItemState product)
    {
        var name = NamingUtils.GetWidgetName(system.Id.Name, product?.Id.Name ?? electronic?.Id.Name);
        return new WidgetId(new EntityId(system.Id.Id, name), electronic?.Id, product?.Id, product?.Properties);
    }

    /// <summary>
    /// Platform systems (properties, firmware update, recovery) come first; otherwise the module of the
    /// electronic's type supplies the system. Null when neither knows the system.
    /// </summary>
    private WidgetUi CreateWidgetUi(SystemState system, ElectronicItemState electronic, ProductItemState product, WidgetId widgetId)
    {
        var platformSystem = SystemsManager.GetPlatformSystemUi(system.Id.Id);
        var widgetUi = platformSystem != null
            ? platformSystem.GetUiWidget(widgetId, electronic?.Properties.Type, product?.Properties.Type)
            : electronic == null ? null : SystemsManager.GetSystemUi(electronic.Properties.Type, system.Id.Id)?.GetUiWidget(widgetId);

        if (widgetUi == null)
            return null;

        // The executor builds its model first; the view model then takes it and subscribes to it.
        widgetUi.Executor.PostConstructor();
        widgetUi.ViewModel.GetType().GetMethod("PostConstructor", Type.EmptyTypes)?.Invoke(widgetUi.ViewModel, null);
        return widgetUi;
    }

    /// <summary>
    /// The widget dispatches to the store and shows notifications through this executor; a model that
    /// a module reducer changes in the store goes back to the widget until its content is cancelled.
    /// </summary>
    private void ConnectWidget(WidgetUi widgetUi, WidgetId widgetId, CancellationTokenSource cancellation)
    {
        var viewModel = widgetUi.ViewModel;
        viewModel.RegisterDispatch(action => Store.Dispatch(action));
        viewModel.RegisterNotification(ShowNotification);

        Store.Select(state => state.WorkspaceState.AllWidgetList.FirstOrDefault(widget => widget.Id.Equals(widgetId))?.Content.Model)
            .DistinctUntilChanged()
            .Skip(1)
            .Subscribe(model =>
            {
                if (model != null)
                    viewModel.PropagateModelChange(model);
            }, cancellation.Token);

        viewModel.PostRegistration();
        (viewModel as IPlatformWidgetViewModel)?.PostCreatingWidget();
    }
}
