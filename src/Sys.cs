/*
 * Shared helpers for the console: XML element paths for the startup files, the menu text list,
 * invariant-culture number and text conversion, a device character code and base-96 digit coding,
 * and GDI fill and border drawing. Every drawing method passes its rectangle through Rect first,
 * so width and height are at least 1 before a brush is made or a border is drawn.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Text;
using System.Windows.Forms;

namespace XConsole
{
	public class Sys
	{
		// XML element paths of the startup files
		public string[] strXmlFolderRoot = { "Root" };
		public string[] strXmlFolderFormat = { "Root", "Format" };
		public string[] strXmlFolderVersion = { "Root", "Version" };
		public string[] strXmlFolderSys = { "Root", "System" };
		public string[] strXmlFolderAudio = { "Root", "Audio" };
		public string[] strXmlFolderModule = { "Root", "Module" };
		public string[] strXmlFolderWindow = { "Root", "Child", "Window" };
		public string[] strXmlFolderWindowOwn = { "Root", "Child", "Window", "Own" };
		public string[] strXmlFolderWindowChild = { "Root", "Child", "Window", "Child" };

		// WndUsr context menu (CAD mode), in the order of its handlers
		public string[] strWndUsrMenu = { "Window Setup", "-", "New Button", "New Fader", "New Shuttle", "New Meter",
			"New Label", "New Graph", "New Mixer", "New Link", "New FaderA", "New DelayFader", "New Editer", "-",
			"Paste Control", "Copy Window", "Delete Window" };

		/// <summary>
		/// 31 ascending values, the standard third-octave series from 20 to 20000.
		/// </summary>
		public double[] nGEQFreq = { 20, 25, 31.5, 40, 50, 63, 80, 100, 125, 160, 200, 250, 315, 400, 500, 630, 800,
			1000, 1250, 1600, 2000, 2500, 3150, 4000, 5000, 6300, 8000, 10000, 12500, 16000, 20000 };

		public Sys()
		{
		}

		// nLen < 0: to the end; out of range parts are cut
		public string SubString(string str, int nStart, int nLen)
		{
			// Null text or a start outside the string gives an empty result rather than an
			// exception.
			if(str == null || nStart >= str.Length || nStart < 0)
			{
				return "";
			}
			// Cuts the length at the end of the string: "abcdef", start 4, length 5 gives 4+5 > 6,
			// so the length becomes 2 and the result is "ef".
			if(nLen < 0 || nStart + nLen > str.Length)
			{
				nLen = str.Length - nStart;
			}
			return str.Substring(nStart, nLen);
		}

		public string NumToStr(int n)
		{
			return n.ToString(CultureInfo.InvariantCulture);
		}

		public string NumToStr(double dbl, int nDecimal)
		{
			// A negative decimal count is clamped to 0; 3.14159 with 2 gives "3.14".
			return dbl.ToString("F" + Math.Max(0, nDecimal), CultureInfo.InvariantCulture);
		}

		public string NumToStr(int n, int nDigits, int nDecimal)
		{
			// Zero-padded on the left only, so 7 with 3 digits gives "007", and a longer number is
			// left whole.
			return n.ToString(CultureInfo.InvariantCulture).PadLeft(nDigits, '0');
		}

		public int StrToInt32(string str)
		{
			// The cast truncates toward zero, so "-3.7" gives -3.
			return (int)StrToDouble(str);
		}

		// Reads the number at the start of the text ("-3.5dB" -> -3.5); 0 where there is none
		public double StrToDouble(string str)
		{
			double dbl = 0;
			str = (str == null) ? "" : str.Trim();
			// Tries prefixes from longest to shortest, so the first one that parses is the longest
			// numeric prefix. "-3.5dB" fails at lengths 6 and 5 and succeeds at 4; with Float,
			// "1e3x" gives 1000.
			for(int n = str.Length; n > 0; n--)
			{
				if(double.TryParse(str.Substring(0, n), NumberStyles.Float, CultureInfo.InvariantCulture, out dbl))
				{
					return dbl;
				}
			}
			return 0;
		}

		// Device character code: printable ASCII from the space (0)
		public int CharEncode(char c)
		{
			// Space maps to 0 and '~' to 94; control and non-ASCII characters also give 0, the
			// same as a space.
			return (c >= ' ' && c <= '~') ? c - ' ' : 0;
		}

		public string CharDecode(int n)
		{
			// Inverse of CharEncode; any code outside 0..94 gives a space.
			return (n >= 0 && n <= '~' - ' ') ? ((char)(n + ' ')).ToString() : " ";
		}

		// Each character as (code + 1), at most nLen of them
		public string StrEncode(string str, int nLen)
		{
			StringBuilder sb = new StringBuilder();
			for(int i = 0; i < str.Length && i < nLen; i++)
			{
				// Space becomes char 1 and 'A' (65 - 32 = 33) becomes 34; text longer than nLen is
				// cut and shorter text is not padded.
				sb.Append((char)(CharEncode(str[i]) + 1));
			}
			return sb.ToString();
		}

		public string StrExpand(string str, int nLen)
		{
			// Pads, then cuts to exactly nLen: "ab",4 gives "ab  " and "abcdef",4 gives "abcd". A
			// negative nLen makes PadRight throw.
			return SubString(str.PadRight(nLen), 0, nLen);
		}

		public string StrShrink(string str)
		{
			return str.TrimEnd(' ');
		}

		// Base-96 digit nDigit of a value, + 32
		public byte ConvNumToAsc(int nNum, int nDigit)
		{
			// Divides nDigit times by 96, then takes the remainder: 200 gives 200 % 96 = 8 → 40
			// for digit 0, and 2 → 34 for digit 1.
			for(int i = 0; i < nDigit; i++)
			{
				nNum /= 96;
			}
			return (byte)(nNum % 96 + 32);
		}

		// All base-96 digits, most significant first
		public string ConvNumToAscStr(int nNum)
		{
			string str = "";
			// The do-while gives a value of 0 one character (32, a space); 200 gives the chars 34
			// then 40.
			do
			{
				str = (char)ConvNumToAsc(nNum, 0) + str;
				nNum /= 96;
			} while(nNum > 0);
			return str;
		}

		public bool IsExist(Form form)
		{
			// A closed form is disposed, so it counts as not existing.
			return form != null && !form.IsDisposed;
		}

		public Rectangle Rect(Rectangle r)
		{
			// Keeps the position and raises width and height to at least 1 pixel.
			return new Rectangle(r.X, r.Y, Math.Max(1, r.Width), Math.Max(1, r.Height));
		}

		public Rectangle RectScale(Rectangle r, int nX, int nY)
		{
			// Inflate moves each side outward, so the width grows by 2*nX; negative values shrink
			// it, and Rect keeps it at least 1.
			r.Inflate(nX, nY);
			return Rect(r);
		}

		public void FillGradientRectangle(Graphics g, Rectangle r, Color color1, Color color2, Border3DStyle style)
		{
			FillGradient(g, r, color1, color2, LinearGradientMode.Vertical, style);
		}

		public void FillGradientRectangle2(Graphics g, Rectangle r, Color color1, Color color2, Border3DStyle style)
		{
			FillGradient(g, r, color1, color2, LinearGradientMode.Horizontal, style);
		}

		private void FillGradient(Graphics g, Rectangle r, Color color1, Color color2, LinearGradientMode mode, Border3DStyle style)
		{
			// The gradient brush constructor throws on a zero width or height, so the rectangle is
			// clamped first.
			r = Rect(r);
			using(LinearGradientBrush brush = new LinearGradientBrush(r, color1, color2, mode))
			{
				g.FillRectangle(brush, r);
			}
			// The border is drawn after the fill so that it lies on top.
			DrawBorder3D(g, r, style);
		}

		public void FillRectangle(Graphics g, Rectangle r, Color color, Border3DStyle style)
		{
			r = Rect(r);
			using(SolidBrush brush = new SolidBrush(color))
			{
				g.FillRectangle(brush, r);
			}
			DrawBorder3D(g, r, style);
		}

		public void DrawBorder3D(Graphics g, Rectangle r, Border3DStyle style)
		{
			ControlPaint.DrawBorder3D(g, Rect(r), style);
		}
	}
}
