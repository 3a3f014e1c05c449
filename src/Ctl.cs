/*
 * Ctl pairs a control's id and type name with its parameter list. Init resets the list to a fixed
 * set of defaults, dropping anything set before, with the four target entries at -1 and a
 * five-item Int_Focus.
 */
namespace XConsole
{
	// A control of XStartup.xcad: the parameters WndUsr.ModCtlLoad and MenuCtlClick read
	public class Ctl : CInfo
	{
		public int nID;
		public string strType = "";

		public void Init(int _nID, string _strType)
		{
			nID = _nID;
			strType = _strType;
			strParam.Clear();
			strParam.Add("Rect_Window:0,0,64,24");
			strParam.Add("Str_Module:");
			strParam.Add("Str_Name:");
			strParam.Add("Str_ChildID:");
			strParam.Add("Str_Process:");
			strParam.Add("Int_TargetDev:-1");
			strParam.Add("Int_TargetIO:-1");
			strParam.Add("Int_TargetCh:-1");
			strParam.Add("Int_TargetAux:-1");
			strParam.Add("Color_Off:64,64,64");
			strParam.Add("Color_On:0,160,0");
			strParam.Add("Color_TextOff:255,255,255");
			strParam.Add("Color_TextOn:255,255,255");
			strParam.Add("Bool_Vertical:1");
			strParam.Add("Int_Count:1");
			strParam.Add("Int_TextLength:0");
			strParam.Add("Int_Focus:0,0,0,0,0");
		}
	}
}
