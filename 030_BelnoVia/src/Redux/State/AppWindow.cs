/*
 * Holds window-level state: opacity, notification state and two scroll offsets. The constructor
 * sets only opacity and notifications, so both scroll offsets start at zero until assigned.
 */
using LorsaLix.Dtos;

namespace BelnoVia.Redux.State
{
    public class AppWindow : AbstractCopy<AppWindow>
    {
        public AppWindow(double windowOpacity, NotificationPropertiesState notificationPropertiesState)
        {
            WindowOpacity = windowOpacity;
            NotificationPropertiesState = notificationPropertiesState;
        }

        public double WindowOpacity { get; set; }
        public NotificationPropertiesState NotificationPropertiesState { get; set; }
        public double ScrollHorizontalOffset { get; set; }
        public double ScrollVerticalOffset { get; set; }
    }
}
