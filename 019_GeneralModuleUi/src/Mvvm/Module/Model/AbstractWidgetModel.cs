/*
 * Base widget model holding the action menu items. The constructor copies the params array into an
 * immutable list, so later changes to the array don't reach ActionList.
 */
using System.Collections.Immutable;
using LorsaLix.Dtos;

namespace GeneralModuleUi.Mvvm.Module.Model
{
    public class AbstractWidgetModel : AbstractShallowCloneable
    {
        public ImmutableList<ActionButtonContextMenuItem> ActionList;

        public AbstractWidgetModel(params ActionButtonContextMenuItem[] actionList)
        {
            ActionList = actionList.ToImmutableList();
        }
    }
}
