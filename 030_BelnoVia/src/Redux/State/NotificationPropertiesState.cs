/*
 * Wraps a mutable List of notification models; the constructor keeps the given list reference, so
 * later changes to that list show here.
 */
using System.Collections.Generic;
using BelnoVia.Mvvm.Models;
using LorsaLix.Dtos;

namespace BelnoVia.Redux.State
{
    public class NotificationPropertiesState : AbstractCopy<NotificationPropertiesState>
    {
        public NotificationPropertiesState(List<NotificationModel> notifications)
        {
            Notifications = notifications;
        }

        public List<NotificationModel> Notifications { get; set; }
    }
}
