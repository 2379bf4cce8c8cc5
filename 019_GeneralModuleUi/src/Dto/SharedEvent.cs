/*
 * Passes a widget id and event code to every subscriber. Invoke does nothing when there are no
 * subscribers.
 */
using System;

namespace GeneralModuleUi.Dto
{
    public class SharedEvent
    {
        public event Action<WidgetId, long> WidgetSharedEvent;

        public void Invoke(WidgetId widgetId, long eventCode)
        {
            WidgetSharedEvent?.Invoke(widgetId, eventCode);
        }
    }
}
