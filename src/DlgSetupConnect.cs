/*
 * Shows each of the 16 devices' connection settings as one line of a list box. The caller fills
 * the public fields before showing it, since OnLoad reads them.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace XConsole
{
	public class DlgSetupConnect : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.Label labelType;
		private System.Windows.Forms.ListBox listBoxPort;
		private System.Windows.Forms.Button buttonOK;
		private System.Windows.Forms.Button buttonCancel;

		// Filled by WndFrame.MenuConnect and read back on OK
		public int nType;
		public bool[] bOnline = new bool[16];
		public int[] nPort = new int[16];
		public int[,] nIP = new int[16,4];
		public bool[] bComPortAvailable = new bool[256];

		public DlgSetupConnect()
		{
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
			this.labelType = new System.Windows.Forms.Label();
			this.listBoxPort = new System.Windows.Forms.ListBox();
			this.buttonOK = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// labelType
			// 
			this.labelType.AutoSize = true;
			this.labelType.Location = new System.Drawing.Point(12, 12);
			this.labelType.Name = "labelType";
			this.labelType.Size = new System.Drawing.Size(100, 12);
			this.labelType.TabIndex = 3;
			// 
			// listBoxPort
			// 
			this.listBoxPort.Location = new System.Drawing.Point(12, 32);
			this.listBoxPort.Name = "listBoxPort";
			this.listBoxPort.Size = new System.Drawing.Size(296, 220);
			this.listBoxPort.TabIndex = 2;
			// 
			// buttonOK
			// 
			this.buttonOK.BackColor = System.Drawing.SystemColors.Control;
			this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonOK.Location = new System.Drawing.Point(52, 262);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Size = new System.Drawing.Size(100, 28);
			this.buttonOK.TabIndex = 0;
			this.buttonOK.Text = "OK";
			this.buttonOK.UseVisualStyleBackColor = true;
			// 
			// buttonCancel
			// 
			this.buttonCancel.BackColor = System.Drawing.SystemColors.Control;
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(168, 262);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(100, 28);
			this.buttonCancel.TabIndex = 1;
			this.buttonCancel.Text = "Cancel";
			this.buttonCancel.UseVisualStyleBackColor = true;
			// 
			// DlgSetupConnect
			// 
			this.AcceptButton = this.buttonOK;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.SystemColors.ControlDark;
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(320, 300);
			this.Controls.Add(this.labelType);
			this.Controls.Add(this.listBoxPort);
			this.Controls.Add(this.buttonOK);
			this.Controls.Add(this.buttonCancel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "DlgSetupConnect";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Port Connection";
			this.Load += new System.EventHandler(this.OnLoad);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		private void OnLoad(object sender, System.EventArgs e)
		{
			// nType 0 is shown as serial; any other value as network.
			labelType.Text = (nType == 0) ? "Connection: Serial" : "Connection: Network";
			for(int i=0;i<16;i++)
			{
				// Ports are stored 0-based, so port 0 shows as COM1. The list only displays;
				// nothing in this dialog changes the fields.
				listBoxPort.Items.Add("Device " + (i+1) + (bOnline[i] ? "  Online" : "  Offline") + "  COM" + (nPort[i]+1)
					+ "  IP " + nIP[i,0] + "." + nIP[i,1] + "." + nIP[i,2] + "." + nIP[i,3]);
			}
		}
	}
}
