/*
 * Holds a window's id, its controls' ids and its parameters as "name:value" strings. Init clears
 * all three, then sets a 400 by 300 window at the origin, grey top and bottom colors, and every
 * target at -1.
 */
using System.Collections.Generic;

namespace XConsole
{
	// A window of XStartup.xcad: the parameters named in WndInfo and its controls' ids
	public class Wnd : CtlBase
	{
		public int nID;
		public List<int> nChildCtlID = new List<int>();

		public void Init(int _nID)
		{
			nID = _nID;
			nChildCtlID.Clear();
			strParam.Clear();
			strParam.Add(WndInfo.strWnd + ":0,0,400,300");
			strParam.Add(WndInfo.strID + ":");
			strParam.Add(WndInfo.strName + ":");
			strParam.Add(WndInfo.strColorTop + ":96,96,96");
			strParam.Add(WndInfo.strColorBottom + ":32,32,32");
			strParam.Add(WndInfo.strTargetDev + ":-1");
			strParam.Add(WndInfo.strTargetIO + ":-1");
			strParam.Add(WndInfo.strTargetCh + ":-1");
			strParam.Add(WndInfo.strTargetAux + ":-1");
		}
	}
}
