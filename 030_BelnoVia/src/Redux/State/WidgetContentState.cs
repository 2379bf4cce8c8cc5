using System.Threading;
using GeneralModuleUi.Mvvm.Module.Model;
using LorsaLix.Dtos;

namespace BelnoVia.Redux.State;

/// <summary>
/// Widget content data state.
/// </summary>
public class WidgetContentState : AbstractCopy<WidgetContentState>
{
    /// <summary>
    /// Model associated to widget.
    /// </summary>
    public AbstractWidgetModel Model { get; set; }

    /// <summary>
    /// Token to cancel some job.
    /// </summary>
    public CancellationTokenSource CancellationToken { get; set; }

    /// <summary>
    /// The token source is kept by reference, so copies of this state that share it cancel the same
    /// job.
    /// </summary>
    public WidgetContentState(AbstractWidgetModel model, CancellationTokenSource cancellationToken)
    {
        Model = model;
        CancellationToken = cancellationToken;
    }
}
