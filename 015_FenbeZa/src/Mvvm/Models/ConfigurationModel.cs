/*
 * Holds a widget's configuration as an immutable list of string key/value pairs, and passes the
 * action menu items through to the base widget model.
 */
using GeneralModuleUi.Mvvm.Module.Model;
using System.Collections.Generic;
using System.Collections.Immutable;

namespace FenbeZa.Mvvm.Models
{
    public class ConfigurationModel : AbstractWidgetModel
    {
        public ConfigurationModel(ActionButtonContextMenuItem[] actionList, ImmutableList<KeyValuePair<string, string>> configurationList) : base(actionList)
        {
            ConfigurationList = configurationList;
        }

        public ImmutableList<KeyValuePair<string, string>> ConfigurationList { get; set; }
    }
}
