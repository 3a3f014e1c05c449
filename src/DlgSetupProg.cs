using System;
using System.Drawing;
using System.Windows.Forms;

namespace XConsole
{
	public class DlgSetupProg : System.Windows.Forms.Form
	{
		public int nOption; public ComboBox comboBoxNum = new ComboBox(); public TextBox textBoxName = new TextBox();
		public DlgSetupProg(Doc _doc, Sys _sys, int _nDev, bool bConnect)
		{
		}
	}
}
