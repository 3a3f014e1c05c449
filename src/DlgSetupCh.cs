using System;
using System.Drawing;
using System.Windows.Forms;

namespace XConsole
{
	public class DlgSetupCh : System.Windows.Forms.Form
	{
		public int nCh;
		public DlgSetupCh(Doc _doc, int _nDev, int _nIO, int _nCh)
		{
		}
	}
}
