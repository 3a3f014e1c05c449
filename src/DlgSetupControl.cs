/*
 * Setup form for one control: twelve labelled fields in two columns, four colour buttons and a
 * vertical check box. All are public, so the caller fills them before showing and reads them after
 * OK, taking each colour from its button's BackColor.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace XConsole
{
	public class DlgSetupControl : System.Windows.Forms.Form
	{
		private System.ComponentModel.Container components = null;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Button buttonOK;
		private System.Windows.Forms.Button buttonCancel;
		public System.Windows.Forms.Button buttonColor1;
		public System.Windows.Forms.Button buttonColor2;
		public System.Windows.Forms.Button buttonColor3;
		public System.Windows.Forms.Button buttonColor4;
		public System.Windows.Forms.CheckBox checkBox1;
		/// <summary>
		/// These are created by their field initializers, which run before the constructor, so
		/// InitializeComponent can place them.
		/// </summary>
		public TextBox textBoxWnd = new TextBox(), textBox1 = new TextBox(), textBox2 = new TextBox(), textBox3 = new TextBox(), textBox4 = new TextBox(), textBox5 = new TextBox(), textBox6 = new TextBox();
		public ComboBox comboBoxMod = new ComboBox(), comboBoxDev = new ComboBox(), comboBoxIO = new ComboBox(), comboBoxCh = new ComboBox(), comboBoxAux = new ComboBox();

		// The control's type (Button, Fader...), shown in the title
		public string strType;

		private Sys sys;

		public DlgSetupControl(Sys _sys)
		{
			sys = _sys;
			strType = "";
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
		/// <summary>
		/// Field i goes in column i / 6 and row i % 6: Child ID, i = 7, sits at x 340, y 40, with
		/// its label at 262, 43.
		/// </summary>
		private void InitializeComponent()
		{
			this.label1 = new System.Windows.Forms.Label();
			this.buttonColor1 = new System.Windows.Forms.Button();
			this.buttonColor2 = new System.Windows.Forms.Button();
			this.buttonColor3 = new System.Windows.Forms.Button();
			this.buttonColor4 = new System.Windows.Forms.Button();
			this.checkBox1 = new System.Windows.Forms.CheckBox();
			this.buttonOK = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// the fields, two columns: the window and target on the left, the texts on the right
			// 
			System.Windows.Forms.Control[] control = { textBoxWnd, comboBoxMod, comboBoxDev, comboBoxIO, comboBoxCh, comboBoxAux,
				textBox1, textBox2, textBox3, textBox4, textBox5, textBox6 };
			string[] strLabel = { "Window", "Module", "Device", "In/Out", "Channel", "Aux",
				"Name", "Child ID", "Process", "Text Length", "Count", "Focus" };
			for(int i = 0; i < control.Length; i++)
			{
				System.Windows.Forms.Label label = new System.Windows.Forms.Label();
				label.AutoSize = true;
				label.Location = new System.Drawing.Point(12 + (i / 6) * 250, 17 + (i % 6) * 26);
				label.Text = strLabel[i];
				control[i].Location = new System.Drawing.Point(90 + (i / 6) * 250, 14 + (i % 6) * 26);
				control[i].Size = new System.Drawing.Size(150, 20);
				control[i].TabIndex = i;
				if(control[i] is ComboBox)
				{
					((ComboBox)control[i]).DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
					((ComboBox)control[i]).MaxDropDownItems = 16;
				}
				this.Controls.Add(label);
				this.Controls.Add(control[i]);
			}
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(12, 180);
			this.label1.Name = "label1";
			this.label1.Text = "Colors";
			// 
			// buttonColor1
			// 
			this.buttonColor1.Location = new System.Drawing.Point(90, 174);
			this.buttonColor1.Name = "buttonColor1";
			this.buttonColor1.Size = new System.Drawing.Size(90, 24);
			this.buttonColor1.TabIndex = 12;
			this.buttonColor1.Text = "Off";
			this.buttonColor1.Click += new System.EventHandler(this.OnColor);
			// 
			// buttonColor2
			// 
			this.buttonColor2.Location = new System.Drawing.Point(190, 174);
			this.buttonColor2.Name = "buttonColor2";
			this.buttonColor2.Size = new System.Drawing.Size(90, 24);
			this.buttonColor2.TabIndex = 13;
			this.buttonColor2.Text = "On";
			this.buttonColor2.Click += new System.EventHandler(this.OnColor);
			// 
			// buttonColor3
			// 
			this.buttonColor3.Location = new System.Drawing.Point(290, 174);
			this.buttonColor3.Name = "buttonColor3";
			this.buttonColor3.Size = new System.Drawing.Size(90, 24);
			this.buttonColor3.TabIndex = 14;
			this.buttonColor3.Text = "Text Off";
			this.buttonColor3.Click += new System.EventHandler(this.OnColor);
			// 
			// buttonColor4
			// 
			this.buttonColor4.Location = new System.Drawing.Point(390, 174);
			this.buttonColor4.Name = "buttonColor4";
			this.buttonColor4.Size = new System.Drawing.Size(90, 24);
			this.buttonColor4.TabIndex = 15;
			this.buttonColor4.Text = "Text On";
			this.buttonColor4.Click += new System.EventHandler(this.OnColor);
			// 
			// checkBox1
			// 
			this.checkBox1.Location = new System.Drawing.Point(90, 206);
			this.checkBox1.Name = "checkBox1";
			this.checkBox1.Size = new System.Drawing.Size(100, 20);
			this.checkBox1.TabIndex = 16;
			this.checkBox1.Text = "Vertical";
			// 
			// buttonOK
			// 
			this.buttonOK.BackColor = System.Drawing.SystemColors.Control;
			this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonOK.Location = new System.Drawing.Point(304, 236);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Size = new System.Drawing.Size(83, 28);
			this.buttonOK.TabIndex = 17;
			this.buttonOK.Text = "OK";
			this.buttonOK.UseVisualStyleBackColor = true;
			// 
			// buttonCancel
			// 
			this.buttonCancel.BackColor = System.Drawing.SystemColors.Control;
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(397, 236);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(83, 28);
			this.buttonCancel.TabIndex = 18;
			this.buttonCancel.Text = "Cancel";
			this.buttonCancel.UseVisualStyleBackColor = true;
			// 
			// DlgSetupControl
			// 
			this.AcceptButton = this.buttonOK;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.SystemColors.ControlDark;
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(494, 274);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.buttonColor1);
			this.Controls.Add(this.buttonColor2);
			this.Controls.Add(this.buttonColor3);
			this.Controls.Add(this.buttonColor4);
			this.Controls.Add(this.checkBox1);
			this.Controls.Add(this.buttonOK);
			this.Controls.Add(this.buttonCancel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "DlgSetupControl";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Control Setup";
			this.Load += new System.EventHandler(this.OnLoad);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		private void OnLoad(object sender, System.EventArgs e)
		{
			// strType must be set before the dialog is shown, because the title is built from it
			// here.
			Text = strType + " Setup";
		}

		// Each colour button chooses its colour
		private void OnColor(object sender, System.EventArgs e)
		{
			Button button = (Button)sender;
			ColorDialog dlg = new ColorDialog();
			// The colour dialog starts from the button's colour; Cancel leaves the colour
			// unchanged.
			dlg.Color = button.BackColor;
			if(dlg.ShowDialog() == DialogResult.OK)
			{
				button.BackColor = dlg.Color;
			}
		}
	}
}
