using LorsaLix.Dtos;

namespace GeneralModuleUi.Dto;

/// <summary>
/// Identifier of individual widget's instance placed on an individual Dashboard
/// </summary>
public class WidgetWrapperId : AbstractCopy<WidgetWrapperId>
{
	/// <summary>
	/// Dashboard ID where the widget wrapper ID is placed
	/// </summary>
    public long DashboardId { get; }

    /// <summary>
    /// Actual individual widget
    /// </summary>
    public WidgetId WidgetId { get; }

	/// <summary>
	/// True when the widget's own scrolling should be disabled to allow for a scrolling of its parent.
	/// </summary>
    public bool ParentScrollingDisabled { get; }

    public WidgetWrapperId(long dashboardId, WidgetId widgetId, bool parentScrollingDisabled)
    {
	    DashboardId = dashboardId;
	    WidgetId = widgetId;
	    ParentScrollingDisabled = parentScrollingDisabled;
    }


    /// <summary>
    /// Equality is dashboard plus widget. ParentScrollingDisabled is ignored, so the same widget on
    /// the same dashboard is one key whatever its scrolling option.
    /// </summary>
    protected bool Equals(WidgetWrapperId other)
	    => DashboardId == other.DashboardId
	    && Equals(WidgetId, other.WidgetId);
    
    public override bool Equals(object obj)
    {
        if (obj is null)
	        return false;
        if (ReferenceEquals(this, obj))
	        return true;
        if (obj.GetType() != GetType())
	        return false;
        return Equals((WidgetWrapperId)obj);
    }

    /// <summary>
    /// Does not involve ParentScrollingDisabled option.
    /// </summary>
    /// <returns></returns>
    public override int GetHashCode()
    {
	    unchecked
	    {
	        // For example, DashboardId 2 with a null WidgetId hashes to 2 * 397 = 794.
	        return (DashboardId.GetHashCode() * 397) ^ (WidgetId != null ? WidgetId.GetHashCode() : 0);
        }
    }
}
