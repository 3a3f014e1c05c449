/*
 * Edits, for one output at a time of device nDev, the high-pass and low-pass FIR switches and
 * frequencies and the steepness, and reads and writes them straight in Doc. The constructor fills
 * the steepness list from the XTP0 module's selections and the output list from the device's
 * output count. Selecting the first output then fires OnChChanged, which loads the controls.
 * OnDatChanged writes each later change back through Doc.DatSet, and bLoad keeps the loading
 * itself from being written back.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace XConsole
{
	public class DlgSetupFIR : System.Windows.Forms.Form
	{
		private System.ComponentModel.Container components = null;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.ComboBox comboBoxCh;
		private System.Windows.Forms.GroupBox groupBoxHP;
		private System.Windows.Forms.CheckBox checkBoxHP;
		private System.Windows.Forms.NumericUpDown numericUpDownHP;
		private System.Windows.Forms.GroupBox groupBoxLP;
		private System.Windows.Forms.CheckBox checkBoxLP;
		private System.Windows.Forms.NumericUpDown numericUpDownLP;
		private System.Windows.Forms.GroupBox groupBoxSteep;
		private System.Windows.Forms.ComboBox comboBoxSteep;
		private System.Windows.Forms.Button buttonClose;

		private Sys sys;
		private Doc doc;
		private int nDev;
		/// <summary>
		/// True only while OnChChanged fills the controls, so the change events those assignments
		/// raise return at once in OnDatChanged instead of writing the values just read.
		/// </summary>
		private bool bLoad;

		public DlgSetupFIR(Doc _doc, Sys _sys, int _nDev)
		{
			doc = _doc;
			sys = _sys;
			nDev = _nDev;
			InitializeComponent();

			int i;
			// A negative index skips the loop and leaves the steepness list empty.
			int n = doc.ModIdx("XTP0");
			for(i = 0; n >= 0 && i < doc.mod[n].SelectionCount(); i++)
			{
				comboBoxSteep.Items.Add(doc.mod[n].GetSelectionStr(i));
			}
			for(i = 0; i < doc.nDevChOutCount[nDev]; i++)
			{
				comboBoxCh.Items.Add("Out " + sys.NumToStr(i + 1) + "  " + doc.DatGetStr("Int_NCH0", nDev, 1, i, 0, false));
			}
			// With no outputs nothing is selected, OnChChanged never runs, and OnDatChanged's nCh
			// < 0 check drops every change.
			if(comboBoxCh.Items.Count > 0)
			{
				comboBoxCh.SelectedIndex = 0;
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
			this.groupBoxHP = new System.Windows.Forms.GroupBox();
			this.checkBoxHP = new System.Windows.Forms.CheckBox();
			this.numericUpDownHP = new System.Windows.Forms.NumericUpDown();
			this.groupBoxLP = new System.Windows.Forms.GroupBox();
			this.checkBoxLP = new System.Windows.Forms.CheckBox();
			this.numericUpDownLP = new System.Windows.Forms.NumericUpDown();
			this.groupBoxSteep = new System.Windows.Forms.GroupBox();
			this.comboBoxSteep = new System.Windows.Forms.ComboBox();
			this.buttonClose = new System.Windows.Forms.Button();
			this.groupBoxHP.SuspendLayout();
			this.groupBoxLP.SuspendLayout();
			this.groupBoxSteep.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownHP)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownLP)).BeginInit();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(14, 17);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(41, 12);
			this.label1.TabIndex = 0;
			this.label1.Text = "Output";
			// 
			// comboBoxCh
			// 
			this.comboBoxCh.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxCh.FormattingEnabled = true;
			this.comboBoxCh.Location = new System.Drawing.Point(92, 14);
			this.comboBoxCh.Name = "comboBoxCh";
			this.comboBoxCh.Size = new System.Drawing.Size(150, 20);
			this.comboBoxCh.TabIndex = 1;
			this.comboBoxCh.SelectedIndexChanged += new System.EventHandler(this.OnChChanged);
			// 
			// groupBoxHP
			// 
			this.groupBoxHP.BackColor = System.Drawing.Color.Transparent;
			this.groupBoxHP.Controls.Add(this.checkBoxHP);
			this.groupBoxHP.Controls.Add(this.numericUpDownHP);
			this.groupBoxHP.Location = new System.Drawing.Point(8, 44);
			this.groupBoxHP.Name = "groupBoxHP";
			this.groupBoxHP.Size = new System.Drawing.Size(240, 48);
			this.groupBoxHP.TabIndex = 2;
			this.groupBoxHP.TabStop = false;
			this.groupBoxHP.Text = "High-pass FIR";
			// 
			// checkBoxHP
			// 
			this.checkBoxHP.Location = new System.Drawing.Point(12, 18);
			this.checkBoxHP.Name = "checkBoxHP";
			this.checkBoxHP.Size = new System.Drawing.Size(60, 20);
			this.checkBoxHP.TabIndex = 0;
			this.checkBoxHP.Text = "On";
			this.checkBoxHP.CheckedChanged += new System.EventHandler(this.OnDatChanged);
			// 
			// numericUpDownHP
			// 
			this.numericUpDownHP.Location = new System.Drawing.Point(84, 18);
			this.numericUpDownHP.Maximum = new decimal(new int[] { 20000, 0, 0, 0 });
			this.numericUpDownHP.Minimum = new decimal(new int[] { 20, 0, 0, 0 });
			this.numericUpDownHP.Name = "numericUpDownHP";
			this.numericUpDownHP.Size = new System.Drawing.Size(100, 19);
			this.numericUpDownHP.TabIndex = 1;
			this.numericUpDownHP.Value = new decimal(new int[] { 20, 0, 0, 0 });
			this.numericUpDownHP.ValueChanged += new System.EventHandler(this.OnDatChanged);
			// 
			// groupBoxLP
			// 
			this.groupBoxLP.BackColor = System.Drawing.Color.Transparent;
			this.groupBoxLP.Controls.Add(this.checkBoxLP);
			this.groupBoxLP.Controls.Add(this.numericUpDownLP);
			this.groupBoxLP.Location = new System.Drawing.Point(8, 98);
			this.groupBoxLP.Name = "groupBoxLP";
			this.groupBoxLP.Size = new System.Drawing.Size(240, 48);
			this.groupBoxLP.TabIndex = 3;
			this.groupBoxLP.TabStop = false;
			this.groupBoxLP.Text = "Low-pass FIR";
			// 
			// checkBoxLP
			// 
			this.checkBoxLP.Location = new System.Drawing.Point(12, 18);
			this.checkBoxLP.Name = "checkBoxLP";
			this.checkBoxLP.Size = new System.Drawing.Size(60, 20);
			this.checkBoxLP.TabIndex = 0;
			this.checkBoxLP.Text = "On";
			this.checkBoxLP.CheckedChanged += new System.EventHandler(this.OnDatChanged);
			// 
			// numericUpDownLP
			// 
			this.numericUpDownLP.Location = new System.Drawing.Point(84, 18);
			this.numericUpDownLP.Maximum = new decimal(new int[] { 20000, 0, 0, 0 });
			this.numericUpDownLP.Minimum = new decimal(new int[] { 20, 0, 0, 0 });
			this.numericUpDownLP.Name = "numericUpDownLP";
			this.numericUpDownLP.Size = new System.Drawing.Size(100, 19);
			this.numericUpDownLP.TabIndex = 1;
			this.numericUpDownLP.Value = new decimal(new int[] { 20000, 0, 0, 0 });
			this.numericUpDownLP.ValueChanged += new System.EventHandler(this.OnDatChanged);
			// 
			// groupBoxSteep
			// 
			this.groupBoxSteep.BackColor = System.Drawing.Color.Transparent;
			this.groupBoxSteep.Controls.Add(this.comboBoxSteep);
			this.groupBoxSteep.Location = new System.Drawing.Point(8, 152);
			this.groupBoxSteep.Name = "groupBoxSteep";
			this.groupBoxSteep.Size = new System.Drawing.Size(240, 48);
			this.groupBoxSteep.TabIndex = 4;
			this.groupBoxSteep.TabStop = false;
			this.groupBoxSteep.Text = "Steepness";
			// 
			// comboBoxSteep
			// 
			this.comboBoxSteep.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxSteep.FormattingEnabled = true;
			this.comboBoxSteep.Location = new System.Drawing.Point(12, 18);
			this.comboBoxSteep.Name = "comboBoxSteep";
			this.comboBoxSteep.Size = new System.Drawing.Size(172, 20);
			this.comboBoxSteep.TabIndex = 0;
			this.comboBoxSteep.SelectedIndexChanged += new System.EventHandler(this.OnDatChanged);
			// 
			// buttonClose
			// 
			this.buttonClose.BackColor = System.Drawing.SystemColors.Control;
			this.buttonClose.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonClose.Location = new System.Drawing.Point(165, 210);
			this.buttonClose.Name = "buttonClose";
			this.buttonClose.Size = new System.Drawing.Size(83, 28);
			this.buttonClose.TabIndex = 6;
			this.buttonClose.Text = "Close";
			this.buttonClose.UseVisualStyleBackColor = true;
			// 
			// DlgSetupFIR
			// 
			this.AcceptButton = this.buttonClose;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.SystemColors.ControlDark;
			this.CancelButton = this.buttonClose;
			this.ClientSize = new System.Drawing.Size(256, 248);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.comboBoxCh);
			this.Controls.Add(this.groupBoxHP);
			this.Controls.Add(this.groupBoxLP);
			this.Controls.Add(this.groupBoxSteep);
			this.Controls.Add(this.buttonClose);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "DlgSetupFIR";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "FIR Setup";
			this.groupBoxHP.ResumeLayout(false);
			this.groupBoxLP.ResumeLayout(false);
			this.groupBoxSteep.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownHP)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownLP)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		// Shows the chosen output's FIR (aux 0 high-pass, aux 1 low-pass)
		private void OnChChanged(object sender, System.EventArgs e)
		{
			int nCh = comboBoxCh.SelectedIndex;
			bLoad = true;
			checkBoxHP.Checked = doc.DatGet("Int_XFE0", nDev, 1, nCh, 0) > 0;
			checkBoxLP.Checked = doc.DatGet("Int_XFE0", nDev, 1, nCh, 1) > 0;
			// Doc keeps the frequency as an offset from 20, the spin boxes' minimum: stored 980
			// shows as 1000, and a negative stored value shows as 20.
			numericUpDownHP.Value = Math.Max(0, doc.DatGet("Int_XFF0", nDev, 1, nCh, 0)) + 20;
			numericUpDownLP.Value = Math.Max(0, doc.DatGet("Int_XFF0", nDev, 1, nCh, 1)) + 20;
			// Clamped into the list's range, so a stored index past the last selection shows the
			// last one.
			comboBoxSteep.SelectedIndex = Math.Min(Math.Max(0, doc.DatGet("Int_XTP0", nDev, 1, nCh, 0)), comboBoxSteep.Items.Count - 1);
			// The pair is the even output and the one after it: nCh 4 or 5 gives "Out 5-6".
			groupBoxSteep.Text = "Steepness (Out " + sys.NumToStr((nCh & ~1) + 1) + "-" + sys.NumToStr((nCh | 1) + 1) + ")";
			bLoad = false;
		}

		// Each change goes to the device through Doc.DatSet
		private void OnDatChanged(object sender, System.EventArgs e)
		{
			int nCh = comboBoxCh.SelectedIndex;
			if(bLoad || nCh < 0)
			{
				return;
			}
			if(sender == checkBoxHP)
			{
				doc.DatSet("Int_XFE0", nDev, 1, nCh, 0, checkBoxHP.Checked ? 1 : 0);
			}
			else if(sender == checkBoxLP)
			{
				doc.DatSet("Int_XFE0", nDev, 1, nCh, 1, checkBoxLP.Checked ? 1 : 0);
			}
			else if(sender == numericUpDownHP)
			{
				// Inverse of the load above: 1000 in the box is stored as 980.
				doc.DatSet("Int_XFF0", nDev, 1, nCh, 0, (int)numericUpDownHP.Value - 20);
			}
			else if(sender == numericUpDownLP)
			{
				doc.DatSet("Int_XFF0", nDev, 1, nCh, 1, (int)numericUpDownLP.Value - 20);
			}
			else
			{
				// The device keeps one steepness for each pair of outputs (%TP0, aux = channel / 2)
				for(int i = nCh & ~1; i <= (nCh | 1) && i < doc.nDevChOutCount[nDev]; i++)
				{
					// Both outputs of the pair get the same index: nCh 3 writes outputs 2 and 3.
					// With an odd output count the last output has no partner, and the count check
					// skips it.
					doc.DatSet("Int_XTP0", nDev, 1, i, 0, comboBoxSteep.SelectedIndex);
				}
			}
		}
	}
}
