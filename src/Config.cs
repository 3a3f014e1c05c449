/*
 * Builds the default configuration. Init empties strParam and adds one entry for each public
 * static string field of ConfigInfo, using the field's value as the title. Int_ titles start at 0,
 * Rect_ titles at -1,-1,0,0 and all others empty. It then overrides chosen defaults and appends
 * per-device comm and link lists, so any values held before the call are lost.
 */
using System.Reflection;

namespace XConsole
{
	// The configuration (XStartup.xcfg): the parameters named in ConfigInfo
	public class Config : ConfigInfo
	{
		private static string[] strLinkMod = { "Mute", "Gain", "Pol", "Delay", "EQ", "GEQ", "XOver", "Comp", "Limit", "Mix" };

		public void Init()
		{
			int i;
			strParam.Clear();
			foreach(FieldInfo field in typeof(ConfigInfo).GetFields(BindingFlags.Public | BindingFlags.Static))
			{
				string strTitle = (string)field.GetValue(null);
				if(strTitle.StartsWith("Int_"))			strParam.Add(strTitle + ":0");
				else if(strTitle.StartsWith("Rect_"))	strParam.Add(strTitle + ":-1,-1,0,0");
				else									strParam.Add(strTitle + ":");
			}
			SetParamInt(strDevMax, 16);
			SetParamInt(strDelayTemp, 20);
			SetParamStr(strDelayUnit, "ms");
			SetParamInt(strGraphPlotMin, -20);
			SetParamInt(strGraphPlotMax, 20);
			for(i = 1; i <= 8; i++)
			{
				SetParamRaw("Color_GraphMag" + i, "255,255,0");
				SetParamRaw("Color_GraphPhase" + i, "0,255,255");
			}
			// SetParamInt pads the list with "0" up to aux i, so after the loop each comm title
			// holds 16 items, one per device; the type list reads 1,1,...,1.
			for(i = 0; i < 16; i++)
			{
				SetParamInt(strCommType, 1, i);
				SetParamInt(strCommOnline, 0, i);
				SetParamInt(strCommPort, 0, i);
				SetParamInt(strCommIP1, 0, i);
				SetParamInt(strCommIP2, 0, i);
				SetParamInt(strCommIP3, 0, i);
				SetParamInt(strCommIP4, 0, i);
			}
			for(int nDev = 0; nDev < 16; nDev++)
			{
				foreach(string strIO in new string[] { "_In_", "_Out_" })
				{
					foreach(string strMod in strLinkMod)
					{
						// These are added directly, without a lookup: 16 devices × 2 directions ×
						// 10 modules give 320 entries of eight zero items each.
						strParam.Add("Int_Link_Dev" + nDev + strIO + strMod + ":0,0,0,0,0,0,0,0");
					}
				}
			}
		}
	}
}
