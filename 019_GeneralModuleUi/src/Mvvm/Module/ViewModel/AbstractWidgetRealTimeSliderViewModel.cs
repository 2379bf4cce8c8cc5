/*
 * Runs a setter action on a task only while the FloatDataModel's IsSet flag is up, using that flag
 * as a per-object gate so that calls overlapping a running set are dropped rather than queued.
 */
using System;
using System.Threading.Tasks;
using GeneralModuleUi.Dto;
using GeneralModuleUi.Mvvm.Module.Model;
using GeneralModuleUi.Mvvm.Module.ViewExecutor;

namespace GeneralModuleUi.Mvvm.Module.ViewModel
{
    public abstract class
        AbstractWidgetRealTimeSliderViewModel<TViewExecutor, TModel, TViewModel> : AbstractWidgetViewModel<
            TViewExecutor, TModel, TViewModel>
        where TViewExecutor : IWidgetViewExecutor<TModel>
        where TModel : AbstractWidgetModel
        where TViewModel : AbstractWidgetViewModel<TViewExecutor, TModel, TViewModel>
    {
        protected async Task SetWhenAvailable(FloatDataModel data, Action setTask)
        {
            lock (data)
            {
                // Testing and clearing the flag inside one lock means only one caller can claim
                // it; any other caller returns at once without running setTask.
                if (data.IsSet)
                    data.IsSet = false;
                else
                    return;
            }

            // IsSet is restored after setTask finishes, whether it completes normally or throws.
            try
            {
                await Task.Factory.StartNew(setTask);
            }
            finally
            {
                lock (data)
                {
                    data.IsSet = true;
                }
            }
        }
    }
}
