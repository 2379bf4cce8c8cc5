/*
 * Reduces the vector pattern demo toggle action by flipping the model's started flag.
 */
using GeneralModuleUi.Redux;
using MrE2Module.Mvvm.Models;
using MrE2Module.Redux.Actions;
using MrE2ModuleSdk.Device.Systems;

namespace MrE2Module.Redux.Reducers {
    public class VectorPatternDemoReducer : AbstractWidgetReducer<VectorPatternDemoModel, VectorPatternDemoDeviceSystem, ToggleVectorPatternDemoAction> {
        protected override VectorPatternDemoModel ExecuteReducer(VectorPatternDemoModel newModel, ToggleVectorPatternDemoAction stopAction) {
            // No field of the action is read here, so applying the action twice returns the flag
            // to its first value.
            newModel.DemoStarted = !newModel.DemoStarted;
            return newModel;
        }
    }
}
