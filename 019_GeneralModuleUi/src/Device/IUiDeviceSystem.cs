using GeneralModuleUi.Dto;
using LorsaLix.Device;

namespace GeneralModuleUi.Device
{
    /// <summary>
    /// A device system that also supplies a display label and the UI for each widget.
    /// </summary>
    public interface IUiDeviceSystem : IDeviceSystem
    {
        string Label { get; }
        WidgetUi GetUiWidget(WidgetId widgetId);
    }

    /// <summary>
    /// The same system typed by its core system and view, so one widget type can be asked for by name.
    /// </summary>
    public interface IUiDeviceSystem<TCoreSystem, TView> : IUiDeviceSystem
    {
    }
}
