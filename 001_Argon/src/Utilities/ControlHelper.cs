using System;
using System.Windows.Forms;
using System.Collections.Generic;
using DevComponents.DotNetBar;

namespace Argon.Utilities
{
    public static class ControlHelper
    {
        /// <summary>
        /// Walks the tree depth-first, bringing each child to front in collection order after its
        /// own children. The last control in each collection ends up on top. The copy is needed
        /// because BringToFront reorders the collection during the loop.
        /// </summary>
        public static void ZOrderControls(this Control.ControlCollection controls)
        {
            if (controls.Count > 0)
            {
                // Create an array to hold the controls.
                Control[] ctls = new Control[controls.Count];

                // Copy the controls into the array.
                controls.CopyTo(ctls, 0);

                // Recursively call this subroutine.
                foreach (Control cur in ctls)
                {
                    ZOrderControls(cur.Controls);
                    // Bring this control to the front of the zorder.
                    cur.BringToFront();
                }
            }
        }

        /// <summary>
        /// Same walk in reverse order, so the first control in each collection ends up on top.
        /// </summary>
        public static void ReverseZOrderControls(this Control.ControlCollection controls)
        {
            if (controls.Count > 0)
            {
                // Create an array to hold the controls.
                Control[] ctls = new Control[controls.Count];

                // Copy the controls into the array.
                controls.CopyTo(ctls, 0);

                // Recursively call this subroutine.
                for (int i = ctls.Length - 1; i >= 0; i--)
                {
                    ReverseZOrderControls(ctls[i].Controls);
                    // Bring this control to the front of the zorder.
                    ctls[i].BringToFront();
                }
            }
        }
    }
}
