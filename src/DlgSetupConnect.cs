using System;
using System.Drawing;
using System.Windows.Forms;

namespace XConsole
{
	public class DlgSetupConnect : System.Windows.Forms.Form
	{
		public int nType; public bool[] bOnline = new bool[16]; public int[] nPort = new int[16]; public int[,] nIP = new int[16,4]; public bool[] bComPortAvailable = new bool[256];
		public DlgSetupConnect()
		{
		}
	}
}
