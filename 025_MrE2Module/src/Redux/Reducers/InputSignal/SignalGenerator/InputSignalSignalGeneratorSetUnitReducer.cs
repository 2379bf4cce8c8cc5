/*
 * Stores the unit chosen for one axis's signal generator. The reducer locks every input channel
 * and then reopens only that generator, which receives the unit from the action.
 */
using MrE2Module.Mvvm.Models.InputSignalStage;
using MrE2ModuleSdk.Device.Systems;
using MrE2Module.Redux.Actions.InputSignal;

namespace MrE2Module.Redux.Reducers.InputSignal.SignalGenerator
{
    public class InputSignalSignalGeneratorSetUnitReducer : AbstractInputSignalReducer<InputSignalSignalGeneratorSetUnitAction>
    {
        protected override InputSignalModel ExecuteReducer(InputSignalModel newModel, InputSignalSignalGeneratorSetUnitAction action)
        {
            UpdateOneChanelOnly(newModel);

            // Unlike the value setters, the unit is written on the generator model itself and not
            // on its per-axis values.
            newModel.GetSignalGeneratorModel(action.Axis).ChangeForbidden = false;
            newModel.GetSignalGeneratorModel(action.Axis).Unit = action.UnitEnum;

            return newModel;
        }
    }
}
