namespace Argon.Forms
{
    partial class FormRevisionHistory
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.buttonExit = new System.Windows.Forms.Button();
            this.textBoxRevisionHistory = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.SuspendLayout();
            //
            // buttonExit
            //
            this.buttonExit.Location = new System.Drawing.Point(181, 292);
            this.buttonExit.Name = "buttonExit";
            this.buttonExit.Size = new System.Drawing.Size(112, 33);
            this.buttonExit.TabIndex = 1;
            this.buttonExit.Text = "Close";
            this.buttonExit.UseVisualStyleBackColor = true;
            this.buttonExit.Click += new System.EventHandler(this.buttonExit_Click);
            //
            // textBoxRevisionHistory
            //
            this.textBoxRevisionHistory.BackColor = System.Drawing.Color.Honeydew;
            this.textBoxRevisionHistory.Border.Class = "TextBoxBorder";
            this.textBoxRevisionHistory.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.textBoxRevisionHistory.Dock = System.Windows.Forms.DockStyle.Top;
            this.textBoxRevisionHistory.Location = new System.Drawing.Point(0, 0);
            this.textBoxRevisionHistory.Multiline = true;
            this.textBoxRevisionHistory.Name = "textBoxRevisionHistory";
            this.textBoxRevisionHistory.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.textBoxRevisionHistory.Size = new System.Drawing.Size(467, 286);
            this.textBoxRevisionHistory.TabIndex = 2;
            //
            // FormRevisionHistory
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.LightGray;
            this.ClientSize = new System.Drawing.Size(467, 335);
            this.Controls.Add(this.textBoxRevisionHistory);
            this.Controls.Add(this.buttonExit);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "FormRevisionHistory";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "FormRevisionHistory";
            this.Load += new System.EventHandler(this.FormRevisionHistory_Load);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Button buttonExit;
        private DevComponents.DotNetBar.Controls.TextBoxX textBoxRevisionHistory;
    }
}
