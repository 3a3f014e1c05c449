/*
 * Device setup form whose constructor fills every field from the Doc, for the caller to read back.
 * Name and presets are indexed by _nDev, but the addresses and network ID come from single Doc
 * values. Below security level 3 the preset row is hidden and the form shrinks.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace XConsole
{
	public class DlgSetupDevice : System.Windows.Forms.Form
	{
		private System.ComponentModel.Container components = null;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.Button buttonOK;
		private System.Windows.Forms.Button buttonCancel;
		public System.Windows.Forms.TextBox textBoxName;
		public System.Windows.Forms.ComboBox comboBoxDevNum;
		public System.Windows.Forms.TextBox textBoxNetworkID;
		public System.Windows.Forms.ComboBox comboBoxPresets;
		/// <summary>
		/// Created by field initializers, so they exist when InitializeComponent places them.
		/// </summary>
		public TextBox textBoxIP1 = new TextBox(), textBoxIP2 = new TextBox(), textBoxIP3 = new TextBox(), textBoxIP4 = new TextBox();
		public TextBox textBoxGateway1 = new TextBox(), textBoxGateway2 = new TextBox(), textBoxGateway3 = new TextBox(), textBoxGateway4 = new TextBox();
		public TextBox textBoxSubnet1 = new TextBox(), textBoxSubnet2 = new TextBox(), textBoxSubnet3 = new TextBox(), textBoxSubnet4 = new TextBox();

		public DlgSetupDevice(Doc _doc, Sys _sys, int _nDev)
		{
			int i;
			InitializeComponent();

			textBoxName.Text = _doc.strDevName[_nDev];
			for(i = 0; i < 16; i++)
			{
				comboBoxDevNum.Items.Add(_sys.NumToStr(i + 1));
			}
			// Item k shows k + 1, so index _nDev selects the matching device number.
			comboBoxDevNum.SelectedIndex = _nDev;

			TextBox[] textBoxAddress = { textBoxIP1, textBoxIP2, textBoxIP3, textBoxIP4, textBoxGateway1, textBoxGateway2, textBoxGateway3, textBoxGateway4,
				textBoxSubnet1, textBoxSubnet2, textBoxSubnet3, textBoxSubnet4 };
			for(i = 0; i < 12; i++)
			{
				// i / 4 picks the array and i % 4 the octet: i = 9 shows nDevSubnet[1].
				int[] nAddress = (i < 4) ? _doc.nDevIP : (i < 8) ? _doc.nDevGateway : _doc.nDevSubnet;
				textBoxAddress[i].Text = _sys.NumToStr(nAddress[i % 4]);
			}
			textBoxNetworkID.Text = _sys.NumToStr(_doc.nDevNetworkID);

			// The OEM preset: level 3 only
			for(i = 0; i < 30; i++)
			{
				comboBoxPresets.Items.Add(_sys.NumToStr(i + 1) + "  " + _doc.strDevProgName[_nDev, i]);
			}
			// An OEM preset number outside 0 to 29 leaves no preset selected.
			if(_doc.nDevOemProgNum[_nDev] >= 0 && _doc.nDevOemProgNum[_nDev] < 30)
			{
				comboBoxPresets.SelectedIndex = _doc.nDevOemProgNum[_nDev];
			}
			if(_doc.nSecurityLevel != 3)
			{
				label7.Visible = comboBoxPresets.Visible = false;
				// The buttons move up to the preset row and the form ends 10 below them; at the
				// designer's scale, 178 + 28 + 10 = 216 instead of 250.
				buttonOK.Top = buttonCancel.Top = comboBoxPresets.Top;
				ClientSize = new System.Drawing.Size(ClientSize.Width, buttonOK.Bottom + 10);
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
		/// <summary>
		/// The twelve address boxes form a grid with row i / 4 and column i % 4, three characters
		/// each, tab order 2 to 13; Gateway3, i = 6, sits at x 188, y 99.
		/// </summary>
		private void InitializeComponent()
		{
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.label5 = new System.Windows.Forms.Label();
			this.label6 = new System.Windows.Forms.Label();
			this.label7 = new System.Windows.Forms.Label();
			this.textBoxName = new System.Windows.Forms.TextBox();
			this.comboBoxDevNum = new System.Windows.Forms.ComboBox();
			this.textBoxNetworkID = new System.Windows.Forms.TextBox();
			this.comboBoxPresets = new System.Windows.Forms.ComboBox();
			this.buttonOK = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// the address fields: IP, gateway, subnet mask, four numbers each
			// 
			System.Windows.Forms.TextBox[] textBoxAddress = { this.textBoxIP1, this.textBoxIP2, this.textBoxIP3, this.textBoxIP4,
				this.textBoxGateway1, this.textBoxGateway2, this.textBoxGateway3, this.textBoxGateway4,
				this.textBoxSubnet1, this.textBoxSubnet2, this.textBoxSubnet3, this.textBoxSubnet4 };
			for(int i = 0; i < 12; i++)
			{
				textBoxAddress[i].Location = new System.Drawing.Point(100 + (i % 4) * 44, 73 + (i / 4) * 26);
				textBoxAddress[i].Size = new System.Drawing.Size(38, 19);
				textBoxAddress[i].MaxLength = 3;
				textBoxAddress[i].TabIndex = 2 + i;
				this.Controls.Add(textBoxAddress[i]);
			}
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(14, 18);
			this.label1.Name = "label1";
			this.label1.Text = "Name";
			// 
			// textBoxName
			// 
			this.textBoxName.Location = new System.Drawing.Point(100, 15);
			this.textBoxName.MaxLength = 16;
			this.textBoxName.Name = "textBoxName";
			this.textBoxName.Size = new System.Drawing.Size(170, 19);
			this.textBoxName.TabIndex = 0;
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(14, 45);
			this.label2.Name = "label2";
			this.label2.Text = "Device No.";
			// 
			// comboBoxDevNum
			// 
			this.comboBoxDevNum.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxDevNum.FormattingEnabled = true;
			this.comboBoxDevNum.Location = new System.Drawing.Point(100, 42);
			this.comboBoxDevNum.Name = "comboBoxDevNum";
			this.comboBoxDevNum.Size = new System.Drawing.Size(82, 20);
			this.comboBoxDevNum.TabIndex = 1;
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.Location = new System.Drawing.Point(14, 76);
			this.label3.Name = "label3";
			this.label3.Text = "IP Address";
			// 
			// label4
			// 
			this.label4.AutoSize = true;
			this.label4.Location = new System.Drawing.Point(14, 102);
			this.label4.Name = "label4";
			this.label4.Text = "Gateway";
			// 
			// label5
			// 
			this.label5.AutoSize = true;
			this.label5.Location = new System.Drawing.Point(14, 128);
			this.label5.Name = "label5";
			this.label5.Text = "Subnet Mask";
			// 
			// label6
			// 
			this.label6.AutoSize = true;
			this.label6.Location = new System.Drawing.Point(14, 154);
			this.label6.Name = "label6";
			this.label6.Text = "Network ID";
			// 
			// textBoxNetworkID
			// 
			this.textBoxNetworkID.Location = new System.Drawing.Point(100, 151);
			this.textBoxNetworkID.Name = "textBoxNetworkID";
			this.textBoxNetworkID.Size = new System.Drawing.Size(82, 19);
			this.textBoxNetworkID.TabIndex = 14;
			// 
			// label7
			// 
			this.label7.AutoSize = true;
			this.label7.Location = new System.Drawing.Point(14, 181);
			this.label7.Name = "label7";
			this.label7.Text = "OEM Preset";
			// 
			// comboBoxPresets
			// 
			this.comboBoxPresets.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxPresets.FormattingEnabled = true;
			this.comboBoxPresets.Location = new System.Drawing.Point(100, 178);
			this.comboBoxPresets.MaxDropDownItems = 15;
			this.comboBoxPresets.Name = "comboBoxPresets";
			this.comboBoxPresets.Size = new System.Drawing.Size(170, 20);
			this.comboBoxPresets.TabIndex = 15;
			// 
			// buttonOK
			// 
			this.buttonOK.BackColor = System.Drawing.SystemColors.Control;
			this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonOK.Location = new System.Drawing.Point(94, 212);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Size = new System.Drawing.Size(83, 28);
			this.buttonOK.TabIndex = 16;
			this.buttonOK.Text = "OK";
			this.buttonOK.UseVisualStyleBackColor = true;
			// 
			// buttonCancel
			// 
			this.buttonCancel.BackColor = System.Drawing.SystemColors.Control;
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(187, 212);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(83, 28);
			this.buttonCancel.TabIndex = 17;
			this.buttonCancel.Text = "Cancel";
			this.buttonCancel.UseVisualStyleBackColor = true;
			// 
			// DlgSetupDevice
			// 
			this.AcceptButton = this.buttonOK;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.SystemColors.ControlDark;
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(284, 250);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.textBoxName);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.comboBoxDevNum);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.label5);
			this.Controls.Add(this.label6);
			this.Controls.Add(this.textBoxNetworkID);
			this.Controls.Add(this.label7);
			this.Controls.Add(this.comboBoxPresets);
			this.Controls.Add(this.buttonOK);
			this.Controls.Add(this.buttonCancel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "DlgSetupDevice";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Device Setup";
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
	}
}
