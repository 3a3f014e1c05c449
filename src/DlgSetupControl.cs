using System;
using System.Drawing;
using System.Windows.Forms;

namespace XConsole
{
	public class DlgSetupControl : System.Windows.Forms.Form
	{
		public string strType; public TextBox textBoxWnd = new TextBox(), textBox1 = new TextBox(), textBox2 = new TextBox(), textBox3 = new TextBox(), textBox4 = new TextBox(), textBox5 = new TextBox(), textBox6 = new TextBox(); public ComboBox comboBoxMod = new ComboBox(), comboBoxDev = new ComboBox(), comboBoxIO = new ComboBox(), comboBoxCh = new ComboBox(), comboBoxAux = new ComboBox(); public Button buttonColor1 = new Button(), buttonColor2 = new Button(), buttonColor3 = new Button(), buttonColor4 = new Button(); public CheckBox checkBox1 = new CheckBox();
		public DlgSetupControl(Sys _sys)
		{
		}
	}
}
