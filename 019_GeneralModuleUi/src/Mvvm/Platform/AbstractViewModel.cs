using System.Windows;

using Prism.Mvvm;
using Redux;

namespace GeneralModuleUi.Mvvm.Platform
{
    /// <summary>
    /// Base view model that receives executor models and applies them on the UI thread.
    /// </summary>
    public abstract class AbstractViewModel<TViewExecutor, TModel, TRootState> : BindableBase where TViewExecutor : IViewExecutor<TModel>
    {
        /// <summary>
        /// Executor of business logic and state transferer
        /// </summary>
        protected TViewExecutor ViewExecutor;

        /// <summary>
        /// Store of redux to not represent logic in GUI
        /// </summary> 
        protected IStore<TRootState> Store;

        /// <summary>
        /// Flag used to check that PostConstructor didn't already register
        /// </summary>
        private bool _isRegistered = false;

        [Unity.Dependency]
        public TViewExecutor ModelProperty { set => ViewExecutor = value; }
        [Unity.Dependency]
        public IStore<TRootState> StoreProperty { set => Store = value; }

        /// <summary>
        /// Post constructor that executes after constructor, used when modeule is going register
        /// </summary>
        public void PostConstructor()
        {
            if (_isRegistered) return;
            _isRegistered = true;
            // Subscribes first, then pushes the current model, so the view starts with state even
            // before the next store change.
            ViewExecutor.OnModelChange += OnViewExecutorChangeOnMainThread;
            OnViewExecutorChangeOnMainThread(ViewExecutor.Model);
        }

        private void OnViewExecutorChangeOnMainThread(TModel obj)
        {
            // Store notifications may arrive off the UI thread; Invoke blocks the caller until the
            // UI has applied the model.
            Application.Current.Dispatcher?.Invoke(() => OnViewExecutorChange(obj));
        }
        /// <summary>
        /// Callback that executes each time when model that va feeding changes
        /// </summary>
        /// <param name="model">Model that view model how resolved and feeding to view</param>
        protected abstract void OnViewExecutorChange(TModel model);


        public void Unregister()
        {
            if (!_isRegistered) return;
            _isRegistered = false;
            // Detaches before unregistering the executor so no late notification reaches this view
            // model.
            ViewExecutor.OnModelChange -= OnViewExecutorChangeOnMainThread;
            ViewExecutor.Unregister();
        }
    }
}
