using System;
using System.Drawing;
using System.Windows.Forms;

namespace XConsole
{
	public class DlgSetupMic : System.Windows.Forms.Form
	{
		public ComboBox comboBoxType1 = new ComboBox(), comboBoxGain1 = new ComboBox(); public CheckBox checkBoxPhantom1 = new CheckBox();
		public ComboBox comboBoxType2 = new ComboBox(), comboBoxGain2 = new ComboBox(); public CheckBox checkBoxPhantom2 = new CheckBox();
		public ComboBox comboBoxType3 = new ComboBox(), comboBoxGain3 = new ComboBox(); public CheckBox checkBoxPhantom3 = new CheckBox();
		public ComboBox comboBoxType4 = new ComboBox(), comboBoxGain4 = new ComboBox(); public CheckBox checkBoxPhantom4 = new CheckBox();
		public ComboBox comboBoxType5 = new ComboBox(), comboBoxGain5 = new ComboBox(); public CheckBox checkBoxPhantom5 = new CheckBox();
		public ComboBox comboBoxType6 = new ComboBox(), comboBoxGain6 = new ComboBox(); public CheckBox checkBoxPhantom6 = new CheckBox();
		public ComboBox comboBoxType7 = new ComboBox(), comboBoxGain7 = new ComboBox(); public CheckBox checkBoxPhantom7 = new CheckBox();
		public ComboBox comboBoxType8 = new ComboBox(), comboBoxGain8 = new ComboBox(); public CheckBox checkBoxPhantom8 = new CheckBox();
		public DlgSetupMic(Doc _doc, int _nDev)
		{
		}
	}
}
