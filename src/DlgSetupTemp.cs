using System;
using System.Drawing;
using System.Windows.Forms;

namespace XConsole
{
	public class DlgSetupTemp : System.Windows.Forms.Form
	{

		public DlgSetupTemp(Doc _doc, Sys _sys)
		{
		}
	}
}
