using System;
using System.Drawing;
using System.Windows.Forms;

namespace XConsole
{
	public class DlgAbout : System.Windows.Forms.Form
	{

		public DlgAbout(Doc _doc, Sys _sys)
		{
		}
	}
}
