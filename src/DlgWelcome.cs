/*
 * Shows either a greeting or a device search in one dialog, chosen by the mode passed in. In
 * search mode OnLoad starts a 500 ms timer. Each tick rebuilds the list of connected ports from
 * the parent frame, until the sixth tick stops the timer and shows the final result.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace XConsole
{
	public class DlgWelcome : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.Label labelText;
		private System.Windows.Forms.Button buttonOK;
		private System.Windows.Forms.Timer timerSearch;

		private WndFrame parent;
		private int nMode;
		private int nTick;

		// nMode 1: greeting; 4: waits for the devices to announce themselves and lists the ones found
		public DlgWelcome(WndFrame _parent, int _nMode)
		{
			parent = _parent;
			nMode = _nMode;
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
			this.components = new System.ComponentModel.Container();
			this.labelText = new System.Windows.Forms.Label();
			this.buttonOK = new System.Windows.Forms.Button();
			this.timerSearch = new System.Windows.Forms.Timer(this.components);
			this.SuspendLayout();
			// 
			// labelText
			// 
			this.labelText.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold);
			this.labelText.Location = new System.Drawing.Point(12, 12);
			this.labelText.Name = "labelText";
			this.labelText.Size = new System.Drawing.Size(336, 300);
			this.labelText.TabIndex = 1;
			this.labelText.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// buttonOK
			// 
			this.buttonOK.BackColor = System.Drawing.SystemColors.Control;
			this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonOK.Location = new System.Drawing.Point(130, 322);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Size = new System.Drawing.Size(100, 28);
			this.buttonOK.TabIndex = 0;
			this.buttonOK.Text = "OK";
			this.buttonOK.UseVisualStyleBackColor = true;
			// 
			// timerSearch
			// 
			this.timerSearch.Interval = 500;
			this.timerSearch.Tick += new System.EventHandler(this.OnTimer);
			// 
			// DlgWelcome
			// 
			this.AcceptButton = this.buttonOK;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.SystemColors.ControlDark;
			this.CancelButton = this.buttonOK;
			this.ClientSize = new System.Drawing.Size(360, 360);
			this.Controls.Add(this.buttonOK);
			this.Controls.Add(this.labelText);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "DlgWelcome";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Welcome";
			this.Load += new System.EventHandler(this.OnLoad);
			this.ResumeLayout(false);

		}
		#endregion

		private void OnLoad(object sender, System.EventArgs e)
		{
			// Any mode other than 1 runs the search.
			if(nMode == 1)
			{
				labelText.Text = "Welcome to DALVITRA Console\n\nSoftware v9.07";
			}
			else
			{
				Text = "Device Search";
				labelText.Text = "Searching for devices...";
				timerSearch.Start();
			}
		}

		// About three seconds for the devices to announce themselves, the ones found shown as they come
		private void OnTimer(object sender, System.EventArgs e)
		{
			string str = "";
			for(int i=0;i<16;i++)
			{
				if(parent.port[i].isConnected())
				{
					str += "Device " + (i+1) + ": " + parent.doc.strDevName[i] + "\n";
				}
			}
			// nTick counts ticks from 1 and is never reset. Ticks 1 to 5 show the interim list,
			// and tick 6, 3000 ms after Start, shows the final one.
			if(++nTick < 6)
			{
				labelText.Text = "Searching for devices...\n\n" + str;
			}
			else
			{
				timerSearch.Stop();
				labelText.Text = (str == "") ? "No device found" : "Devices found:\n\n" + str;
			}
		}
	}
}
