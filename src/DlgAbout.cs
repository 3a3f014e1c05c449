/*
 * About dialog with fixed version text. When it loads, it lists each device whose Int_CommOnline
 * item is 1, by number, name and product name, or a note that none is connected.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace XConsole
{
	public class DlgAbout : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.Label labelVersion;
		private System.Windows.Forms.Label labelDev;
		private System.Windows.Forms.Button buttonOK;

		private Sys sys;
		private Doc doc;

		public DlgAbout(Doc _doc, Sys _sys)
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
			this.labelVersion = new System.Windows.Forms.Label();
			this.labelDev = new System.Windows.Forms.Label();
			this.buttonOK = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// labelVersion
			// 
			this.labelVersion.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold);
			this.labelVersion.Location = new System.Drawing.Point(12, 12);
			this.labelVersion.Name = "labelVersion";
			this.labelVersion.Size = new System.Drawing.Size(376, 40);
			this.labelVersion.TabIndex = 1;
			this.labelVersion.Text = "DALVITRA Console\nSoftware v9.07";
			this.labelVersion.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// labelDev
			// 
			this.labelDev.Location = new System.Drawing.Point(12, 60);
			this.labelDev.Name = "labelDev";
			this.labelDev.Size = new System.Drawing.Size(376, 230);
			this.labelDev.TabIndex = 2;
			// 
			// buttonOK
			// 
			this.buttonOK.BackColor = System.Drawing.SystemColors.Control;
			this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonOK.Location = new System.Drawing.Point(150, 298);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Size = new System.Drawing.Size(100, 28);
			this.buttonOK.TabIndex = 0;
			this.buttonOK.Text = "OK";
			this.buttonOK.UseVisualStyleBackColor = true;
			// 
			// DlgAbout
			// 
			this.AcceptButton = this.buttonOK;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.SystemColors.ControlDark;
			this.CancelButton = this.buttonOK;
			this.ClientSize = new System.Drawing.Size(400, 336);
			this.Controls.Add(this.labelVersion);
			this.Controls.Add(this.labelDev);
			this.Controls.Add(this.buttonOK);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "DlgAbout";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "About";
			this.Load += new System.EventHandler(this.OnLoad);
			this.ResumeLayout(false);

		}
		#endregion

		private void OnLoad(object sender, System.EventArgs e)
		{
			string str = "";
			// Int_DevMax is read on each pass; if absent it reads -1 and no device is listed.
			for(int i=0;i<doc.config.GetParamInt("Int_DevMax");i++)
			{
				// Only exactly 1 counts; any other value, or -1 for a missing item, is treated as
				// offline.
				if(doc.config.GetParamInt("Int_CommOnline",i) == 1)
				{
					str += "Device " + sys.NumToStr(i+1) + ": " + doc.strDevName[i] + "   " + doc.strDevProductName[i] + "\n";
				}
			}
			labelDev.Text = (str == "") ? "No device connected" : str;
		}
	}
}
