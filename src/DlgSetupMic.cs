/*
 * Shows type, phantom power and gain rows for one device's inputs, filled from Doc in the
 * constructor. The controls are public fields created when the object is built.
 * InitializeComponent gathers them into arrays and places row i at y = 34 + 26*i. The constructor
 * then hides rows past the device's input count, moves the buttons under the last visible row and
 * shrinks the form to fit.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace XConsole
{
	public class DlgSetupMic : System.Windows.Forms.Form
	{
		private System.ComponentModel.Container components = null;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Button buttonOK;
		private System.Windows.Forms.Button buttonCancel;
		public ComboBox comboBoxType1 = new ComboBox(), comboBoxGain1 = new ComboBox(); public CheckBox checkBoxPhantom1 = new CheckBox();
		public ComboBox comboBoxType2 = new ComboBox(), comboBoxGain2 = new ComboBox(); public CheckBox checkBoxPhantom2 = new CheckBox();
		public ComboBox comboBoxType3 = new ComboBox(), comboBoxGain3 = new ComboBox(); public CheckBox checkBoxPhantom3 = new CheckBox();
		public ComboBox comboBoxType4 = new ComboBox(), comboBoxGain4 = new ComboBox(); public CheckBox checkBoxPhantom4 = new CheckBox();
		public ComboBox comboBoxType5 = new ComboBox(), comboBoxGain5 = new ComboBox(); public CheckBox checkBoxPhantom5 = new CheckBox();
		public ComboBox comboBoxType6 = new ComboBox(), comboBoxGain6 = new ComboBox(); public CheckBox checkBoxPhantom6 = new CheckBox();
		public ComboBox comboBoxType7 = new ComboBox(), comboBoxGain7 = new ComboBox(); public CheckBox checkBoxPhantom7 = new CheckBox();
		public ComboBox comboBoxType8 = new ComboBox(), comboBoxGain8 = new ComboBox(); public CheckBox checkBoxPhantom8 = new CheckBox();
		/// <summary>
		/// Index 0 to 7 maps to rows In 1 to In 8; the arrays hold the same controls as the public
		/// fields.
		/// </summary>
		private Label[] labelIn = new Label[8];
		private ComboBox[] comboBoxType, comboBoxGain;
		private CheckBox[] checkBoxPhantom;

		public DlgSetupMic(Doc _doc, int _nDev)
		{
			InitializeComponent();

			// One row for each input: type (line, mic), phantom power, mic gain (MIC0's list)
			int nMod = _doc.ModIdx("MIC0");
			// Capped because only eight rows exist.
			int nCount = Math.Min(_doc.nDevChInCount[_nDev], 8);
			for(int i = 0; i < 8; i++)
			{
				// A true enable flag selects "Mic" (index 1), and false selects "Line" (index 0).
				comboBoxType[i].SelectedIndex = _doc.bDevMicEnable[_nDev, i] ? 1 : 0;
				checkBoxPhantom[i].Checked = _doc.bDevMicPhantom[_nDev, i];
				// If no MIC0 module is found, nMod is -1 and every gain list stays empty. Hidden
				// rows are filled as well.
				for(int j = 0; nMod >= 0 && j < _doc.mod[nMod].SelectionCount(); j++)
				{
					comboBoxGain[i].Items.Add(_doc.mod[nMod].GetSelectionStr(j));
				}
				int nGain = _doc.DatGet("Int_MIC0", _nDev, 0, i, 0);
				// An out-of-range gain leaves the gain combo with no selection.
				if(nGain >= 0 && nGain < comboBoxGain[i].Items.Count)
				{
					comboBoxGain[i].SelectedIndex = nGain;
				}
				labelIn[i].Visible = comboBoxType[i].Visible = checkBoxPhantom[i].Visible = comboBoxGain[i].Visible = i < nCount;
			}
			// Math.Max keeps the index at 0 when nCount is 0, so the buttons then sit under row 1.
			// With nCount 3 and 20-pixel combos, row 3 spans 86 to 106, so the buttons go to 118
			// and the client height becomes 118 + 28 + 10 = 156.
			buttonOK.Top = buttonCancel.Top = comboBoxType[Math.Max(nCount, 1) - 1].Bottom + 12;
			ClientSize = new System.Drawing.Size(ClientSize.Width, buttonOK.Bottom + 10);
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
		/// Must run before the constructor's loop, because it builds the control arrays that the
		/// loop indexes.
		/// </summary>
		private void InitializeComponent()
		{
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.buttonOK = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.comboBoxType = new ComboBox[] { comboBoxType1, comboBoxType2, comboBoxType3, comboBoxType4, comboBoxType5, comboBoxType6, comboBoxType7, comboBoxType8 };
			this.comboBoxGain = new ComboBox[] { comboBoxGain1, comboBoxGain2, comboBoxGain3, comboBoxGain4, comboBoxGain5, comboBoxGain6, comboBoxGain7, comboBoxGain8 };
			this.checkBoxPhantom = new CheckBox[] { checkBoxPhantom1, checkBoxPhantom2, checkBoxPhantom3, checkBoxPhantom4, checkBoxPhantom5, checkBoxPhantom6, checkBoxPhantom7, checkBoxPhantom8 };
			this.SuspendLayout();
			// 
			// the rows In 1..In 8
			// 
			for(int i = 0; i < 8; i++)
			{
				this.labelIn[i] = new System.Windows.Forms.Label();
				this.labelIn[i].AutoSize = true;
				this.labelIn[i].Location = new System.Drawing.Point(14, 37 + i * 26);
				this.labelIn[i].Text = "In " + (i + 1).ToString();
				this.comboBoxType[i].DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
				this.comboBoxType[i].Location = new System.Drawing.Point(70, 34 + i * 26);
				this.comboBoxType[i].Size = new System.Drawing.Size(80, 20);
				this.comboBoxType[i].Items.AddRange(new object[] { "Line", "Mic" });
				this.checkBoxPhantom[i].Location = new System.Drawing.Point(170, 34 + i * 26);
				this.checkBoxPhantom[i].Size = new System.Drawing.Size(60, 20);
				this.checkBoxPhantom[i].Text = "+48V";
				this.comboBoxGain[i].DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
				this.comboBoxGain[i].Location = new System.Drawing.Point(240, 34 + i * 26);
				this.comboBoxGain[i].Size = new System.Drawing.Size(80, 20);
				this.Controls.AddRange(new System.Windows.Forms.Control[] { this.labelIn[i], this.comboBoxType[i], this.checkBoxPhantom[i], this.comboBoxGain[i] });
			}
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(14, 12);
			this.label1.Name = "label1";
			this.label1.Text = "Input";
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(70, 12);
			this.label2.Name = "label2";
			this.label2.Text = "Type";
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.Location = new System.Drawing.Point(170, 12);
			this.label3.Name = "label3";
			this.label3.Text = "Phantom";
			// 
			// label4
			// 
			this.label4.AutoSize = true;
			this.label4.Location = new System.Drawing.Point(240, 12);
			this.label4.Name = "label4";
			this.label4.Text = "Mic Gain";
			// 
			// buttonOK
			// 
			this.buttonOK.BackColor = System.Drawing.SystemColors.Control;
			this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonOK.Location = new System.Drawing.Point(144, 250);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Size = new System.Drawing.Size(83, 28);
			this.buttonOK.TabIndex = 30;
			this.buttonOK.Text = "OK";
			this.buttonOK.UseVisualStyleBackColor = true;
			// 
			// buttonCancel
			// 
			this.buttonCancel.BackColor = System.Drawing.SystemColors.Control;
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(237, 250);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(83, 28);
			this.buttonCancel.TabIndex = 31;
			this.buttonCancel.Text = "Cancel";
			this.buttonCancel.UseVisualStyleBackColor = true;
			// 
			// DlgSetupMic
			// 
			this.AcceptButton = this.buttonOK;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.SystemColors.ControlDark;
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(334, 288);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.buttonOK);
			this.Controls.Add(this.buttonCancel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "DlgSetupMic";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Mic Setup";
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
	}
}
