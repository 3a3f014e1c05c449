using System;
using System.Drawing;
using System.Windows.Forms;

namespace XConsole
{
	public class DlgSetupLink : System.Windows.Forms.Form
	{

		public DlgSetupLink(Doc _doc, Sys _sys)
		{
		}
	}
}
