/*
 * Edits the four parts of the wall panel's IP address kept in doc.nXPanelIP, with one text box per
 * part from left to right. OnLoad shows the stored numbers when the dialog opens, and OnOK parses
 * the boxes back through sys.StrToInt32. Cancel or Escape skips OnOK, so the stored address stays
 * unchanged.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace XConsole
{
	public class DlgSetupXPanel : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.Label labelIP;
		private System.Windows.Forms.TextBox textBoxIP1;
		private System.Windows.Forms.TextBox textBoxIP2;
		private System.Windows.Forms.TextBox textBoxIP3;
		private System.Windows.Forms.TextBox textBoxIP4;
		private System.Windows.Forms.Button buttonOK;
		private System.Windows.Forms.Button buttonCancel;

		private Sys sys;
		private Doc doc;

		public DlgSetupXPanel(Sys _sys, Doc _doc)
		{
			sys = _sys;
			doc = _doc;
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
			this.labelIP = new System.Windows.Forms.Label();
			this.textBoxIP1 = new System.Windows.Forms.TextBox();
			this.textBoxIP2 = new System.Windows.Forms.TextBox();
			this.textBoxIP3 = new System.Windows.Forms.TextBox();
			this.textBoxIP4 = new System.Windows.Forms.TextBox();
			this.buttonOK = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// labelIP
			// 
			this.labelIP.AutoSize = true;
			this.labelIP.Location = new System.Drawing.Point(12, 20);
			this.labelIP.Name = "labelIP";
			this.labelIP.Size = new System.Drawing.Size(90, 12);
			this.labelIP.TabIndex = 6;
			this.labelIP.Text = "WallPanel IP";
			// 
			// textBoxIP1
			// 
			this.textBoxIP1.Location = new System.Drawing.Point(100, 16);
			this.textBoxIP1.MaxLength = 3;
			this.textBoxIP1.Name = "textBoxIP1";
			this.textBoxIP1.Size = new System.Drawing.Size(34, 19);
			this.textBoxIP1.TabIndex = 0;
			// 
			// textBoxIP2
			// 
			this.textBoxIP2.Location = new System.Drawing.Point(140, 16);
			this.textBoxIP2.MaxLength = 3;
			this.textBoxIP2.Name = "textBoxIP2";
			this.textBoxIP2.Size = new System.Drawing.Size(34, 19);
			this.textBoxIP2.TabIndex = 1;
			// 
			// textBoxIP3
			// 
			this.textBoxIP3.Location = new System.Drawing.Point(180, 16);
			this.textBoxIP3.MaxLength = 3;
			this.textBoxIP3.Name = "textBoxIP3";
			this.textBoxIP3.Size = new System.Drawing.Size(34, 19);
			this.textBoxIP3.TabIndex = 2;
			// 
			// textBoxIP4
			// 
			this.textBoxIP4.Location = new System.Drawing.Point(220, 16);
			this.textBoxIP4.MaxLength = 3;
			this.textBoxIP4.Name = "textBoxIP4";
			this.textBoxIP4.Size = new System.Drawing.Size(34, 19);
			this.textBoxIP4.TabIndex = 3;
			// 
			// buttonOK
			// 
			this.buttonOK.BackColor = System.Drawing.SystemColors.Control;
			this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonOK.Location = new System.Drawing.Point(12, 52);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Size = new System.Drawing.Size(100, 28);
			this.buttonOK.TabIndex = 4;
			this.buttonOK.Text = "OK";
			this.buttonOK.UseVisualStyleBackColor = true;
			this.buttonOK.Click += new System.EventHandler(this.OnOK);
			// 
			// buttonCancel
			// 
			this.buttonCancel.BackColor = System.Drawing.SystemColors.Control;
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(156, 52);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(100, 28);
			this.buttonCancel.TabIndex = 5;
			this.buttonCancel.Text = "Cancel";
			this.buttonCancel.UseVisualStyleBackColor = true;
			// 
			// DlgSetupXPanel
			// 
			this.AcceptButton = this.buttonOK;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.SystemColors.ControlDark;
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(268, 92);
			this.Controls.Add(this.labelIP);
			this.Controls.Add(this.textBoxIP1);
			this.Controls.Add(this.textBoxIP2);
			this.Controls.Add(this.textBoxIP3);
			this.Controls.Add(this.textBoxIP4);
			this.Controls.Add(this.buttonOK);
			this.Controls.Add(this.buttonCancel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "DlgSetupXPanel";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "WallPanel Setup";
			this.Load += new System.EventHandler(this.OnLoad);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		private void OnLoad(object sender, System.EventArgs e)
		{
			// The boxes are filled at Load rather than in the constructor, so they show the
			// address as it is when the dialog appears.
			textBoxIP1.Text = sys.NumToStr(doc.nXPanelIP[0]);
			textBoxIP2.Text = sys.NumToStr(doc.nXPanelIP[1]);
			textBoxIP3.Text = sys.NumToStr(doc.nXPanelIP[2]);
			textBoxIP4.Text = sys.NumToStr(doc.nXPanelIP[3]);
		}

		private void OnOK(object sender, System.EventArgs e)
		{
			doc.nXPanelIP[0] = sys.StrToInt32(textBoxIP1.Text);
			doc.nXPanelIP[1] = sys.StrToInt32(textBoxIP2.Text);
			doc.nXPanelIP[2] = sys.StrToInt32(textBoxIP3.Text);
			doc.nXPanelIP[3] = sys.StrToInt32(textBoxIP4.Text);
		}
	}
}
