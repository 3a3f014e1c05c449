/*
 * Lets the user pick a device count from 1 to 16 in a fixed-size modal dialog, preselecting the
 * count stored in the document's config. The combo box is public so its selection can be read from
 * outside; OK and Cancel only set the dialog result.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace XConsole
{
	public class DlgSetupDeviceList : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.Label labelDevMax;
		public System.Windows.Forms.ComboBox comboBoxDevMax;
		private System.Windows.Forms.Button buttonOK;
		private System.Windows.Forms.Button buttonCancel;

		private Sys sys;
		private Doc doc;

		public DlgSetupDeviceList(Doc _doc, Sys _sys)
		{
			doc = _doc;
			sys = _sys;
			InitializeComponent();
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.labelDevMax = new System.Windows.Forms.Label();
			this.comboBoxDevMax = new System.Windows.Forms.ComboBox();
			this.buttonOK = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// labelDevMax
			// 
			this.labelDevMax.AutoSize = true;
			this.labelDevMax.Location = new System.Drawing.Point(12, 20);
			this.labelDevMax.Name = "labelDevMax";
			this.labelDevMax.Size = new System.Drawing.Size(100, 12);
			this.labelDevMax.TabIndex = 3;
			this.labelDevMax.Text = "Number of devices";
			// 
			// comboBoxDevMax
			// 
			this.comboBoxDevMax.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxDevMax.Location = new System.Drawing.Point(130, 16);
			this.comboBoxDevMax.Name = "comboBoxDevMax";
			this.comboBoxDevMax.Size = new System.Drawing.Size(100, 20);
			this.comboBoxDevMax.TabIndex = 0;
			// 
			// buttonOK
			// 
			this.buttonOK.BackColor = System.Drawing.SystemColors.Control;
			this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonOK.Location = new System.Drawing.Point(12, 52);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Size = new System.Drawing.Size(100, 28);
			this.buttonOK.TabIndex = 1;
			this.buttonOK.Text = "OK";
			this.buttonOK.UseVisualStyleBackColor = true;
			// 
			// buttonCancel
			// 
			this.buttonCancel.BackColor = System.Drawing.SystemColors.Control;
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(130, 52);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(100, 28);
			this.buttonCancel.TabIndex = 2;
			this.buttonCancel.Text = "Cancel";
			this.buttonCancel.UseVisualStyleBackColor = true;
			// 
			// DlgSetupDeviceList
			// 
			this.AcceptButton = this.buttonOK;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.SystemColors.ControlDark;
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(244, 92);
			this.Controls.Add(this.labelDevMax);
			this.Controls.Add(this.comboBoxDevMax);
			this.Controls.Add(this.buttonOK);
			this.Controls.Add(this.buttonCancel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "DlgSetupDeviceList";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Device List";
			this.Load += new System.EventHandler(this.OnLoad);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		/// <summary>
		/// Fills entries for 1 to 16, so list index equals count minus one: an Int_DevMax of 4
		/// selects index 3, the fourth entry.
		/// </summary>
		private void OnLoad(object sender, System.EventArgs e)
		{
			for(int i=0;i<16;i++)
			{
				comboBoxDevMax.Items.Add(sys.NumToStr(i+1));
			}
			comboBoxDevMax.SelectedIndex = doc.config.GetParamInt("Int_DevMax")-1;
		}
	}
}
