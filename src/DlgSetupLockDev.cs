/*
 * Dialog for choosing which device menu areas are locked. When the form loads, it ticks boxes from
 * the device-0 row of doc.nDevLock. When OK is clicked, it walks every device index below the
 * config value "Int_DevMax". For each device it builds one batch through parent: a SendClear,
 * twenty "%LK0" entries for lock keys 0 to 19 carrying 1 or 0, then a Send. It writes the same 1
 * or 0 values back into doc.nDevLock. Cancel only closes the form through its DialogResult.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace XConsole
{
	public class DlgSetupLockDev : System.Windows.Forms.Form
	{
		private System.ComponentModel.Container components = null;
		private System.Windows.Forms.GroupBox groupBoxDetails;
		private System.Windows.Forms.CheckBox checkBoxOutName;
		private System.Windows.Forms.CheckBox checkBoxOutLimit;
		private System.Windows.Forms.CheckBox checkBoxInXOver;
		private System.Windows.Forms.CheckBox checkBoxOutXOver;
		private System.Windows.Forms.CheckBox checkBoxOutEQ;
		private System.Windows.Forms.CheckBox checkBoxOutSignal;
		private System.Windows.Forms.CheckBox checkBoxInName;
		private System.Windows.Forms.CheckBox checkBoxInComp;
		private System.Windows.Forms.CheckBox checkBoxInEQ;
		private System.Windows.Forms.CheckBox checkBoxInSignal;
		private System.Windows.Forms.CheckBox checkBoxMute;
		private System.Windows.Forms.Button buttonCancel;
		private System.Windows.Forms.Button buttonOK;
		private System.Windows.Forms.CheckBox checkBoxSystem;
		private System.Windows.Forms.CheckBox checkBoxOutMix;
		private System.Windows.Forms.CheckBox checkBoxInGEQ;
		/// <summary>
		/// This box is created with Visible set to false, so the user cannot change it. Its state
		/// comes only from OnLoad, and it is still sent as lock key 0.
		/// </summary>
		private System.Windows.Forms.CheckBox checkBoxInMic;
		private System.Windows.Forms.CheckBox checkBoxPresetRecall;
		private System.Windows.Forms.CheckBox checkBoxPresetStore;
		private System.Windows.Forms.CheckBox checkBoxInDelay;
		private System.Windows.Forms.CheckBox checkBoxOutDelay;

		private Sys sys;
		/// <summary>
		/// Holds the lock table, indexed as [device, lock key]. OnLoad reads it and OnOK writes it.
		/// </summary>
		private Doc doc;
		/// <summary>
		/// Receives the outgoing lock messages through SendClear, SendAdd and Send.
		/// </summary>
		private WndFrame parent;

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
			this.groupBoxDetails = new System.Windows.Forms.GroupBox();
            this.checkBoxPresetRecall = new System.Windows.Forms.CheckBox();
            this.checkBoxPresetStore = new System.Windows.Forms.CheckBox();
            this.checkBoxInMic = new System.Windows.Forms.CheckBox();
            this.checkBoxSystem = new System.Windows.Forms.CheckBox();
            this.checkBoxOutMix = new System.Windows.Forms.CheckBox();
            this.checkBoxInGEQ = new System.Windows.Forms.CheckBox();
            this.checkBoxOutName = new System.Windows.Forms.CheckBox();
            this.checkBoxOutLimit = new System.Windows.Forms.CheckBox();
            this.checkBoxInXOver = new System.Windows.Forms.CheckBox();
            this.checkBoxOutXOver = new System.Windows.Forms.CheckBox();
            this.checkBoxOutEQ = new System.Windows.Forms.CheckBox();
            this.checkBoxOutSignal = new System.Windows.Forms.CheckBox();
            this.checkBoxInName = new System.Windows.Forms.CheckBox();
            this.checkBoxInComp = new System.Windows.Forms.CheckBox();
            this.checkBoxInEQ = new System.Windows.Forms.CheckBox();
            this.checkBoxInSignal = new System.Windows.Forms.CheckBox();
            this.checkBoxMute = new System.Windows.Forms.CheckBox();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonOK = new System.Windows.Forms.Button();
            this.checkBoxInDelay = new System.Windows.Forms.CheckBox();
            this.checkBoxOutDelay = new System.Windows.Forms.CheckBox();
            this.groupBoxDetails.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBoxDetails
            // 
            this.groupBoxDetails.BackColor = System.Drawing.Color.Transparent;
            this.groupBoxDetails.Controls.Add(this.checkBoxOutDelay);
            this.groupBoxDetails.Controls.Add(this.checkBoxInDelay);
            this.groupBoxDetails.Controls.Add(this.checkBoxPresetRecall);
            this.groupBoxDetails.Controls.Add(this.checkBoxPresetStore);
            this.groupBoxDetails.Controls.Add(this.checkBoxInMic);
            this.groupBoxDetails.Controls.Add(this.checkBoxSystem);
            this.groupBoxDetails.Controls.Add(this.checkBoxOutMix);
            this.groupBoxDetails.Controls.Add(this.checkBoxInGEQ);
            this.groupBoxDetails.Controls.Add(this.checkBoxOutName);
            this.groupBoxDetails.Controls.Add(this.checkBoxOutLimit);
            this.groupBoxDetails.Controls.Add(this.checkBoxInXOver);
            this.groupBoxDetails.Controls.Add(this.checkBoxOutXOver);
            this.groupBoxDetails.Controls.Add(this.checkBoxOutEQ);
            this.groupBoxDetails.Controls.Add(this.checkBoxOutSignal);
            this.groupBoxDetails.Controls.Add(this.checkBoxInName);
            this.groupBoxDetails.Controls.Add(this.checkBoxInComp);
            this.groupBoxDetails.Controls.Add(this.checkBoxInEQ);
            this.groupBoxDetails.Controls.Add(this.checkBoxInSignal);
            this.groupBoxDetails.Controls.Add(this.checkBoxMute);
            this.groupBoxDetails.Location = new System.Drawing.Point(8, 7);
            this.groupBoxDetails.Name = "groupBoxDetails";
            this.groupBoxDetails.Size = new System.Drawing.Size(440, 174);
            this.groupBoxDetails.TabIndex = 2;
            this.groupBoxDetails.TabStop = false;
            this.groupBoxDetails.Text = "Device Menu to be locked";

            this.checkBoxPresetRecall.AutoSize = true;
            this.checkBoxPresetRecall.Location = new System.Drawing.Point(308, 33);
            this.checkBoxPresetRecall.Name = "checkBoxPresetRecall";
            this.checkBoxPresetRecall.Size = new System.Drawing.Size(102, 16);
            this.checkBoxPresetRecall.TabIndex = 16;
            this.checkBoxPresetRecall.Text = "Preset Recall";
            this.checkBoxPresetRecall.UseVisualStyleBackColor = true;

            this.checkBoxPresetStore.AutoSize = true;
            this.checkBoxPresetStore.Location = new System.Drawing.Point(308, 52);
            this.checkBoxPresetStore.Name = "checkBoxPresetStore";
            this.checkBoxPresetStore.Size = new System.Drawing.Size(96, 16);
            this.checkBoxPresetStore.TabIndex = 17;
            this.checkBoxPresetStore.Text = "Preset Store";
            this.checkBoxPresetStore.UseVisualStyleBackColor = true;

            this.checkBoxInMic.AutoSize = true;
            this.checkBoxInMic.Location = new System.Drawing.Point(308, 144);
            this.checkBoxInMic.Name = "checkBoxInMic";
            this.checkBoxInMic.Size = new System.Drawing.Size(60, 16);
            this.checkBoxInMic.TabIndex = 0;
            this.checkBoxInMic.Text = "In-Mic";
            this.checkBoxInMic.UseVisualStyleBackColor = true;
            this.checkBoxInMic.Visible = false;

            this.checkBoxSystem.AutoSize = true;
            this.checkBoxSystem.Location = new System.Drawing.Point(308, 70);
            this.checkBoxSystem.Name = "checkBoxSystem";
            this.checkBoxSystem.Size = new System.Drawing.Size(60, 16);
            this.checkBoxSystem.TabIndex = 14;
            this.checkBoxSystem.Text = "System";
            this.checkBoxSystem.UseVisualStyleBackColor = true;

            this.checkBoxOutMix.AutoSize = true;
            this.checkBoxOutMix.Location = new System.Drawing.Point(176, 125);
            this.checkBoxOutMix.Name = "checkBoxOutMix";
            this.checkBoxOutMix.Size = new System.Drawing.Size(66, 16);
            this.checkBoxOutMix.TabIndex = 12;
            this.checkBoxOutMix.Text = "Out-Mix";
            this.checkBoxOutMix.UseVisualStyleBackColor = true;

            this.checkBoxInGEQ.AutoSize = true;
            this.checkBoxInGEQ.Location = new System.Drawing.Point(52, 89);
            this.checkBoxInGEQ.Name = "checkBoxInGEQ";
            this.checkBoxInGEQ.Size = new System.Drawing.Size(60, 16);
            this.checkBoxInGEQ.TabIndex = 3;
            this.checkBoxInGEQ.Text = "In-GEQ";
            this.checkBoxInGEQ.UseVisualStyleBackColor = true;

            this.checkBoxOutName.AutoSize = true;
			this.checkBoxOutName.Location = new System.Drawing.Point(176, 144);
			this.checkBoxOutName.Name = "checkBoxOutName";
			this.checkBoxOutName.Size = new System.Drawing.Size(72, 16);
			this.checkBoxOutName.TabIndex = 13;
			this.checkBoxOutName.Text = "Out-Name";
			this.checkBoxOutName.UseVisualStyleBackColor = true;

			this.checkBoxOutLimit.AutoSize = true;
			this.checkBoxOutLimit.Location = new System.Drawing.Point(176, 107);
			this.checkBoxOutLimit.Name = "checkBoxOutLimit";
			this.checkBoxOutLimit.Size = new System.Drawing.Size(78, 16);
			this.checkBoxOutLimit.TabIndex = 11;
			this.checkBoxOutLimit.Text = "Out-Limit";
			this.checkBoxOutLimit.UseVisualStyleBackColor = true;

			this.checkBoxInXOver.AutoSize = true;
			this.checkBoxInXOver.Location = new System.Drawing.Point(52, 107);
			this.checkBoxInXOver.Name = "checkBoxInXOver";
			this.checkBoxInXOver.Size = new System.Drawing.Size(72, 16);
			this.checkBoxInXOver.TabIndex = 4;
			this.checkBoxInXOver.Text = "In-XOver";
			this.checkBoxInXOver.UseVisualStyleBackColor = true;

			this.checkBoxOutXOver.AutoSize = true;
			this.checkBoxOutXOver.Location = new System.Drawing.Point(176, 88);
			this.checkBoxOutXOver.Name = "checkBoxOutXOver";
			this.checkBoxOutXOver.Size = new System.Drawing.Size(78, 16);
			this.checkBoxOutXOver.TabIndex = 10;
			this.checkBoxOutXOver.Text = "Out-XOver";
			this.checkBoxOutXOver.UseVisualStyleBackColor = true;

			this.checkBoxOutEQ.AutoSize = true;
			this.checkBoxOutEQ.Location = new System.Drawing.Point(176, 70);
			this.checkBoxOutEQ.Name = "checkBoxOutEQ";
			this.checkBoxOutEQ.Size = new System.Drawing.Size(60, 16);
			this.checkBoxOutEQ.TabIndex = 9;
			this.checkBoxOutEQ.Text = "Out-EQ";
			this.checkBoxOutEQ.UseVisualStyleBackColor = true;

			this.checkBoxOutSignal.AutoSize = true;
			this.checkBoxOutSignal.Location = new System.Drawing.Point(176, 33);
			this.checkBoxOutSignal.Name = "checkBoxOutSignal";
			this.checkBoxOutSignal.Size = new System.Drawing.Size(84, 16);
			this.checkBoxOutSignal.TabIndex = 7;
			this.checkBoxOutSignal.Text = "Out-Signal";
			this.checkBoxOutSignal.UseVisualStyleBackColor = true;

			this.checkBoxInName.AutoSize = true;
			this.checkBoxInName.Location = new System.Drawing.Point(52, 144);
			this.checkBoxInName.Name = "checkBoxInName";
			this.checkBoxInName.Size = new System.Drawing.Size(66, 16);
			this.checkBoxInName.TabIndex = 6;
			this.checkBoxInName.Text = "In-Name";
			this.checkBoxInName.UseVisualStyleBackColor = true;

			this.checkBoxInComp.AutoSize = true;
			this.checkBoxInComp.Location = new System.Drawing.Point(52, 126);
			this.checkBoxInComp.Name = "checkBoxInComp";
			this.checkBoxInComp.Size = new System.Drawing.Size(66, 16);
			this.checkBoxInComp.TabIndex = 5;
			this.checkBoxInComp.Text = "In-Comp";
			this.checkBoxInComp.UseVisualStyleBackColor = true;

			this.checkBoxInEQ.AutoSize = true;
			this.checkBoxInEQ.Location = new System.Drawing.Point(52, 70);
			this.checkBoxInEQ.Name = "checkBoxInEQ";
			this.checkBoxInEQ.Size = new System.Drawing.Size(54, 16);
			this.checkBoxInEQ.TabIndex = 2;
			this.checkBoxInEQ.Text = "In-EQ";
			this.checkBoxInEQ.UseVisualStyleBackColor = true;

			this.checkBoxInSignal.AutoSize = true;
			this.checkBoxInSignal.Location = new System.Drawing.Point(52, 33);
			this.checkBoxInSignal.Name = "checkBoxInSignal";
			this.checkBoxInSignal.Size = new System.Drawing.Size(78, 16);
			this.checkBoxInSignal.TabIndex = 0;
			this.checkBoxInSignal.Text = "In-Signal";
			this.checkBoxInSignal.UseVisualStyleBackColor = true;

			this.checkBoxMute.AutoSize = true;
			this.checkBoxMute.Location = new System.Drawing.Point(308, 89);
			this.checkBoxMute.Name = "checkBoxMute";
			this.checkBoxMute.Size = new System.Drawing.Size(48, 16);
			this.checkBoxMute.TabIndex = 15;
			this.checkBoxMute.Text = "Mute";
			this.checkBoxMute.UseVisualStyleBackColor = true;		

			this.buttonCancel.BackColor = System.Drawing.SystemColors.Control;
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(240, 199);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(100, 28);
			this.buttonCancel.TabIndex = 1;
			this.buttonCancel.Text = "Cancel";
			this.buttonCancel.UseVisualStyleBackColor = true;
			// 
			// buttonOK
			// 
			this.buttonOK.BackColor = System.Drawing.SystemColors.Control;
			this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonOK.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.buttonOK.Location = new System.Drawing.Point(116, 199);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Size = new System.Drawing.Size(100, 28);
			this.buttonOK.TabIndex = 0;
			this.buttonOK.Text = "OK";
			this.buttonOK.UseVisualStyleBackColor = true;
			this.buttonOK.Click += new System.EventHandler(this.OnOK);

            this.checkBoxInDelay.AutoSize = true;
            this.checkBoxInDelay.Location = new System.Drawing.Point(52, 52);
            this.checkBoxInDelay.Name = "checkBoxInDelay";
            this.checkBoxInDelay.Size = new System.Drawing.Size(72, 16);
            this.checkBoxInDelay.TabIndex = 1;
            this.checkBoxInDelay.Text = "In-Delay";
            this.checkBoxInDelay.UseVisualStyleBackColor = true;

            this.checkBoxOutDelay.AutoSize = true;
            this.checkBoxOutDelay.Location = new System.Drawing.Point(176, 52);
            this.checkBoxOutDelay.Name = "checkBoxOutDelay";
            this.checkBoxOutDelay.Size = new System.Drawing.Size(78, 16);
            this.checkBoxOutDelay.TabIndex = 8;
            this.checkBoxOutDelay.Text = "Out-Delay";
            this.checkBoxOutDelay.UseVisualStyleBackColor = true;

			// 
			// DlgSetupLockDev
			// 
			this.AcceptButton = this.buttonOK;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.SystemColors.ControlDark;
			this.ClientSize = new System.Drawing.Size(457, 237);
			this.Controls.Add(this.buttonCancel);
			this.Controls.Add(this.buttonOK);
			this.Controls.Add(this.groupBoxDetails);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "DlgSetupLockDev";
			this.ShowIcon = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Device Lock";
			this.Load += new System.EventHandler(this.OnLoad);
			this.groupBoxDetails.ResumeLayout(false);
			this.groupBoxDetails.PerformLayout();
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// The references are stored before the form is shown because OnLoad reads doc as soon as
		/// the Load event fires.
		/// </summary>
		public DlgSetupLockDev(Doc _doc, Sys _sys, WndFrame _parent)
		{
			doc    = _doc;
			sys    = _sys;
			parent = _parent;

			InitializeComponent();
		}

		/// <summary>
		/// Maps a lock key index to its checkbox and returns that box's Checked state. For example,
		/// key 17 with Mute ticked returns true. Any key outside 0 to 19 returns false. The result
		/// depends only on the checkboxes, not on nDev, so every device gets the same set of flags.
		/// </summary>
		bool SendFlag(int nDev, int nLockKey)
		{
			if(nLockKey == 0 && checkBoxInMic.Checked == true)
				return true;
			if(nLockKey == 1 && checkBoxInSignal.Checked == true)
				return true;
			if(nLockKey == 2 && checkBoxInEQ.Checked == true)
				return true;
			if(nLockKey == 3 && checkBoxInGEQ.Checked == true)
				return true;
			if(nLockKey == 4 && checkBoxInXOver.Checked == true)
				return true;
			if(nLockKey == 5 && checkBoxInComp.Checked == true)
				return true;
			if(nLockKey == 6 && checkBoxInName.Checked == true)
				return true;
			if(nLockKey == 7 && checkBoxOutSignal.Checked == true)
				return true;
			if(nLockKey == 8 && checkBoxOutEQ.Checked == true)
				return true;
			if(nLockKey == 9 && checkBoxOutXOver.Checked == true)
				return true;
			if(nLockKey == 10 && checkBoxOutXOver.Checked == true)
				return true;
			if(nLockKey == 11 && checkBoxOutLimit.Checked == true)
				return true;
			if(nLockKey == 12 && checkBoxOutMix.Checked == true)
				return true;
			if(nLockKey == 13 && checkBoxOutName.Checked == true)
				return true;
			if(nLockKey == 14 && checkBoxPresetRecall.Checked == true)
				return true;
			if(nLockKey == 15 && checkBoxPresetStore.Checked == true)
				return true;
			if(nLockKey == 16 && checkBoxSystem.Checked == true)
				return true;
			if(nLockKey == 17 && checkBoxMute.Checked == true)
				return true;
			if(nLockKey == 18 && checkBoxInDelay.Checked == true)
				return true;
			if(nLockKey == 19 && checkBoxOutDelay.Checked == true)
				return true;
			return false;
		}

		/// <summary>
		/// Only row 0 of the table is read. Boxes are only ever set to ticked here, so any key
		/// whose entry is 0 keeps the unticked state the designer gives it.
		/// </summary>
		private void OnLoad(object sender, System.EventArgs e)
		{
			if(doc.nDevLock[0,0] != 0)
				checkBoxInMic.Checked = true;
			if(doc.nDevLock[0,1] != 0)
				checkBoxInSignal.Checked = true;
			if(doc.nDevLock[0,2] != 0)
				checkBoxInEQ.Checked = true;
			if(doc.nDevLock[0,3] != 0)
				checkBoxInGEQ.Checked = true;
			if(doc.nDevLock[0,4] != 0)
				checkBoxInXOver.Checked = true;
			if(doc.nDevLock[0,5] != 0)
				checkBoxInComp.Checked = true;
			if(doc.nDevLock[0,6] != 0)
				checkBoxInName.Checked = true;
			if(doc.nDevLock[0,7] != 0)
				checkBoxOutSignal.Checked = true;
			if(doc.nDevLock[0,8] != 0)
				checkBoxOutEQ.Checked = true;
			if(doc.nDevLock[0,9] != 0)
				checkBoxOutXOver.Checked = true;
			if(doc.nDevLock[0,11] != 0)
				checkBoxOutLimit.Checked = true;
			if(doc.nDevLock[0,12] != 0)
				checkBoxOutMix.Checked = true;
			if(doc.nDevLock[0,13] != 0)
				checkBoxOutName.Checked = true;
			if(doc.nDevLock[0,14] != 0)
				checkBoxPresetRecall.Checked = true;
			if(doc.nDevLock[0,15] != 0)
				checkBoxPresetStore.Checked = true;
			if(doc.nDevLock[0,16] != 0)
				checkBoxSystem.Checked = true;
			if(doc.nDevLock[0,17] != 0)
				checkBoxMute.Checked = true;
			if(doc.nDevLock[0,18] != 0)
				checkBoxInDelay.Checked = true;
			if(doc.nDevLock[0,19] != 0)
				checkBoxOutDelay.Checked = true;
		}

		/// <summary>
		/// The device count is read again from the config on every pass of the loop.
		/// </summary>
		private void OnOK(object sender, System.EventArgs e)
		{
			for (int nDev = 0; nDev < doc.config.GetParamInt("Int_DevMax"); nDev++)
			{
				// Each device's batch starts here, before its twenty entries are added and sent.
				parent.SendClear();
				for (int nLockKey = 0; nLockKey < 20; nLockKey++)
				{
					if (SendFlag(nDev, nLockKey))
					{
						// The last argument carries the lock state. With Mute ticked, key 17 is
						// added with 1 and the table entry [nDev, 17] becomes 1.
						parent.SendAdd("%LK0", -1, -1, nLockKey, -1, 1);
						doc.nDevLock[nDev, nLockKey] = 1;
					}
					else
					{
						// Unticked keys are still sent with 0, so every one of the 20 keys is
						// stated explicitly for each device.
						parent.SendAdd("%LK0", -1, -1, nLockKey, -1, 0);
						doc.nDevLock[nDev, nLockKey] = 0;
					}
				}
				// Sends the batch built for this device before the next iteration clears it.
				parent.Send(nDev, true);
			}

		}
	}
}
