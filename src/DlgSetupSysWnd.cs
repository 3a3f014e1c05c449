using System;
using System.Drawing;
using System.Windows.Forms;

namespace XConsole
{
	public class DlgSetupSysWnd : System.Windows.Forms.Form
	{
		public CheckBox checkBoxPlot1 = new CheckBox(), checkBoxPlot2 = new CheckBox(), checkBoxPlot3 = new CheckBox(), checkBoxPlot4 = new CheckBox(), checkBoxPlot5 = new CheckBox(), checkBoxPlot6 = new CheckBox(), checkBoxPlot7 = new CheckBox(), checkBoxPlot8 = new CheckBox(), checkBoxPEQ = new CheckBox(), checkBoxGEQ = new CheckBox(), checkBoxMag = new CheckBox(), checkBoxPhase = new CheckBox();
		public DlgSetupSysWnd(WndUsr _parent, Doc _doc, Sys _sys, int _nDev)
		{
		}
	}
}
