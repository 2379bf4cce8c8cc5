/*
 * Reduces a Redux state by routing each action either to an injected platform reducer or to a
 * widget reducer registered per electronic type. Execute flattens composite actions into a list
 * and applies them in order, each result feeding the next. Platform reducers get the first try,
 * and only actions they do not handle go to the widget path. The widget path finds the target
 * widget on the selected dashboard and runs the first matching widget reducer that actually
 * changes its model. It then writes the new model into copies of every dashboard wrapper for that
 * widget and of its shared AllWidgetList entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BelnoVia.Redux.Actions;
using BelnoVia.Redux.Reducers.Window;
using BelnoVia.Redux.State;
using GeneralModuleUi.Dto;
using GeneralModuleUi.Mvvm.Module.Model;
using GeneralModuleUi.Redux;
using BelnoVia.Dto;
using EvmeVo.Services;
using LorsaLix;
using LorsaLix.Dtos;
using Redux;
using Unity;

namespace BelnoVia.Redux.Reducers
{
    public class CombineReducers : ICombineReducers<ReduxState>
    {
        /// <summary>
        /// Widget reducers from every RegisterReducers call, kept in call order; order matters
        /// because GetWidgetsModel takes the first one that matches and changes the model, and
        /// registering the same electronic type twice adds its reducers again.
        /// </summary>
        private readonly List<IWidgetReducer> _modulesReducers = new();
        /// <summary>
        /// Platform reducers set by injection; this must be set before Execute runs, since
        /// GetPlatformReduxState searches it for every action.
        /// </summary>
        private IReducer<ReduxState>[] _reducers;
        /// <summary>
        /// Serialises Execute so that one sequence of actions is fully applied before another
        /// starts.
        /// </summary>
        private readonly object _lockExecute = new();
        
        /// <summary>
        /// Must be injected before RegisterReducers is called.
        /// </summary>
        private IPlatformContextResolver _contextResolver;
        [Dependency]
        public IPlatformContextResolver ContextResolver { set => _contextResolver = value; }
        
        [Dependency]
        public IReducer<ReduxState>[] Reducers
        {
            set => _reducers = value;
        }

        /// <summary>
        /// Appends every IWidgetReducer the resolver returns for this electronic type; nothing is
        /// ever removed, so reducers from earlier types stay active.
        /// </summary>
        public void RegisterReducers(ElectronicType electronicId)
        {
            var reducers = _contextResolver.ResolveAll<IWidgetReducer>(electronicId);
            _modulesReducers.AddRange(reducers);
        }

        public ReduxState Execute(ReduxState state, IAction originalAction)
        {
            lock (_lockExecute)
            {
                var currentReduxState = state;
                // An EnumerableAction is unpacked into its actions; any other action becomes a
                // one-item list.
                var actions = (originalAction as EnumerableAction)?.Actions ??
                              new List<IAction>() { originalAction };

                // An EnumerableWidgetAction replaces that list with a copy of its own actions.
                var listOfWidgetAction = (originalAction as EnumerableWidgetAction);
                if (listOfWidgetAction != null)
                    actions = new List<IAction>(listOfWidgetAction.Actions);
                
                // Each action is applied to the state the previous one produced; for [A, B] the
                // result is B applied to (A applied to state).
                foreach (var action in actions)
                {
                    var newState = GetPlatformReduxState(currentReduxState, action);
                    if (newState != null)
                    {
                        currentReduxState = newState;
                        continue;
                    }

                    // Reached only when no platform reducer matched; if the widget path also
                    // returns null, the whole Execute call throws and no partial state is
                    // returned.
                    newState = GetModuleReduxState(currentReduxState, action);
                    currentReduxState = newState ?? throw new NotImplementedException("Missing reducer for action action1");
                }

                return currentReduxState;
            }
        }

        private ReduxState GetModuleReduxState(ReduxState state, IAction action)
        {
            // Actions that are not widget actions have no other route, so they fail here with the
            // action's type in the message.
            var widgetAction = action as IWidgetAction ??
                               throw new ArgumentException(
                                   $"Action is not widget action but has not been found in platform actions! Action type: {action.GetType()}");

            var widgetsNewModel = GetWidgetsModel(state, widgetAction);
            // Null means no widget reducer both matched and changed the model; it propagates up to
            // Execute.
            if (widgetsNewModel == null)
                return null;

            return GetNewReduxStateWithChangedWidgetsModel(state, widgetsNewModel.Value.model, widgetAction.WidgetId);
        }

        private (AbstractWidgetModel model, long widgetId)? GetWidgetsModel(ReduxState state, IWidgetAction action)
        {
            AbstractWidgetModel widgetsNewModel = null;
            // The predicate runs each candidate reducer and stores its output in widgetsNewModel,
            // so the value left after FirstOrDefault is the output of the reducer it returned.
            var typeReducer = _modulesReducers.FirstOrDefault(reducer =>
            {
                // Exact runtime type comparison; a reducer registered for a base action type does
                // not match a derived one.
                if (reducer.ActionType != action.GetType())
                    return false;

                // Only the selected dashboard is searched, matching the Id, ElectronicId and
                // ProductId of the widget id; SingleOrDefault throws if two widgets there match.
                var widget = state
                    .WorkspaceState
                    .Dashboards[state.WorkspaceState.SelectedDashboardIndex]
                    .WidgetList
                    .SingleOrDefault(widget => Equals(widget.WidgetWrapperId.WidgetId.Id, action.WidgetId.Id)
                        && Equals(widget.WidgetWrapperId.WidgetId.ElectronicId, action.WidgetId.ElectronicId)
                        && Equals(widget.WidgetWrapperId.WidgetId.ProductId, action.WidgetId.ProductId));

                if (widget == null)
                    return false;

                widgetsNewModel = reducer.Execute(widget.Content.Model, action);
                // A reducer whose result Equals the current model is skipped and the next
                // candidate is tried, so an action that changes nothing finds no reducer.
                return !Equals(widget.Content.Model, widgetsNewModel);
            });

            if (typeReducer == null)
                return null;

            return (widgetsNewModel, typeReducer.Id);
        }

        private static ReduxState GetNewReduxStateWithChangedWidgetsModel(ReduxState state,
            AbstractWidgetModel widgetsNewModel, WidgetId widgetId)
        {
            // Dashboard wrappers and the AllWidgetList holder each carry the widget's content, so
            // both are given the new model.
            var newReduxState = state.Copy();

            UpdateParentsReferences(widgetId, newReduxState, widgetsNewModel);

            // UpdateParentsReferences has already copied WorkspaceState and swapped dashboards;
            // this copies that updated WorkspaceState again, keeping the new Dashboards.
            UpdateWidgetModel(widgetsNewModel, widgetId, newReduxState);

            return newReduxState;
        }

        private static void UpdateWidgetModel(AbstractWidgetModel widgetsNewModel, WidgetId widgetId,
            ReduxState newReduxState)
        {
            newReduxState.WorkspaceState = newReduxState.WorkspaceState.Copy();
            // Single throws if AllWidgetList has no holder, or several holders, with this id.
            var widgetToChange = newReduxState.WorkspaceState.AllWidgetList.Single(widget => widget.Id.Equals(widgetId));
            // The holder and its Content are copied before the model is set, so the objects in the
            // incoming state are not assigned to.
            var newWidgetToChange = widgetToChange.Copy();
            newWidgetToChange.Content = newWidgetToChange.Content.Copy();
            newWidgetToChange.Content.Model = widgetsNewModel;

            newReduxState.WorkspaceState.AllWidgetList =
                newReduxState.WorkspaceState.AllWidgetList.Replace(widgetToChange, newWidgetToChange);
        }

        private static void UpdateParentsReferences(WidgetId widgetId, ReduxState newReduxState, AbstractWidgetModel widgetsNewModel)
        {
            newReduxState.WorkspaceState = newReduxState.WorkspaceState.Copy();

            // foreach reads Dashboards once, so reassigning the property inside the loop does not
            // change what is iterated; each Replace still finds its original dashboard, which
            // earlier replacements left in place.
            foreach (var dashboard in newReduxState.WorkspaceState.Dashboards)
            {
                LookForWidgetToUpdate(widgetId, newReduxState, widgetsNewModel, dashboard);
            }
        }

        private static void LookForWidgetToUpdate(WidgetId widgetId, ReduxState newReduxState, AbstractWidgetModel widgetsNewModel,
            DashboardState dashboard)
        {
            // Uses WidgetId.Equals rather than the field-by-field comparison in GetWidgetsModel;
            // dashboards without the widget are left as they are.
            var currentWidget = dashboard.WidgetList.SingleOrDefault(widget => widget.WidgetWrapperId.WidgetId.Equals(widgetId));
            if (currentWidget == null)
                return;

            var newWidget = CreateUpdatedWidget(widgetsNewModel, currentWidget);

            UpdateReferencesForWidget(newReduxState, dashboard, currentWidget, newWidget);
        }

        private static void UpdateReferencesForWidget(ReduxState newReduxState, DashboardState dashboard,
            WidgetWrapperState currentWidget, WidgetWrapperState newWidget)
        {
            var newDashboard = dashboard.Copy();
            newDashboard.WidgetList = newDashboard.WidgetList.Replace(currentWidget, newWidget);

            newReduxState.WorkspaceState.Dashboards =
                newReduxState.WorkspaceState.Dashboards.Replace(dashboard, newDashboard);
        }

        private static WidgetWrapperState CreateUpdatedWidget(AbstractWidgetModel widgetsNewModel, WidgetWrapperState currentWidget)
        {
            var newWidget = currentWidget.Copy();
            newWidget.Content = newWidget.Content.Copy();
            newWidget.Content.Model = widgetsNewModel;
            return newWidget;
        }

        private ReduxState GetPlatformReduxState(ReduxState state, IAction action)
        {
            // Picks the first reducer whose ActionType equals the action's exact runtime type;
            // when there is none the result is null, which sends the action to the widget path.
            var typeReducer = _reducers.FirstOrDefault(reducer => reducer.ActionType == action.GetType());
            return typeReducer?.Execute(state, action);
        }
    }
}
