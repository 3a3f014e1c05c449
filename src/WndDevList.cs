using System;
using System.Drawing;
using System.Windows.Forms;

namespace XConsole
{
	public class WndDevList : System.Windows.Forms.Form
	{
		public void UpdateList() {}
		public WndDevList(WndFrame _parent, Doc _doc, Sys _sys)
		{
		}
	}
}
