/*
 * Shows a list of configuration key/value pairs and passes save, clear and read requests to the
 * view executor. The list is read once after registration and again on the read command. Results
 * come back through OnViewExecutorChange, which rebuilds the list from the model.
 */
using System.Collections.Generic;
using System.Windows.Input;
using FenbeZa.Mvvm.Models;
using FenbeZa.Mvvm.Views;
using FenbeZa.Mvvm.ViewExecutors;
using GeneralModuleUi.Mvvm.Module.ViewModel;
using LorsaLix.Module;
using Prism.Commands;
using System.Collections.ObjectModel;

namespace FenbeZa.Mvvm.ViewModels;

public class ConfigurationViewModel : AbstractWidgetViewModel<IConfigurationViewExecutor, ConfigurationModel, ConfigurationViewModel>
{
    private ObservableCollection<KeyValuePair<string, string>> _configurationList;

    public ICommand SaveConfigurationCommand { get; set; }
    public ICommand ClearConfigurationCommand { get; set; }
    public ICommand ReadConfigurationCommand { get; set; }

    public ConfigurationViewModel()
    {
        SaveConfigurationCommand = new DelegateCommand(() => ViewExecutorModule.SaveConfigurationToMemory());
        ClearConfigurationCommand = new DelegateCommand(() => ViewExecutorModule.ClearConfiguration());
        ReadConfigurationCommand = new DelegateCommand(() => ViewExecutorModule.GetConfiguration());
    }

    public override void PostRegistration()
    {
        ViewExecutorModule.GetConfiguration();
    }

    public ObservableCollection<KeyValuePair<string, string>> ConfigurationList
    {
        get => _configurationList;
        set => SetProperty(ref _configurationList, value);
    }

    public override void OnViewExecutorChange(ConfigurationModel model)
    {
        if (model == null)
        {
            return;
        }

        // Copies the model's pairs into a new collection, so the bound list is replaced rather
        // than shared with the model; a null model is ignored above.
        ConfigurationList = new ObservableCollection<KeyValuePair<string, string>>(model.ConfigurationList);
    }
}
