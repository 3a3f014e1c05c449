/*
 * Groups string key constants for a window: its rectangle, ID, name, top and bottom colors, and
 * four target fields. The class holds only constants and no per-instance state.
 */
using System.Windows.Forms;

namespace XConsole
{
    public class WndInfo
    {
        public const string strWnd = "Rect_Window";
        public const string strID = "Str_ID";
        public const string strName = "Str_Name";
        public const string strColorTop = "Color_Top";
        public const string strColorBottom = "Color_Bottom";
        public const string strTargetDev = "Int_TargetDev";
        public const string strTargetIO = "Int_TargetIO";
        public const string strTargetCh = "Int_TargetCh";
        public const string strTargetAux = "Int_TargetAux";
    }
}
