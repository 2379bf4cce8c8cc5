/*
 * Exposes a typed model, an OnModelChange event carrying that type, and Unregister.
 */
using GeneralModuleUi.Mvvm.Module.Model;
using System;

namespace GeneralModuleUi.Mvvm.Platform
{
    public interface IViewExecutor<TModel>
    {
        event Action<TModel> OnModelChange;
        TModel Model { get; }
        void Unregister();
    }
}
