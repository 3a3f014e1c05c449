/*
 * A fixed-size MDI child of the frame that lists devices with number, name, product and online
 * state. UpdateList brings the rows in line with the document and the frame's ports, and
 * activating a row asks the frame to open that device.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace XConsole
{
	public class WndDevList : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.ListView listViewDev;
		private System.Windows.Forms.ColumnHeader columnHeaderNum;
		private System.Windows.Forms.ColumnHeader columnHeaderName;
		private System.Windows.Forms.ColumnHeader columnHeaderProduct;
		private System.Windows.Forms.ColumnHeader columnHeaderState;

		private Sys sys;
		private Doc doc;
		private WndFrame parent;

		public WndDevList(WndFrame _parent, Doc _doc, Sys _sys)
		{
			parent = _parent;
			doc = _doc;
			sys = _sys;
			InitializeComponent();
			MdiParent = _parent;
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
			this.listViewDev = new System.Windows.Forms.ListView();
			this.columnHeaderNum = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderName = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderProduct = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderState = new System.Windows.Forms.ColumnHeader();
			this.SuspendLayout();
			// 
			// listViewDev
			// 
			this.listViewDev.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
			this.columnHeaderNum,
			this.columnHeaderName,
			this.columnHeaderProduct,
			this.columnHeaderState});
			this.listViewDev.Dock = System.Windows.Forms.DockStyle.Fill;
			this.listViewDev.FullRowSelect = true;
			this.listViewDev.GridLines = true;
			this.listViewDev.HideSelection = false;
			this.listViewDev.MultiSelect = false;
			this.listViewDev.Name = "listViewDev";
			this.listViewDev.TabIndex = 0;
			this.listViewDev.UseCompatibleStateImageBehavior = false;
			this.listViewDev.View = System.Windows.Forms.View.Details;
			this.listViewDev.ItemActivate += new System.EventHandler(this.OnOpen);
			// 
			// columnHeaderNum
			// 
			this.columnHeaderNum.Text = "No.";
			this.columnHeaderNum.Width = 40;
			// 
			// columnHeaderName
			// 
			this.columnHeaderName.Text = "Name";
			this.columnHeaderName.Width = 130;
			// 
			// columnHeaderProduct
			// 
			this.columnHeaderProduct.Text = "Product";
			this.columnHeaderProduct.Width = 100;
			// 
			// columnHeaderState
			// 
			this.columnHeaderState.Text = "State";
			this.columnHeaderState.Width = 70;
			// 
			// WndDevList
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.SystemColors.ControlDark;
			this.ClientSize = new System.Drawing.Size(350, 300);
			this.ControlBox = false;
			this.Controls.Add(this.listViewDev);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.Name = "WndDevList";
			this.ShowIcon = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.Text = "Device List";
			this.ResumeLayout(false);

		}
		#endregion

		// Called on every data update: changes only the texts that differ
		public void UpdateList()
		{
			int i, nMax = doc.config.GetParamInt("Int_DevMax");
			// Rows are removed from the end and added at the end, so each row's number stays its
			// position plus one.
			while(listViewDev.Items.Count > nMax)
			{
				listViewDev.Items.RemoveAt(listViewDev.Items.Count-1);
			}
			while(listViewDev.Items.Count < nMax)
			{
				listViewDev.Items.Add(new ListViewItem(new string[] { sys.NumToStr(listViewDev.Items.Count+1), "", "", "" }));
			}
			for(i=0;i<nMax;i++)
			{
				// Reads index i from the doc arrays and from parent.port, which must each hold at
				// least nMax entries; a null name shows as empty.
				string[] str = { doc.strDevName[i] ?? "", doc.strDevProductName[i] ?? "", parent.port[i].isConnected() ? "Online" : "Offline" };
				for(int j=0;j<3;j++)
				{
					// Only cells whose text differs are assigned, so cells that are unchanged are
					// left untouched on each update.
					if(listViewDev.Items[i].SubItems[j+1].Text != str[j])
					{
						listViewDev.Items[i].SubItems[j+1].Text = str[j];
					}
				}
			}
		}

		private void OnOpen(object sender, System.EventArgs e)
		{
			// MultiSelect is off, so at most one row is selected, and its index is the device
			// index.
			if(listViewDev.SelectedIndices.Count > 0)
			{
				parent.WndDevOpen(listViewDev.SelectedIndices[0], false);
			}
		}
	}
}
