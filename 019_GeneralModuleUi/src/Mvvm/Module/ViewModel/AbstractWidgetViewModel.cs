using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using GeneralModuleUi.Dto;
using GeneralModuleUi.Dto.Validation;
using GeneralModuleUi.Mvvm.Module.Model;
using GeneralModuleUi.Mvvm.Module.ViewExecutor;
using LorsaLix;
using LorsaLix.Dtos;
using Prism.Mvvm;
using Redux;
using Unity;
using Unity.Interception.Utilities;

namespace GeneralModuleUi.Mvvm.Module.ViewModel;

/// <summary>
/// Note that on construct ViewModel like DL
/// ViewModel is instantiated once per widget per tab
/// ViewModel is not Singleton
/// ViewExecutor is Singleton
/// ViewExecutor holds Model and is the one who is reacting to changes external to the module and has to propagate change between each ViewModel
/// </summary>
/// <typeparam name="TViewExecutor"></typeparam>
/// <typeparam name="TModel"></typeparam>
/// <typeparam name="TViewModel"></typeparam>
public abstract partial class
    AbstractWidgetViewModel<TViewExecutor, TModel, TViewModel> : AbstractNotifyDataErrorInfoViewModel<TViewModel>, IWidgetViewModel
    where TViewExecutor : IWidgetViewExecutor<TModel>
    where TModel : AbstractWidgetModel
    where TViewModel : AbstractWidgetViewModel<TViewExecutor, TModel, TViewModel>
{
    /// <summary>
    /// Set through the ViewExecutor1 dependency property during container build-up, before
    /// PostConstructor runs.
    /// </summary>
    public TViewExecutor ViewExecutorModule;
    public IWidgetViewExecutor ViewExecutorPlatform => ViewExecutorModule;

    public abstract void OnViewExecutorChange(TModel model);

    [Dependency] public TViewExecutor ViewExecutor1
    {
        set => ViewExecutorModule = value;
    }

    public virtual void PostConstructor()
    {
        // Entries that map to this view model itself are skipped, so its own actions are not added
        // twice when the other executors' action lists are merged in.
        var tupleEnumerable = ViewModelsFunctionEventList.Where(viewModelFunc => !Equals(viewModelFunc.Item1(this as TViewModel), this))
            .SelectMany(viewModelFunc => viewModelFunc.Item1(this as TViewModel).ViewExecutorPlatform.MvvmModel.ActionList);
        ViewExecutorPlatform.MvvmModel.ActionList =
            ViewExecutorPlatform.MvvmModel.ActionList.AddRange(tupleEnumerable);
        AddValidationRules();
        // Subscribed after the rules are added and before the first refresh, so the initial
        // OnViewExecutorChange validates against the full rule set.
        ViewExecutorModule.OnModelChange += OnViewExecutorChangeOnMainThread;
        OnViewExecutorChange(ViewExecutorModule.Model);
    }

    public virtual void PostRegistration()
    {
    }

    /// <inheritdoc />
    public void PostClose()
    {
        UnregisterSharedEvent();
        PostCloseWidget();
    }

    /// <summary>
    /// PostClose for one ViewModel per ViewExecutor.
    /// </summary>
    public virtual void PostCloseWidget()
    {
    }

    /// <summary>
    /// PostReopen for one ViewModel per ViewExecutor.
    /// </summary>
    public virtual void PostReopenWidget()
    {
    }

    /// <inheritdoc />
    public void SharedEventInvoked(WidgetId widgetId, long eventCode)
    {
        // Only fires for events from a different widget on the same electronic; the widget's own
        // events are ignored.
        if (!Equals(ViewExecutorModule.WidgetId, widgetId) &&
            Equals(ViewExecutorModule.WidgetId.ElectronicId, widgetId.ElectronicId))
        {
            ElectronicSharedEventInvoked(widgetId, eventCode);
        }
    }

    protected virtual void ElectronicSharedEventInvoked(WidgetId widgetId, long eventCode)
    {
    }

    /// <inheritdoc />
    public void RegisterSharedEvent(SharedEvent onWidgetSharedEvent)
    {
        // Unregisters first so calling this again does not register the handler twice.
        UnregisterSharedEvent();
        foreach (var widgetViewModel in ViewModelsFunctionEventList)
        {
            widgetViewModel.Item1(this as TViewModel).ViewExecutorPlatform.RegisterWidgetSharedEvent(onWidgetSharedEvent);
        }
    }

    /// <summary>
    /// Takes the shared event back from the executors that RegisterSharedEvent gave it to.
    /// </summary>
    private void UnregisterSharedEvent()
    {
        foreach (var widgetViewModel in ViewModelsFunctionEventList)
        {
            widgetViewModel.Item1(this as TViewModel).ViewExecutorPlatform.RegisterWidgetSharedEvent(null);
        }
    }

    /// <summary>
    /// For tabbed UI. Will register a Operator UI event when changed via DispatchModel.
    /// </summary>
    /// <param name="obj"></param>
    private void OnViewExecutorChangeOnMainThread(TModel obj)
    {
        // Executor changes can come from any thread; they are marshalled to the UI thread, and are
        // skipped when there is no application or dispatcher.
        Application.Current?.Dispatcher?.Invoke(() => OnViewExecutorChange(obj));
    }

    protected virtual void AddValidationRules()
    {
    }

    /// <inheritdoc />
    public void RegisterWidgetId(WidgetId id)
    {
        ViewModelsFunctionEventList.ForEach(viewModelFunc =>
            viewModelFunc.Item1(this as TViewModel).ViewExecutorPlatform.WidgetId = id);
    }

    public void RegisterDispatch(Action<IAction> action)
    {
        ViewModelsFunctionEventList.ForEach(viewModelFunc =>
            viewModelFunc.Item1(this as TViewModel).ViewExecutorPlatform.DispatchModel += action);
    }

    public void RegisterNotification(Action<string, ENotificationType, int> action)
    {
        ViewModelsFunctionEventList.ForEach(viewModelFunc =>
            viewModelFunc.Item1(this as TViewModel).ViewExecutorPlatform.ShowNotificationEvent += action);
    }


    public void UnregisterDispatch(Action<IAction> action)
    {
        ViewModelsFunctionEventList.ForEach(viewModelFunc =>
            viewModelFunc.Item1(this as TViewModel).ViewExecutorPlatform.DispatchModel -= action);
    }

    /// <summary>
    /// Propagate data out from the tab, i.e. to BoardActions.
    /// </summary>
    /// <param name="changedModel"></param>
    public void PropagateModelChange(AbstractWidgetModel changedModel)
    {
        // Each target executor gets the model through its own mapping function, so the model is
        // converted per widget.
        ViewModelsFunctionEventList.ForEach(viewModelFunc =>
            viewModelFunc.Item1(this as TViewModel).ViewExecutorPlatform.PropagateModelChange(viewModelFunc.Item2(changedModel as TModel)));
    }

    public void ExecuteMenuItem(int actionItemId)
    {
        ViewModelsFunctionEventList.ForEach(viewModelFunc => viewModelFunc.Item1(this as TViewModel).ViewExecutorPlatform.ExecuteMenuItem(actionItemId));
    }

    /// <example>
    /// <code>
    /// new List&lt;(Func&lt;TViewModel, IWidgetViewModel&gt; VxWidgetViewModel, Func&lt; TModel, AbstractWidgetModel &gt; VxModel)>
    ///{
    ///    (a => a, a => a)
    ///};
    /// </code>
    /// VxWidgetViewModel is the function that takes the TViewModel generic of this and returns a IWidgetViewModel that has a
    /// IWidgetViewExecutor that you will interact with
    /// VxModel is the function that takes the TModel generic of this and returns a AbstractWidgetModel that you will then
    /// use to interact with the IWidgetViewExecutor using a MvvmModel that you set the bindings in de.
    /// </example>
    /// <returns> key value pair by Func t types to map data between _this_ and other widgets for the data to be correctly
    /// interpreted in the widget implementing this abstraction.
    /// </returns>
    /// <remarks>
    /// Used in functions to do propagation when you are in the ViewModel for the model, i.e. in a
    /// <see cref="PostConstructor()" />
    /// </remarks>
    protected virtual IList<(Func<TViewModel, IWidgetViewModel> VxWidgetViewModel, Func<TModel, AbstractWidgetModel>
        VxModel)> ViewModelsFunctionEventList => new List<(Func<TViewModel, IWidgetViewModel>, Func<TModel, AbstractWidgetModel>)>()
    {
        (a => a, a => a)
    };

    /// <param name="source">FloatDataModel that need to be controlled that it's stable.</param>
    /// <param name="action">Invokation if stable</param>
    /// <remarks>
    /// This method will verify that nothing has changed within the FloatDataModel before it performs and invokes the given Action.
    /// </remarks>

    protected void SetPropertyIfStable(FloatDataModel source, Action action)
    {
        // Fire-and-forget: the action runs on a pool thread, not the UI thread, and exceptions are
        // not observed.
        Task.Run(async () =>
        {
            bool isStable = true;
            float originalValue = source.Value;

            // The value must stay within 0.0001 of the start across three 100 ms checks, so there
            // are about 300 ms of quiet before the action runs; any drift cancels it.
            for (int unused = 0; unused < 3; unused++)
            {
                await Task.Delay(100);

                float currentValue = source.Value;
                if (!LorsaLixConstants.FloatEquals(currentValue, originalValue, 0.0001))
                {
                    isStable = false;
                    break;
                }
            }

            if (isStable)
            {
                action.Invoke();
            }
        });
    }
}
