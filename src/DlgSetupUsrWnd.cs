using System;
using System.Drawing;
using System.Windows.Forms;

namespace XConsole
{
	public class DlgSetupUsrWnd : System.Windows.Forms.Form
	{
		public TextBox textBoxName = new TextBox(), textBoxID = new TextBox(), textBoxWnd = new TextBox(); public ComboBox comboBoxDev = new ComboBox(), comboBoxOut = new ComboBox(), comboBoxCh = new ComboBox(), comboBoxAux = new ComboBox(); public Button buttonTop = new Button(), buttonBottom = new Button();
		public DlgSetupUsrWnd(WndUsr _parent, Doc _doc, Sys _sys)
		{
		}
	}
}
