/*
 * Execute maps a root state and an action to a new state; reducers are registered per electronic
 * type.
 */
using LorsaLix.Dtos;
using Redux;

namespace GeneralModuleUi.Redux;

public interface ICombineReducers<TRootState>
{
    TRootState Execute(TRootState state, IAction originalAction);
    void RegisterReducers(ElectronicType electronicId);
}
