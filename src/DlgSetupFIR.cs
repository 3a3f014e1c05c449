using System;
using System.Drawing;
using System.Windows.Forms;

namespace XConsole
{
	public class DlgSetupFIR : System.Windows.Forms.Form
	{

		public DlgSetupFIR(Doc _doc, Sys _sys, int _nDev)
		{
		}
	}
}
