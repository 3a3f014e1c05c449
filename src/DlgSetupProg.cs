/*
 * Picks one preset action and, for recall and store, a preset slot for one device. The constructor
 * lists the device's 30 preset names and selects its current preset. When bConnect is false it
 * greys out the four device actions. OnOptionChanged keeps nOption in step with the checked radio
 * button, and OnNumChanged shows the chosen slot's name for editing. Nothing is written to doc, so
 * the results stay in the public nOption, comboBoxNum and textBoxName.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace XConsole
{
	public class DlgSetupProg : System.Windows.Forms.Form
	{
		private System.ComponentModel.Container components = null;
		private System.Windows.Forms.GroupBox groupBoxOption;
		private System.Windows.Forms.RadioButton radioButtonOpen;
		private System.Windows.Forms.RadioButton radioButtonDownload;
		private System.Windows.Forms.RadioButton radioButtonSave;
		private System.Windows.Forms.RadioButton radioButtonUpload;
		private System.Windows.Forms.RadioButton radioButtonRecall;
		private System.Windows.Forms.RadioButton radioButtonStore;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Button buttonOK;
		private System.Windows.Forms.Button buttonCancel;
		public System.Windows.Forms.ComboBox comboBoxNum;
		public System.Windows.Forms.TextBox textBoxName;

		// 0 open a data file, 1 download a packed file, 2 save a data file, 3 upload to a packed file, 4 recall, 5 store
		public int nOption;

		private Sys sys;
		private Doc doc;
		private int nDev;

		public DlgSetupProg(Doc _doc, Sys _sys, int _nDev, bool bConnect)
		{
			doc = _doc;
			sys = _sys;
			nDev = _nDev;
			InitializeComponent();

			for(int i = 0; i < 30; i++)
			{
				comboBoxNum.Items.Add(sys.NumToStr(i + 1) + "  " + doc.strDevProgName[nDev, i]);
			}
			// An out-of-range nProgNum, such as -1, falls back to the first slot. Setting
			// SelectedIndex fires OnNumChanged, which fills textBoxName.
			if(doc.nProgNum[nDev] >= 0 && doc.nProgNum[nDev] < 30)
			{
				comboBoxNum.SelectedIndex = doc.nProgNum[nDev];
			}
			else
			{
				comboBoxNum.SelectedIndex = 0;
			}
			// The device's own presets and packed files need the device
			radioButtonDownload.Enabled = bConnect;
			radioButtonUpload.Enabled = bConnect;
			radioButtonRecall.Enabled = bConnect;
			radioButtonStore.Enabled = bConnect;
			nOption = 0;
			// Checking Open fires OnOptionChanged, which sets nOption to 0 again and disables both
			// the preset box and the name box.
			radioButtonOpen.Checked = true;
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
			this.groupBoxOption = new System.Windows.Forms.GroupBox();
			this.radioButtonOpen = new System.Windows.Forms.RadioButton();
			this.radioButtonDownload = new System.Windows.Forms.RadioButton();
			this.radioButtonSave = new System.Windows.Forms.RadioButton();
			this.radioButtonUpload = new System.Windows.Forms.RadioButton();
			this.radioButtonRecall = new System.Windows.Forms.RadioButton();
			this.radioButtonStore = new System.Windows.Forms.RadioButton();
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.comboBoxNum = new System.Windows.Forms.ComboBox();
			this.textBoxName = new System.Windows.Forms.TextBox();
			this.buttonOK = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.groupBoxOption.SuspendLayout();
			this.SuspendLayout();
			// 
			// groupBoxOption
			// 
			this.groupBoxOption.BackColor = System.Drawing.Color.Transparent;
			this.groupBoxOption.Controls.Add(this.radioButtonOpen);
			this.groupBoxOption.Controls.Add(this.radioButtonDownload);
			this.groupBoxOption.Controls.Add(this.radioButtonSave);
			this.groupBoxOption.Controls.Add(this.radioButtonUpload);
			this.groupBoxOption.Controls.Add(this.radioButtonRecall);
			this.groupBoxOption.Controls.Add(this.radioButtonStore);
			this.groupBoxOption.Location = new System.Drawing.Point(8, 6);
			this.groupBoxOption.Name = "groupBoxOption";
			this.groupBoxOption.Size = new System.Drawing.Size(300, 160);
			this.groupBoxOption.TabIndex = 0;
			this.groupBoxOption.TabStop = false;
			this.groupBoxOption.Text = "Presets";
			// 
			// radioButtonOpen
			// 
			this.radioButtonOpen.Location = new System.Drawing.Point(16, 20);
			this.radioButtonOpen.Name = "radioButtonOpen";
			this.radioButtonOpen.Size = new System.Drawing.Size(270, 20);
			this.radioButtonOpen.TabIndex = 0;
			this.radioButtonOpen.Text = "Open a data file (*.xdat)";
			this.radioButtonOpen.CheckedChanged += new System.EventHandler(this.OnOptionChanged);
			// 
			// radioButtonDownload
			// 
			this.radioButtonDownload.Location = new System.Drawing.Point(16, 42);
			this.radioButtonDownload.Name = "radioButtonDownload";
			this.radioButtonDownload.Size = new System.Drawing.Size(270, 20);
			this.radioButtonDownload.TabIndex = 1;
			this.radioButtonDownload.Text = "Download a packed file to the device (*.xpdt)";
			this.radioButtonDownload.CheckedChanged += new System.EventHandler(this.OnOptionChanged);
			// 
			// radioButtonSave
			// 
			this.radioButtonSave.Location = new System.Drawing.Point(16, 64);
			this.radioButtonSave.Name = "radioButtonSave";
			this.radioButtonSave.Size = new System.Drawing.Size(270, 20);
			this.radioButtonSave.TabIndex = 2;
			this.radioButtonSave.Text = "Save a data file (*.xdat)";
			this.radioButtonSave.CheckedChanged += new System.EventHandler(this.OnOptionChanged);
			// 
			// radioButtonUpload
			// 
			this.radioButtonUpload.Location = new System.Drawing.Point(16, 86);
			this.radioButtonUpload.Name = "radioButtonUpload";
			this.radioButtonUpload.Size = new System.Drawing.Size(270, 20);
			this.radioButtonUpload.TabIndex = 3;
			this.radioButtonUpload.Text = "Upload the device to a packed file (*.xpdt)";
			this.radioButtonUpload.CheckedChanged += new System.EventHandler(this.OnOptionChanged);
			// 
			// radioButtonRecall
			// 
			this.radioButtonRecall.Location = new System.Drawing.Point(16, 108);
			this.radioButtonRecall.Name = "radioButtonRecall";
			this.radioButtonRecall.Size = new System.Drawing.Size(270, 20);
			this.radioButtonRecall.TabIndex = 4;
			this.radioButtonRecall.Text = "Recall a preset";
			this.radioButtonRecall.CheckedChanged += new System.EventHandler(this.OnOptionChanged);
			// 
			// radioButtonStore
			// 
			this.radioButtonStore.Location = new System.Drawing.Point(16, 130);
			this.radioButtonStore.Name = "radioButtonStore";
			this.radioButtonStore.Size = new System.Drawing.Size(270, 20);
			this.radioButtonStore.TabIndex = 5;
			this.radioButtonStore.Text = "Store a preset";
			this.radioButtonStore.CheckedChanged += new System.EventHandler(this.OnOptionChanged);
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(16, 180);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(41, 12);
			this.label1.TabIndex = 1;
			this.label1.Text = "Preset";
			// 
			// comboBoxNum
			// 
			this.comboBoxNum.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxNum.FormattingEnabled = true;
			this.comboBoxNum.Location = new System.Drawing.Point(92, 177);
			this.comboBoxNum.MaxDropDownItems = 15;
			this.comboBoxNum.Name = "comboBoxNum";
			this.comboBoxNum.Size = new System.Drawing.Size(216, 20);
			this.comboBoxNum.TabIndex = 2;
			this.comboBoxNum.SelectedIndexChanged += new System.EventHandler(this.OnNumChanged);
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(16, 206);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(35, 12);
			this.label2.TabIndex = 3;
			this.label2.Text = "Name";
			// 
			// textBoxName
			// 
			this.textBoxName.Location = new System.Drawing.Point(92, 203);
			this.textBoxName.MaxLength = 12;
			this.textBoxName.Name = "textBoxName";
			this.textBoxName.Size = new System.Drawing.Size(216, 19);
			this.textBoxName.TabIndex = 4;
			// 
			// buttonOK
			// 
			this.buttonOK.BackColor = System.Drawing.SystemColors.Control;
			this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonOK.Location = new System.Drawing.Point(132, 236);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Size = new System.Drawing.Size(83, 28);
			this.buttonOK.TabIndex = 5;
			this.buttonOK.Text = "OK";
			this.buttonOK.UseVisualStyleBackColor = true;
			// 
			// buttonCancel
			// 
			this.buttonCancel.BackColor = System.Drawing.SystemColors.Control;
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(225, 236);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(83, 28);
			this.buttonCancel.TabIndex = 6;
			this.buttonCancel.Text = "Cancel";
			this.buttonCancel.UseVisualStyleBackColor = true;
			// 
			// DlgSetupProg
			// 
			this.AcceptButton = this.buttonOK;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.SystemColors.ControlDark;
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(316, 274);
			this.Controls.Add(this.groupBoxOption);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.comboBoxNum);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.textBoxName);
			this.Controls.Add(this.buttonOK);
			this.Controls.Add(this.buttonCancel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "DlgSetupProg";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Presets";
			this.groupBoxOption.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		private void OnOptionChanged(object sender, System.EventArgs e)
		{
			// The array order matches the nOption codes. Unchecking one button also raises this
			// event, but the loop reads whichever button is checked at that moment.
			RadioButton[] radio = { radioButtonOpen, radioButtonDownload, radioButtonSave, radioButtonUpload, radioButtonRecall, radioButtonStore };
			for(int i = 0; i < radio.Length; i++)
			{
				if(radio[i].Checked)
				{
					nOption = i;
				}
			}
			// Only recall (4) and store (5) use a slot, and only store (5) takes a new name.
			comboBoxNum.Enabled = nOption >= 4;
			textBoxName.Enabled = nOption == 5;
		}

		private void OnNumChanged(object sender, System.EventArgs e)
		{
			textBoxName.Text = sys.StrShrink(doc.strDevProgName[nDev, comboBoxNum.SelectedIndex]);
		}
	}
}
