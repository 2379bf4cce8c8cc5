/*
 * Shows one object name in a read-only text box, with buttons to delete the entry, toggle
 * edit/save, and optionally import the name from a risk assessment template. Callers call
 * Initialise first, which sets the old and new names and can start in edit mode; a null time base
 * mode removes the import button. Leaving edit mode copies the typed text into NewName and raises
 * CheckText, while entering it raises CheckSave. Delete clicks are passed on through InvokeDelete.
 * SaveRequired then compares the two names together with the NewEntry flag of the Tag.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using Argon.BatchProcessing;
using Argon.Properties;

namespace Argon.UserControls.BatchProcessing
{
	/// <summary>
	/// User Control containing all the necessary controls to maintain a Name List.
	/// </summary>
	public class UserControlObjectManager : System.Windows.Forms.UserControl
	{
		#region Private member variables
		private bool myDeleted;
		private bool myEditMode;
		/// <summary>
		/// Stays as given to Initialise so that SaveRequired can detect a rename; the text box
		/// tooltip also shows it.
		/// </summary>
		private string myOldName;
		private string myNewName;
		private CalculatorDataStructures.TimeBaseMode myTimeBaseMode;

		/// <summary>
		/// Optional callbacks raised by this control; each is null-checked before it is invoked.
		/// </summary>
		private EventHandler myCheckText;
		private EventHandler myCheckSave;
		private EventHandler myInvokeDelete;

        private System.Windows.Forms.TextBox txtName;
        private System.Windows.Forms.Button buttonDelete;
        private System.Windows.Forms.Button buttonEditSave;
        private System.ComponentModel.IContainer components;
		private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.ErrorProvider errorProvider1;
		private System.Windows.Forms.ToolTip toolTip2;
		private System.Windows.Forms.Button buttonImportFromTemplate;
		#endregion


		#region Public properties
		/// <summary>
		/// Eventhandler that gets executed when the delete button is clicked.
		/// </summary>
		public EventHandler InvokeDelete
		{
			get { return myInvokeDelete; }
			set { myInvokeDelete = value; }
		}

		/// <summary>
		/// Eventhandler that gets executed when entering edit mode.
		/// </summary>
		public EventHandler CheckSave
		{
			get { return myCheckSave; }
			set { myCheckSave = value; }
		}

		/// <summary>
		/// Eventhandler that gets executed when leaving edit mode.
		/// </summary>
		public EventHandler CheckText
		{
			get { return myCheckText; }
			set { myCheckText = value; }
		}

		/// <summary>
		/// Indicates wether the control has been marked as deleted.
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		public bool Deleted
		{
			get { return myDeleted; }
			set { myDeleted = value; }
		}

		/// <summary>
		/// Returns the "original" name of the object when just loaded.
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		public string OldName
		{
			get { return myOldName; }
			set { myOldName = value; }
		}

		/// <summary>
		/// Returns the "new" name of the object if one has been entered.
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		public string NewName
		{
			get { return myNewName; }
			set { myNewName = value; }
		}

		/// <summary>
		/// Returns false while editing, so unsaved typing never counts. Otherwise it returns true
		/// for a new entry, or when the names differ under a case-sensitive compare. For example,
		/// "Pump" versus "pump" gives true, while two null names compare equal and give false.
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		public bool SaveRequired
		{
			get
			{
				bool result = true;

				if (myEditMode)
				{
					result = false;
				}
				else
				{
					if ((this.Tag is IConfigManager) && (this.Tag as IConfigManager).NewEntry)
					{
						result = true;
					}
					else if (String.Compare(myOldName, myNewName, false) == 0)
					{
						result = false;
					}
				}

				return result;
			}
		}
		
		/// <summary>
		/// User Control BorderStyle.
		/// </summary>
		public BorderStyle ShowBorderStyle
		{
			get { return BorderStyle; }
			set { BorderStyle = value; }
		}

		/// <summary>
		/// Control the delete button.
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		public bool EnabledDeleteButton
		{
			get { return buttonDelete.Enabled; }
			set { buttonDelete.Enabled = value; }
		}

		/// <summary>
		/// Holds whatever SetErrorProvider last set; after a clear this is an empty string.
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		public string ErrorText
		{
			get { return this.errorProvider1.GetError(this.txtName); }
		}

		[System.ComponentModel.Browsable(false)]
		public bool EditMode
		{
			get { return myEditMode; }
		}

		[System.ComponentModel.Browsable(false)]
		public CalculatorDataStructures.TimeBaseMode TimeBaseMode
		{
			get{return myTimeBaseMode;}
			set{myTimeBaseMode=value;}
		}
		#endregion

		public UserControlObjectManager()
		{
			InitializeComponent();
			
			myTimeBaseMode = null;
			myDeleted = false;
			myEditMode = false;
			myOldName = null;
			myNewName = null;
			myCheckText = null;
			myCheckSave = null;
			myInvokeDelete = null;
		}


		#region Initialisation Method
		/// <summary>
		/// SwitchEditMode may raise CheckSave before the time base mode is stored, so handlers run
		/// during this call see the previous TimeBaseMode.
		/// </summary>
		public void Initialise(string objectName, bool enterEditMode, bool selectTextStart, CalculatorDataStructures.TimeBaseMode timeBaseMode)
		{
			myOldName = objectName;
			myNewName = objectName;
			txtName.Text = objectName;
			toolTip1.SetToolTip(txtName, "Original Name = " + myOldName);
			
			if (enterEditMode)
			{
				SwitchEditMode(selectTextStart);
			}

			myTimeBaseMode=timeBaseMode;

			if(timeBaseMode==null)
			{
				HideImportButton();
			}
		}

		/// <summary>
		/// Moves the text box's left edge onto the import button and widens the box by the same
		/// amount, so its right edge stays put. With the designer values, Left goes from 82 to 43
		/// and Width from 246 to 285.
		/// </summary>
		private void HideImportButton()
		{
			int oldLeft=txtName.Location.X;
			txtName.Location=new System.Drawing.Point(this.buttonImportFromTemplate.Location.X,this.txtName.Location.Y);
			txtName.Width=txtName.Width+(oldLeft-this.buttonImportFromTemplate.Location.X);
			buttonImportFromTemplate.Visible=false;
		}
		#endregion


        #region Controls Events

		private void buttonEditSave_Click(object sender, System.EventArgs e)
		{
			SwitchEditMode(false);
		}


		/// <summary>
		/// Toggles edit mode. On leaving, the box turns read-only, NewName captures the text and
		/// CheckText fires. On entering, the box is focused and the caret is placed, then CheckSave
		/// fires.
		/// </summary>
		private void SwitchEditMode(bool selectTextStart)
		{
			bool invokeCheckText = false;

			if (myEditMode)
			{
				buttonEditSave.Image = Resources.PencilTool_206;
			    buttonEditSave.BackColor = System.Drawing.Color.Transparent;
                
				txtName.ReadOnly = true;
				myNewName = txtName.Text;
				invokeCheckText = true;
			}
			else
			{
				buttonEditSave.Image = Resources.Save_6530;
                buttonEditSave.BackColor = System.Drawing.Color.Khaki;

                txtName.ReadOnly = false;
				txtName.Select();
				if (selectTextStart)
				{
					// Puts the caret at the very start with nothing selected; the else branch puts
					// it after the last character.
					txtName.Select(0,0);
				}
				else
				{
					txtName.Select(txtName.Text.Length, 0);
				}
			}

			// The flag is flipped before the callbacks run, so handlers reading EditMode see the
			// new state.
			myEditMode = !myEditMode;

			if (invokeCheckText)
			{
				if (myCheckText != null)
				{
					this.myCheckText(this, new EventArgs());
				}
			}
			else
			{
				if (myCheckSave != null)
				{
					this.myCheckSave(this, new EventArgs());
				}
			}

			DetermineEditSaveButtonTooltip();
		}


		private void DetermineEditSaveButtonTooltip()
		{
			if (this.myEditMode)
			{
				this.toolTip2.SetToolTip(this.buttonEditSave, "Save Changes");
			}
			else
			{
				this.toolTip2.SetToolTip(this.buttonEditSave, "Edit Name");
			}
		}
        

		/// <summary>
		/// A null or empty string clears the error icon. Any other text shows the error and toggles
		/// edit mode, which enters editing if the box was read-only.
		/// </summary>
		public void SetErrorProvider(string errorProviderText)
		{
			if (String.IsNullOrEmpty(errorProviderText))
			{
				errorProvider1.SetError(txtName, String.Empty);
			}
			else
			{
				errorProvider1.SetError(txtName, errorProviderText);

				SwitchEditMode(false);
			}
		}


		private void buttonDelete_Click(object sender, System.EventArgs e)
		{
			if (myInvokeDelete != null)
			{
				myInvokeDelete(this, new EventArgs());
			}
		}

		/// <summary>
		/// Replaces Tag with the chosen assessment. The previous Tag's NewEntry flag is copied
		/// across so SaveRequired still treats the row as new, and the import is marked. Both
		/// callbacks fire only outside edit mode; while editing, they fire later when
		/// SwitchEditMode ends the edit.
		/// </summary>
		private void buttonImportFromTemplate_Click(object sender,EventArgs e)
		{
			FormRiskAssessmentTemplate frm=new FormRiskAssessmentTemplate(true,myTimeBaseMode);

			if(frm.ShowDialog()==DialogResult.OK)
			{
				myNewName=frm.SelectedHazardAssessment.Name;
				txtName.Text=myNewName;
				bool saveFlag=(this.Tag as IConfigManager).NewEntry;
				this.Tag=frm.SelectedHazardAssessment;
				(this.Tag as IConfigManager).NewEntry=saveFlag;
				(this.Tag as IConfigManager).ImportedFromTemplate=true;
				
				if(!myEditMode)
				{
					if(myCheckText!=null)
					{
						myCheckText(this, new EventArgs());
					}
				
					if(myCheckSave!=null)
					{
						myCheckSave(this, new EventArgs());
					}
				}
			}
		}

		/// <summary>
		/// Double-clicking only starts editing; it never saves, because the check skips the call
		/// while editing.
		/// </summary>
		private void txtName_DoubleClick(object sender, System.EventArgs e)
		{
			if (!myEditMode)
			{
				SwitchEditMode(false);
			}
		}
        #endregion

        #region Component Designer generated code
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The components container owns both tooltips and the error provider, so disposing it
            // releases them.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }


		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            this.txtName = new System.Windows.Forms.TextBox();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.buttonImportFromTemplate = new System.Windows.Forms.Button();
            this.toolTip2 = new System.Windows.Forms.ToolTip(this.components);
            this.buttonEditSave = new System.Windows.Forms.Button();
            this.buttonDelete = new System.Windows.Forms.Button();
            this.errorProvider1 = new System.Windows.Forms.ErrorProvider(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit();
            this.SuspendLayout();
            // 
            // txtName
            // 
            this.txtName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.txtName.Location = new System.Drawing.Point(82, 6);
            this.txtName.Name = "txtName";
            this.txtName.ReadOnly = true;
            this.txtName.Size = new System.Drawing.Size(246, 20);
            this.txtName.TabIndex = 0;
            this.txtName.DoubleClick += new System.EventHandler(this.txtName_DoubleClick);
            // 
            // toolTip1
            // 
            this.toolTip1.ToolTipIcon = System.Windows.Forms.ToolTipIcon.Info;
            // 
            // buttonImportFromTemplate
            // 
            this.buttonImportFromTemplate.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonImportFromTemplate.Image = global::Argon.Properties.Resources.ImportOrLoad_8600;
            this.buttonImportFromTemplate.Location = new System.Drawing.Point(43, 6);
            this.buttonImportFromTemplate.Name = "buttonImportFromTemplate";
            this.buttonImportFromTemplate.Size = new System.Drawing.Size(33, 20);
            this.buttonImportFromTemplate.TabIndex = 3;
            this.buttonImportFromTemplate.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.toolTip1.SetToolTip(this.buttonImportFromTemplate, "Import from Template");
            this.buttonImportFromTemplate.UseVisualStyleBackColor = true;
            this.buttonImportFromTemplate.Click += new System.EventHandler(this.buttonImportFromTemplate_Click);
            // 
            // toolTip2
            // 
            this.toolTip2.AutoPopDelay = 5000;
            this.toolTip2.InitialDelay = 500;
            this.toolTip2.ReshowDelay = 500;
            // 
            // buttonEditSave
            // 
            this.buttonEditSave.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonEditSave.BackColor = System.Drawing.Color.Transparent;
            this.buttonEditSave.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonEditSave.Image = global::Argon.Properties.Resources.PencilTool_206;
            this.buttonEditSave.Location = new System.Drawing.Point(334, 6);
            this.buttonEditSave.Name = "buttonEditSave";
            this.buttonEditSave.Size = new System.Drawing.Size(33, 20);
            this.buttonEditSave.TabIndex = 2;
            this.buttonEditSave.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.toolTip2.SetToolTip(this.buttonEditSave, "Edit Name");
            this.buttonEditSave.UseVisualStyleBackColor = false;
            this.buttonEditSave.Click += new System.EventHandler(this.buttonEditSave_Click);
            // 
            // buttonDelete
            // 
            this.buttonDelete.Enabled = false;
            this.buttonDelete.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonDelete.Image = global::Argon.Properties.Resources.DeleteHS;
            this.buttonDelete.Location = new System.Drawing.Point(4, 6);
            this.buttonDelete.Name = "buttonDelete";
            this.buttonDelete.Size = new System.Drawing.Size(33, 20);
            this.buttonDelete.TabIndex = 1;
            this.buttonDelete.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.toolTip2.SetToolTip(this.buttonDelete, "Remove from Configuration");
            this.buttonDelete.UseVisualStyleBackColor = true;
            this.buttonDelete.Click += new System.EventHandler(this.buttonDelete_Click);
            // 
            // errorProvider1
            // 
            this.errorProvider1.ContainerControl = this;
            // 
            // UserControlObjectManager
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.Controls.Add(this.buttonImportFromTemplate);
            this.Controls.Add(this.buttonEditSave);
            this.Controls.Add(this.buttonDelete);
            this.Controls.Add(this.txtName);
            this.Name = "UserControlObjectManager";
            this.Size = new System.Drawing.Size(373, 32);
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion
	}
}
