/*
 * Declares the configuration widget's three asynchronous device actions, read, save to memory and
 * clear, over ConfigurationModel state.
 */
using System.Threading.Tasks;
using FenbeZa.Mvvm.Models;
using GeneralModuleUi.Mvvm.Module.ViewExecutor;

// ReSharper disable once CheckNamespace

namespace FenbeZa.Mvvm.ViewExecutors

{


    public interface IConfigurationViewExecutor : IWidgetViewExecutor<ConfigurationModel>
    {
        Task GetConfiguration();

        Task SaveConfigurationToMemory();

        Task ClearConfiguration();
    }

}
