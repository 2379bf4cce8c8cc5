/*
 * Stores a new unit on one axis's arbitrary-vector input. It locks all six input channels and then
 * reopens only that axis's arbitrary-vector model, which is the one that receives the unit.
 */
using MrE2Module.Mvvm.Models.InputSignalStage;
using MrE2ModuleSdk.Device.Systems;
using MrE2Module.Redux.Actions.InputSignal;

namespace MrE2Module.Redux.Reducers.InputSignal.ArbitraryVector
{
    public class InputSignalArbitraryVectorSetUnitReducer : AbstractInputSignalReducer<InputSignalArbitraryVectorSetUnitAction>
    {
        protected override InputSignalModel ExecuteReducer(InputSignalModel newModel, InputSignalArbitraryVectorSetUnitAction action)
        {
            UpdateOneChanelOnly(newModel);

            // The axis is resolved again on the next line, so both writes reach the same channel.
            newModel.GetArbitraryVectorModel(action.Axis).ChangeForbidden = false;
            newModel.GetArbitraryVectorModel(action.Axis).Unit = action.UnitEnum;
            return newModel;
        }
    }
}
