using System;
using System.Windows.Forms;
using System.Threading;

using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Controls;

namespace Argon.BatchProcessing
{
    /// <summary>
    /// Puplic form class that extends a Windows form.
    /// It contains a progress bar that is updated as the batch generator 
    /// move through calculations.
    /// </summary>
    public class FormBatchProcessProgress : Form
    {
        #region Member variables
        /// <summary>
        /// This holds the last percentage drawn as text, so a redraw happens only when the
        /// whole-number percentage changes.
        /// </summary>
        int myLastRefreshedProgressBarValue;
        /// <summary>
        /// This is set by Cancel. It stops further progress updates and keeps FormClosed from
        /// hiding the form.
        /// </summary>
        bool myCancel;
        Thread myWorkerThread;
        BatchProcessor myBatchFileProcessor;
        #endregion

        #region construction and destruction
        /// <summary>
        /// Constructor. Takes the batch file  generator as a parameter. This can
        /// then be used to control progress
        /// </summary>
        /// <param name="batchFileProcessor"></param>
        public FormBatchProcessProgress(BatchProcessor batchFileProcessor)
        {
            InitializeComponent();
            myBatchFileProcessor = batchFileProcessor;
            myLastRefreshedProgressBarValue = 0;
            myCancel = false;

            // This is a static setting, so it applies to every control in the process. The worker
            // thread writes to buttonCancel and progressBarX1 directly.
            Control.CheckForIllegalCrossThreadCalls = false;

            //set the text for the warning box
            warningBox1.Text = 
                "<span align=\"center\"><b><font size = \"+4\">Warning</font></b>" +
                "<br/><br/>" +
                "Processing of large batch files<br/>may take some time" +
                "</span>";
        }
        #endregion

        #region user overide
        private void FormBatchProcessProgress_Load(object sender, EventArgs e)
        {
            Refresh();
        }

        private void FormBatchProcessProgress_Shown(object sender, EventArgs e)
        {
            //Call a function to perform the processing in a seperate thread
            //We do this so that we can continuously update the progress bar
            //from this form
            myWorkerThread = new Thread(new ThreadStart(StartBatchFileProcessing));
            // The worker starts on Shown, so the window is already on screen before processing
            // begins.
            myWorkerThread.Start();
        }

        /// <summary>
        /// Need to let other forms know that we are now invisible. This fixes
        /// the problem where there are two instances of this form floating around.
        /// It also means that the main form can use this property to determine
        /// whether its spreadsheet needs to be updated
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FormBatchProcessProgress_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Other forms read Visible after close to tell whether a run finished; a cancelled run
            // skips this.
            if (!myCancel)
            {
                Visible = false;
            }
        }

        /// <summary>
        /// Is we close the window make sure the thread is dead
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FormBatchProcessProgress_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Any close, by the user or by CloseForm, stops the worker and clears the reference.
            if(myWorkerThread != null)
            {
                myWorkerThread.Abort();
                myWorkerThread = null;
            }
        }
        #endregion

        #region delegates
        /// <summary>
        /// Delegate to allow us to close the form
        /// </summary>
        private delegate void SetFormCloseCallback();

        /// <summary>
        /// Implentation of the delegate above. It will close the
        /// form once the processing has finished
        /// </summary>
        private void CloseForm()
        {
            if (this.InvokeRequired)
            {
                SetFormCloseCallback method =
                    new SetFormCloseCallback(this.CloseForm);
                // CloseForm is called from the worker, so the close is marshalled to the UI
                // thread; Invoke blocks the worker until the close returns.
                this.Invoke(method, new object[] { });
            }
            else
            {
                //if no errors occurred during parse indicate OK
                //Otherwise indicate failure with a DialogResult.No
                //This way the calling form can process same DialogResults 
                //differently so for example, the form can be left open for
                //the user see what the errors were
                if(myBatchFileProcessor.ProcessSuccess)
                {
                    DialogResult = DialogResult.OK;
                    
                }
                else
                {
                    DialogResult = DialogResult.No;
                }

                Close();                
            }
        }
        #endregion

        #region control action handlers
        private void buttonCancel_Click(object sender, EventArgs e)
        {
            try
            {
                // Any exception from reaching the calculator is ignored so that myCancel is still
                // set.
                myBatchFileProcessor.BatchFileCalculator.AbortBatch = true;
            }
            catch(Exception)
            {
            }
            
            myCancel = true;
        }

        /// <summary>
        /// Function to perform all the calls required to actually carry out
        /// the batch processing. This will be called once in a seperate thread
        /// from which event handlers allow us to update the progress bar on this form.
        /// On exit, the function calls a delegate to allow us to close this form.
        /// </summary>
        private void StartBatchFileProcessing()
        {
            // Start the batch processing. 
            // Need the abort flag set otherwise this thread runs away on its own.
            buttonCancel.Enabled = true;

            //set up the event handler so that we can update progress bar on this form
            myBatchFileProcessor.UpdateProgress += new EventHandler(UpdateProgressBar);
            // Both handlers are attached before ProcessBatch so the earliest events are not
            // missed; they are not detached in this form.
            myBatchFileProcessor.SignalParseComplete += new EventHandler(ParseComplete);
            
            if(myBatchFileProcessor.ProcessBatch())
            {
                //set the text for the progress bar
                progressBarX1.Text = "Batch Complete" ;
            }
            else
            {
                // A false result without AbortBatch leaves the bar showing its last percentage.
                if(myBatchFileProcessor.BatchFileCalculator.AbortBatch)
                {
                    progressBarX1.Text = "Aborted";
                }
            }

            // This is reached whether processing succeeded or not, so the form always closes
            // itself.
            CloseForm();
        }
        #endregion

        #region public functions
        /// <summary>
        /// Update the progress bar. Use only the percentage calculator within BatchFileCalculator as a guide as this 
        /// is refreshed at the same rate as the spreadsheet. This is not refreshed every iteration so it is
        /// considerbaly faster - 5mins vs 12 mins on test batch (26/2/2010) (TFS 1548)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void UpdateProgressBar(Object sender, EventArgs e)
        {
            if (InvokeRequired)
            {
                Invoke(new EventHandler(UpdateProgressBar), new object[] { sender, e });
                return;
            }

            if (!myCancel)
            {
                if (sender != null)
                {
                    // Only a BatchCalculator sender supplies scenario counts; other senders are
                    // ignored.
                    if (sender is BatchCalculator)
                    {
                        BatchCalculator percentageCalculator = sender as BatchCalculator;
                        Double doubleNumScenariosProcessed = percentageCalculator.NumScenariosProcessed;
                        Double doubleNumTotalScenarios = percentageCalculator.NumTotalScenarios;
                        // The percentage is truncated, not rounded: 37 of 150 gives 24.67, shown
                        // as 24.
                        int processingPercentage = (int)((doubleNumScenariosProcessed / doubleNumTotalScenarios) * 100);
                        // Value is set on every event; only the text and the costly Refresh are
                        // limited to changes.
                        progressBarX1.Value = processingPercentage;

                        //Refreashing the form is costly so only do this refresh of the processing percentage has actually changed
                        if (processingPercentage != myLastRefreshedProgressBarValue)
                        {
                            myLastRefreshedProgressBarValue = processingPercentage;
                            progressBarX1.Text = processingPercentage.ToString() + " %";
                            Refresh();
                        }
                    }
                }
            }
        }

        private void ParseComplete(object sender,EventArgs e)
        {
            // Cancel is enabled only when the sender is the BatchProcessor.
            if(sender is BatchProcessor)
            {
                buttonCancel.Enabled = true;
            }
        }

        #endregion

        #region Windows Form Designer generated code
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormBatchProcessProgress));
            buttonCancel = new System.Windows.Forms.Button();
            panelEx1 = new DevComponents.DotNetBar.PanelEx();
            progressBarX1 = new DevComponents.DotNetBar.Controls.ProgressBarX();
            warningBox1 = new DevComponents.DotNetBar.Controls.WarningBox();
            panelEx1.SuspendLayout();
            SuspendLayout();
            // 
            // buttonCancel
            // 
            buttonCancel.Enabled = false;
            buttonCancel.Location = new System.Drawing.Point(124, 163);
            buttonCancel.Name = "buttonCancel";
            buttonCancel.Size = new System.Drawing.Size(75, 23);
            
            buttonCancel.TabIndex = 0;
            buttonCancel.Text = "Cancel";
            buttonCancel.UseVisualStyleBackColor = true;
            buttonCancel.Click += new System.EventHandler(buttonCancel_Click);
            // 
            // panelEx1
            // 
            panelEx1.CanvasColor = System.Drawing.SystemColors.Control;
            panelEx1.Controls.Add(progressBarX1);
            panelEx1.Controls.Add(warningBox1);
            panelEx1.Controls.Add(buttonCancel);
            panelEx1.Dock = System.Windows.Forms.DockStyle.Fill;
            panelEx1.Location = new System.Drawing.Point(0, 0);
            panelEx1.Name = "panelEx1";
            panelEx1.Size = new System.Drawing.Size(326, 205);
            panelEx1.Style.Alignment = System.Drawing.StringAlignment.Center;
            panelEx1.Style.BackColor1.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            panelEx1.Style.BackColor2.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground2;
            panelEx1.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            panelEx1.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            panelEx1.Style.GradientAngle = 90;
            panelEx1.TabIndex = 1;
            // 
            // progressBarX1
            // 
            progressBarX1.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            progressBarX1.Location = new System.Drawing.Point(23, 114);
            progressBarX1.Name = "progressBarX1";
            progressBarX1.Size = new System.Drawing.Size(279, 23);
            progressBarX1.TabIndex = 3;
            progressBarX1.Text = "0 %";
            progressBarX1.TextVisible = true;
            // 
            // warningBox1
            // 
            warningBox1.BackColor = System.Drawing.Color.FromArgb(196, 219, 249);
            warningBox1.CloseButtonVisible = false;
            warningBox1.Image = (System.Drawing.Image)resources.GetObject("warningBox1.Image");
            warningBox1.Location = new System.Drawing.Point(23, 23);
            warningBox1.Name = "warningBox1";
            warningBox1.OptionsButtonVisible = false;
            warningBox1.Size = new System.Drawing.Size(279, 71);
            warningBox1.TabIndex = 2;
            // 
            // FormBatchProcessProgress
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(326, 205);
            Controls.Add(panelEx1);
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            Name = "FormBatchProcessProgress";
            ShowInTaskbar = false;
            StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            Text = "Batch Processing In Progress ...";
            FormClosing += new System.Windows.Forms.FormClosingEventHandler(FormBatchProcessProgress_FormClosing);
            FormClosed += new System.Windows.Forms.FormClosedEventHandler(FormBatchProcessProgress_FormClosed);
            Load += new System.EventHandler(FormBatchProcessProgress_Load);
            Shown += new System.EventHandler(FormBatchProcessProgress_Shown);
            panelEx1.ResumeLayout(false);
            ResumeLayout(false);
        
        }
        #endregion

        #region form controls
        private Button buttonCancel;
        private DevComponents.DotNetBar.Controls.ProgressBarX progressBarX1;
        private DevComponents.DotNetBar.PanelEx panelEx1;
        private DevComponents.DotNetBar.Controls.WarningBox warningBox1;
        private System.ComponentModel.IContainer components;
        #endregion
    }
}
