/*
 * Builds the electronics panel model from the toolbox state: the electronics list, its selection
 * and its own expanded flag, plus header styling that follows the expanded flag of the whole
 * toolbox.
 */
using BelnoVia.Mvvm.Models;
using BelnoVia.Redux.State;

namespace BelnoVia.Redux.Selectors;

public class ElectronicsSelector : AbstractSelector, IElectronicsSelector
{
    /// <param name="state">Application state</param>
    public ElectronicsModel SelectModel(ReduxState state)
    {
        // The toolbox-wide flag drives the header: true gives orientation 0.0, shadow Depth1, no
        // border and padding 8, while false gives 90.0, Depth0, a 3-unit bottom border and padding
        // 10,9,10,0.
        bool expanded = state.ToolboxState.ToolboxProperties.Expanded;
        return new ElectronicsModel(state.ToolboxState.Electronics.List,
            state.ToolboxState.Electronics.Expanded,
            BooleanToCollapseIconDownRight(state.ToolboxState.Electronics.Expanded),
            state.ToolboxState.Electronics.Selected,
            expanded,
            BooleanToDoubleOrientation(expanded),
            BooleanToStringHeaderShadow(expanded),
            BooleanToHeaderBoderThickness(expanded),
            BooleanToHeaderPaddingThickness(expanded));
    }
}
