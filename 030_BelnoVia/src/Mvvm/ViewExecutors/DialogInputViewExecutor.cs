/*
 * Executor for the input dialog that adds nothing to the base class except returning null as its
 * related state tree parts.
 */
using GeneralModuleUi.Mvvm.Platform;
using GeneralModuleUi.Redux;
using BelnoVia.Mvvm.Models;
using BelnoVia.Redux.Selectors;
using BelnoVia.Redux.State;
using BelnoVia.Services;
using Unity;

namespace BelnoVia.Mvvm.ViewExecutors;

public class DialogInputViewExecutor : AbstractViewExecutor<IDialogInputSelector, DialogInputModel, ReduxState>, IDialogInputViewExecutor
{
    protected override object? GetRelatedTreeParts(ReduxState state) => null;
}
