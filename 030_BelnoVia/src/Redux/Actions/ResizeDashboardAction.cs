/*
 * Redux action giving a dashboard, by long id, a new WPF Size.
 */
using System.Windows;

namespace BelnoVia.Redux.Actions;

using global::Redux;

public class ResizeDashboardAction : IAction
{
    public ResizeDashboardAction(long id, Size newSize)
    {
        Id = id;
        NewSize = newSize;
    }
    
    public long Id { get; set; }
    
    public Size NewSize { get; set; }
}
