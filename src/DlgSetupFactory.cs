using System;
using System.Drawing;
using System.Windows.Forms;

namespace XConsole
{
	public class DlgSetupFactory : System.Windows.Forms.Form
	{

		public DlgSetupFactory(Sys _sys)
		{
		}
	}
}
