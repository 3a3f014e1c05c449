/*
 * Lets the user choose which processing modules, and which input and output channels of one
 * device, go into a partial save. The constructor loads the choices from the Doc flags and the
 * bSaveIn and bSaveOut arrays for device nDev. OK writes them back into the same fields, and
 * Cancel leaves doc as it was.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace XConsole
{
	public class DlgSetupPartialSave : System.Windows.Forms.Form
	{
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// Public, and OnOK never copies it into doc, so its state is read from the field itself.
		/// </summary>
		public System.Windows.Forms.CheckBox checkBoxAll;
		private System.Windows.Forms.GroupBox groupBoxModule;
		private System.Windows.Forms.CheckBox checkBoxMute;
		private System.Windows.Forms.CheckBox checkBoxGain;
		private System.Windows.Forms.CheckBox checkBoxPol;
		private System.Windows.Forms.CheckBox checkBoxDelay;
		private System.Windows.Forms.CheckBox checkBoxEQ;
		private System.Windows.Forms.CheckBox checkBoxGEQ;
		private System.Windows.Forms.CheckBox checkBoxXOver;
		private System.Windows.Forms.CheckBox checkBoxComp;
		private System.Windows.Forms.CheckBox checkBoxLimit;
		private System.Windows.Forms.CheckBox checkBoxMix;
		private System.Windows.Forms.GroupBox groupBoxCh;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.CheckedListBox checkedListBoxIn;
		private System.Windows.Forms.CheckedListBox checkedListBoxOut;
		private System.Windows.Forms.Button buttonOK;
		private System.Windows.Forms.Button buttonCancel;

		private Sys sys;
		private Doc doc;
		private int nDev;

		public DlgSetupPartialSave(Doc _doc, Sys _sys, int _nDev)
		{
			doc = _doc;
			sys = _sys;
			nDev = _nDev;
			InitializeComponent();

			checkBoxMute.Checked = doc.bSaveMute;
			checkBoxGain.Checked = doc.bSaveGain;
			checkBoxPol.Checked = doc.bSavePol;
			checkBoxDelay.Checked = doc.bSaveDelay;
			checkBoxEQ.Checked = doc.bSaveEQ;
			checkBoxGEQ.Checked = doc.bSaveGEQ;
			checkBoxXOver.Checked = doc.bSaveXOver;
			checkBoxComp.Checked = doc.bSaveComp;
			checkBoxLimit.Checked = doc.bSaveLimit;
			checkBoxMix.Checked = doc.bSaveMix;
			for(int i = 0; i < doc.nDevChInCount[nDev]; i++)
			{
				// Item i stands for channel i, so GetItemChecked(i) in OnOK maps back to
				// bSaveIn[i]; only the label counts from 1.
				checkedListBoxIn.Items.Add("In " + sys.NumToStr(i + 1), doc.bSaveIn[i]);
			}
			for(int i = 0; i < doc.nDevChOutCount[nDev]; i++)
			{
				checkedListBoxOut.Items.Add("Out " + sys.NumToStr(i + 1), doc.bSaveOut[i]);
			}
			// Setting this after the lists are filled fires OnAllChanged, since the box starts
			// unchecked, so both groups open disabled while still holding the stored choices
			// underneath.
			checkBoxAll.Checked = true;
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
			this.checkBoxAll = new System.Windows.Forms.CheckBox();
			this.groupBoxModule = new System.Windows.Forms.GroupBox();
			this.checkBoxMute = new System.Windows.Forms.CheckBox();
			this.checkBoxGain = new System.Windows.Forms.CheckBox();
			this.checkBoxPol = new System.Windows.Forms.CheckBox();
			this.checkBoxDelay = new System.Windows.Forms.CheckBox();
			this.checkBoxEQ = new System.Windows.Forms.CheckBox();
			this.checkBoxGEQ = new System.Windows.Forms.CheckBox();
			this.checkBoxXOver = new System.Windows.Forms.CheckBox();
			this.checkBoxComp = new System.Windows.Forms.CheckBox();
			this.checkBoxLimit = new System.Windows.Forms.CheckBox();
			this.checkBoxMix = new System.Windows.Forms.CheckBox();
			this.groupBoxCh = new System.Windows.Forms.GroupBox();
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.checkedListBoxIn = new System.Windows.Forms.CheckedListBox();
			this.checkedListBoxOut = new System.Windows.Forms.CheckedListBox();
			this.buttonOK = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.groupBoxModule.SuspendLayout();
			this.groupBoxCh.SuspendLayout();
			this.SuspendLayout();
			// 
			// checkBoxAll
			// 
			this.checkBoxAll.AutoSize = true;
			this.checkBoxAll.Location = new System.Drawing.Point(14, 10);
			this.checkBoxAll.Name = "checkBoxAll";
			this.checkBoxAll.Size = new System.Drawing.Size(150, 16);
			this.checkBoxAll.TabIndex = 0;
			this.checkBoxAll.Text = "Save all modules and channels";
			this.checkBoxAll.UseVisualStyleBackColor = true;
			this.checkBoxAll.CheckedChanged += new System.EventHandler(this.OnAllChanged);
			// 
			// groupBoxModule
			// 
			this.groupBoxModule.BackColor = System.Drawing.Color.Transparent;
			this.groupBoxModule.Controls.Add(this.checkBoxMute);
			this.groupBoxModule.Controls.Add(this.checkBoxGain);
			this.groupBoxModule.Controls.Add(this.checkBoxPol);
			this.groupBoxModule.Controls.Add(this.checkBoxDelay);
			this.groupBoxModule.Controls.Add(this.checkBoxEQ);
			this.groupBoxModule.Controls.Add(this.checkBoxGEQ);
			this.groupBoxModule.Controls.Add(this.checkBoxXOver);
			this.groupBoxModule.Controls.Add(this.checkBoxComp);
			this.groupBoxModule.Controls.Add(this.checkBoxLimit);
			this.groupBoxModule.Controls.Add(this.checkBoxMix);
			this.groupBoxModule.Location = new System.Drawing.Point(8, 34);
			this.groupBoxModule.Name = "groupBoxModule";
			this.groupBoxModule.Size = new System.Drawing.Size(130, 220);
			this.groupBoxModule.TabIndex = 1;
			this.groupBoxModule.TabStop = false;
			this.groupBoxModule.Text = "Modules";
			// 
			// checkBoxMute
			// 
			this.checkBoxMute.Location = new System.Drawing.Point(12, 18);
			this.checkBoxMute.Name = "checkBoxMute";
			this.checkBoxMute.Size = new System.Drawing.Size(110, 20);
			this.checkBoxMute.TabIndex = 0;
			this.checkBoxMute.Text = "Mute";
			// 
			// checkBoxGain
			// 
			this.checkBoxGain.Location = new System.Drawing.Point(12, 38);
			this.checkBoxGain.Name = "checkBoxGain";
			this.checkBoxGain.Size = new System.Drawing.Size(110, 20);
			this.checkBoxGain.TabIndex = 1;
			this.checkBoxGain.Text = "Gain";
			// 
			// checkBoxPol
			// 
			this.checkBoxPol.Location = new System.Drawing.Point(12, 58);
			this.checkBoxPol.Name = "checkBoxPol";
			this.checkBoxPol.Size = new System.Drawing.Size(110, 20);
			this.checkBoxPol.TabIndex = 2;
			this.checkBoxPol.Text = "Polarity";
			// 
			// checkBoxDelay
			// 
			this.checkBoxDelay.Location = new System.Drawing.Point(12, 78);
			this.checkBoxDelay.Name = "checkBoxDelay";
			this.checkBoxDelay.Size = new System.Drawing.Size(110, 20);
			this.checkBoxDelay.TabIndex = 3;
			this.checkBoxDelay.Text = "Delay";
			// 
			// checkBoxEQ
			// 
			this.checkBoxEQ.Location = new System.Drawing.Point(12, 98);
			this.checkBoxEQ.Name = "checkBoxEQ";
			this.checkBoxEQ.Size = new System.Drawing.Size(110, 20);
			this.checkBoxEQ.TabIndex = 4;
			this.checkBoxEQ.Text = "EQ";
			// 
			// checkBoxGEQ
			// 
			this.checkBoxGEQ.Location = new System.Drawing.Point(12, 118);
			this.checkBoxGEQ.Name = "checkBoxGEQ";
			this.checkBoxGEQ.Size = new System.Drawing.Size(110, 20);
			this.checkBoxGEQ.TabIndex = 5;
			this.checkBoxGEQ.Text = "GEQ";
			// 
			// checkBoxXOver
			// 
			this.checkBoxXOver.Location = new System.Drawing.Point(12, 138);
			this.checkBoxXOver.Name = "checkBoxXOver";
			this.checkBoxXOver.Size = new System.Drawing.Size(110, 20);
			this.checkBoxXOver.TabIndex = 6;
			this.checkBoxXOver.Text = "Crossover";
			// 
			// checkBoxComp
			// 
			this.checkBoxComp.Location = new System.Drawing.Point(12, 158);
			this.checkBoxComp.Name = "checkBoxComp";
			this.checkBoxComp.Size = new System.Drawing.Size(110, 20);
			this.checkBoxComp.TabIndex = 7;
			this.checkBoxComp.Text = "Compressor";
			// 
			// checkBoxLimit
			// 
			this.checkBoxLimit.Location = new System.Drawing.Point(12, 178);
			this.checkBoxLimit.Name = "checkBoxLimit";
			this.checkBoxLimit.Size = new System.Drawing.Size(110, 20);
			this.checkBoxLimit.TabIndex = 8;
			this.checkBoxLimit.Text = "Limiter";
			// 
			// checkBoxMix
			// 
			this.checkBoxMix.Location = new System.Drawing.Point(12, 198);
			this.checkBoxMix.Name = "checkBoxMix";
			this.checkBoxMix.Size = new System.Drawing.Size(110, 20);
			this.checkBoxMix.TabIndex = 9;
			this.checkBoxMix.Text = "Mixer";
			// 
			// groupBoxCh
			// 
			this.groupBoxCh.BackColor = System.Drawing.Color.Transparent;
			this.groupBoxCh.Controls.Add(this.label1);
			this.groupBoxCh.Controls.Add(this.label2);
			this.groupBoxCh.Controls.Add(this.checkedListBoxIn);
			this.groupBoxCh.Controls.Add(this.checkedListBoxOut);
			this.groupBoxCh.Location = new System.Drawing.Point(146, 34);
			this.groupBoxCh.Name = "groupBoxCh";
			this.groupBoxCh.Size = new System.Drawing.Size(180, 220);
			this.groupBoxCh.TabIndex = 2;
			this.groupBoxCh.TabStop = false;
			this.groupBoxCh.Text = "Channels";
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(10, 20);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(41, 12);
			this.label1.Text = "Inputs";
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(94, 20);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(47, 12);
			this.label2.Text = "Outputs";
			// 
			// checkedListBoxIn
			// 
			this.checkedListBoxIn.CheckOnClick = true;
			this.checkedListBoxIn.Location = new System.Drawing.Point(10, 38);
			this.checkedListBoxIn.Name = "checkedListBoxIn";
			this.checkedListBoxIn.Size = new System.Drawing.Size(76, 172);
			this.checkedListBoxIn.TabIndex = 0;
			// 
			// checkedListBoxOut
			// 
			this.checkedListBoxOut.CheckOnClick = true;
			this.checkedListBoxOut.Location = new System.Drawing.Point(94, 38);
			this.checkedListBoxOut.Name = "checkedListBoxOut";
			this.checkedListBoxOut.Size = new System.Drawing.Size(76, 172);
			this.checkedListBoxOut.TabIndex = 1;
			// 
			// buttonOK
			// 
			this.buttonOK.BackColor = System.Drawing.SystemColors.Control;
			this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonOK.Location = new System.Drawing.Point(150, 264);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Size = new System.Drawing.Size(83, 28);
			this.buttonOK.TabIndex = 3;
			this.buttonOK.Text = "Save";
			this.buttonOK.UseVisualStyleBackColor = true;
			this.buttonOK.Click += new System.EventHandler(this.OnOK);
			// 
			// buttonCancel
			// 
			this.buttonCancel.BackColor = System.Drawing.SystemColors.Control;
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(243, 264);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(83, 28);
			this.buttonCancel.TabIndex = 4;
			this.buttonCancel.Text = "Cancel";
			this.buttonCancel.UseVisualStyleBackColor = true;
			// 
			// DlgSetupPartialSave
			// 
			this.AcceptButton = this.buttonOK;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.SystemColors.ControlDark;
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(334, 302);
			this.Controls.Add(this.checkBoxAll);
			this.Controls.Add(this.groupBoxModule);
			this.Controls.Add(this.groupBoxCh);
			this.Controls.Add(this.buttonOK);
			this.Controls.Add(this.buttonCancel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "DlgSetupPartialSave";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Save Data File";
			this.groupBoxModule.ResumeLayout(false);
			this.groupBoxCh.ResumeLayout(false);
			this.groupBoxCh.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		private void OnAllChanged(object sender, System.EventArgs e)
		{
			// Disabled controls keep their values, so OnOK writes the module and channel choices
			// back whatever All is set to.
			groupBoxModule.Enabled = !checkBoxAll.Checked;
			groupBoxCh.Enabled = !checkBoxAll.Checked;
		}

		// The choices that Doc.XmlDatSave reads for a partial save
		private void OnOK(object sender, System.EventArgs e)
		{
			doc.bSaveMute = checkBoxMute.Checked;
			doc.bSaveGain = checkBoxGain.Checked;
			doc.bSavePol = checkBoxPol.Checked;
			doc.bSaveDelay = checkBoxDelay.Checked;
			doc.bSaveEQ = checkBoxEQ.Checked;
			doc.bSaveGEQ = checkBoxGEQ.Checked;
			doc.bSaveXOver = checkBoxXOver.Checked;
			doc.bSaveComp = checkBoxComp.Checked;
			doc.bSaveLimit = checkBoxLimit.Checked;
			doc.bSaveMix = checkBoxMix.Checked;
			// Always writes all 8 slots. A device with 6 inputs writes list items 0 to 5 and sets
			// slots 6 and 7 to false, because the short-circuit keeps GetItemChecked from reading
			// past the list.
			for(int i = 0; i < 8; i++)
			{
				doc.bSaveIn[i] = i < checkedListBoxIn.Items.Count && checkedListBoxIn.GetItemChecked(i);
				doc.bSaveOut[i] = i < checkedListBoxOut.Items.Count && checkedListBoxOut.GetItemChecked(i);
			}
		}
	}
}
