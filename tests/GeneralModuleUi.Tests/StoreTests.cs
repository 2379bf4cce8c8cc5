using System.Collections.Generic;
using GeneralModuleUi.Dto;
using GeneralModuleUi.Mvvm.Module.Model;
using GeneralModuleUi.Mvvm.Module.ViewExecutor;
using GeneralModuleUi.Mvvm.Platform;
using GeneralModuleUi.Redux;
using LorsaLix.Device;
using LorsaLix.Dtos;
using Redux;
using Unity;
using Xunit;

namespace GeneralModuleUi.Tests
{
    public class CounterState { public int Count; }
    public class IncrementAction : IAction { public int By; }

    public class IncrementReducer : AbstractReducer<CounterState, IncrementAction>
    {
        protected override CounterState ExecuteReducer(CounterState state, IncrementAction action)
            => new CounterState { Count = state.Count + action.By };
    }

    public interface ICountSelector : ISelector<int, CounterState> { }
    public class CountSelector : ICountSelector { public int SelectModel(CounterState state) => state.Count; }

    public class CounterViewExecutor : AbstractViewExecutor<ICountSelector, int, CounterState>
    {
        public void Increment(int by) => Dispatch(new IncrementAction { By = by });
    }

    public class LampModel : AbstractWidgetModel { public bool IsOn; }
    public class LampSystem : IDeviceSystem { public long Id => 7; }
    public class SwitchLampAction : IWidgetAction { public WidgetId WidgetId { get; set; } public bool On; }

    public class SwitchLampReducer : AbstractWidgetReducer<LampModel, LampSystem, SwitchLampAction>
    {
        protected override LampModel ExecuteReducer(LampModel newModel, SwitchLampAction action)
        {
            newModel.IsOn = action.On;
            return newModel;
        }
    }

    public class LampViewExecutor : AbstractWidgetViewExecutor<LampModel>
    {
        public override void PostConstructor() => TriggerModelChanged(new LampModel());
        public void Switch(bool on) => Dispatch(new SwitchLampAction { On = on });
    }

    public class StoreTests
    {
        [Fact]
        public void ViewExecutorDispatchesThroughStoreAndFollowsSelectedModelUntilUnregistered()
        {
            var store = new Store<CounterState>(new IncrementReducer().Execute, new CounterState { Count = 1 });
            var container = new UnityContainer();
            container.RegisterInstance<IStore<CounterState>>(store);
            container.RegisterType<ICountSelector, CountSelector>();
            var executor = container.Resolve<CounterViewExecutor>();
            var seen = new List<int>();
            executor.OnModelChange += seen.Add;

            executor.PostConstructor();
            executor.Increment(2);
            executor.Unregister();
            executor.Increment(5);

            Assert.Equal(new[] { 1, 3 }, seen);
            Assert.Equal(3, executor.Model);
            Assert.Equal(8, store.GetState().Count);
        }

        [Fact]
        public void WidgetActionIsStampedAndReducedOnACopyOfTheModel()
        {
            var reducer = new SwitchLampReducer();
            var executor = new LampViewExecutor { WidgetId = new WidgetId(new EntityId(1, "lamp"), new EntityId(2, "driver"), null, null) };
            executor.PostConstructor();
            var original = executor.Model;
            var store = new Store<AbstractWidgetModel>(
                (model, action) => action.GetType() == reducer.ActionType ? reducer.Execute(model, action) : model, original);
            IAction dispatched = null;
            executor.DispatchModel += action => store.Dispatch(dispatched = action);
            var models = new List<AbstractWidgetModel>();
            store.Subscribe(new Observer(models.Add));

            executor.Switch(true);

            Assert.Equal(executor.WidgetId, ((IWidgetAction)dispatched).WidgetId);
            Assert.True(((LampModel)models[1]).IsOn);
            Assert.False(original.IsOn);
            Assert.Equal(7, reducer.Id);
        }

        private sealed class Observer(System.Action<AbstractWidgetModel> onNext) : System.IObserver<AbstractWidgetModel>
        {
            public void OnNext(AbstractWidgetModel value) => onNext(value);
            public void OnError(System.Exception error) { }
            public void OnCompleted() { }
        }
    }
}
