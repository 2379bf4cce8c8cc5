/*
 * Base for dialog view models, adding only an abstract Title that each concrete dialog must
 * supply.
 */
namespace GeneralModuleUi.Mvvm.Platform
{
    public abstract class AbstractDialogViewModel<TViewExecutor, TModel, TRootState> : AbstractWindowViewModel<TViewExecutor, TModel, TRootState> where TViewExecutor : IViewExecutor<TModel>
    {
        public abstract string Title { get; }

        protected AbstractDialogViewModel() { }
    }
}
