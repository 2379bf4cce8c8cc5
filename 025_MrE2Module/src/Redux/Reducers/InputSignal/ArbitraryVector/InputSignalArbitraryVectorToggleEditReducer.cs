/*
 * Flips the visibility of the arbitrary-vector value editor each time the action arrives. The
 * action's content is never read, and unlike the other input reducers this one leaves every
 * channel lock flag as it was.
 */
using MrE2Module.Mvvm.Models.InputSignalStage;
using MrE2Module.Redux.Actions.InputSignal;
using MrE2ModuleSdk.Device.Systems;

namespace MrE2Module.Redux.Reducers.InputSignal.ArbitraryVector
{
    public class InputSignalArbitraryVectorToggleEditReducer : AbstractInputSignalReducer<InputSignalArbitraryVectorToggleEditAction>
    {
        protected override InputSignalModel ExecuteReducer(InputSignalModel newModel, InputSignalArbitraryVectorToggleEditAction action)
        {
           newModel.ArbitraryVectorValuesEdit.ArbitraryVectorEditVisible = !newModel.ArbitraryVectorValuesEdit.ArbitraryVectorEditVisible;
            return newModel;
        }
    }
}
