using System;
using System.Drawing;
using System.Windows.Forms;

namespace XConsole
{
	public class DlgSetupLogon : System.Windows.Forms.Form
	{
		public TextBox textBoxPassword = new TextBox();
		public DlgSetupLogon()
		{
		}
	}
}
