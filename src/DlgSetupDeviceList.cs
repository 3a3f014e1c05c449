using System;
using System.Drawing;
using System.Windows.Forms;

namespace XConsole
{
	public class DlgSetupDeviceList : System.Windows.Forms.Form
	{
		public ComboBox comboBoxDevMax = new ComboBox();
		public DlgSetupDeviceList(Doc _doc, Sys _sys)
		{
		}
	}
}
