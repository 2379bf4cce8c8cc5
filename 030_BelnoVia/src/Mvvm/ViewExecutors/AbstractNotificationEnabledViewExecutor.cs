/*
 * Shows timed notifications through the store. ShowNotification picks a color for the type and
 * dispatches an open action carrying the text, color and a fresh id. After the delay, a second
 * action closes the notification with the same id.
 */
using System.Windows.Media;
using GeneralModuleUi.Mvvm.Platform;
using GeneralModuleUi.Redux;
using BelnoVia.Redux.Actions;
using BelnoVia.Redux.State;
using LorsaLix.Dtos;

namespace BelnoVia.Mvvm.ViewExecutors;

public abstract class AbstractNotificationEnabledViewExecutor<TSelector, TModel, TRootState> : AbstractViewExecutor<TSelector, TModel, TRootState> where TSelector : ISelector<TModel, TRootState> where TRootState : ReduxState
{
    private long _notificationId;

    public void ShowNotification(string notificationText, ENotificationType notificationType, int timeInMs = 5000)
    {
        var colors = GetNotificationColor(notificationType);
        // Interlocked.Increment gives each call a distinct id, even across threads; the matching
        // close action carries this same id.
        var id = Interlocked.Increment(ref _notificationId);
        Store.Dispatch(new NotificationToggleOpenAction(true, notificationText, colors, id));
        // This is not awaited, so ShowNotification returns at once. The close is dispatched after
        // timeInMs, 5000 ms by default.
        CloseNotificationAsync(id, timeInMs);
    }

    private async Task CloseNotificationAsync(long id, int timeInMs)
    {
        await Task.Delay(timeInMs);
        Store.Dispatch(new NotificationToggleOpenAction(false, null, new Color(), id));
    }

    private Color GetNotificationColor(ENotificationType notificationType)
    {
        switch (notificationType)
        {
            case ENotificationType.Error:
                return Colors.Red;

            case ENotificationType.Success:
                return Colors.LimeGreen;

            case ENotificationType.Warning:
                return Colors.Gold;
        }

        // Any other type falls through to the default Color, with all channels zero.
        return new Color();
    }
}
