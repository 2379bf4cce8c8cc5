/*
 * Adds or removes a notification depending on the action's IsOpened flag, working on copies of the
 * window state and the notification properties state.
 */
using BelnoVia.Mvvm.Models;
using BelnoVia.Redux.Actions;
using BelnoVia.Redux.State;
using GeneralModuleUi.Redux;
using System.Collections.Generic;
using System.Linq;

namespace BelnoVia.Redux.Reducers.Window
{
    public class NotificationOpenReducer : AbstractReducer<ReduxState, NotificationToggleOpenAction>
    {
        protected override ReduxState ExecuteReducer(ReduxState state, NotificationToggleOpenAction action)
        {

            var newState = state.Copy();

            newState.AppWindow = newState.AppWindow.Copy();
            newState.AppWindow.NotificationPropertiesState = newState.AppWindow.NotificationPropertiesState.Copy();

            if (action.IsOpened)
            {
                var lastElement = newState.AppWindow.NotificationPropertiesState.Notifications.LastOrDefault();

                // Each new notification sits 50 below the last one in the list, and the first sits
                // at 10; a last offset of 60 gives 110. Removing a notification does not shift the
                // others.
                var offset = lastElement != null ? lastElement.NotificationVerticalOffset + 50 : 10;

                newState.AppWindow.NotificationPropertiesState.Notifications.Add(new NotificationModel(true, action.NotificationText, 
                    action.NotificationBackground, action.NotificationId, offset));
            }
            else
            {
                // Removal is by id; an unknown id leaves the list as it is, and SingleOrDefault
                // throws if two notifications share the id.
                var notification = newState.AppWindow.NotificationPropertiesState.Notifications.SingleOrDefault(notification => notification.NotificationId == action.NotificationId);
                
                if (notification != null)                
                    newState.AppWindow.NotificationPropertiesState.Notifications.Remove(notification);
            }

            return newState;

        }
    }
}
