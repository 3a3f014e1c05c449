/*
 * Shows a Window Setup dialog for one user window, with three text boxes, four drop-down lists and
 * two colour buttons. The constructor fills the text boxes from the window's parameters. Nothing
 * is saved here: OK and Cancel only set DialogResult, and each colour choice lives only in its
 * button's BackColor.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace XConsole
{
	public class DlgSetupUsrWnd : System.Windows.Forms.Form
	{
		private System.ComponentModel.Container components = null;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Button buttonOK;
		private System.Windows.Forms.Button buttonCancel;
		public System.Windows.Forms.Button buttonTop;
		public System.Windows.Forms.Button buttonBottom;
		/// <summary>
		/// These are built by their initializers, which run before the constructor body, so
		/// InitializeComponent can lay each one out in its own 26-pixel row.
		/// </summary>
		public TextBox textBoxName = new TextBox(), textBoxID = new TextBox(), textBoxWnd = new TextBox();
		public ComboBox comboBoxDev = new ComboBox(), comboBoxOut = new ComboBox(), comboBoxCh = new ComboBox(), comboBoxAux = new ComboBox();

		public DlgSetupUsrWnd(WndUsr _parent, Doc _doc, Sys _sys)
		{
			InitializeComponent();

			// The window's own texts; the caller fills the target lists and the colours
			Wnd wnd = _doc.wnd[_parent.nWndID];
			textBoxName.Text = wnd.GetParamStr("Str_Name");
			textBoxID.Text = wnd.GetParamStr("Str_ID");
			textBoxWnd.Text = wnd.GetParamRaw("Rect_Window");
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
			this.buttonTop = new System.Windows.Forms.Button();
			this.buttonBottom = new System.Windows.Forms.Button();
			this.buttonOK = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// the fields
			// 
			System.Windows.Forms.Control[] control = { textBoxName, textBoxID, textBoxWnd, comboBoxDev, comboBoxOut, comboBoxCh, comboBoxAux };
			string[] strLabel = { "Name", "ID", "Window", "Device", "In/Out", "Channel", "Aux" };
			for(int i = 0; i < control.Length; i++)
			{
				System.Windows.Forms.Label label = new System.Windows.Forms.Label();
				label.AutoSize = true;
				label.Location = new System.Drawing.Point(12, 17 + i * 26);
				label.Text = strLabel[i];
				control[i].Location = new System.Drawing.Point(90, 14 + i * 26);
				control[i].Size = new System.Drawing.Size(170, 20);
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
			this.label1.Location = new System.Drawing.Point(12, 205);
			this.label1.Name = "label1";
			this.label1.Text = "Colors";
			// 
			// buttonTop
			// 
			this.buttonTop.Location = new System.Drawing.Point(90, 199);
			this.buttonTop.Name = "buttonTop";
			this.buttonTop.Size = new System.Drawing.Size(80, 24);
			this.buttonTop.TabIndex = 7;
			this.buttonTop.Text = "Top";
			this.buttonTop.Click += new System.EventHandler(this.OnColor);
			// 
			// buttonBottom
			// 
			this.buttonBottom.Location = new System.Drawing.Point(180, 199);
			this.buttonBottom.Name = "buttonBottom";
			this.buttonBottom.Size = new System.Drawing.Size(80, 24);
			this.buttonBottom.TabIndex = 8;
			this.buttonBottom.Text = "Bottom";
			this.buttonBottom.Click += new System.EventHandler(this.OnColor);
			// 
			// buttonOK
			// 
			this.buttonOK.BackColor = System.Drawing.SystemColors.Control;
			this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonOK.Location = new System.Drawing.Point(84, 236);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Size = new System.Drawing.Size(83, 28);
			this.buttonOK.TabIndex = 9;
			this.buttonOK.Text = "OK";
			this.buttonOK.UseVisualStyleBackColor = true;
			// 
			// buttonCancel
			// 
			this.buttonCancel.BackColor = System.Drawing.SystemColors.Control;
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(177, 236);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(83, 28);
			this.buttonCancel.TabIndex = 10;
			this.buttonCancel.Text = "Cancel";
			this.buttonCancel.UseVisualStyleBackColor = true;
			// 
			// DlgSetupUsrWnd
			// 
			this.AcceptButton = this.buttonOK;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.SystemColors.ControlDark;
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(274, 274);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.buttonTop);
			this.Controls.Add(this.buttonBottom);
			this.Controls.Add(this.buttonOK);
			this.Controls.Add(this.buttonCancel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "DlgSetupUsrWnd";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Window Setup";
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		// Each colour button chooses its colour
		private void OnColor(object sender, System.EventArgs e)
		{
			Button button = (Button)sender;
			ColorDialog dlg = new ColorDialog();
			dlg.Color = button.BackColor;
			// On Cancel the button keeps the colour it had.
			if(dlg.ShowDialog() == DialogResult.OK)
			{
				button.BackColor = dlg.Color;
			}
		}
	}
}
