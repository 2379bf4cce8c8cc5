/*
 * Selects one model from the root state; out and in make it variant.
 */
namespace GeneralModuleUi.Redux;

public interface ISelector<out TModel, in TRootState>
{
    TModel SelectModel(TRootState state);
}
