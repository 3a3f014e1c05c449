/*
 * Keeps every parameter as a "Title:value" string in one list and layers typed getters and setters
 * over it. All of them go through GetParamIdx, a linear ordinal prefix search, and GetParamRaw or
 * SetParamRaw. List values are split on commas and indexed by aux, and numbers parse with the
 * invariant culture. Missing values come back as "", 0 or -1 depending on the getter.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;

namespace XConsole
{
	// Parameter store behind Dat, Config, Wnd, Ctl and Mod: one "Title:value" entry a parameter,
	// a list value written "a,b,c" (one item an aux).
	public class CtlBase
	{
		public List<string> strParam = new List<string>();

		public CtlBase()
		{
		}

		/// <summary>
		/// The ":" appended to the key keeps "Int_A" from matching "Int_AB:…". The first match
		/// wins, and absence gives -1.
		/// </summary>
		public int GetParamIdx(string strTitle)
		{
			string strKey = strTitle + ":";
			for(int i = 0; i < strParam.Count; i++)
			{
				if(strParam[i].StartsWith(strKey, StringComparison.Ordinal))
				{
					return i;
				}
			}
			return -1;
		}

		public string GetParamTitle(int i)
		{
			// An entry with no colon counts wholly as its title, with an empty value.
			int nPos = strParam[i].IndexOf(':');
			return nPos < 0 ? strParam[i] : strParam[i].Substring(0, nPos);
		}

		public string GetParamRaw(int i)
		{
			int nPos = strParam[i].IndexOf(':');
			return nPos < 0 ? "" : strParam[i].Substring(nPos + 1);
		}

		public string GetParamRaw(string strTitle)
		{
			int i = GetParamIdx(strTitle);
			return i < 0 ? "" : GetParamRaw(i);
		}

		public void SetParamRaw(int i, string str)
		{
			strParam[i] = GetParamTitle(i) + ":" + str;
		}

		/// <summary>
		/// Setting an absent title appends it, so every setter creates the entry.
		/// </summary>
		public void SetParamRaw(string strTitle, string str)
		{
			int i = GetParamIdx(strTitle);
			if(i < 0)
			{
				strParam.Add(strTitle + ":" + str);
			}
			else
			{
				SetParamRaw(i, str);
			}
		}

		// "Int_EQL0" -> "EQL0"
		public string GetParamName(string strTitle)
		{
			int nPos = strTitle.IndexOf('_');
			return nPos < 0 ? strTitle : strTitle.Substring(nPos + 1);
		}

		public List<string> GetParamStrArray(string strTitle)
		{
			List<string> list = new List<string>();
			string str = GetParamRaw(strTitle);
			// An empty value yields an empty list, not one empty item, so GetParamCount on
			// "Str_Name:" is 0.
			if(str != "")
			{
				list.AddRange(str.Split(','));
			}
			return list;
		}

		public int GetParamCount(string strTitle)
		{
			return GetParamStrArray(strTitle).Count;
		}

		public string GetParamStr(string strTitle)
		{
			return GetParamRaw(strTitle);
		}

		public string GetParamStr(string strTitle, int nAux)
		{
			List<string> list = GetParamStrArray(strTitle);
			return (nAux >= 0 && nAux < list.Count) ? list[nAux] : "";
		}

		public void SetParamStr(string strTitle, string str)
		{
			SetParamRaw(strTitle, str);
		}

		public void SetParamStr(string strTitle, string str, int nAux)
		{
			List<string> list = GetParamStrArray(strTitle);
			// Missing aux slots are padded with "0": setting aux 2 to "7" on a value of "5" gives
			// "5,0,7".
			while(list.Count <= nAux)
			{
				list.Add("0");
			}
			list[nAux] = str;
			SetParamRaw(strTitle, string.Join(",", list.ToArray()));
		}

		public double GetParamDbl(string strTitle, int nAux)
		{
			double dbl;
			if(double.TryParse(GetParamStr(strTitle, nAux), NumberStyles.Float, CultureInfo.InvariantCulture, out dbl))
			{
				return dbl;
			}
			return 0;
		}

		// Negative where the title or the aux is not there
		public int GetParamInt(string strTitle)
		{
			return GetParamInt(strTitle, 0);
		}

		/// <summary>
		/// Parses as a double, then truncates toward zero, so "2.9" gives 2. An unparsable or
		/// missing item gives -1, the same as a stored -1.
		/// </summary>
		public int GetParamInt(string strTitle, int nAux)
		{
			double dbl;
			if(double.TryParse(GetParamStr(strTitle, nAux), NumberStyles.Float, CultureInfo.InvariantCulture, out dbl))
			{
				return (int)dbl;
			}
			return -1;
		}

		public void SetParamInt(string strTitle, int nValue)
		{
			SetParamInt(strTitle, nValue, 0);
		}

		public void SetParamInt(string strTitle, int nValue, int nAux)
		{
			SetParamStr(strTitle, nValue.ToString(), nAux);
		}

		public Rectangle GetParamRect(string strTitle)
		{
			return new Rectangle(GetParamInt(strTitle, 0), GetParamInt(strTitle, 1), GetParamInt(strTitle, 2), GetParamInt(strTitle, 3));
		}

		public void SetParamRect(string strTitle, Rectangle r)
		{
			SetParamRaw(strTitle, r.X + "," + r.Y + "," + r.Width + "," + r.Height);
		}

		public void SetParamRect(string strTitle, string str)
		{
			SetParamRaw(strTitle, str);
		}

		public Color GetParamColor(string strTitle)
		{
			// A missing item reads -1 and is raised to 0; larger values wrap through the mask, so
			// 300 becomes 44.
			return Color.FromArgb(Math.Max(0, GetParamInt(strTitle, 0)) & 255, Math.Max(0, GetParamInt(strTitle, 1)) & 255, Math.Max(0, GetParamInt(strTitle, 2)) & 255);
		}

		public void SetParamColor(string strTitle, Color color)
		{
			SetParamRaw(strTitle, color.R + "," + color.G + "," + color.B);
		}

		public bool GetParamBool(string strTitle)
		{
			// Only a value above zero is true; a missing title reads -1 and so gives false.
			return GetParamInt(strTitle) > 0;
		}

		public void SetParamBool(string strTitle, bool b)
		{
			SetParamRaw(strTitle, b ? "1" : "0");
		}

		public void SetLocation(Point pt)
		{
			// Only the location changes; on an absent Rect_Window the size is stored as -1,-1.
			Rectangle r = GetParamRect("Rect_Window");
			r.Location = pt;
			SetParamRect("Rect_Window", r);
		}

		public void SetSize(Size s)
		{
			Rectangle r = GetParamRect("Rect_Window");
			r.Size = s;
			SetParamRect("Rect_Window", r);
		}
	}
}
