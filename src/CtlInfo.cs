/*
 * Holds the known control type names and checks a name against them by exact, case-sensitive
 * match.
 */
using System;

namespace XConsole
{
	public class CtlInfo
	{
		public string[] strType = { "Button", "Fader", "Shuttle", "Meter", "Label", "Graph", "Mixer", "Link", "FaderA", "DelayFader", "Editer" };

		public bool StrTypeValid(string str)
		{
			return Array.IndexOf(strType, str) >= 0;
		}
	}
}
