using GeneralModuleUi.Device;
using GeneralModuleUi.Dto;
using LorsaLix.Device;
using LorsaLix.Dtos;

namespace BelnoVia.Systems.UiDeviceSystems
{
    /// <summary>
    /// A system not tied to one electronic, shown in the platform list.
    /// </summary>
    public interface IUiPlatformSystem : IDeviceSystem
    {
        /// <summary>
        /// Text shown for this system in the sidebar.
        /// </summary>
        string Label { get; }
        
        /// <summary>
        /// Returns the UI widget for this module. The returned object contains both a view and a view model.
        /// </summary>
        /// <param name="widgetId">Widget id that will be used to differentiate it from other instances of same widget on dashboard</param>
        /// <returns>WidgetUi that contains widget view and view model</returns>
        WidgetUi GetUiWidget(WidgetId widgetId);
        
        /// <summary>
        /// Returns the UI widget for this module. The returned object contains both a view and a view model.
        /// </summary>
        /// <param name="widgetId">Widget id that will be used to differentiate it from other instances of same widget on dashboard</param>
        /// <param name="electronicType">Electronic type of selected electronic module</param>
        /// <param name="productType">Product type of selected electronic module</param>
        /// <returns>WidgetUi that contains widget view and view model</returns>
        WidgetUi GetUiWidget(WidgetId widgetId, ElectronicType electronicType, ProductType productType);
    }
}
