namespace Argon.UserControls
{
	partial class UserControlRiskRegionIndividual
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UserControlRiskRegionIndividual));
			this.panelTargetRange = new System.Windows.Forms.Panel();
			this.panelDesignProbabilityFatality = new System.Windows.Forms.Panel();
			this.label32 = new System.Windows.Forms.Label();
			this.label35 = new System.Windows.Forms.Label();
			this.labelDesignFatality = new System.Windows.Forms.Label();
			this.pictureBoxArrow = new System.Windows.Forms.PictureBox();
			this.label33 = new System.Windows.Forms.Label();
			this.labelMaxTargetRange = new System.Windows.Forms.Label();
			this.labelMinTargetRange = new System.Windows.Forms.Label();
			this.panelRiskRange = new System.Windows.Forms.Panel();
			this.panelAlaraRegion = new DevComponents.DotNetBar.PanelEx();
			this.pictureBoxRiskIntolerable = new System.Windows.Forms.PictureBox();
			this.pictureBoxRiskNegligible = new System.Windows.Forms.PictureBox();
			this.label28 = new System.Windows.Forms.Label();
			this.label31 = new System.Windows.Forms.Label();
			this.label27 = new System.Windows.Forms.Label();
			this.highlighter1 = new DevComponents.DotNetBar.Validator.Highlighter();
			this.panelTargetRange.SuspendLayout();
			this.panelDesignProbabilityFatality.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxArrow)).BeginInit();
			this.panelRiskRange.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxRiskIntolerable)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxRiskNegligible)).BeginInit();
			this.SuspendLayout();
			// 
			// panelTargetRange
			// 
			this.panelTargetRange.BackColor = System.Drawing.Color.White;
			this.panelTargetRange.Controls.Add(this.panelDesignProbabilityFatality);
			this.panelTargetRange.Controls.Add(this.labelMaxTargetRange);
			this.panelTargetRange.Controls.Add(this.labelMinTargetRange);
			this.panelTargetRange.Controls.Add(this.panelRiskRange);
			this.panelTargetRange.Controls.Add(this.label28);
			this.panelTargetRange.Controls.Add(this.label31);
			this.panelTargetRange.Controls.Add(this.label27);
			this.panelTargetRange.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelTargetRange.Location = new System.Drawing.Point(0, 0);
			this.panelTargetRange.Name = "panelTargetRange";
			this.panelTargetRange.Size = new System.Drawing.Size(599, 86);
			this.panelTargetRange.TabIndex = 122;
			// 
			// panelDesignProbabilityFatality
			// 
			this.panelDesignProbabilityFatality.Controls.Add(this.label32);
			this.panelDesignProbabilityFatality.Controls.Add(this.label35);
			this.panelDesignProbabilityFatality.Controls.Add(this.labelDesignFatality);
			this.panelDesignProbabilityFatality.Controls.Add(this.pictureBoxArrow);
			this.panelDesignProbabilityFatality.Controls.Add(this.label33);
			this.panelDesignProbabilityFatality.Location = new System.Drawing.Point(44, 53);
			this.panelDesignProbabilityFatality.Name = "panelDesignProbabilityFatality";
			this.panelDesignProbabilityFatality.Size = new System.Drawing.Size(169, 33);
			this.panelDesignProbabilityFatality.TabIndex = 123;
			this.panelDesignProbabilityFatality.Visible = false;
			// 
			// label32
			// 
			this.label32.AutoSize = true;
			this.label32.Location = new System.Drawing.Point(51, 16);
			this.label32.Name = "label32";
			this.label32.Size = new System.Drawing.Size(37, 13);
			this.label32.TabIndex = 128;
			this.label32.Text = "fatality";
			// 
			// label35
			// 
			this.label35.AutoSize = true;
			this.label35.Location = new System.Drawing.Point(4, 10);
			this.label35.Name = "label35";
			this.label35.Size = new System.Drawing.Size(40, 13);
			this.label35.TabIndex = 126;
			this.label35.Text = "Design";
			// 
			// labelDesignFatality
			// 
			this.labelDesignFatality.AutoSize = true;
			this.labelDesignFatality.Location = new System.Drawing.Point(102, 12);
			this.labelDesignFatality.Name = "labelDesignFatality";
			this.labelDesignFatality.Size = new System.Drawing.Size(25, 13);
			this.labelDesignFatality.TabIndex = 125;
			this.labelDesignFatality.Text = "x.xx";
			// 
			// pictureBoxArrow
			// 
			this.pictureBoxArrow.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxArrow.Image")));
			this.pictureBoxArrow.Location = new System.Drawing.Point(83, 1);
			this.pictureBoxArrow.Name = "pictureBoxArrow";
			this.pictureBoxArrow.Size = new System.Drawing.Size(28, 34);
			this.pictureBoxArrow.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.pictureBoxArrow.TabIndex = 127;
			this.pictureBoxArrow.TabStop = false;
			// 
			// label33
			// 
			this.label33.AutoSize = true;
			this.label33.Font = new System.Drawing.Font("Microsoft Sans Serif", 18F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.label33.Location = new System.Drawing.Point(36, 0);
			this.label33.Name = "label33";
			this.label33.Size = new System.Drawing.Size(29, 29);
			this.label33.TabIndex = 123;
			this.label33.Text = "P";
			// 
			// labelMaxTargetRange
			// 
			this.labelMaxTargetRange.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.labelMaxTargetRange.AutoSize = true;
			this.labelMaxTargetRange.Location = new System.Drawing.Point(426, 10);
			this.labelMaxTargetRange.Name = "labelMaxTargetRange";
			this.labelMaxTargetRange.Size = new System.Drawing.Size(25, 13);
			this.labelMaxTargetRange.TabIndex = 129;
			this.labelMaxTargetRange.Text = "x.xx";
			this.labelMaxTargetRange.Visible = false;
			// 
			// labelMinTargetRange
			// 
			this.labelMinTargetRange.AutoSize = true;
			this.labelMinTargetRange.Location = new System.Drawing.Point(129, 10);
			this.labelMinTargetRange.Name = "labelMinTargetRange";
			this.labelMinTargetRange.Size = new System.Drawing.Size(25, 13);
			this.labelMinTargetRange.TabIndex = 128;
			this.labelMinTargetRange.Text = "x.xx";
			this.labelMinTargetRange.Visible = false;
			// 
			// panelRiskRange
			// 
			this.panelRiskRange.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.panelRiskRange.Controls.Add(this.panelAlaraRegion);
			this.panelRiskRange.Controls.Add(this.pictureBoxRiskIntolerable);
			this.panelRiskRange.Controls.Add(this.pictureBoxRiskNegligible);
			this.panelRiskRange.Location = new System.Drawing.Point(91, 18);
			this.panelRiskRange.Name = "panelRiskRange";
			this.panelRiskRange.Size = new System.Drawing.Size(394, 39);
			this.panelRiskRange.TabIndex = 130;
			// 
			// panelAlaraRegion
			// 
			this.panelAlaraRegion.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.panelAlaraRegion.CanvasColor = System.Drawing.SystemColors.Control;
			this.panelAlaraRegion.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
			this.panelAlaraRegion.Location = new System.Drawing.Point(48, 6);
			this.panelAlaraRegion.Name = "panelAlaraRegion";
			this.panelAlaraRegion.Size = new System.Drawing.Size(299, 28);
			this.panelAlaraRegion.Style.Alignment = System.Drawing.StringAlignment.Center;
			this.panelAlaraRegion.Style.BackColor1.Color = System.Drawing.Color.White;
			this.panelAlaraRegion.Style.BackColor2.Color = System.Drawing.Color.Red;
			this.panelAlaraRegion.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
			this.panelAlaraRegion.Style.BorderColor.Color = System.Drawing.Color.Black;
			this.panelAlaraRegion.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
			this.panelAlaraRegion.TabIndex = 131;
			// 
			// pictureBoxRiskIntolerable
			// 
			this.pictureBoxRiskIntolerable.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.pictureBoxRiskIntolerable.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("pictureBoxRiskIntolerable.BackgroundImage")));
			this.pictureBoxRiskIntolerable.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
			this.pictureBoxRiskIntolerable.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.pictureBoxRiskIntolerable.Location = new System.Drawing.Point(346, 6);
			this.pictureBoxRiskIntolerable.Name = "pictureBoxRiskIntolerable";
			this.pictureBoxRiskIntolerable.Size = new System.Drawing.Size(37, 28);
			this.pictureBoxRiskIntolerable.TabIndex = 132;
			this.pictureBoxRiskIntolerable.TabStop = false;
			// 
			// pictureBoxRiskNegligible
			// 
			this.pictureBoxRiskNegligible.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("pictureBoxRiskNegligible.BackgroundImage")));
			this.pictureBoxRiskNegligible.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
			this.pictureBoxRiskNegligible.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.pictureBoxRiskNegligible.Location = new System.Drawing.Point(12, 6);
			this.pictureBoxRiskNegligible.Name = "pictureBoxRiskNegligible";
			this.pictureBoxRiskNegligible.Size = new System.Drawing.Size(37, 28);
			this.pictureBoxRiskNegligible.TabIndex = 131;
			this.pictureBoxRiskNegligible.TabStop = false;
			// 
			// label28
			// 
			this.label28.AutoSize = true;
			this.label28.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.label28.Location = new System.Drawing.Point(49, 5);
			this.label28.Name = "label28";
			this.label28.Size = new System.Drawing.Size(77, 13);
			this.label28.TabIndex = 16;
			this.label28.Text = "Negligible Risk";
			// 
			// label31
			// 
			this.label31.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.label31.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.label31.Location = new System.Drawing.Point(244, 5);
			this.label31.Name = "label31";
			this.label31.Size = new System.Drawing.Size(81, 13);
			this.label31.TabIndex = 120;
			this.label31.Text = "ALARP Region";
			this.label31.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// label27
			// 
			this.label27.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.label27.AutoSize = true;
			this.label27.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.label27.Location = new System.Drawing.Point(460, 5);
			this.label27.Name = "label27";
			this.label27.Size = new System.Drawing.Size(80, 13);
			this.label27.TabIndex = 15;
			this.label27.Text = "Intolerable Risk";
			// 
			// highlighter1
			// 
			this.highlighter1.ContainerControl = this;
			this.highlighter1.LicenseKey = "YOUR-DOTNETBAR-LICENSE-KEY";
			// 
			// UserControlRiskRegionIndividual
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.panelTargetRange);
			this.Name = "UserControlRiskRegion";
			this.Size = new System.Drawing.Size(599, 86);
			this.Resize += new System.EventHandler(this.UserControlRiskRegion_Resize);
			this.panelTargetRange.ResumeLayout(false);
			this.panelTargetRange.PerformLayout();
			this.panelDesignProbabilityFatality.ResumeLayout(false);
			this.panelDesignProbabilityFatality.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxArrow)).EndInit();
			this.panelRiskRange.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxRiskIntolerable)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxRiskNegligible)).EndInit();
			this.ResumeLayout(false);

		}

		#endregion

		private System.Windows.Forms.Panel panelTargetRange;
		private System.Windows.Forms.Panel panelDesignProbabilityFatality;
		private System.Windows.Forms.Label label32;
		private System.Windows.Forms.Label label35;
		private System.Windows.Forms.Label labelDesignFatality;
		private System.Windows.Forms.PictureBox pictureBoxArrow;
		private System.Windows.Forms.Label label33;
		private System.Windows.Forms.Label labelMaxTargetRange;
		private System.Windows.Forms.Label labelMinTargetRange;
		private System.Windows.Forms.Panel panelRiskRange;
		private DevComponents.DotNetBar.PanelEx panelAlaraRegion;
		private System.Windows.Forms.PictureBox pictureBoxRiskIntolerable;
		private System.Windows.Forms.PictureBox pictureBoxRiskNegligible;
		private System.Windows.Forms.Label label28;
		private System.Windows.Forms.Label label31;
		private System.Windows.Forms.Label label27;
		private DevComponents.DotNetBar.Validator.Highlighter highlighter1;
	}
}
