/*
 * Holds the main window's view data: window opacity, the notifications to show, and the toolbox
 * width and expand state. MainWindowModel keeps its four parts in getter-only properties set by
 * its constructor. The nested notification and toolbox models stay settable, and the notification
 * list is stored as given, without a copy.
 */
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Windows.Media;
using BelnoVia.Mvvm.View;
using BelnoVia.Redux.Actions;
using BelnoVia.Redux.State;

namespace BelnoVia.Mvvm.Models
{
	public class MainWindowModel
	{
		public double WindowOpacity { get; }
		public NotificationPropertiesModel NotificationPropertiesState { get; }
		public ToolboxPropertiesModel Toolbox { get; }
		/// <summary>
		/// Kept apart from Toolbox.Expanded. It is passed in separately, so the two values are not
		/// tied together here.
		/// </summary>
		public bool ToolboxResizeEnabled { get; }

		public MainWindowModel(
			double windowOpacity,
			NotificationPropertiesModel notificationPropertiesState,
			ToolboxPropertiesModel toolbox,
			bool toolboxResizeEnabled)
		{
			WindowOpacity = windowOpacity;
			NotificationPropertiesState = notificationPropertiesState;
			Toolbox = toolbox;
			ToolboxResizeEnabled = toolboxResizeEnabled;
		}
	}

	public class ToolboxPropertiesModel{
		public double Width { get; set; }
		public bool Expanded { get; set; }

		public ToolboxPropertiesModel(double width, bool expanded)
		{
			Width = width;
			Expanded = expanded;
		}
	}

	public class NotificationPropertiesModel
	{
		/// <summary>
		/// Stores the given list reference. Later changes to that list show up through
		/// Notifications.
		/// </summary>
		public NotificationPropertiesModel(List<NotificationModel> notifications)
		{
			Notifications = notifications;
		}

		public List<NotificationModel> Notifications { get; set; }
	}

	public class NotificationModel
	{
		/// <summary>
		/// NotificationId is a long. NotificationVerticalOffset is an int and is stored unchanged.
		/// </summary>
		public NotificationModel(bool notificationOpened, string notificationText, Color notificationBackground, long notificationId, int notificationVerticalOffset)
		{
			NotificationOpened = notificationOpened;
			NotificationText = notificationText;
			NotificationBackground = notificationBackground;
			NotificationId = notificationId;
			NotificationVerticalOffset = notificationVerticalOffset;
		}

		public bool NotificationOpened { get; set; }
		public string NotificationText { get; set; }
		public Color NotificationBackground { get; set; }
		public long NotificationId { get; set; }
		public int NotificationVerticalOffset { get; set; }
	}
}
