/*
 * Lists configuration entries as key/value pairs and offers save, clear and read commands, each of
 * which is passed straight to the view executor. The entries are read once at registration, and
 * again whenever the read command runs. When the executor reports a changed model, the list is
 * rebuilt from it.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using FenbeZa.Mvvm.Models;
using FenbeZa.Mvvm.ViewExecutors;
using GeneralModuleUi.Mvvm.Module.ViewModel;
using Prism.Commands;
using Prism.Mvvm;

namespace FenbeZa.Mvvm.ViewModels
{
    public class ConfigurationViewModel : AbstractWidgetViewModel<IConfigurationViewExecutor, ConfigurationModel, ConfigurationViewModel>
    {
        public ICommand SaveConfigurationCommand { get; set; }
        public ICommand ClearConfigurationCommand { get; set; }
        public ICommand ReadConfigurationCommand { get; set; }
        
        private ObservableCollection<KeyValuePair<string, string>> _configurationList;

        public ConfigurationViewModel()
        {
            // The commands add no logic of their own; each calls the matching view executor
            // method.
            SaveConfigurationCommand = new DelegateCommand(() => ViewExecutorModule.SaveConfigurationToMemory());
            ClearConfigurationCommand = new DelegateCommand(() => ViewExecutorModule.ClearConfiguration());
            ReadConfigurationCommand = new DelegateCommand(() => ViewExecutorModule.GetConfiguration());
        }

        public override void PostRegistration()
        {
            // Reads the configuration as soon as the widget is registered, so the list is filled
            // without the user pressing read.
            ViewExecutorModule.GetConfiguration();
        }

        public ObservableCollection<KeyValuePair<string, string>> ConfigurationList
        {
            get => _configurationList;
            set => SetProperty(ref _configurationList, value);
        }

        public override void OnViewExecutorChange(ConfigurationModel model)
        {
            // A null model leaves the current list as it is.
            if (model == null) 
            {
                return;
            }
            
            // Copies the entries into a new collection, so the property setter raises a change
            // notification and the grid rebinds to the new list.
            ConfigurationList = new ObservableCollection<KeyValuePair<string, string>>(model.ConfigurationList);
        }
    }
}
