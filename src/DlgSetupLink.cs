/*
 * Edits the document's link groups on private copies: the constructor clones doc's arrays,
 * comboBoxLink chooses which link is shown, and each switch stores the previous link's fields
 * before showing the next. OK stores the visible link and copies every array back into doc's
 * existing arrays. Cancel leaves doc unchanged, because only the clones were edited.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace XConsole
{
	public class DlgSetupLink : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.ComboBox comboBoxLink;
		private System.Windows.Forms.Label labelName;
		private System.Windows.Forms.TextBox textBoxName;
		private System.Windows.Forms.Label labelIO;
		private System.Windows.Forms.ComboBox comboBoxIO;
		private System.Windows.Forms.Label labelDev;
		private System.Windows.Forms.TextBox textBoxDev;
		private System.Windows.Forms.Label labelCh;
		private System.Windows.Forms.TextBox textBoxCh;
		private System.Windows.Forms.Button buttonOK;
		private System.Windows.Forms.Button buttonCancel;

		private Sys sys;
		private Doc doc;
		// The link groups being edited: doc's copies, written back on OK
		private string[] strLinkName;
		private int[] nLinkIO;
		private int[,] nLinkDev;
		private int[,] nLinkCh;
		/// <summary>
		/// -1 means no link is shown yet, so the first selection change skips LinkStore, which
		/// would otherwise write at index -1.
		/// </summary>
		private int nLink = -1;

		public DlgSetupLink(Doc _doc, Sys _sys)
		{
			doc = _doc;
			sys = _sys;
			strLinkName = (string[])doc.strLinkName.Clone();
			nLinkIO = (int[])doc.nLinkIO.Clone();
			nLinkDev = (int[,])doc.nLinkDev.Clone();
			nLinkCh = (int[,])doc.nLinkCh.Clone();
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
			this.comboBoxLink = new System.Windows.Forms.ComboBox();
			this.labelName = new System.Windows.Forms.Label();
			this.textBoxName = new System.Windows.Forms.TextBox();
			this.labelIO = new System.Windows.Forms.Label();
			this.comboBoxIO = new System.Windows.Forms.ComboBox();
			this.labelDev = new System.Windows.Forms.Label();
			this.textBoxDev = new System.Windows.Forms.TextBox();
			this.labelCh = new System.Windows.Forms.Label();
			this.textBoxCh = new System.Windows.Forms.TextBox();
			this.buttonOK = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// comboBoxLink
			// 
			this.comboBoxLink.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxLink.Location = new System.Drawing.Point(12, 12);
			this.comboBoxLink.Name = "comboBoxLink";
			this.comboBoxLink.Size = new System.Drawing.Size(100, 20);
			this.comboBoxLink.TabIndex = 0;
			this.comboBoxLink.SelectedIndexChanged += new System.EventHandler(this.OnLinkChanged);
			// 
			// labelName
			// 
			this.labelName.AutoSize = true;
			this.labelName.Location = new System.Drawing.Point(12, 46);
			this.labelName.Name = "labelName";
			this.labelName.Size = new System.Drawing.Size(40, 12);
			this.labelName.TabIndex = 7;
			this.labelName.Text = "Name";
			// 
			// textBoxName
			// 
			this.textBoxName.Location = new System.Drawing.Point(120, 42);
			this.textBoxName.Name = "textBoxName";
			this.textBoxName.Size = new System.Drawing.Size(180, 19);
			this.textBoxName.TabIndex = 1;
			// 
			// labelIO
			// 
			this.labelIO.AutoSize = true;
			this.labelIO.Location = new System.Drawing.Point(12, 74);
			this.labelIO.Name = "labelIO";
			this.labelIO.Size = new System.Drawing.Size(40, 12);
			this.labelIO.TabIndex = 8;
			this.labelIO.Text = "In/Out";
			// 
			// comboBoxIO
			// 
			this.comboBoxIO.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxIO.Items.AddRange(new object[] { "In", "Out" });
			this.comboBoxIO.Location = new System.Drawing.Point(120, 70);
			this.comboBoxIO.Name = "comboBoxIO";
			this.comboBoxIO.Size = new System.Drawing.Size(100, 20);
			this.comboBoxIO.TabIndex = 2;
			// 
			// labelDev
			// 
			this.labelDev.AutoSize = true;
			this.labelDev.Location = new System.Drawing.Point(12, 102);
			this.labelDev.Name = "labelDev";
			this.labelDev.Size = new System.Drawing.Size(100, 12);
			this.labelDev.TabIndex = 9;
			this.labelDev.Text = "Devices (8)";
			// 
			// textBoxDev
			// 
			this.textBoxDev.Location = new System.Drawing.Point(120, 98);
			this.textBoxDev.Name = "textBoxDev";
			this.textBoxDev.Size = new System.Drawing.Size(180, 19);
			this.textBoxDev.TabIndex = 3;
			// 
			// labelCh
			// 
			this.labelCh.AutoSize = true;
			this.labelCh.Location = new System.Drawing.Point(12, 130);
			this.labelCh.Name = "labelCh";
			this.labelCh.Size = new System.Drawing.Size(100, 12);
			this.labelCh.TabIndex = 10;
			this.labelCh.Text = "Channels (8)";
			// 
			// textBoxCh
			// 
			this.textBoxCh.Location = new System.Drawing.Point(120, 126);
			this.textBoxCh.Name = "textBoxCh";
			this.textBoxCh.Size = new System.Drawing.Size(180, 19);
			this.textBoxCh.TabIndex = 4;
			// 
			// buttonOK
			// 
			this.buttonOK.BackColor = System.Drawing.SystemColors.Control;
			this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonOK.Location = new System.Drawing.Point(52, 160);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Size = new System.Drawing.Size(100, 28);
			this.buttonOK.TabIndex = 5;
			this.buttonOK.Text = "OK";
			this.buttonOK.UseVisualStyleBackColor = true;
			this.buttonOK.Click += new System.EventHandler(this.OnOK);
			// 
			// buttonCancel
			// 
			this.buttonCancel.BackColor = System.Drawing.SystemColors.Control;
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(168, 160);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(100, 28);
			this.buttonCancel.TabIndex = 6;
			this.buttonCancel.Text = "Cancel";
			this.buttonCancel.UseVisualStyleBackColor = true;
			// 
			// DlgSetupLink
			// 
			this.AcceptButton = this.buttonOK;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.SystemColors.ControlDark;
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(320, 200);
			this.Controls.Add(this.comboBoxLink);
			this.Controls.Add(this.labelName);
			this.Controls.Add(this.textBoxName);
			this.Controls.Add(this.labelIO);
			this.Controls.Add(this.comboBoxIO);
			this.Controls.Add(this.labelDev);
			this.Controls.Add(this.textBoxDev);
			this.Controls.Add(this.labelCh);
			this.Controls.Add(this.textBoxCh);
			this.Controls.Add(this.buttonOK);
			this.Controls.Add(this.buttonCancel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "DlgSetupLink";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Link Setup";
			this.Load += new System.EventHandler(this.OnLoad);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		private void OnLoad(object sender, System.EventArgs e)
		{
			for(int i=0;i<strLinkName.Length;i++)
			{
				comboBoxLink.Items.Add("Link " + sys.NumToStr(i+1));
			}
			// Setting the index raises OnLinkChanged, which shows link 0; this needs at least one
			// link.
			comboBoxLink.SelectedIndex = 0;
		}

		// Devices and channels are shown from 1, eight of each, comma separated
		private void LinkShow()
		{
			string strDev = "", strCh = "";
			for(int j=0;j<8;j++)
			{
				// Stored values are 0-based and are shown plus one, so a stored 0 appears as 1.
				strDev += ((j>0) ? "," : "") + sys.NumToStr(nLinkDev[nLink,j]+1);
				strCh += ((j>0) ? "," : "") + sys.NumToStr(nLinkCh[nLink,j]+1);
			}
			textBoxName.Text = strLinkName[nLink];
			comboBoxIO.SelectedIndex = nLinkIO[nLink];
			textBoxDev.Text = strDev;
			textBoxCh.Text = strCh;
		}

		/// <summary>
		/// Parses the comma lists back and subtracts one from each value. Slots with no matching
		/// part are set to 0, and parts past the eighth are ignored: "3,4" gives 2, 3 and then six
		/// zeros.
		/// </summary>
		private void LinkStore()
		{
			string[] strDev = textBoxDev.Text.Split(',');
			string[] strCh = textBoxCh.Text.Split(',');
			strLinkName[nLink] = textBoxName.Text;
			nLinkIO[nLink] = comboBoxIO.SelectedIndex;
			for(int j=0;j<8;j++)
			{
				nLinkDev[nLink,j] = (j < strDev.Length) ? sys.StrToInt32(strDev[j])-1 : 0;
				nLinkCh[nLink,j] = (j < strCh.Length) ? sys.StrToInt32(strCh[j])-1 : 0;
			}
		}

		/// <summary>
		/// Order matters: store under the old nLink, then switch the index, then show the new link.
		/// </summary>
		private void OnLinkChanged(object sender, System.EventArgs e)
		{
			if(nLink >= 0)
			{
				LinkStore();
			}
			nLink = comboBoxLink.SelectedIndex;
			LinkShow();
		}

		/// <summary>
		/// Runs from the click, before the dialog closes with OK. LinkStore comes first so that
		/// edits to the visible link are kept. Array.Copy copies the 2-D arrays element by element
		/// in row order, and the shapes match because they are clones of doc's arrays.
		/// </summary>
		private void OnOK(object sender, System.EventArgs e)
		{
			LinkStore();
			strLinkName.CopyTo(doc.strLinkName, 0);
			nLinkIO.CopyTo(doc.nLinkIO, 0);
			Array.Copy(nLinkDev, doc.nLinkDev, nLinkDev.Length);
			Array.Copy(nLinkCh, doc.nLinkCh, nLinkCh.Length);
		}
	}
}
