/*
 * Flips the EEPROM viewer model's axis flag and installs the color bar and graph carried by the
 * toggle action.
 */
using GeneralModuleUi.Redux;
using MrE2Module.Mvvm.Models;
using MrE2Module.Redux.Actions;
using MrE2ModuleSdk.Device.Systems;

namespace MrE2Module.Redux.Reducers {
    public class EepromViewerToggleAxisReducer
        : AbstractWidgetReducer<EepromViewerModel, EepromViewerDeviceSystem, ToggleEepromViewerXAxisAction> {
        protected override EepromViewerModel ExecuteReducer(EepromViewerModel newModel,
            ToggleEepromViewerXAxisAction action) {
            newModel.IsXAxis = !newModel.IsXAxis;
            // The color bar and graph are overwritten from the action on every toggle rather than
            // derived from the previous model.
            newModel.ModelColorBar = action.ModelColorBar;
            newModel.ModelGraph = action.ModelGraph;
            return newModel;
        }
    }
}
