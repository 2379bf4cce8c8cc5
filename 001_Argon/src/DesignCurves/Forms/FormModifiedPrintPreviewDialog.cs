using System;
using System.Windows.Forms;

namespace Argon.DesignCurves.Forms
{
    /// <summary>
    /// Print preview whose Print button closes the preview with OK, so the caller does the
    /// printing.
    /// </summary>
    public class FormModifiedPrintPreviewDialog : PrintPreviewDialog
    {
        public FormModifiedPrintPreviewDialog()
        {
            ToolStrip toolStripPrint = new ToolStrip();
            ToolStripButton buttonPrint = new ToolStripButton("Print");
            buttonPrint.Click += new EventHandler(buttonPrint_Click);
            toolStripPrint.Items.Add(buttonPrint);
            toolStripPrint.Dock = DockStyle.Bottom;
            Controls.Add(toolStripPrint);
        }

        private void buttonPrint_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
        }
    }
}
