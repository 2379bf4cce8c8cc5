/*
 * Declares a selector that produces a WidgetWrapperModel from ReduxState, with a settable wrapper
 * Id.
 */
using BelnoVia.Mvvm.Models;
using BelnoVia.Redux.State;
using GeneralModuleUi.Dto;
using GeneralModuleUi.Redux;

namespace BelnoVia.Redux.Selectors
{
    public interface IWidgetWrapperSelector : ISelector<WidgetWrapperModel, ReduxState>
    {
        WidgetWrapperId Id { get; set; }
    }
}
