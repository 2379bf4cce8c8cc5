/*
 * Runs one widget wrapper on a dashboard. It is bound at construction to a single WidgetWrapperId,
 * and InitializeSelector copies that id to the selector. It reads the wrapper's state from the
 * workspace, and turns move, resize, close, dashboard resize and bring-to-front requests into
 * store actions. Closing also unregisters the view, calls PostClose on the widget's last
 * occurrence, and refreshes the systems view.
 */
using System;
using System.Linq;
using System.Windows;
using GeneralModuleUi.Dto;
using GeneralModuleUi.Mvvm.Platform;
using BelnoVia.Holders;
using BelnoVia.Mvvm.Models;
using BelnoVia.Mvvm.View;
using BelnoVia.Redux.Actions;
using BelnoVia.Redux.Selectors;
using BelnoVia.Redux.State;
using Unity;

namespace BelnoVia.Mvvm.ViewExecutors
{
	public class WidgetWrapperViewExecutor
		: AbstractViewExecutor<IWidgetWrapperSelector, WidgetWrapperModel, ReduxState>,
		  IWidgetWrapperViewExecutor
	{
		private WidgetWrapperId _id;
		private ISystemsViewExecutor _systemsViewExecutor;
		private IWidgetViewHolder _widgetViewHolder;

		[Dependency]
		public ISystemsViewExecutor SystemsViewExecutor
		{
			set => _systemsViewExecutor = value;
		}

		[Dependency]
		public IWidgetViewHolder WidgetViewHolder
		{
			set => _widgetViewHolder = value;
		}

		/// <summary>
		/// Returns null when the dashboard or the wrapper is gone. SingleOrDefault throws
		/// InvalidOperationException if two wrappers on the dashboard share the id.
		/// </summary>
		protected override object GetRelatedTreeParts(ReduxState state)
		{
			var activeDashboard =
				state.WorkspaceState.Dashboards.FirstOrDefault(dashboard => dashboard.Id == _id.DashboardId);
			if (activeDashboard == null)
				return null;

			var widgetWrapperState =
				activeDashboard.WidgetList.SingleOrDefault(widget => Equals(widget.WidgetWrapperId, _id));

			return widgetWrapperState;
		}

		public WidgetWrapperViewExecutor(WidgetWrapperId widgetWrapperIdId)
		{
			this._id = widgetWrapperIdId;
		}

		protected override void InitializeSelector()
		{
			Selector.Id = _id;
		}

		/// <summary>
		/// The cast truncates toward zero, so left 12.7 becomes 12 and -0.5 becomes 0. The id
		/// argument is used, not the bound _id.
		/// </summary>
		public void PositionChanged(double left, double top, WidgetWrapperId id)
		{
			Dispatch(new MoveWidgetAction((int)left, (int)top, id));
		}

		/// <summary>
		/// Width and height are truncated to int in the same way as in PositionChanged.
		/// </summary>
		public void SizeChanged(double width, double height, WidgetWrapperId id)
		{
			Dispatch(new ResizeWidgetAction((int)width, (int)height, id));
		}

		public void CloseWidget(WidgetWrapperId widgetid)
		{
			// The last-occurrence check runs before UnregisterView removes this wrapper's view.
			// PostClose is called only when no other wrapper shows the same widget.
			if (_widgetViewHolder.IsWidgetsLastOccurrence(widgetid.WidgetId))
				_widgetViewHolder.GetWidgetViewModel(widgetid.WidgetId).PostClose();
			_widgetViewHolder.UnregisterView(widgetid);
			// The removal is dispatched first, so the systems view refreshes against state that no
			// longer has this wrapper.
			Dispatch(new RemoveSystemFromDashboardAction(widgetid));
			_systemsViewExecutor.Refresh();
		}

		public void ResizeDashboard(long dashboardId, Size newSize)
		{
			Dispatch(new ResizeDashboardAction(dashboardId, newSize));
		}

		public void PropagateWidgetToTop(WidgetWrapperId widgetId)
		{
			Dispatch(new PropagateWidgetToTopAction(widgetId));
		}

		event Action<WidgetWrapperModel> IViewExecutor<WidgetWrapperModel>.OnModelChange
		{
			add => base.OnModelChange += value;
			remove => base.OnModelChange -= value;
		}

		WidgetWrapperModel IViewExecutor<WidgetWrapperModel>.Model => base.Model;
		void IViewExecutor<WidgetWrapperModel>.Unregister() => base.Unregister();
	}
}
