using System;
using System.ComponentModel;
using System.Deployment.Application;
using System.Drawing;
using System.Windows.Forms;

using Argon.Forms;
using Argon.Utilities;
using Argon.UserControls;

namespace Argon.BatchProcessing
{
    /// <summary>
    /// Form for performing batch calculations using the batch calculation generator
    /// </summary>
    public class FormBatchProcessor : Form
    {
        private const string FormTitleText = "Argon Batch Processor";

        #region Member Vars
        private bool myIgnoreChanges;
        private Form myParentForm;
        private string myFilePathArgument;
        #endregion

        #region construction and destruction
        /// <summary>
        /// Constructor. If this form is called from a parent form, it is passed
        /// the parent form object
        /// </summary>
        /// <param name="parentForm">Parent form object</param>
        /// <param name="filePathArgument">Associated .arb or template file</param>
        public FormBatchProcessor(Form parentForm, string filePathArgument)
        {
            InitializeComponent();
            myParentForm = parentForm;
            myFilePathArgument = filePathArgument;
            myIgnoreChanges = false;
        }
        #endregion

        #region form action handlers
        /// <summary>
        /// Do any initialization required for the form after it has loaded
        /// </summary>
        private void FormBatchProcessor_Load(object sender, EventArgs e)
        {
            //register event handler with the user control
            //so that we known when to close this form i.e. the user
            //has clicked the Close Toolbar Command
            userControlBatchProcess1.CloseEvent += new EventHandler(closeForm);
            userControlBatchProcess1.UpdateTitleEvent += new EventHandler(updateFormTitle);
            // The path is assigned before Initialise so it is already in place when
            // initialisation runs.
            userControlBatchProcess1.FilePathArgument = myFilePathArgument;
            //do any the initialisation required by the user control
            userControlBatchProcess1.Initialise();
        }

        /// <summary>
        /// Close this form...called by the user control object when the command toolbar close button is pressed
        /// </summary>
        private void closeForm(object sender, EventArgs e)
        {
            //call close to cause the formclosing event to be invoked 
            myIgnoreChanges = true;
            // myIgnoreChanges is set before Close so FormClosing skips the unsaved-changes check
            // when the close was asked for by the control.
            Close();
        }

        /// <summary>
        /// Stop the form from closing if there are unsaved changes to the spreadsheet
        /// If user clicks the close button perform a check on the changes before actually closing
        /// </summary>
        private void FormBatchProcessor_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Short-circuit: the unsaved-changes check runs only for closes not started by the
            // control, and a true result keeps the form open.
            if (!myIgnoreChanges && userControlBatchProcess1.CheckForUnsavedChanges())
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Update the form title to disply the spreadsheet being processed 
        /// and whether it has unsaved changes
        /// </summary>
        private void updateFormTitle(object sender, EventArgs e)
        {
            BatchFileEventArgs batchFileArgs = e as BatchFileEventArgs;
            if (batchFileArgs != null)
            {
                //update the form's title bar
                if (string.IsNullOrEmpty(batchFileArgs.Filename))
                {
                    // A null or empty filename resets the title to the bare text, which also drops
                    // any "*" marker.
                    this.Text = FormBatchProcessor.FormTitleText;
                }
                else
                {
                    // On a modified event the filename carried by the event is not applied; the
                    // current title only gains a marker.
                    if (batchFileArgs.Modified)
                    {
                        // The marker is added at most once, so repeated modified events give
                        // "Argon Batch Processor - a.xls*" rather than "...a.xls**".
                        if (this.Text.LastIndexOf("*") == -1)
                        {
                            this.Text = this.Text + "*";
                        }
                    }
                    else
                    {
                        // Rebuilding from the constant removes any trailing "*" once the file is
                        // reported unmodified.
                        this.Text = FormBatchProcessor.FormTitleText + " - " + batchFileArgs.Filename;
                    }
                }
            }
        }

        /// <summary>
        /// Restore the parent form if this form is closed (TFS #2082)
        /// </summary>
        private void FormBatchProcessor_FormClosed(object sender, FormClosedEventArgs e)
        {
            if (myParentForm != null)
            {

                // The parent is restored from minimised before BringToFront, since bringing a
                // minimised window forward does not show it.
                if (myParentForm.WindowState == FormWindowState.Minimized)
                {
                    myParentForm.WindowState = FormWindowState.Normal;
                }

                myParentForm.BringToFront();
            }
        }

        /// <summary>
        /// Callback to handle WM_COPYDATA messages from secondary instances
        /// </summary>
        /// <param name="m"></param>
        protected override void WndProc(ref Message m)
        {
            switch (m.Msg)
            {
                case WindowsMessageHelper.WM_COPYDATA:
                    //we have received a message from a secondary instance
                    WindowsMessageHelper.COPYDATASTRUCT cds =
                        (WindowsMessageHelper.COPYDATASTRUCT)m.GetLParam(
                                            typeof(WindowsMessageHelper.COPYDATASTRUCT));

                    //check the parent object is of the right type and is not null
                    //and then pass the filename to it now
                    FormMain main = myParentForm as FormMain;
                    // The filename is forwarded only when the parent is a FormMain; otherwise the
                    // message is dropped.
                    if (main != null)
                    {
                        main.ActivateAssociatedFile(cds.lpData);
                    }
                    break;
                case 0x0400:
                    System.Windows.Forms.MessageBox.Show("Message recieved: " + m.WParam.ToString() + " - " + m.LParam.ToString());
                    break;

            }

            // Every message, including those handled above, still goes on to default processing.
            base.WndProc(ref m);
        }
        #endregion

        #region Windows Form Designer generated code
        // The form overrides dispose to clean up the component list.
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Windows Form Designer generated code
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormBatchProcessor));
            userControlBatchProcess1 = new UserControlBatchProcess();
            SuspendLayout();
            // 
            // userControlBatchProcess1
            // 
            userControlBatchProcess1.CloseEvent = null;
            userControlBatchProcess1.Dock = System.Windows.Forms.DockStyle.Fill;
            userControlBatchProcess1.Location = new System.Drawing.Point(0, 0);
            userControlBatchProcess1.Name = "userControlBatchProcess1";
            userControlBatchProcess1.Size = new System.Drawing.Size(979, 705);
            userControlBatchProcess1.TabIndex = 0;
            userControlBatchProcess1.UpdateTitleEvent = null;
            // 
            // FormBatchProcessor
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(979, 705);
            Controls.Add(userControlBatchProcess1);
            Icon = (System.Drawing.Icon)resources.GetObject("$this.Icon");
            Name = "FormBatchProcessor";
            Text = FormBatchProcessor.FormTitleText;
            FormClosing += new System.Windows.Forms.FormClosingEventHandler(FormBatchProcessor_FormClosing);
            FormClosed += new System.Windows.Forms.FormClosedEventHandler(FormBatchProcessor_FormClosed);
            Load += new System.EventHandler(FormBatchProcessor_Load);
            ResumeLayout(false);
        }
        #endregion

        #region Form & User Controls
        private IContainer components;
        private UserControlBatchProcess userControlBatchProcess1;
        #endregion

    }
}
