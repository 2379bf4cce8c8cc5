/*
 * Widget model that passes its action menu entries to the base widget model and holds a
 * replaceable immutable list of string key/value configuration pairs.
 */
using System.Collections.Generic;
using System.Collections.Immutable;
using GeneralModuleUi.Mvvm.Module.Model;

namespace FenbeZa.Mvvm.Models;

public class ConfigurationModel(
    ActionButtonContextMenuItem[] actionList,
    ImmutableList<KeyValuePair<string, string>> configurationList
) : AbstractWidgetModel(actionList)
{
    public ImmutableList<KeyValuePair<string, string>> ConfigurationList { get; set; } =
        configurationList;
}
