/*
 * Defines the configuration widget's actions: read, save to memory and clear, each asynchronous.
 */
using System.Threading.Tasks;
using FenbeZa.Mvvm.Models;
using GeneralModuleUi.Mvvm.Module.ViewExecutor;

namespace FenbeZa.Mvvm.ViewExecutors;

public interface IConfigurationViewExecutor : IWidgetViewExecutor<ConfigurationModel>
{
  Task GetConfiguration();
  Task SaveConfigurationToMemory();
  Task ClearConfiguration();
}
