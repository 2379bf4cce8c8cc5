using GeneralModuleUi;
using GeneralModuleUi.Redux;

namespace BelnoVia.Redux.Selectors;

/// <summary>
/// Shared helpers that map an expanded flag to header visuals, so all toolbox sections look the
/// same.
/// </summary>
public abstract class AbstractSelector
{
    /// <summary>
    /// Expanded gives the right arrow and collapsed gives the down arrow.
    /// </summary>
    protected string BooleanToCollapseIconDownRight(bool expanded)
    {
        return expanded ? EIconType.ArrowRight.ToDescriptionString() : EIconType.ArrowDown.ToDescriptionString();
    }

    protected string BooleanToCollapseIconLeftRight(bool expanded)
    {
        return expanded ? EIconType.ArrowLeft.ToDescriptionString() : EIconType.ArrowRight.ToDescriptionString();
    }

    /// <summary>
    /// The collapsed state rotates by 90 degrees, for example a vertical header when the toolbox is
    /// closed.
    /// </summary>
    protected double BooleanToDoubleOrientation(bool expanded)
    {
        return expanded ? 0.0 : 90.0;
    }

    /// <summary>
    /// Converts the status of the expanded category into a shadow description string.
    /// </summary>
    /// <param name="expanded">Flag of expanded version</param>
    /// <returns>It returns the shadow value as string.</returns>
    protected string BooleanToStringHeaderShadow(bool expanded)
    {
        return expanded ? EShadowDepth.Depth1.ToDescriptionString() : EShadowDepth.Depth0.ToDescriptionString();
    }

    /// <summary>
    /// Converts the status of the expanded category into a boarder thickness for the header.
    /// </summary>
    /// <param name="expanded">Flag of expanded version</param>
    /// <returns>It returns the Thickness for the boarder wrapping the header</returns>
    protected System.Windows.Thickness BooleanToHeaderBoderThickness(bool expanded)
    {
        // Only the collapsed header gets a 3 unit bottom border.
        return expanded ? new System.Windows.Thickness(0) : new System.Windows.Thickness(0, 0, 0, 3);
    }

    protected System.Windows.Thickness BooleanToHeaderPaddingThickness(bool expanded)
    {
        // Expanded uses a uniform padding of 8; collapsed uses 10, 9, 10, 0.
        return expanded ? new System.Windows.Thickness(8) : new System.Windows.Thickness(10, 9, 10, 0);
    }
}
