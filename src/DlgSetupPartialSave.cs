using System;
using System.Drawing;
using System.Windows.Forms;

namespace XConsole
{
	public class DlgSetupPartialSave : System.Windows.Forms.Form
	{
		public CheckBox checkBoxAll = new CheckBox();
		public DlgSetupPartialSave(Doc _doc, Sys _sys, int _nDev)
		{
		}
	}
}
