using System.Windows.Controls;
using GeneralModuleUi.Device;
using GeneralModuleUi.Dto;
using GeneralModuleUi.Mvvm.Platform;
using BelnoVia.Dto;
using BelnoVia.Mvvm.ViewModel;
using BelnoVia.Mvvm.Views;
using BelnoVia.Redux.State;
using EvmeVo.Services;
using LorsaLix.Dtos;
using Unity;
using Localization = BelnoVia.Resources.Localization.Localization;

namespace BelnoVia.Systems.UiDeviceSystems
{
    /// <summary>
    /// A platform system: each widget gets a new view model (from the root container) bound to a new view.
    /// </summary>
    public abstract class AbstractUiPlatformSystem<TViewModel, TView> : IUiPlatformSystem
        where TViewModel : IPlatformWidgetViewModel
        where TView : UserControl, new()
    {
        [Dependency]
        public IPlatformContextResolver ContextResolver { private get; set; }

        public abstract long Id { get; }

        public abstract string Label { get; }

        public WidgetUi GetUiWidget(WidgetId widgetId)
        {
            return GetUiWidget(widgetId, null, null);
        }

        public WidgetUi GetUiWidget(WidgetId widgetId, ElectronicType electronicType, ProductType productType)
        {
            var viewModel = ContextResolver.Resolve<TViewModel>();
            var view = new TView { DataContext = viewModel };
            viewModel.RegisterWidgetId(widgetId);
            viewModel.RegisterElectronicProductType(electronicType, productType);
            return new WidgetUi(view, viewModel, viewModel.ViewExecutorPlatform);
        }
    }

    /// <summary>
    /// Properties of the selected electronic.
    /// </summary>
    public class ElectronicPropertiesPlatformSystem : AbstractUiPlatformSystem<PropertiesWidgetViewModel, PropertiesWidgetView>
    {
        public override long Id => WorkspaceState.WidgetDefaultIds.Properties;

        public override string Label => Localization.Properties;
    }

    /// <summary>
    /// Properties of the selected product.
    /// </summary>
    public class ProductPropertiesPlatformSystem : AbstractUiPlatformSystem<PropertiesWidgetViewModel, PropertiesWidgetView>
    {
        public override long Id => (long)SystemStates.Properties;

        public override string Label => Localization.Properties;
    }

    public class UpdateFirmwarePlatformSystem : AbstractUiPlatformSystem<UpdateUtilityWidgetViewModel, UpdateUtilityWidgetView>
    {
        public override long Id => (long)SystemStates.UpdateFirmware;

        public override string Label => Localization.UpdateFirmware;
    }

    public class RecoveryDevicePlatformSystem : AbstractUiPlatformSystem<RecoveryWidgetViewModel, RecoveryWidgetView>
    {
        public override long Id => (long)SystemStates.RecoveryDevice;

        public override string Label => Localization.RecoverDevice;
    }
}
