using System;
using System.Drawing;
using System.Windows.Forms;

namespace XConsole
{
	public class DlgSetupSecurity : System.Windows.Forms.Form
	{
		public TextBox textBoxMasterPassword = new TextBox();
		public DlgSetupSecurity(Doc _doc, Sys _sys)
		{
		}
	}
}
