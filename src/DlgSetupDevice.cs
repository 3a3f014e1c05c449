using System;
using System.Drawing;
using System.Windows.Forms;

namespace XConsole
{
	public class DlgSetupDevice : System.Windows.Forms.Form
	{
		public TextBox textBoxName = new TextBox(), textBoxIP1 = new TextBox(), textBoxIP2 = new TextBox(), textBoxIP3 = new TextBox(), textBoxIP4 = new TextBox(), textBoxGateway1 = new TextBox(), textBoxGateway2 = new TextBox(), textBoxGateway3 = new TextBox(), textBoxGateway4 = new TextBox(), textBoxSubnet1 = new TextBox(), textBoxSubnet2 = new TextBox(), textBoxSubnet3 = new TextBox(), textBoxSubnet4 = new TextBox(), textBoxNetworkID = new TextBox(); public ComboBox comboBoxDevNum = new ComboBox(), comboBoxPresets = new ComboBox();
		public DlgSetupDevice(Doc _doc, Sys _sys, int _nDev)
		{
		}
	}
}
