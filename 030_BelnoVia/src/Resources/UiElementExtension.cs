/*
 * Walks up the visual tree to the nearest ancestor of type T, skipping the element itself, and
 * returns null if none is found.
 */
using System.Windows;
using System.Windows.Media;

namespace BelnoVia.Resources
{
    public static class UiElementExtension
    {
        public static T FindParentElement<T>(this UIElement element) where T : UIElement
        {
            UIElement parentElement = VisualTreeHelper.GetParent(element) as UIElement;
            while (parentElement is not T)
            {
                if (parentElement == null)
                {
                    return default;
                }
                // A parent that is not a UIElement becomes null and ends the walk.
                parentElement = VisualTreeHelper.GetParent(parentElement) as UIElement;
            }

            return (T)parentElement;
        }
    }
}
