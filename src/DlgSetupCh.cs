/*
 * Lets the user pick one channel of a device's inputs or outputs from a drop-down list. The choice
 * is kept in nCh for the caller to read after the dialog closes.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace XConsole
{
	public class DlgSetupCh : System.Windows.Forms.Form
	{
		private System.ComponentModel.Container components = null;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.ComboBox comboBoxCh;
		private System.Windows.Forms.Button buttonOK;
		private System.Windows.Forms.Button buttonCancel;

		public int nCh;

		public DlgSetupCh(Doc _doc, int _nDev, int _nIO, int _nCh)
		{
			InitializeComponent();

			int nCount;
			string strIO;
			// nIO 0 means inputs; any other value means outputs.
			if(_nIO == 0)
			{
				nCount = _doc.nDevChInCount[_nDev];
				strIO = "In ";
			}
			else
			{
				nCount = _doc.nDevChOutCount[_nDev];
				strIO = "Out ";
			}
			for(int i = 0; i < nCount; i++)
			{
				comboBoxCh.Items.Add(strIO + (i + 1).ToString() + "  " + _doc.DatGetStr("Int_NCH0", _nDev, _nIO, i, 0, false));
			}
			// nCh keeps the passed value even when it is out of range and no item is selected, so
			// the caller gets it back unchanged unless the user picks.
			nCh = _nCh;
			if(nCh >= 0 && nCh < nCount)
			{
				comboBoxCh.SelectedIndex = nCh;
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
			this.label1 = new System.Windows.Forms.Label();
			this.comboBoxCh = new System.Windows.Forms.ComboBox();
			this.buttonOK = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(14, 19);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(47, 12);
			this.label1.TabIndex = 0;
			this.label1.Text = "Channel";
			// 
			// comboBoxCh
			// 
			this.comboBoxCh.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxCh.FormattingEnabled = true;
			this.comboBoxCh.Location = new System.Drawing.Point(80, 16);
			this.comboBoxCh.Name = "comboBoxCh";
			this.comboBoxCh.Size = new System.Drawing.Size(140, 20);
			this.comboBoxCh.TabIndex = 1;
			this.comboBoxCh.SelectedIndexChanged += new System.EventHandler(this.OnChChanged);
			// 
			// buttonOK
			// 
			this.buttonOK.BackColor = System.Drawing.SystemColors.Control;
			this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonOK.Location = new System.Drawing.Point(44, 50);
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
			this.buttonCancel.Location = new System.Drawing.Point(137, 50);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(83, 28);
			this.buttonCancel.TabIndex = 3;
			this.buttonCancel.Text = "Cancel";
			this.buttonCancel.UseVisualStyleBackColor = true;
			// 
			// DlgSetupCh
			// 
			this.AcceptButton = this.buttonOK;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.SystemColors.ControlDark;
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(234, 88);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.comboBoxCh);
			this.Controls.Add(this.buttonOK);
			this.Controls.Add(this.buttonCancel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "DlgSetupCh";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Change Channel";
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		private void OnChChanged(object sender, System.EventArgs e)
		{
			nCh = comboBoxCh.SelectedIndex;
		}
	}
}
