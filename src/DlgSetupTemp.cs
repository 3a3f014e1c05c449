/*
 * Edits two config settings, the delay temperature and the delay unit. OnLoad copies them from
 * doc.config into the controls when the dialog is shown, and OnOK writes them back. Cancel or
 * Escape skips OnOK, so the config stays unchanged.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace XConsole
{
	public class DlgSetupTemp : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.Label labelTemp;
		private System.Windows.Forms.NumericUpDown numericUpDownTemp;
		private System.Windows.Forms.Label labelUnit;
		private System.Windows.Forms.ComboBox comboBoxUnit;
		private System.Windows.Forms.Button buttonOK;
		private System.Windows.Forms.Button buttonCancel;

		private Sys sys;
		private Doc doc;

		public DlgSetupTemp(Doc _doc, Sys _sys)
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
			this.labelTemp = new System.Windows.Forms.Label();
			this.numericUpDownTemp = new System.Windows.Forms.NumericUpDown();
			this.labelUnit = new System.Windows.Forms.Label();
			this.comboBoxUnit = new System.Windows.Forms.ComboBox();
			this.buttonOK = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownTemp)).BeginInit();
			this.SuspendLayout();
			// 
			// labelTemp
			// 
			this.labelTemp.AutoSize = true;
			this.labelTemp.Location = new System.Drawing.Point(12, 20);
			this.labelTemp.Name = "labelTemp";
			this.labelTemp.Size = new System.Drawing.Size(100, 12);
			this.labelTemp.TabIndex = 4;
			this.labelTemp.Text = "Temperature (C)";
			// 
			// numericUpDownTemp
			// 
			this.numericUpDownTemp.Location = new System.Drawing.Point(130, 16);
			this.numericUpDownTemp.Maximum = new decimal(new int[] { 50, 0, 0, 0 });
			this.numericUpDownTemp.Minimum = new decimal(new int[] { 50, 0, 0, -2147483648 });
			this.numericUpDownTemp.Name = "numericUpDownTemp";
			this.numericUpDownTemp.Size = new System.Drawing.Size(100, 19);
			this.numericUpDownTemp.TabIndex = 0;
			// 
			// labelUnit
			// 
			this.labelUnit.AutoSize = true;
			this.labelUnit.Location = new System.Drawing.Point(12, 48);
			this.labelUnit.Name = "labelUnit";
			this.labelUnit.Size = new System.Drawing.Size(60, 12);
			this.labelUnit.TabIndex = 5;
			this.labelUnit.Text = "Delay unit";
			// 
			// comboBoxUnit
			// 
			this.comboBoxUnit.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxUnit.Items.AddRange(new object[] { "ms", "m", "ft" });
			this.comboBoxUnit.Location = new System.Drawing.Point(130, 44);
			this.comboBoxUnit.Name = "comboBoxUnit";
			this.comboBoxUnit.Size = new System.Drawing.Size(100, 20);
			this.comboBoxUnit.TabIndex = 1;
			// 
			// buttonOK
			// 
			this.buttonOK.BackColor = System.Drawing.SystemColors.Control;
			this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonOK.Location = new System.Drawing.Point(12, 80);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Size = new System.Drawing.Size(100, 28);
			this.buttonOK.TabIndex = 2;
			this.buttonOK.Text = "OK";
			this.buttonOK.UseVisualStyleBackColor = true;
			this.buttonOK.Click += new System.EventHandler(this.OnOK);
			// 
			// buttonCancel
			// 
			this.buttonCancel.BackColor = System.Drawing.SystemColors.Control;
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(130, 80);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(100, 28);
			this.buttonCancel.TabIndex = 3;
			this.buttonCancel.Text = "Cancel";
			this.buttonCancel.UseVisualStyleBackColor = true;
			// 
			// DlgSetupTemp
			// 
			this.AcceptButton = this.buttonOK;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.SystemColors.ControlDark;
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(244, 120);
			this.Controls.Add(this.labelTemp);
			this.Controls.Add(this.numericUpDownTemp);
			this.Controls.Add(this.labelUnit);
			this.Controls.Add(this.comboBoxUnit);
			this.Controls.Add(this.buttonOK);
			this.Controls.Add(this.buttonCancel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "DlgSetupTemp";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Delay Setup";
			this.Load += new System.EventHandler(this.OnLoad);
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownTemp)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		private void OnLoad(object sender, System.EventArgs e)
		{
			// The stored value must lie within the spin box's Minimum and Maximum, or the
			// NumericUpDown Value setter throws.
			numericUpDownTemp.Value = doc.config.GetParamInt("Int_DelayTemp");
			comboBoxUnit.SelectedItem = doc.config.GetParamStr("Str_DelayUnit");
		}

		private void OnOK(object sender, System.EventArgs e)
		{
			// Enter reaches this too, since AcceptButton clicks buttonOK.
			doc.config.SetParamInt("Int_DelayTemp", (int)numericUpDownTemp.Value);
			doc.config.SetParamStr("Str_DelayUnit", comboBoxUnit.Text);
		}
	}
}
