/*
 * Shows a Graph Options dialog whose check boxes choose which channels and which plots (PEQ, GEQ,
 * magnitude, phase) a graph shows. The constructor labels the eight channel boxes for one device's
 * inputs or outputs and enables only those the device has. The dialog stores nothing itself: OK
 * and Cancel only set DialogResult, and the check boxes are public so the caller can set and read
 * them.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace XConsole
{
	public class DlgSetupSysWnd : System.Windows.Forms.Form
	{
		private System.ComponentModel.Container components = null;
		private System.Windows.Forms.GroupBox groupBoxCh;
		private System.Windows.Forms.GroupBox groupBoxPlot;
		private System.Windows.Forms.Button buttonOK;
		private System.Windows.Forms.Button buttonCancel;
		public System.Windows.Forms.CheckBox checkBoxPlot1;
		public System.Windows.Forms.CheckBox checkBoxPlot2;
		public System.Windows.Forms.CheckBox checkBoxPlot3;
		public System.Windows.Forms.CheckBox checkBoxPlot4;
		public System.Windows.Forms.CheckBox checkBoxPlot5;
		public System.Windows.Forms.CheckBox checkBoxPlot6;
		public System.Windows.Forms.CheckBox checkBoxPlot7;
		public System.Windows.Forms.CheckBox checkBoxPlot8;
		public System.Windows.Forms.CheckBox checkBoxPEQ;
		public System.Windows.Forms.CheckBox checkBoxGEQ;
		public System.Windows.Forms.CheckBox checkBoxMag;
		public System.Windows.Forms.CheckBox checkBoxPhase;

		public DlgSetupSysWnd(WndUsr _parent, Doc _doc, Sys _sys, int _nDev)
		{
			InitializeComponent();

			// The graph plots the channels of its window's side
			CheckBox[] checkBoxPlot = { checkBoxPlot1, checkBoxPlot2, checkBoxPlot3, checkBoxPlot4, checkBoxPlot5, checkBoxPlot6, checkBoxPlot7, checkBoxPlot8 };
			// nIO 0 picks the device's input count and any other value its output count; e.g. a
			// device with 6 outputs leaves boxes 7 and 8 disabled, and a count above 8 enables all
			// eight.
			int nCount = (_parent.nIO == 0) ? _doc.nDevChInCount[_nDev] : _doc.nDevChOutCount[_nDev];
			for(int i = 0; i < checkBoxPlot.Length; i++)
			{
				checkBoxPlot[i].Text = ((_parent.nIO == 0) ? "In " : "Out ") + _sys.NumToStr(i + 1);
				checkBoxPlot[i].Enabled = i < nCount;
			}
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
			this.groupBoxCh = new System.Windows.Forms.GroupBox();
			this.groupBoxPlot = new System.Windows.Forms.GroupBox();
			this.checkBoxPlot1 = new System.Windows.Forms.CheckBox();
			this.checkBoxPlot2 = new System.Windows.Forms.CheckBox();
			this.checkBoxPlot3 = new System.Windows.Forms.CheckBox();
			this.checkBoxPlot4 = new System.Windows.Forms.CheckBox();
			this.checkBoxPlot5 = new System.Windows.Forms.CheckBox();
			this.checkBoxPlot6 = new System.Windows.Forms.CheckBox();
			this.checkBoxPlot7 = new System.Windows.Forms.CheckBox();
			this.checkBoxPlot8 = new System.Windows.Forms.CheckBox();
			this.checkBoxPEQ = new System.Windows.Forms.CheckBox();
			this.checkBoxGEQ = new System.Windows.Forms.CheckBox();
			this.checkBoxMag = new System.Windows.Forms.CheckBox();
			this.checkBoxPhase = new System.Windows.Forms.CheckBox();
			this.buttonOK = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.groupBoxCh.SuspendLayout();
			this.groupBoxPlot.SuspendLayout();
			this.SuspendLayout();
			// 
			// groupBoxCh
			// 
			this.groupBoxCh.BackColor = System.Drawing.Color.Transparent;
			this.groupBoxCh.Controls.Add(this.checkBoxPlot1);
			this.groupBoxCh.Controls.Add(this.checkBoxPlot2);
			this.groupBoxCh.Controls.Add(this.checkBoxPlot3);
			this.groupBoxCh.Controls.Add(this.checkBoxPlot4);
			this.groupBoxCh.Controls.Add(this.checkBoxPlot5);
			this.groupBoxCh.Controls.Add(this.checkBoxPlot6);
			this.groupBoxCh.Controls.Add(this.checkBoxPlot7);
			this.groupBoxCh.Controls.Add(this.checkBoxPlot8);
			this.groupBoxCh.Location = new System.Drawing.Point(8, 6);
			this.groupBoxCh.Name = "groupBoxCh";
			this.groupBoxCh.Size = new System.Drawing.Size(176, 110);
			this.groupBoxCh.TabIndex = 0;
			this.groupBoxCh.TabStop = false;
			this.groupBoxCh.Text = "Channels";
			// 
			// groupBoxPlot
			// 
			this.groupBoxPlot.BackColor = System.Drawing.Color.Transparent;
			this.groupBoxPlot.Controls.Add(this.checkBoxPEQ);
			this.groupBoxPlot.Controls.Add(this.checkBoxGEQ);
			this.groupBoxPlot.Controls.Add(this.checkBoxMag);
			this.groupBoxPlot.Controls.Add(this.checkBoxPhase);
			this.groupBoxPlot.Location = new System.Drawing.Point(192, 6);
			this.groupBoxPlot.Name = "groupBoxPlot";
			this.groupBoxPlot.Size = new System.Drawing.Size(124, 110);
			this.groupBoxPlot.TabIndex = 1;
			this.groupBoxPlot.TabStop = false;
			this.groupBoxPlot.Text = "Plot";
			// 
			// checkBoxPlot1
			// 
			this.checkBoxPlot1.Location = new System.Drawing.Point(12, 18);
			this.checkBoxPlot1.Name = "checkBoxPlot1";
			this.checkBoxPlot1.Size = new System.Drawing.Size(76, 20);
			this.checkBoxPlot1.TabIndex = 0;
			this.checkBoxPlot1.Text = "Ch 1";
			// 
			// checkBoxPlot2
			// 
			this.checkBoxPlot2.Location = new System.Drawing.Point(12, 40);
			this.checkBoxPlot2.Name = "checkBoxPlot2";
			this.checkBoxPlot2.Size = new System.Drawing.Size(76, 20);
			this.checkBoxPlot2.TabIndex = 1;
			this.checkBoxPlot2.Text = "Ch 2";
			// 
			// checkBoxPlot3
			// 
			this.checkBoxPlot3.Location = new System.Drawing.Point(12, 62);
			this.checkBoxPlot3.Name = "checkBoxPlot3";
			this.checkBoxPlot3.Size = new System.Drawing.Size(76, 20);
			this.checkBoxPlot3.TabIndex = 2;
			this.checkBoxPlot3.Text = "Ch 3";
			// 
			// checkBoxPlot4
			// 
			this.checkBoxPlot4.Location = new System.Drawing.Point(12, 84);
			this.checkBoxPlot4.Name = "checkBoxPlot4";
			this.checkBoxPlot4.Size = new System.Drawing.Size(76, 20);
			this.checkBoxPlot4.TabIndex = 3;
			this.checkBoxPlot4.Text = "Ch 4";
			// 
			// checkBoxPlot5
			// 
			this.checkBoxPlot5.Location = new System.Drawing.Point(92, 18);
			this.checkBoxPlot5.Name = "checkBoxPlot5";
			this.checkBoxPlot5.Size = new System.Drawing.Size(76, 20);
			this.checkBoxPlot5.TabIndex = 4;
			this.checkBoxPlot5.Text = "Ch 5";
			// 
			// checkBoxPlot6
			// 
			this.checkBoxPlot6.Location = new System.Drawing.Point(92, 40);
			this.checkBoxPlot6.Name = "checkBoxPlot6";
			this.checkBoxPlot6.Size = new System.Drawing.Size(76, 20);
			this.checkBoxPlot6.TabIndex = 5;
			this.checkBoxPlot6.Text = "Ch 6";
			// 
			// checkBoxPlot7
			// 
			this.checkBoxPlot7.Location = new System.Drawing.Point(92, 62);
			this.checkBoxPlot7.Name = "checkBoxPlot7";
			this.checkBoxPlot7.Size = new System.Drawing.Size(76, 20);
			this.checkBoxPlot7.TabIndex = 6;
			this.checkBoxPlot7.Text = "Ch 7";
			// 
			// checkBoxPlot8
			// 
			this.checkBoxPlot8.Location = new System.Drawing.Point(92, 84);
			this.checkBoxPlot8.Name = "checkBoxPlot8";
			this.checkBoxPlot8.Size = new System.Drawing.Size(76, 20);
			this.checkBoxPlot8.TabIndex = 7;
			this.checkBoxPlot8.Text = "Ch 8";
			// 
			// checkBoxPEQ
			// 
			this.checkBoxPEQ.Location = new System.Drawing.Point(12, 18);
			this.checkBoxPEQ.Name = "checkBoxPEQ";
			this.checkBoxPEQ.Size = new System.Drawing.Size(100, 20);
			this.checkBoxPEQ.TabIndex = 0;
			this.checkBoxPEQ.Text = "PEQ";
			// 
			// checkBoxGEQ
			// 
			this.checkBoxGEQ.Location = new System.Drawing.Point(12, 40);
			this.checkBoxGEQ.Name = "checkBoxGEQ";
			this.checkBoxGEQ.Size = new System.Drawing.Size(100, 20);
			this.checkBoxGEQ.TabIndex = 1;
			this.checkBoxGEQ.Text = "GEQ";
			// 
			// checkBoxMag
			// 
			this.checkBoxMag.Location = new System.Drawing.Point(12, 62);
			this.checkBoxMag.Name = "checkBoxMag";
			this.checkBoxMag.Size = new System.Drawing.Size(100, 20);
			this.checkBoxMag.TabIndex = 2;
			this.checkBoxMag.Text = "Magnitude";
			// 
			// checkBoxPhase
			// 
			this.checkBoxPhase.Location = new System.Drawing.Point(12, 84);
			this.checkBoxPhase.Name = "checkBoxPhase";
			this.checkBoxPhase.Size = new System.Drawing.Size(100, 20);
			this.checkBoxPhase.TabIndex = 3;
			this.checkBoxPhase.Text = "Phase";
			// 
			// buttonOK
			// 
			this.buttonOK.BackColor = System.Drawing.SystemColors.Control;
			this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonOK.Location = new System.Drawing.Point(140, 126);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Size = new System.Drawing.Size(83, 28);
			this.buttonOK.TabIndex = 2;
			this.buttonOK.Text = "OK";
			this.buttonOK.UseVisualStyleBackColor = true;
			// 
			// buttonCancel
			// 
			this.buttonCancel.BackColor = System.Drawing.SystemColors.Control;
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(233, 126);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(83, 28);
			this.buttonCancel.TabIndex = 3;
			this.buttonCancel.Text = "Cancel";
			this.buttonCancel.UseVisualStyleBackColor = true;
			// 
			// DlgSetupSysWnd
			// 
			this.AcceptButton = this.buttonOK;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.SystemColors.ControlDark;
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(324, 164);
			this.Controls.Add(this.groupBoxCh);
			this.Controls.Add(this.groupBoxPlot);
			this.Controls.Add(this.buttonOK);
			this.Controls.Add(this.buttonCancel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "DlgSetupSysWnd";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Graph Options";
			this.groupBoxCh.ResumeLayout(false);
			this.groupBoxPlot.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
	}
}
