/*
 * Sets the image key of tab pages and moves the work onto the thread that owns the TabControl when
 * called from any other thread. SetAllTabPagesImageKey walks the control's pages and hands each
 * one to SetTabPageImageKey. Both methods queue with BeginInvoke, so a cross-thread call returns
 * before any key is changed.
 */
using System.Windows.Forms;


namespace Argon.Utilities
{
    public static class TabControlHelper
    {
        #region Static Methods

        public static void SetAllTabPagesImageKey(TabControl tabControl, string imageKey)
        {
            if (tabControl != null)
            {
                // The Panel this is on might not be visible yet - need to invoke
                if (tabControl.InvokeRequired)
                {
                    // The queued call re-enters this method on the owning thread, where
                    // InvokeRequired is false and the loop runs.
                    tabControl.BeginInvoke(new MethodInvoker(() =>
                    {
                        SetAllTabPagesImageKey(tabControl, imageKey);
                    }));
                }
                else
                {
                    // TabPages enumerates items as object, hence the cast below.
                    foreach (var tabPage in tabControl.TabPages)
                    {
                        SetTabPageImageKey((TabPage)tabPage, imageKey);
                    }
                }
            }
        }


        public static void SetTabPageImageKey(TabPage page, string imageKey)
        {
            // A page with no TabControl parent is ignored, because that parent decides which
            // thread to invoke on.
            if (page != null && page.Parent is TabControl)
            {
                TabControl tabControl = (TabControl)page.Parent;
                // The Panel this is on might not be visible yet - need to invoke
                if (tabControl.InvokeRequired)
                {
                    tabControl.BeginInvoke(new MethodInvoker(() =>
                    {
                        SetTabPageImageKey(page, imageKey);
                    }));
                }
                else
                {
                    page.ImageKey = imageKey;
                }
            }
        }

        #endregion Static Methods
    }
}
