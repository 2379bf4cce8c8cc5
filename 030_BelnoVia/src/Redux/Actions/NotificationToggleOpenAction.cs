/*
 * Redux action that opens or closes a notification. It carries the open flag, the text, a WPF
 * Color for the background and a long id for the notification. All four are set in the constructor
 * and stay publicly settable afterwards.
 */
using System.Windows.Media;

namespace BelnoVia.Redux.Actions;

public class NotificationToggleOpenAction : global::Redux.IAction
{
    public NotificationToggleOpenAction(bool isOpened, string notificationText, Color notificationBackground, long notificationId)
    {
        IsOpened = isOpened;
        NotificationText = notificationText;
        NotificationBackground = notificationBackground;
        NotificationId = notificationId;
    }

    public bool IsOpened { get; set; }

    public string NotificationText { get; set; }

    public Color NotificationBackground { get; set; }

    public long NotificationId { get; set; }
}
