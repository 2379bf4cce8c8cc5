// Stands in for Redux.Reducer<T>, Redux.IStore<T> and Redux.Store<T> (Redux.NET): one state, changed only by dispatched actions.
using System;
using System.Collections.Generic;

namespace Redux
{
    public delegate TState Reducer<TState>(TState previousState, IAction action);

    /// <summary>A store is observable: every subscriber gets the current state at once, then each new state.</summary>
    public interface IStore<TState> : IObservable<TState>
    {
        IAction Dispatch(IAction action);

        TState GetState();
    }

    public class Store<TState> : IStore<TState>
    {
        private readonly object _sync = new object();
        private readonly Reducer<TState> _reducer;
        private readonly List<IObserver<TState>> _observers = new List<IObserver<TState>>();
        private TState _state;

        public Store(Reducer<TState> reducer, TState initialState)
        {
            _reducer = reducer ?? throw new ArgumentNullException(nameof(reducer));
            _state = initialState;
        }

        /// <summary>
        /// Reduces under a lock, so concurrent dispatches apply one after another; subscribers are called
        /// after the lock is released, so a subscriber may dispatch or wait on another thread that dispatches.
        /// </summary>
        public IAction Dispatch(IAction action)
        {
            TState state;
            IObserver<TState>[] observers;
            lock (_sync)
            {
                _state = _reducer(_state, action);
                state = _state;
                observers = _observers.ToArray();
            }

            foreach (var observer in observers)
            {
                observer.OnNext(state);
            }

            return action;
        }

        public TState GetState()
        {
            lock (_sync)
            {
                return _state;
            }
        }

        public IDisposable Subscribe(IObserver<TState> observer)
        {
            if (observer == null) throw new ArgumentNullException(nameof(observer));
            TState state;
            lock (_sync)
            {
                _observers.Add(observer);
                state = _state;
            }

            observer.OnNext(state);
            return new Subscription(this, observer);
        }

        private sealed class Subscription : IDisposable
        {
            private readonly Store<TState> _store;
            private readonly IObserver<TState> _observer;

            public Subscription(Store<TState> store, IObserver<TState> observer)
            {
                _store = store;
                _observer = observer;
            }

            public void Dispose()
            {
                lock (_store._sync)
                {
                    _store._observers.Remove(_observer);
                }
            }
        }
    }
}
