using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace BelnoVia.Utils
{
    public static class OpenContextMenuUtils
    {
        /// <summary>
        /// A left click opens the context menu of the nearest clicked element that has one (up to the
        /// sender), as a right click would.
        /// </summary>
        public static void OpenContextMenu(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton != MouseButton.Left)
                return;

            for (var element = e.OriginalSource as DependencyObject; element != null;
                 element = element is Visual ? VisualTreeHelper.GetParent(element) : LogicalTreeHelper.GetParent(element))
            {
                if (element is FrameworkElement { ContextMenu: { } contextMenu } owner)
                {
                    contextMenu.PlacementTarget = owner;
                    contextMenu.IsOpen = true;
                    e.Handled = true;
                    return;
                }

                if (ReferenceEquals(element, sender))
                    return;
            }
        }
    }
}
