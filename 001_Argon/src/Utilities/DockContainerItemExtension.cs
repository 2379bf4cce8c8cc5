/*
 * Extension methods that find the DotNetBarManager owning a DockContainerItem, find the Bar whose
 * Items hold that item, and then show or select the item in that bar. Show and Select both go
 * through GetBar, which goes through GetBarManager. A null item, an owner that is not a
 * DotNetBarManager, or an item in no bar leaves every bar untouched.
 */
using DevComponents.DotNetBar;
namespace Argon.Utilities
{
    public static class DockContainerItemExtension
    {
        public static DotNetBarManager GetBarManager(this DockContainerItem item)
        {
            DotNetBarManager barManager = null;

            if (item != null && item.GetOwner() is DotNetBarManager)
            {
                barManager = (DotNetBarManager)item.GetOwner();
            }

            return barManager;
        }

        public static Bar GetBar(this DockContainerItem item)
        {
            Bar bar = null;

            if (item != null)
            {
                DotNetBarManager barManager = item.GetBarManager();
                if (barManager != null)
                {
                    // Linear scan over all bars: the first bar whose Items contain the item is
                    // returned, and null is returned if none does.
                    foreach (Bar barEntry in barManager.Bars)
                    {
                        if (barEntry.Items.Contains(item))
                        {
                            bar = barEntry;
                            break;
                        }
                    }
                }
            }

            return bar;
        }

        public static void Show(this DockContainerItem item, bool select = true)
        {
            if (item != null)
            {
                // This is set before the bar lookup, so the item becomes visible even when no bar
                // is found.
                item.Visible = true;
                Bar bar = item.GetBar();
                if (bar != null)
                {
                    bar.Visible = true;
                    if (select)
                    {
                        item.Select();
                    }
                    bar.RecalcLayout();
                }
            }
        }

        public static void Select(this DockContainerItem item)
        {
            if (item != null)
            {
                Bar bar = item.GetBar();
                if (bar != null)
                {
                    bar.Select();
                    bar.SelectedDockContainerItem = item;
                    bar.RecalcLayout();
                }
            }
        }
    }
}
