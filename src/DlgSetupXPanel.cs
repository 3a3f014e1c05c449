using System;
using System.Drawing;
using System.Windows.Forms;

namespace XConsole
{
	public class DlgSetupXPanel : System.Windows.Forms.Form
	{

		public DlgSetupXPanel(Sys _sys, Doc _doc)
		{
		}
	}
}
