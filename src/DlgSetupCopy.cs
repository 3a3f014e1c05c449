/*
 * A fixed dialog that copies the settings of chosen processing modules from one device channel to
 * another in the shared Doc. The user picks In or Out, a source and a target device (16 of each)
 * with a channel, and ticks module boxes. UpdateCh refills the channel lists whenever the
 * direction or a device changes. OnCopy walks every module in doc.mod and keeps those whose name
 * matches a ticked box. It maps each kept module to a data title through datInfo, copies each
 * indexed value from source to target, then asks the parent frame to refresh its data windows.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Runtime.InteropServices;


namespace XConsole
{
	public class DlgSetupCopy : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.ComboBox comboBoxSrcDev;
		private System.Windows.Forms.ComboBox comboBoxSrcCh;
		private System.Windows.Forms.ComboBox comboBoxTrgDev;
		private System.Windows.Forms.ComboBox comboBoxTrgCh;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.ComboBox comboBoxIO;
		private System.Windows.Forms.Label label12;
	
		private Sys sys;
		private Doc doc;
		private WndFrame parent;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label13;
		private System.Windows.Forms.GroupBox groupBoxDetails;
		private System.Windows.Forms.Button buttonClose;
		private System.Windows.Forms.Button buttonCopy;
		private System.Windows.Forms.CheckBox checkBoxAll;
		private System.Windows.Forms.CheckBox checkBoxMix;
		private System.Windows.Forms.CheckBox checkBoxDelay;
		private System.Windows.Forms.CheckBox checkBoxLimit;
		private System.Windows.Forms.CheckBox checkBoxComp;
		private System.Windows.Forms.CheckBox checkBoxXOver;
		private System.Windows.Forms.CheckBox checkBoxGEQ;
		private System.Windows.Forms.CheckBox checkBoxEQ;
		private System.Windows.Forms.CheckBox checkBoxPol;
		private System.Windows.Forms.CheckBox checkBoxGain;
		private System.Windows.Forms.CheckBox checkBoxMute;
		private System.Windows.Forms.Label label1;		
		
		/// <summary>
		/// Hidden in the designer, so the user cannot tick it, and MIC0 modules are copied only
		/// through Select All.
		/// </summary>
		private System.Windows.Forms.CheckBox checkBoxMicGain;
			
		/// <summary>
		/// Maps a module name to the data title that DatGetCount, DatGet and DatSet take.
		/// </summary>
		private DatInfo datInfo = new DatInfo(); 	

		public DlgSetupCopy( Doc _doc, Sys _sys, WndFrame _parent )
		{
			doc = _doc;
			sys = _sys;
			parent = _parent;
			InitializeComponent();
		}

	

		/// <summary>
		/// Disposes designer components only on an explicit Dispose, not from the finalizer path.
		/// </summary>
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
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.comboBoxSrcDev = new System.Windows.Forms.ComboBox();
			this.comboBoxSrcCh = new System.Windows.Forms.ComboBox();
			this.comboBoxTrgDev = new System.Windows.Forms.ComboBox();
			this.comboBoxTrgCh = new System.Windows.Forms.ComboBox();
			this.label4 = new System.Windows.Forms.Label();
			this.label5 = new System.Windows.Forms.Label();
			this.comboBoxIO = new System.Windows.Forms.ComboBox();
			this.label12 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.label13 = new System.Windows.Forms.Label();
			this.groupBoxDetails = new System.Windows.Forms.GroupBox();
			this.checkBoxMicGain = new System.Windows.Forms.CheckBox();
			this.checkBoxAll = new System.Windows.Forms.CheckBox();
			this.checkBoxMix = new System.Windows.Forms.CheckBox();
			this.checkBoxDelay = new System.Windows.Forms.CheckBox();
			this.checkBoxLimit = new System.Windows.Forms.CheckBox();
			this.checkBoxComp = new System.Windows.Forms.CheckBox();
			this.checkBoxXOver = new System.Windows.Forms.CheckBox();
			this.checkBoxGEQ = new System.Windows.Forms.CheckBox();
			this.checkBoxEQ = new System.Windows.Forms.CheckBox();
			this.checkBoxPol = new System.Windows.Forms.CheckBox();
			this.checkBoxGain = new System.Windows.Forms.CheckBox();
			this.checkBoxMute = new System.Windows.Forms.CheckBox();
			this.label1 = new System.Windows.Forms.Label();
			this.buttonClose = new System.Windows.Forms.Button();
			this.buttonCopy = new System.Windows.Forms.Button();
			this.groupBoxDetails.SuspendLayout();
			this.SuspendLayout();
			// 
			// comboBoxSrcDev
			// 
			this.comboBoxSrcDev.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxSrcDev.FormattingEnabled = true;
			this.comboBoxSrcDev.Location = new System.Drawing.Point(92, 75);
			this.comboBoxSrcDev.Name = "comboBoxSrcDev";
			this.comboBoxSrcDev.Size = new System.Drawing.Size(121, 20);
			this.comboBoxSrcDev.TabIndex = 2;
			this.comboBoxSrcDev.SelectedIndexChanged += new System.EventHandler(this.OnSrcDevChanged);
			// 
			// comboBoxSrcCh
			// 
			this.comboBoxSrcCh.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxSrcCh.FormattingEnabled = true;
			this.comboBoxSrcCh.Location = new System.Drawing.Point(219, 75);
			this.comboBoxSrcCh.Name = "comboBoxSrcCh";
			this.comboBoxSrcCh.Size = new System.Drawing.Size(121, 20);
			this.comboBoxSrcCh.TabIndex = 3;
			// 
			// comboBoxTrgDev
			// 
			this.comboBoxTrgDev.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxTrgDev.FormattingEnabled = true;
			this.comboBoxTrgDev.Location = new System.Drawing.Point(92, 100);
			this.comboBoxTrgDev.Name = "comboBoxTrgDev";
			this.comboBoxTrgDev.Size = new System.Drawing.Size(121, 20);
			this.comboBoxTrgDev.TabIndex = 4;
			this.comboBoxTrgDev.SelectedIndexChanged += new System.EventHandler(this.OnTrgDevChanged);
			// 
			// comboBoxTrgCh
			// 
			this.comboBoxTrgCh.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxTrgCh.FormattingEnabled = true;
			this.comboBoxTrgCh.Location = new System.Drawing.Point(219, 100);
			this.comboBoxTrgCh.Name = "comboBoxTrgCh";
			this.comboBoxTrgCh.Size = new System.Drawing.Size(121, 20);
			this.comboBoxTrgCh.TabIndex = 5;
			// 
			// label4
			// 
			this.label4.AutoSize = true;
			this.label4.Location = new System.Drawing.Point(17, 78);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(41, 12);
			this.label4.TabIndex = 6;
			this.label4.Text = "Source";
			// 
			// label5
			// 
			this.label5.AutoSize = true;
			this.label5.Location = new System.Drawing.Point(17, 102);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(41, 12);
			this.label5.TabIndex = 18;
			this.label5.Text = "Target";
			// 
			// comboBoxIO
			// 
			this.comboBoxIO.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxIO.FormattingEnabled = true;
			this.comboBoxIO.Location = new System.Drawing.Point(92, 22);
			this.comboBoxIO.Name = "comboBoxIO";
			this.comboBoxIO.Size = new System.Drawing.Size(121, 20);
			this.comboBoxIO.TabIndex = 2;
			this.comboBoxIO.SelectedIndexChanged += new System.EventHandler(this.OnIOChanged);
			// 
			// label12
			// 
			this.label12.AutoSize = true;
			this.label12.Location = new System.Drawing.Point(124, 56);
			this.label12.Name = "label12";
			this.label12.Size = new System.Drawing.Size(41, 12);
			this.label12.TabIndex = 25;
			this.label12.Text = "Device";
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(13, 25);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(77, 12);
			this.label2.TabIndex = 3;
			this.label2.Text = "Input/Output";
			// 
			// label13
			// 
			this.label13.AutoSize = true;
			this.label13.Location = new System.Drawing.Point(252, 56);
			this.label13.Name = "label13";
			this.label13.Size = new System.Drawing.Size(47, 12);
			this.label13.TabIndex = 26;
			this.label13.Text = "Channel";
			// 
			// groupBoxDetails
			// 
			this.groupBoxDetails.BackColor = System.Drawing.Color.Transparent;
			this.groupBoxDetails.Controls.Add(this.checkBoxMicGain);
			this.groupBoxDetails.Controls.Add(this.checkBoxAll);
			this.groupBoxDetails.Controls.Add(this.label13);
			this.groupBoxDetails.Controls.Add(this.checkBoxMix);
			this.groupBoxDetails.Controls.Add(this.label2);
			this.groupBoxDetails.Controls.Add(this.checkBoxDelay);
			this.groupBoxDetails.Controls.Add(this.checkBoxLimit);
			this.groupBoxDetails.Controls.Add(this.comboBoxTrgDev);
			this.groupBoxDetails.Controls.Add(this.label12);
			this.groupBoxDetails.Controls.Add(this.comboBoxIO);
			this.groupBoxDetails.Controls.Add(this.comboBoxSrcDev);
			this.groupBoxDetails.Controls.Add(this.checkBoxComp);
			this.groupBoxDetails.Controls.Add(this.comboBoxSrcCh);
			this.groupBoxDetails.Controls.Add(this.checkBoxXOver);
			this.groupBoxDetails.Controls.Add(this.comboBoxTrgCh);
			this.groupBoxDetails.Controls.Add(this.checkBoxGEQ);
			this.groupBoxDetails.Controls.Add(this.label4);
			this.groupBoxDetails.Controls.Add(this.checkBoxEQ);
			this.groupBoxDetails.Controls.Add(this.label5);
			this.groupBoxDetails.Controls.Add(this.checkBoxPol);
			this.groupBoxDetails.Controls.Add(this.checkBoxGain);
			this.groupBoxDetails.Controls.Add(this.checkBoxMute);
			this.groupBoxDetails.Controls.Add(this.label1);
			this.groupBoxDetails.Location = new System.Drawing.Point(4, 4);
			this.groupBoxDetails.Name = "groupBoxDetails";
			this.groupBoxDetails.Size = new System.Drawing.Size(354, 366);
			this.groupBoxDetails.TabIndex = 2;
			this.groupBoxDetails.TabStop = false;
			this.groupBoxDetails.Text = "Details";
			// 
			// checkBoxMicGain
			// 
			this.checkBoxMicGain.AutoSize = true;
			this.checkBoxMicGain.Location = new System.Drawing.Point(188, 192);
			this.checkBoxMicGain.Name = "checkBoxMicGain";
			this.checkBoxMicGain.Size = new System.Drawing.Size(72, 16);
			this.checkBoxMicGain.TabIndex = 54;
			this.checkBoxMicGain.Text = "Mic Gain";
			this.checkBoxMicGain.UseVisualStyleBackColor = true;
			this.checkBoxMicGain.Visible = false;
			// 
			// checkBoxAll
			// 
			this.checkBoxAll.AutoSize = true;
			this.checkBoxAll.Location = new System.Drawing.Point(92, 335);
			this.checkBoxAll.Name = "checkBoxAll";
			this.checkBoxAll.Size = new System.Drawing.Size(84, 16);
			this.checkBoxAll.TabIndex = 52;
			this.checkBoxAll.Text = "Select All";
			this.checkBoxAll.UseVisualStyleBackColor = true;
			// 
			// checkBoxMix
			// 
			this.checkBoxMix.AutoSize = true;
			this.checkBoxMix.Location = new System.Drawing.Point(92, 303);
			this.checkBoxMix.Name = "checkBoxMix";
			this.checkBoxMix.Size = new System.Drawing.Size(54, 16);
			this.checkBoxMix.TabIndex = 51;
			this.checkBoxMix.Text = "Mixer";
			this.checkBoxMix.UseVisualStyleBackColor = true;
			// 
			// checkBoxDelay
			// 
			this.checkBoxDelay.AutoSize = true;
			this.checkBoxDelay.Location = new System.Drawing.Point(92, 192);
			this.checkBoxDelay.Name = "checkBoxDelay";
			this.checkBoxDelay.Size = new System.Drawing.Size(54, 16);
			this.checkBoxDelay.TabIndex = 50;
			this.checkBoxDelay.Text = "Delay";
			this.checkBoxDelay.UseVisualStyleBackColor = true;
			// 
			// checkBoxLimit
			// 
			this.checkBoxLimit.AutoSize = true;
			this.checkBoxLimit.Location = new System.Drawing.Point(92, 285);
			this.checkBoxLimit.Name = "checkBoxLimit";
			this.checkBoxLimit.Size = new System.Drawing.Size(66, 16);
			this.checkBoxLimit.TabIndex = 49;
			this.checkBoxLimit.Text = "Limiter";
			this.checkBoxLimit.UseVisualStyleBackColor = true;
			// 
			// checkBoxComp
			// 
			this.checkBoxComp.AutoSize = true;
			this.checkBoxComp.Location = new System.Drawing.Point(92, 266);
			this.checkBoxComp.Name = "checkBoxComp";
			this.checkBoxComp.Size = new System.Drawing.Size(84, 16);
			this.checkBoxComp.TabIndex = 48;
			this.checkBoxComp.Text = "Compressor";
			this.checkBoxComp.UseVisualStyleBackColor = true;
			// 
			// checkBoxXOver
			// 
			this.checkBoxXOver.AutoSize = true;
			this.checkBoxXOver.Location = new System.Drawing.Point(92, 248);
			this.checkBoxXOver.Name = "checkBoxXOver";
			this.checkBoxXOver.Size = new System.Drawing.Size(78, 16);
			this.checkBoxXOver.TabIndex = 47;
			this.checkBoxXOver.Text = "Crossover";
			this.checkBoxXOver.UseVisualStyleBackColor = true;
			// 
			// checkBoxGEQ
			// 
			this.checkBoxGEQ.AutoSize = true;
			this.checkBoxGEQ.Location = new System.Drawing.Point(92, 229);
			this.checkBoxGEQ.Name = "checkBoxGEQ";
			this.checkBoxGEQ.Size = new System.Drawing.Size(42, 16);
			this.checkBoxGEQ.TabIndex = 46;
			this.checkBoxGEQ.Text = "GEQ";
			this.checkBoxGEQ.UseVisualStyleBackColor = true;
			// 
			// checkBoxEQ
			// 
			this.checkBoxEQ.AutoSize = true;
			this.checkBoxEQ.Location = new System.Drawing.Point(92, 211);
			this.checkBoxEQ.Name = "checkBoxEQ";
			this.checkBoxEQ.Size = new System.Drawing.Size(36, 16);
			this.checkBoxEQ.TabIndex = 45;
			this.checkBoxEQ.Text = "EQ";
			this.checkBoxEQ.UseVisualStyleBackColor = true;
			// 
			// checkBoxPol
			// 
			this.checkBoxPol.AutoSize = true;
			this.checkBoxPol.Location = new System.Drawing.Point(92, 155);
			this.checkBoxPol.Name = "checkBoxPol";
			this.checkBoxPol.Size = new System.Drawing.Size(72, 16);
			this.checkBoxPol.TabIndex = 44;
			this.checkBoxPol.Text = "Polarity";
			this.checkBoxPol.UseVisualStyleBackColor = true;
			// 
			// checkBoxGain
			// 
			this.checkBoxGain.AutoSize = true;
			this.checkBoxGain.Location = new System.Drawing.Point(92, 174);
			this.checkBoxGain.Name = "checkBoxGain";
			this.checkBoxGain.Size = new System.Drawing.Size(48, 16);
			this.checkBoxGain.TabIndex = 43;
			this.checkBoxGain.Text = "Gain";
			this.checkBoxGain.UseVisualStyleBackColor = true;
			// 
			// checkBoxMute
			// 
			this.checkBoxMute.AutoSize = true;
			this.checkBoxMute.Location = new System.Drawing.Point(92, 137);
			this.checkBoxMute.Name = "checkBoxMute";
			this.checkBoxMute.Size = new System.Drawing.Size(48, 16);
			this.checkBoxMute.TabIndex = 42;
			this.checkBoxMute.Text = "Mute";
			this.checkBoxMute.UseVisualStyleBackColor = true;
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(20, 137);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(59, 12);
			this.label1.TabIndex = 41;
			this.label1.Text = "Module(s)";
			// 
			// buttonClose
			// 
			this.buttonClose.BackColor = System.Drawing.SystemColors.Control;
			this.buttonClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonClose.Location = new System.Drawing.Point(268, 380);
			this.buttonClose.Name = "buttonClose";
			this.buttonClose.Size = new System.Drawing.Size(83, 28);
			this.buttonClose.TabIndex = 5;
			this.buttonClose.Text = "Close";
			this.buttonClose.UseVisualStyleBackColor = true;
			// 
			// buttonCopy
			// 
			this.buttonCopy.BackColor = System.Drawing.SystemColors.Control;
			this.buttonCopy.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.buttonCopy.Location = new System.Drawing.Point(12, 380);
			this.buttonCopy.Name = "buttonCopy";
			this.buttonCopy.Size = new System.Drawing.Size(240, 28);
			this.buttonCopy.TabIndex = 4;
			this.buttonCopy.Text = "Copy";
			this.buttonCopy.UseVisualStyleBackColor = true;
			this.buttonCopy.Click += new System.EventHandler(this.OnCopy);
			// 
			// DlgSetupCopy
			// 
			this.AcceptButton = this.buttonCopy;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.SystemColors.ControlDark;
			this.CancelButton = this.buttonClose;
			this.ClientSize = new System.Drawing.Size(363, 417);
			this.Controls.Add(this.buttonClose);
			this.Controls.Add(this.buttonCopy);
			this.Controls.Add(this.groupBoxDetails);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "DlgSetupCopy";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Copy Setup";
			this.Load += new System.EventHandler(this.OnLoad);
			this.groupBoxDetails.ResumeLayout(false);
			this.groupBoxDetails.PerformLayout();
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Rebuilds both channel lists with the numbers 1..n. Here n is the selected device's input
		/// count when comboBoxIO is at 0, and its output count otherwise. Prior selections are read
		/// before Clear and kept if still in range: channel index 5 survives a switch to a device
		/// with 8 channels but falls back to 0 with 4.
		/// </summary>
		private void UpdateCh()
		{
			int i,j;

			int sel1 = comboBoxSrcCh.SelectedIndex;
			int sel2 = comboBoxTrgCh.SelectedIndex;

			comboBoxSrcCh.Items.Clear();
			comboBoxTrgCh.Items.Clear();

			// A list whose device has no selection is left empty.
			if (comboBoxSrcDev.SelectedIndex >= 0)
			{
				if (comboBoxIO.SelectedIndex == 0)	j = doc.nDevChInCount[comboBoxSrcDev.SelectedIndex];
				else								j = doc.nDevChOutCount[comboBoxSrcDev.SelectedIndex];

				for (i=0; i<j; i++) comboBoxSrcCh.Items.Add(i+1);
			
				if (sel1 >= 0 && sel1 < j) comboBoxSrcCh.SelectedIndex = sel1;
				else comboBoxSrcCh.SelectedIndex = 0;
			}
			if (comboBoxTrgDev.SelectedIndex >= 0)
			{
				if (comboBoxIO.SelectedIndex == 0)	j = doc.nDevChInCount[comboBoxTrgDev.SelectedIndex];
				else								j = doc.nDevChOutCount[comboBoxTrgDev.SelectedIndex];

				for (i=0; i<j; i++) comboBoxTrgCh.Items.Add(i+1);
						
				if (sel2 >= 0 && sel2 < j) comboBoxTrgCh.SelectedIndex = sel2;
				else			comboBoxTrgCh.SelectedIndex = 0;
			}

		}

		/// <summary>
		/// Setting the device selections fires OnSrcDevChanged and OnTrgDevChanged before
		/// comboBoxIO has items, so those first UpdateCh calls see IO index -1 and use output
		/// counts. Selecting In then fires OnIOChanged, and the final call rebuilds again with
		/// input counts.
		/// </summary>
		private void OnLoad(object sender, System.EventArgs e)
		{
			for (int i=0;i<16;i++)
			{
				comboBoxSrcDev.Items.Add(sys.NumToStr(i+1));
				comboBoxTrgDev.Items.Add(sys.NumToStr(i+1));
			}
			comboBoxSrcDev.SelectedIndex = 0;
			comboBoxTrgDev.SelectedIndex = 0;
		
			comboBoxIO.Items.Add("In");
			comboBoxIO.Items.Add("Out");
			comboBoxIO.SelectedIndex = 0;
			UpdateCh();
			
		}

		private void OnSrcDevChanged(object sender, System.EventArgs e)
		{
			UpdateCh();
		}

		private void OnTrgDevChanged(object sender, System.EventArgs e)
		{
			UpdateCh();

		}

		private void OnCopy(object sender, System.EventArgs e)
		{
			int i,j;
			bool flg;
			string modName = "";

			// The selections are read once, so the copy uses the channels shown when Copy is
			// pressed.
			int sdev = comboBoxSrcDev.SelectedIndex;
			int tdev = comboBoxTrgDev.SelectedIndex;
			int sch  = comboBoxSrcCh.SelectedIndex;
			int tch  = comboBoxTrgCh.SelectedIndex;
			int io = comboBoxIO.SelectedIndex;

			// Ticked boxes are ORed into flg, so a module matching several boxes, or any module
			// under Select All, is still copied only once.
			for(i = 0;i<doc.nModCount;i++)
			{
				flg = false;
				modName =  doc.mod[i].GetParamStr("Str_Module");
				if (checkBoxMute.Checked && modName =="MUT0") flg = true;
				if (checkBoxMicGain.Checked && modName =="MIC0") flg = true;
				if (checkBoxPol.Checked  && modName =="POL0") flg = true;
				if (checkBoxGain.Checked && modName =="LVL0") flg = true;
				if (checkBoxDelay.Checked && sys.SubString(modName,0,3)=="DLY") flg = true;
				// EQ and GEQ share the EQ prefix and are told apart by the single character at
				// position 3: 0 for EQ and 1 for GEQ.
				if (checkBoxEQ.Checked && sys.SubString(modName,0,2)=="EQ" && sys.SubString(modName,3,1)=="0") flg = true;
				if (checkBoxGEQ.Checked && sys.SubString(modName,0,2)=="EQ" && sys.SubString(modName,3,1)=="1") flg = true;
				if (checkBoxXOver.Checked && sys.SubString(modName,0,2)=="XR") flg = true;
				if (checkBoxComp.Checked && sys.SubString(modName,0,2)=="CM") flg = true;
				if (checkBoxLimit.Checked && sys.SubString(modName,0,2)=="LM") flg = true;
				if (checkBoxMix.Checked && modName=="MIX0") flg = true;
				if (checkBoxAll.Checked) flg = true;
				if (flg)
				{
					string title= datInfo.GetTitleFromMod(modName);
					if (title != "Int_MTR0") // Exclude Meter
					{
						// The item count comes from the source channel, and value j is written to
						// index j on the target. When source and target are the same, values are
						// written back onto themselves.
						for(j=0;j<doc.DatGetCount(title, sdev, io, sch);j++)
							doc.DatSet(title, tdev, io, tch, j, doc.DatGet(title, sdev, io, sch, j), true, false);
					}
				}

			}
			
			// Runs once after all modules are copied, so open data windows show the new values.
			parent.WndDatUpdateAll();
		}

		private void OnIOChanged(object sender, System.EventArgs e)
		{
			UpdateCh();
	
		}

	
	}
}
