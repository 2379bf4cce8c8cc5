using System;
using System.IO;
using System.Windows.Forms;

using Argon.CalculatorDataStructures;
using Argon.DesignCurves;
using Argon.Utilities;

namespace Argon.Forms
{
    /// <summary>
    /// Start-up form: unpacks the calculation data that ships compressed and reads the EG0
    /// standard curves, then closes with OK. Hidden when the program starts with a link argument.
    /// </summary>
    public class FormSplashScreen : Form
    {
        #region Member Vars
        private CurveGroup myStandardCurveGroupEG0;
        #endregion

        public FormSplashScreen(bool showSplash)
        {
            InitializeComponent();
            myStandardCurveGroupEG0 = null;
            labelVersion.Text = "Version " + Application.ProductVersion;

            if (!showSplash)
            {
                Opacity = 0;
                ShowInTaskbar = false;
            }
        }

        public CurveGroup StandardCurveGroupEG0
        {
            get { return myStandardCurveGroupEG0; }
        }

        private void FormSplashScreen_Shown(object sender, EventArgs e)
        {
            Refresh();

            if (Directory.Exists(Application.StartupPath + @"\CalculationData"))
            {
                if (!Directory.Exists(ArgonCalculator.CalculationDataDirectory))
                {
                    Directory.CreateDirectory(ArgonCalculator.CalculationDataDirectory);
                }
                GZipUtility.DecompressDataFiles(textBoxStatus, this, CalculatorVersion.GetFileVersionString(), ArgonCalculator.CalculationDataDirectory);
            }

            textBoxStatus.Text = "Loading standard curves ...";
            Refresh();
            if (Directory.Exists(Application.StartupPath + @"\DesignCurves\DataFiles\EG0"))
            {
                myStandardCurveGroupEG0 = CurveGroup.ProcessStandardCurveFolderEG0();
            }

            DialogResult = DialogResult.OK;
        }

        #region Windows Form Designer generated code
        private void InitializeComponent()
        {
            labelProduct = new Label();
            labelVersion = new Label();
            textBoxStatus = new TextBox();
            SuspendLayout();
            // 
            // labelProduct
            // 
            labelProduct.Font = new System.Drawing.Font("Microsoft Sans Serif", 16F, System.Drawing.FontStyle.Bold);
            labelProduct.Location = new System.Drawing.Point(20, 30);
            labelProduct.Name = "labelProduct";
            labelProduct.Size = new System.Drawing.Size(400, 32);
            labelProduct.Text = "Argon";
            // 
            // labelVersion
            // 
            labelVersion.Location = new System.Drawing.Point(20, 70);
            labelVersion.Name = "labelVersion";
            labelVersion.Size = new System.Drawing.Size(400, 20);
            // 
            // textBoxStatus
            // 
            textBoxStatus.BorderStyle = BorderStyle.None;
            textBoxStatus.Location = new System.Drawing.Point(20, 150);
            textBoxStatus.Name = "textBoxStatus";
            textBoxStatus.ReadOnly = true;
            textBoxStatus.Size = new System.Drawing.Size(400, 20);
            textBoxStatus.Text = "Preparing calculation data ...";
            // 
            // FormSplashScreen
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = System.Drawing.Color.White;
            ClientSize = new System.Drawing.Size(440, 190);
            Controls.Add(labelProduct);
            Controls.Add(labelVersion);
            Controls.Add(textBoxStatus);
            FormBorderStyle = FormBorderStyle.None;
            Name = "FormSplashScreen";
            StartPosition = FormStartPosition.CenterScreen;
            Text = "Argon";
            Shown += new EventHandler(FormSplashScreen_Shown);
            ResumeLayout(false);
            PerformLayout();
        }
        #endregion

        #region Form Controls
        private Label labelProduct;
        private Label labelVersion;
        private TextBox textBoxStatus;
        #endregion
    }
}
