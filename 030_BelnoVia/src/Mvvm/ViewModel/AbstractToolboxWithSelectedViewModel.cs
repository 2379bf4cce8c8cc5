/*
 * Adds a Selected property whose setter stores nothing itself. It hands the value to the abstract
 * SelectedItemChanged, so each derived class decides whether to update SelectedItemValue and how
 * to notify.
 */
using GeneralModuleUi.Mvvm.Platform;

namespace BelnoVia.Mvvm.ViewModel
{
    public abstract class AbstractToolboxWithSelectedViewModel<TViewExecutor, TModel, TItem>
    : AbstractToolboxViewModel<TViewExecutor, TModel, TItem>
    where TViewExecutor : IViewExecutor<TModel>
    {
        public TItem Selected
        {
            get => SelectedItemValue;
            set => SelectedItemChanged(value);
        }

        internal abstract void SelectedItemChanged(TItem value);

        protected TItem SelectedItemValue;
    }
}
