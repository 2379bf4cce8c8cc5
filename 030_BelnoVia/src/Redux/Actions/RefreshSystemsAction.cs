/*
 * Redux action carrying the refreshed list of IUiDeviceSystem instances.
 */
using System.Collections.Generic;
using GeneralModuleUi.Device;

namespace BelnoVia.Redux.Actions;

public class RefreshSystemsAction : global::Redux.IAction
{
    public IList<IUiDeviceSystem> Systems { get; set; }

    public RefreshSystemsAction(IList<IUiDeviceSystem> systems)
    {
        this.Systems = systems;
    }
}
