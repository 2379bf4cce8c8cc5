using System;
using System.Linq;
using System.Reactive.Linq;
using System.Threading;
using System.Threading.Tasks;

using Redux;

using GeneralModuleUi.Redux;

using Unity;

namespace GeneralModuleUi.Mvvm.Platform
{
    /// <summary>
    /// Bridges the store to one screen: selects a model from state and raises OnModelChange when
    /// the related state changes.
    /// </summary>
    public abstract class AbstractViewExecutor<TSelectorInterface, TModel, TRootType> where TSelectorInterface : ISelector<TModel, TRootType>
    {
        /// <summary>
        /// Reference to redux store
        /// </summary>
        protected IStore<TRootType> Store;

        /// <summary>
        /// Reference to dependent state selector interface
        /// </summary>
        protected TSelectorInterface Selector;

        /// <summary>
        /// Flag that is used to check if method PostConstructor didn't registered to store
        /// </summary>
        private bool _isRegistered = false;

        /// <summary>
        /// State derived model from store model
        /// </summary>
        public TModel Model { get; private set; }

        /// <summary>
        /// Callback that will emit every time need to notify changenging
        /// </summary>
        public event Action<TModel> OnModelChange;

        /// <summary>
        /// Token canceling registration to redux store
        /// </summary>
        private CancellationTokenSource _cancellationToken = new CancellationTokenSource();

        [Dependency]
        public TSelectorInterface SelectorInterface { set => Selector = value; }

        [Dependency]
        public IStore<TRootType> Store1 { set => Store = value; }

        /// <summary>
        /// It's a post constructor method that will be called by main Unity resolver
        /// </summary>
        public void PostConstructor()
        {
            // Guards against a second subscription, which would raise OnModelChange twice per
            // change.
            if (_isRegistered) return;
            // A source cancelled by Unregister cannot be reused, so a fresh one is needed to
            // register again.
            if (_cancellationToken.IsCancellationRequested)
            {
                _cancellationToken = new CancellationTokenSource();
            }
            _isRegistered = true;

            // Only changes in the part returned by GetRelatedTreeParts reach the selector; the
            // default compares the whole state.
            Store.DistinctUntilChanged(state => GetRelatedTreeParts(state))
                .Subscribe(state =>
                {
                    // Runs before every selection so derived executors can prepare the selector
                    // for the current state.
                    InitializeSelector();
                    Model = Selector.SelectModel(state);
                    OnModelChange?.Invoke(Model);
                }, _cancellationToken.Token);
        }

        /// <summary>
        /// Override to narrow what counts as a change; the returned value is compared with the
        /// previous one.
        /// </summary>
        protected virtual object GetRelatedTreeParts(TRootType state)
        {
            return state;
        }


        public void Unregister()
        {
            if (!_isRegistered) return;
            _isRegistered = false;
            // Ends the store subscription; PostConstructor can register again afterwards.
            _cancellationToken.Cancel();
        }

        protected virtual void InitializeSelector()
        { }

        protected AbstractViewExecutor()
        {

        }

        /// <summary>
        /// Dispatches the same action before and after the dialog logic, so the store sees both the
        /// opening and the closing of the dialog.
        /// </summary>
        protected void OpenDialog(Action logicAction, IAction shaddowAction)
        {
            Dispatch(
                   shaddowAction
                   );
            logicAction();
            Dispatch(
                   shaddowAction
                   );
        }

        protected void Dispatch(IAction action) => Store.Dispatch(action);


        /// <summary>
        /// The sequence is copied to an array before being wrapped.
        /// </summary>
        protected Task Dispatch(System.Collections.Generic.IEnumerable<IAction> actions)
            => Dispatch(actions.ToArray());

        /// <summary>
        /// Dispatch more at once using combined multiple actions
        /// </summary>
        /// <param name="actions">multiple actions to dispatch in one action</param>
        protected Task Dispatch(params IAction[] actions)
        {
            // All actions go into one combined action, so subscribers see a single change; the
            // returned task is already complete.
            Store.Dispatch(new EnumerableAction(actions));
            return System.Threading.Tasks.Task.CompletedTask;
        }
    }
}
