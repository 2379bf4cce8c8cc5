/*
 * Runs a setter for a FloatDataModel only when its IsSet flag is true, clearing the flag while the
 * setter runs on a separate task and restoring it afterward, so a call made meanwhile returns
 * without running its setter rather than waiting.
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
                // A false flag means a setter for this data is still running, so this call does
                // nothing.
                if (data.IsSet)
                    data.IsSet = false;
                else
                    return;
            }

            await Task.Factory.StartNew(setTask);
            lock (data)
            {
                data.IsSet = true;
            }
        }
    }
}
