/*
 * Sets up a module's parameter list from the string constants of ModInfo and reads its selection
 * entries.
 */
using System.Reflection;

namespace XConsole
{
	// A module of XStartup.xmod: the parameters named in ModInfo
	public class Mod : CtlBase
	{
		public int nID;

		public void Init(int _nID)
		{
			nID = _nID;
			strParam.Clear();
			foreach(FieldInfo field in typeof(ModInfo).GetFields(BindingFlags.Public | BindingFlags.Static))
			{
				// Every public static field of ModInfo must hold a string, or this cast throws.
				strParam.Add((string)field.GetValue(null) + ":");
			}
		}

		public string GetSelectionStr(int n)
		{
			return GetParamStr(ModInfo.strSelection, n);
		}

		public int SelectionCount()
		{
			return GetParamCount(ModInfo.strSelection);
		}
	}
}
