using System.Windows.Forms;

namespace XConsole
{
	// The UserControl under ModCtl: its window, document and place in the window
	public class ModCtlBase : UserControl
	{
		public WndUsr parent;
		public Doc doc;
		public Sys sys;
		public int nID;
		public int nCtlID;
		public bool bBlock;
		public bool bSelect;
		public bool bMove;

		public ModCtlBase()
		{
		}

		public ModCtlBase(WndUsr _parent, Doc _doc, Sys _sys, int _nID)
		{
			parent = _parent;
			doc = _doc;
			sys = _sys;
			nID = _nID;
		}

		public string StrType()
		{
			return doc.ctl[nCtlID].strType;
		}

		public void Block(bool bOn)
		{
			bBlock = bOn;
		}
	}
}
