using System;
using System.Drawing;
using System.Windows.Forms;

namespace XConsole
{
	public class DlgSetupOEM : System.Windows.Forms.Form
	{

		public DlgSetupOEM(Doc _doc, WndFrame _parent)
		{
		}
	}
}
