/*
 * Widget model that carries an immutable list of string key/value pairs. The params array lets
 * callers pass any number of action menu items after the list, including none.
 */
using System.Collections.Generic;
using System.Collections.Immutable;
using GeneralModuleUi.Mvvm.Module.Model;

namespace MrE2Module.Mvvm.Models
{
    public class EepromKeyValueModel : AbstractWidgetModel
    {
        public ImmutableList<KeyValuePair<string, string>> EepromPairs { get; set; }

        public EepromKeyValueModel(ImmutableList<KeyValuePair<string, string>> eepromPairs,
            params ActionButtonContextMenuItem[] actionList) : base(actionList)
        {
            EepromPairs = eepromPairs;
        }
    }
}
