/*
 * Drives the main window. It exposes the state parts the main window model depends on, dispatches
 * toolbox collapse, and opens the about and release notes dialogs. Each dialog's view model is
 * resolved from the container before OpenDialog receives both a lambda that opens it and a
 * ToggleShadowWindowAction.
 */
using System;
using GeneralModuleUi.Mvvm.Platform;
using BelnoVia.Mvvm.Models;
using BelnoVia.Mvvm.View;
using BelnoVia.Mvvm.ViewModel;
using BelnoVia.Redux.Actions;
using BelnoVia.Redux.Selectors;
using BelnoVia.Redux.State;
using Unity;

namespace BelnoVia.Mvvm.ViewExecutors
{
	public class MainWindowViewExecutor
		: AbstractAddRemoveWidgetViewExecutor<IMainWindowSelector, MainWindowModel, ReduxState>, IMainWindowViewExecutor
	{
		protected override object GetRelatedTreeParts(ReduxState state)
		{
			// Packs the parts into a value tuple. Tuples compare element by element, so Expanded
			// is listed as its own element next to the ToolboxProperties object that holds it.
			return (state.AppWindow.NotificationPropertiesState, state.AppWindow.WindowOpacity, state.ToolboxState.ToolboxProperties, state.ToolboxState.ToolboxProperties.Expanded);
		}
		
		public void CollapseLeftPanel()
		{
			Dispatch(new CollapseToolboxAction());
		}
		
		public void OpenAboutDialog()
		{
			// The view model is resolved before OpenDialog runs, so a resolution failure throws
			// before any action is passed on.
			var viewModel = ContextResolver.Resolve<DialogAboutViewModel>();
			OpenDialog(() => { DialogService.OpenDialogFromTemplate(viewModel); }, new ToggleShadowWindowAction());
		}

		public void OpenReleaseNotesDialog()
		{
			var viewModel = ContextResolver.Resolve<DialogReleaseNotesViewModel>();
			OpenDialog(() => { DialogService.OpenDialogFromTemplate(viewModel); }, new ToggleShadowWindowAction());
		}

		/// <summary>
		/// The explicit IViewExecutor members route interface calls to the base class's event,
		/// Model and Unregister.
		/// </summary>
		event Action<MainWindowModel> IViewExecutor<MainWindowModel>.OnModelChange
		{
			add => base.OnModelChange += value;
			remove => base.OnModelChange -= value;
		}

		MainWindowModel IViewExecutor<MainWindowModel>.Model => base.Model;
		void IViewExecutor<MainWindowModel>.Unregister() => base.Unregister();
	}
}
