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
}
