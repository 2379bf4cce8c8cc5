using System;
using System.IO;
using System.Windows.Forms;

using Argon.CalculatorDataStructures;
using Argon.Enumerations;

namespace Argon.Forms
{
    /// <summary>
    /// About box: product, version and licence status. CheckLicensing looks for the licence file in
    /// the shared application data folder and has it validated.
    /// </summary>
    public class FormAboutBox : Form
    {
        private const string LicenceDirectoryName = "Licence";
        private const string LicenceFileName = "Argon.lic";

        #region Member Vars
        private LicenceErrorEnum myLicenceStatus;
        #endregion

        public FormAboutBox()
        {
            InitializeComponent();
            myLicenceStatus = LicenceErrorEnum.NotAssigned;
            labelVersion.Text = "Version " + Application.ProductVersion + "   Calculator " + CalculatorVersion.GetDisplayVersionString();
        }

        public static string LicenceFilePath
        {
            get { return ArgonCalculator.AppDataDirectory + @"\" + LicenceDirectoryName + @"\" + LicenceFileName; }
        }

        /// <summary>
        /// True only for a licence file that validates. The status is worked out again when asked
        /// to reload or when it has not been worked out yet.
        /// </summary>
        public bool CheckLicensing(bool reloadLicence, bool updateStatusText)
        {
            if (reloadLicence || myLicenceStatus == LicenceErrorEnum.NotAssigned)
            {
                if (!Directory.Exists(Path.GetDirectoryName(LicenceFilePath)))
                {
                    myLicenceStatus = LicenceErrorEnum.No_Licence_Directory;
                }
                else if (!File.Exists(LicenceFilePath))
                {
                    myLicenceStatus = LicenceErrorEnum.No_Licence_File;
                }
                else if (!WeldaTo.Licensing.LicenceFile.IsValid(LicenceFilePath, "Argon"))
                {
                    myLicenceStatus = LicenceErrorEnum.Licence_File_Invalid;
                }
                else
                {
                    myLicenceStatus = LicenceErrorEnum.OK;
                }
            }

            if (updateStatusText || labelLicence.Text.Length == 0)
            {
                switch (myLicenceStatus)
                {
                    case LicenceErrorEnum.OK:
                        labelLicence.Text = "Licensed";
                        break;
                    case LicenceErrorEnum.No_Licence_Directory:
                    case LicenceErrorEnum.No_Licence_File:
                        labelLicence.Text = "No licence found: " + LicenceFilePath;
                        break;
                    default:
                        labelLicence.Text = "The licence file is not valid: " + LicenceFilePath;
                        break;
                }
            }

            return myLicenceStatus == LicenceErrorEnum.OK;
        }

        #region Windows Form Designer generated code
        private void InitializeComponent()
        {
            labelProduct = new Label();
            labelVersion = new Label();
            labelLicence = new Label();
            buttonOK = new Button();
            SuspendLayout();
            // 
            // labelProduct
            // 
            labelProduct.Font = new System.Drawing.Font("Microsoft Sans Serif", 14F, System.Drawing.FontStyle.Bold);
            labelProduct.Location = new System.Drawing.Point(12, 12);
            labelProduct.Name = "labelProduct";
            labelProduct.Size = new System.Drawing.Size(400, 28);
            labelProduct.Text = "Argon - Risk Based Earthing Assessment";
            // 
            // labelVersion
            // 
            labelVersion.Location = new System.Drawing.Point(12, 48);
            labelVersion.Name = "labelVersion";
            labelVersion.Size = new System.Drawing.Size(400, 20);
            // 
            // labelLicence
            // 
            labelLicence.Location = new System.Drawing.Point(12, 76);
            labelLicence.Name = "labelLicence";
            labelLicence.Size = new System.Drawing.Size(400, 40);
            // 
            // buttonOK
            // 
            buttonOK.DialogResult = DialogResult.OK;
            buttonOK.Location = new System.Drawing.Point(337, 124);
            buttonOK.Name = "buttonOK";
            buttonOK.Size = new System.Drawing.Size(75, 25);
            buttonOK.TabIndex = 0;
            buttonOK.Text = "OK";
            // 
            // FormAboutBox
            // 
            AcceptButton = buttonOK;
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(424, 161);
            Controls.Add(labelProduct);
            Controls.Add(labelVersion);
            Controls.Add(labelLicence);
            Controls.Add(buttonOK);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "FormAboutBox";
            StartPosition = FormStartPosition.CenterScreen;
            Text = "About Argon";
            ResumeLayout(false);
        }
        #endregion

        #region Form Controls
        private Label labelProduct;
        private Label labelVersion;
        private Label labelLicence;
        private Button buttonOK;
        #endregion
    }
}
