/*
 * Takes a new master password of up to four characters, typed twice into masked boxes. OK is
 * enabled only while both boxes hold the same text. The entry is left in the public
 * textBoxMasterPassword, and nothing here writes to doc.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace XConsole
{
	public class DlgSetupSecurity : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.Label labelPassword;
		public System.Windows.Forms.TextBox textBoxMasterPassword;
		private System.Windows.Forms.Label labelConfirm;
		private System.Windows.Forms.TextBox textBoxConfirm;
		private System.Windows.Forms.Button buttonOK;
		private System.Windows.Forms.Button buttonCancel;

		private Sys sys;
		private Doc doc;

		public DlgSetupSecurity(Doc _doc, Sys _sys)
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
			this.labelPassword = new System.Windows.Forms.Label();
			this.textBoxMasterPassword = new System.Windows.Forms.TextBox();
			this.labelConfirm = new System.Windows.Forms.Label();
			this.textBoxConfirm = new System.Windows.Forms.TextBox();
			this.buttonOK = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// labelPassword
			// 
			this.labelPassword.AutoSize = true;
			this.labelPassword.Location = new System.Drawing.Point(12, 20);
			this.labelPassword.Name = "labelPassword";
			this.labelPassword.Size = new System.Drawing.Size(90, 12);
			this.labelPassword.TabIndex = 4;
			this.labelPassword.Text = "New password";
			// 
			// textBoxMasterPassword
			// 
			this.textBoxMasterPassword.Location = new System.Drawing.Point(130, 16);
			this.textBoxMasterPassword.MaxLength = 4;
			this.textBoxMasterPassword.Name = "textBoxMasterPassword";
			this.textBoxMasterPassword.PasswordChar = '*';
			this.textBoxMasterPassword.Size = new System.Drawing.Size(100, 19);
			this.textBoxMasterPassword.TabIndex = 0;
			this.textBoxMasterPassword.TextChanged += new System.EventHandler(this.OnTextChanged);
			// 
			// labelConfirm
			// 
			this.labelConfirm.AutoSize = true;
			this.labelConfirm.Location = new System.Drawing.Point(12, 48);
			this.labelConfirm.Name = "labelConfirm";
			this.labelConfirm.Size = new System.Drawing.Size(90, 12);
			this.labelConfirm.TabIndex = 5;
			this.labelConfirm.Text = "Confirm password";
			// 
			// textBoxConfirm
			// 
			this.textBoxConfirm.Location = new System.Drawing.Point(130, 44);
			this.textBoxConfirm.MaxLength = 4;
			this.textBoxConfirm.Name = "textBoxConfirm";
			this.textBoxConfirm.PasswordChar = '*';
			this.textBoxConfirm.Size = new System.Drawing.Size(100, 19);
			this.textBoxConfirm.TabIndex = 1;
			this.textBoxConfirm.TextChanged += new System.EventHandler(this.OnTextChanged);
			// 
			// buttonOK
			// 
			this.buttonOK.BackColor = System.Drawing.SystemColors.Control;
			this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonOK.Location = new System.Drawing.Point(12, 80);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Size = new System.Drawing.Size(100, 28);
			this.buttonOK.TabIndex = 2;
			this.buttonOK.Text = "OK";
			this.buttonOK.UseVisualStyleBackColor = true;
			// 
			// buttonCancel
			// 
			this.buttonCancel.BackColor = System.Drawing.SystemColors.Control;
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(130, 80);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(100, 28);
			this.buttonCancel.TabIndex = 3;
			this.buttonCancel.Text = "Cancel";
			this.buttonCancel.UseVisualStyleBackColor = true;
			// 
			// DlgSetupSecurity
			// 
			this.AcceptButton = this.buttonOK;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.SystemColors.ControlDark;
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(244, 120);
			this.Controls.Add(this.labelPassword);
			this.Controls.Add(this.textBoxMasterPassword);
			this.Controls.Add(this.labelConfirm);
			this.Controls.Add(this.textBoxConfirm);
			this.Controls.Add(this.buttonOK);
			this.Controls.Add(this.buttonCancel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "DlgSetupSecurity";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Master Password";
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		// OK only while the two boxes match
		private void OnTextChanged(object sender, System.EventArgs e)
		{
			// Runs on every edit in either box. Both boxes start empty and so equal, and OK stays
			// enabled until one of them changes.
			buttonOK.Enabled = (textBoxMasterPassword.Text == textBoxConfirm.Text);
		}
	}
}
