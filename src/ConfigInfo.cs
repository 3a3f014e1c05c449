/*
 * Holds string constants that serve as setting keys for communication, delay, window rectangle,
 * graph colors and link options, on a CtlBase subclass whose constructor only calls the base
 * constructor. The constants are const, so their values are compiled into any code that reads
 * them, and changing a key string means rebuilding those callers. No member here reads or writes a
 * setting value; the constants only name the entries.
 */
using System.Windows.Forms;

namespace XConsole
{
    public class ConfigInfo: CtlBase
    {
        /// <summary>
        /// Each key in this group begins with one of the prefixes Int_, Str_ or Rect_, followed by
        /// the setting name.
        /// </summary>
        public const string strDevMax = "Int_DevMax";
        public const string strCommType = "Int_CommType";
        public const string strCommOnline = "Int_CommOnline";
        public const string strCommPort = "Int_CommPort";
        /// <summary>
        /// The four numbered keys, strCommIP1 to strCommIP4, are stored as separate entries rather
        /// than as one combined string.
        /// </summary>
        public const string strCommIP1 = "Int_CommIP1";
        public const string strCommIP2 = "Int_CommIP2";
        public const string strCommIP3 = "Int_CommIP3";
        public const string strCommIP4 = "Int_CommIP4";
        public const string strDelayTemp = "Int_DelayTemp";
        public const string strDelayUnit = "Str_DelayUnit";
        public const string strRectApp = "Rect_App";

        public const string strGraphPlotMin = "Int_GraphPlotMin";
        public const string strGraphPlotMax = "Int_GraphPlotMax";
        /// <summary>
        /// GraphMag and GraphPhase colors each have eight numbered keys, 1 through 8, and no key
        /// exists for a ninth, so code that builds or indexes these by number must stay in that
        /// range.
        /// </summary>
        public const string strGraphMagColor1 = "Color_GraphMag1";
        public const string strGraphMagColor2 = "Color_GraphMag2";
        public const string strGraphMagColor3 = "Color_GraphMag3";
        public const string strGraphMagColor4 = "Color_GraphMag4";
        public const string strGraphMagColor5 = "Color_GraphMag5";
        public const string strGraphMagColor6 = "Color_GraphMag6";
        public const string strGraphMagColor7 = "Color_GraphMag7";
        public const string strGraphMagColor8 = "Color_GraphMag8";
        public const string strGraphPhaseColor1 = "Color_GraphPhase1";
        public const string strGraphPhaseColor2 = "Color_GraphPhase2";
        public const string strGraphPhaseColor3 = "Color_GraphPhase3";
        public const string strGraphPhaseColor4 = "Color_GraphPhase4";
        public const string strGraphPhaseColor5 = "Color_GraphPhase5";
        public const string strGraphPhaseColor6 = "Color_GraphPhase6";
        public const string strGraphPhaseColor7 = "Color_GraphPhase7";
        public const string strGraphPhaseColor8 = "Color_GraphPhase8";

        /// <summary>
        /// Among the link keys, only Str_LinkName carries the Str_ prefix; all the others begin
        /// with Int_.
        /// </summary>
        public const string strLinkName = "Str_LinkName";
        public const string strLinkEnable = "Int_LinkEnable";
        public const string strLinkDevices = "Int_LinkDevices";
        public const string strLinkIO = "Int_LinkIO";
        /// <summary>
        /// The LinkMod keys run from Mute to Mix, ten keys in total.
        /// </summary>
        public const string strLinkModMute = "Int_LinkModMute";
        public const string strLinkModGain = "Int_LinkModGain";
        public const string strLinkModPol = "Int_LinkModPol";
        public const string strLinkModDelay = "Int_LinkModDelay";
        public const string strLinkModEQ = "Int_LinkModEQ";
        public const string strLinkModGEQ = "Int_LinkModGEQ";
        public const string strLinkModXOver = "Int_LinkModXOver";
        public const string strLinkModComp = "Int_LinkModComp";
        public const string strLinkModLimit = "Int_LinkModLimit";
        public const string strLinkModMix = "Int_LinkModMix";
        /// <summary>
        /// The Dev and Ch keys come in eight numbered pairs, strLinkDev1 with strLinkCh1 through
        /// strLinkDev8 with strLinkCh8.
        /// </summary>
        public const string strLinkDev1 = "Int_LinkDev1";
        public const string strLinkCh1 = "Int_LinkCh1";
        public const string strLinkDev2 = "Int_LinkDev2";
        public const string strLinkCh2 = "Int_LinkCh2";
        public const string strLinkDev3 = "Int_LinkDev3";
        public const string strLinkCh3 = "Int_LinkCh3";
        public const string strLinkDev4 = "Int_LinkDev4";
        public const string strLinkCh4 = "Int_LinkCh4";
        public const string strLinkDev5 = "Int_LinkDev5";
        public const string strLinkCh5 = "Int_LinkCh5";
        public const string strLinkDev6 = "Int_LinkDev6";
        public const string strLinkCh6 = "Int_LinkCh6";
        public const string strLinkDev7 = "Int_LinkDev7";
        public const string strLinkCh7 = "Int_LinkCh7";
        public const string strLinkDev8 = "Int_LinkDev8";
        public const string strLinkCh8 = "Int_LinkCh8";

        /// <summary>
        /// Calls the base constructor explicitly; the body adds nothing.
        /// </summary>
        public ConfigInfo(): base()
        {
        }

    }
}
