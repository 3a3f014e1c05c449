using System;
using System.Drawing;
using System.Windows.Forms;

namespace XConsole
{
	public class DlgWelcome : System.Windows.Forms.Form
	{

		public DlgWelcome(WndFrame _parent, int nMode)
		{
		}
	}
}
