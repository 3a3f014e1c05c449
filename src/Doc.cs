/*
 * Holds the console's in-memory model and reads and writes it as XML: per-device channel parameter
 * tables, the window and control layout of the design view, module definitions and configuration
 * values. Each loader walks its file with a forward-only reader and keeps a stack of open element
 * names. When that path matches a known location, the loader arms a flag, and the next text node
 * is stored into the matching parameter object. Each saver builds an XmlDocument with the same
 * nesting and writes it out. DatSet, DatGetStr and the data loaders ignore parameters whose module
 * is absent from the table that XmlModulesOpen fills.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Xml;  // Require reference to System.Xml.dll
using System.Collections; // For ArrayList


namespace XConsole
{
    /// <summary>
    /// Keeps the frame passed to the constructor, which DatSet uses to send changes out, and sys,
    /// whose string helpers and strXmlFolder* path arrays the loaders use. Every pool and
    /// per-device table has a fixed size set once in the constructor. nWndCount, nModCount and
    /// CtlCount() mark how much of the wnd, mod and ctl pools is live.
    /// </summary>
    public class Doc
    {
        /// <summary>
        /// Receives each outgoing parameter change through Send in DatSet.
        /// </summary>
        WndFrame wndFrame;
        /// <summary>
        /// Source of the SubString, StrToInt32 and NumToStr helpers, and of the element paths that
        /// the XML loaders compare against with XmlFolderMatch.
        /// </summary>
        Sys sys;

        public Color colorBack;

        /// <summary>
        /// Name/value store filled by XmlConfigOpen and written by XmlConfigSave. DatSet reads its
        /// Int_Link_* entries for channel link groups, and DatSetMs reads Int_DelayTemp from it.
        /// </summary>
        public Config		config;
        /// <summary>
        /// Maps a parameter title to the name of its module. That module name is then used to look
        /// up limits, defaults and ranges in the mod table.
        /// </summary>
        DatInfo             datInfo;
        /// <summary>
        /// Checks control type names read from a design file before XmlCADOpen creates controls
        /// from them.
        /// </summary>
        CtlInfo             ctlInfo;

        /// <summary>
        /// Pool of 1000 control slots. Entries 0 to CtlCount()-1 are live, and they are addressed
        /// by the IDs held in each window's nChildCtlID list.
        /// </summary>
        public Ctl[]        ctl;
        /// <summary>
        /// Pool of 50 window slots, of which only the first nWndCount are live.
        /// </summary>
        public Wnd[]        wnd;
        /// <summary>
        /// Pool of 100 module definitions filled by XmlModulesOpen. ModIdx searches only the first
        /// nModCount of them.
        /// </summary>
        public Mod[]        mod;

        /// <summary>
        /// Live window count: reset by XmlCADOpen, raised by WndNew and lowered by WndDelete.
        /// </summary>
        public int          nWndCount;
        /// <summary>
        /// Live module count, reset to zero at the start of XmlModulesOpen and raised by ModNew.
        /// </summary>
        public int          nModCount;

        public bool         bSetup;
        public int          nSecurityLevel;
        /// <summary>
        /// Category filters used by XmlDatSave when bAll is false. Each flag admits the titles with
        /// a matching prefix; for example, bSaveGain admits Int_LVL*.
        /// </summary>
        public bool         bSaveMute;
        public bool         bSaveGain;
        public bool         bSavePol;
        public bool         bSaveDelay;
        public bool         bSaveEQ;
        public bool         bSaveGEQ;
        public bool         bSaveXOver;
        public bool         bSaveComp;
        public bool         bSaveLimit;
        public bool         bSaveMix;
        /// <summary>
        /// Sixteen status strings, allocated but left null by the constructor.
        /// </summary>
        public string[]     strStatus;
        /// <summary>
        /// Per-channel filters for XmlDatSave when bAll is false. Index i selects input or output
        /// channel i+1.
        /// </summary>
        public bool[]       bSaveIn;
        public bool[]       bSaveOut;

        // Device
        public Dat[,,]      dat;
        /// <summary>
        /// Per-device flag that XmlDatOpen and XmlDatSave clear after loading or saving that
        /// device's data file.
        /// </summary>
        public bool[]       bProg;
        /// <summary>
        /// Current program number per device. ProgName returns a stored name only when this is
        /// below 30.
        /// </summary>
        public int[]        nProgNum;
        /// <summary>
        /// Set by every DatSet call whose title belongs to a loaded module, and by the string
        /// DatSet overloads.
        /// </summary>
        public bool[]       bProgModified;  //  Need modified status for external program
        /// <summary>
        /// File name, without its folder, of the last data file loaded or saved for each device.
        /// </summary>
        public string[]     strFileName;
        /// <summary>
        /// Product code per device, defaulting to XD. ProductRack and ProductHigh test it, and
        /// through ProductHigh it decides the DLY3 limit in ModDatMax.
        /// </summary>
        public string[]     strProduct;
        public string       strCompany;
        public string       strDevVer;

        public bool         bGraphPlotPEQ;
        public bool         bGraphPlotGEQ;
        public bool         bGraphPlotMag;
        public bool         bGraphPlotPhase;
        public bool[]       bGraphPlotCh;

        /// <summary>
        /// Link tables with 32 entries, each holding up to 8 device and channel slots, as sized in
        /// the constructor.
        /// </summary>
        public string[]     strLinkName;
        public int[]        nLinkIO;
        public int[,]       nLinkDev;
        public int[,]       nLinkCh;

        // Connection
        public int          nDevNetworkID;  // Network ID for NetLink Pro
        public bool         bPortConnect;


        // DSP-Device Info
        public string[]     strDevProductName;
        /// <summary>
        /// Program names per device with 31 slots each; ProgName and XmlPackedDataSave use the
        /// first 30.
        /// </summary>
        public string[]     strDevName;
        public string[,]    strDevProgName;
        public string       strDevMasterPassword;
        /// <summary>
        /// Input and output channel counts per device, defaulting to 4 and 8. Loops in XmlDatSave,
        /// XmlPackedDataSave and EQConvert stop at these counts, so neither may exceed the 8
        /// channels that dat holds.
        /// </summary>
        public int[]        nDevChInCount;
        public int[]        nDevChOutCount;
        /// <summary>
        /// Sampling selector per device, 1 by default. Value 1 makes ModDatMin use a module's
        /// Dbl_DataMin1_96 entry when that module sets Int_Sampling.
        /// </summary>
        public int[]        nDevSampling;
        public int[]        nDevIP;
        public int[]        nDevGateway;
        public int[]        nDevSubnet;
        public int[]        nDevOemProgNum;
        /// <summary>
        /// Twenty lock values per device, zeroed in the constructor.
        /// </summary>
        public int[,]       nDevLock;
        public bool[]       bDevMicExist;
        /// <summary>
        /// Per-device, per-channel flags with 8 channels each, all cleared in the constructor.
        /// </summary>
        public bool[,]      bDevMicEnable;
        public bool[,]      bDevMicPhantom;
        public bool[]       bUpsyncPass;

        // File I/O
        public string       strXmlFileName;
		/// <summary>
		/// Text after the first underscore of the preset element that XmlPackedDataOpen matched, or
		/// empty when that name has no underscore.
		/// </summary>
		public string		strDownloadPresetFileName;

        // X-Panel
        public int[]        nXPanelIP;  // IP of computer where client software and X-Panel are (user can check this on the client)

        //////////////////////
        //  SYSTEM CREATION //
        //////////////////////
        public Doc(WndFrame _wndFrame, Sys _sys)
        {
            // Allocates every table at its fixed size and fills defaults. Later code indexes these
            // arrays directly, so the sizes here are the hard limits: 16 devices, 2 directions, 8
            // channels, 50 windows, 1000 controls and 100 modules.
            int     i, j;

            wndFrame = _wndFrame;
            sys = _sys;

            colorBack = Color.DarkGray;

            config = new Config();
            config.Init();

            datInfo = new DatInfo();
            ctlInfo = new CtlInfo();

            ctl = new Ctl[1000];
            wnd = new Wnd[50];
            mod = new Mod[100];
            strStatus = new string[16];

            bSaveIn = new bool[8];
            bSaveOut = new bool[8];

            // Device
            dat = new Dat[16, 2, 8];
            bProg = new bool[16];
            nProgNum = new int[16];
            bProgModified = new bool[16];
            strFileName = new string[16];
            strProduct = new string[16];
            strCompany = "";
            bGraphPlotPEQ = true;
            bGraphPlotGEQ = true;
            bGraphPlotMag = true;
            bGraphPlotCh = new bool[8];
            strLinkName = new string[32];
            nLinkIO = new int[32];
            nLinkDev = new int[32, 8];
            nLinkCh = new int[32, 8];

            // DSP-Device Info
            strDevProductName = new string[16];
            strDevName = new string[16];
            strDevProgName = new string[16, 31];
            strDevMasterPassword = "\u0002";
            nDevChInCount = new int[16];
            nDevChOutCount = new int[16];
            nDevSampling = new int[16];
            nDevIP = new int[4];
            nDevGateway = new int[4];
            nDevSubnet = new int[4];
            nDevOemProgNum = new int[16];
            nDevLock = new int[16, 20];
            bDevMicExist = new bool[16];
            bDevMicEnable = new bool[16, 8];
            bDevMicPhantom = new bool[16, 8];
            bUpsyncPass = new bool[16];

            // File I/O
            strXmlFileName = "";
			strDownloadPresetFileName = "";

            // X-Panel
            nXPanelIP = new int[4];


            //////////////////////

            // Device Init
            for (i = 0; i < 16; i++)
            {
                // Sampling selector 1 makes ModDatMin pick the _96 minimum for modules that set
                // Int_Sampling.
                nDevSampling[i] = 1;
                bProg[i] = false;
                bDevMicExist[i] = false;
                // Every device starts as XD, which ProductHigh treats as high and ProductRack as
                // rack.
                strProduct[i] = "XD";
                for (j = 0; j < 31; j++)
                {
                    strDevProgName[i, j] = "";
                }
                for (j = 0; j < 20; j++)
                {
                    nDevLock[i, j] = 0;
                }
                for (j = 0; j < 8; j++)
                {
                    bDevMicEnable[i, j] = false;
                    bDevMicPhantom[i, j] = false;
                }
                for (j = 0; j < 2; j++)
                {
                    for (int k = 0; k < 8; k++)
                    {
                        // Each channel gets its own Dat object. Init receives false for direction
                        // 0 (inputs) and true for direction 1 (outputs).
                        dat[i, j, k] = new Dat();
                        if (j == 0)
                        {
                            dat[i, j, k].Init(false);
                        }
                        else
                        {
                            dat[i, j, k].Init(true);
                        }
                    }
                }
            }
            for (i = 0; i < 16; i++)
            {
                // Default channel counts; these bound the channel loops of the save and EQ
                // conversion code.
                nDevChInCount[i] = 4;
                nDevChOutCount[i] = 8;
            }

            // Allocation
            for (int i1 = 0; i1 < 50; i1++) wnd[i1] = new Wnd();
            // Every slot is constructed now, so WndNew, CtlNew and ModNew only reinitialise
            // existing objects instead of allocating new ones.
            for (int i2 = 0; i2 < 1000; i2++) ctl[i2] = new Ctl();
            for (int i3 = 0; i3 < 100; i3++) mod[i3] = new Mod();

            // X-Panel Init
            nXPanelIP[0] = 192;
            nXPanelIP[1] = 168;
            nXPanelIP[2] = 1;
            nXPanelIP[3] = 1;
        }

        /// <summary>
        /// Lets the user pick a .xdat file and passes its path to an external viewer process;
        /// nothing is read into the model.
        /// </summary>
        public void XmlFileView()
        {
            OpenFileDialog dlgOpen = new OpenFileDialog();

            dlgOpen.Filter = "Data files (*.xdat)|*.xdat";
            if (dlgOpen.ShowDialog() == DialogResult.OK)
            {
                System.Diagnostics.Process.Start("IExplore.exe", dlgOpen.FileName);
            }
        }

        /// <summary>
        /// Compares the first nLevel names of the current element path with a reference path and
        /// ignores deeper entries, so a level-2 match also holds inside that element's children.
        /// For example, [Root, Audio, In1, Int_LVL0] matches a reference starting with Root, Audio
        /// at level 2. Returns false if either list is shorter than nLevel.
        /// </summary>
        public bool XmlFolderMatch(ArrayList strMatch1, string[] strMatch2, int nLevel)
        {
            if (strMatch1.Count >= nLevel && strMatch2.Length >= nLevel)
            {
                for (int i = 0; i < nLevel; i++)
                {
                    if (strMatch2[i] != (string)strMatch1[i])
                    {
                        return false;
                    }
                }
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Creates an element with text content, appends it to parent and returns it so callers can
        /// nest further elements. The savers pass parameter titles as element names, so a title
        /// that is not a valid XML name makes CreateElement throw.
        /// </summary>
        public XmlElement XmlCreateElement(XmlDocument doc, string strElem, string strValue, XmlElement parent)
        {
            XmlElement elem = doc.CreateElement(strElem);
            parent.AppendChild(elem);
            elem.InnerText = strValue;

            return elem;
        }

        /// <summary>
        /// Loads configuration values from a user-chosen .xcfg file or, at startup, from
        /// XStartup.xcfg in the application folder. Only elements at depth 3 on the system path
        /// whose names config already knows are stored; other names are skipped. Returns false when
        /// the dialog is cancelled, reading throws or the Format text is not XConfig.
        /// </summary>
        public bool XmlConfigOpen(bool bStartup)
        {
            // Holds the config parameter index chosen when an element was entered, until that
            // element's text node arrives.
            int    i = -1;
            string strFile, strData;
            bool   bData = false;
            bool   bFormat = false;
            bool   bTitleFormat = false;
            bool   bTitleVersion = false;
            bool   bPass = false;
            bool   bParamData = false;
            XmlTextReader tRead;
            // Stack of open element names. Its Count is the current depth, with the root element
            // at depth 1.
            ArrayList arrFolder = new ArrayList();
            OpenFileDialog dlgOpen;

            // Select File
            if (!bStartup)
            {
                dlgOpen = new OpenFileDialog();
                dlgOpen.Filter = "Configuration files (*.xcfg)|*.xcfg";
                if (dlgOpen.ShowDialog() == DialogResult.OK)
                {
                    strFile = dlgOpen.FileName;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                strFile = Application.StartupPath + System.IO.Path.DirectorySeparatorChar + "XStartup.xcfg";
            }

            // Open File
            tRead = new XmlTextReader(strFile);
            tRead.WhitespaceHandling = WhitespaceHandling.None;
            // With no resolver, the reader does not fetch external DTDs or entities that the file
            // refers to.
            tRead.XmlResolver = null;
            try
            {
                // Each node passes through three steps in a fixed order. First, a text node is
                // consumed by whichever flag the previous element armed. Next, an end element
                // clears the flags and pops the path. Last, the path checks arm flags for the next
                // text node. A value is therefore stored only when text directly follows its own
                // element.
                while (tRead.Read())
                {
                    // XML Node
                    if (tRead.NodeType == XmlNodeType.Element)
                    {
                        bData = true;
                        arrFolder.Add(tRead.Name);
                    }
                    
                    // XML Info
                    if (tRead.NodeType == XmlNodeType.Text)
                    {
                        strData = tRead.Value;

                        // The text after the Format element decides bTitleFormat, which in turn
                        // decides whether the load counts as valid.
                        if (bFormat)
                        {
                            if (strData == "XConfig")
                            {
                                bTitleFormat = true;
                            }
                            bFormat = false;
                        }
                        if (bTitleVersion)
                        {
                            if (strData == "9.07")
                            {
                                bPass = true;
                            }
                            bTitleVersion = false;
                        }
                        if (bParamData)
                        {
                            // SetParamRaw stores the text unparsed at the index found when the
                            // element was entered.
                            config.SetParamRaw(i, strData);
                            bParamData = false;
                        }
                    }

                    // XML End Node
                    if (tRead.NodeType == XmlNodeType.EndElement)
                    {
                        // Clearing bData means that, while the path is closing, the checks below
                        // do not re-arm flags for the parent element.
                        bData = false;
                        bParamData = false;
                        arrFolder.RemoveAt(arrFolder.Count - 1);
                    }

                    // Specific Folder Check
                    if (arrFolder.Count == 2)
                    {
                        if (bData)
                        {
                            // A depth-2 element on the format path arms bFormat, so the following
                            // text is compared with XConfig.
                            if (XmlFolderMatch(arrFolder, sys.strXmlFolderFormat, 2))
                            {
                                bFormat = true;
                            }
                        }
                    }
                    if (arrFolder.Count == 2)
                    {
                        if (bData)
                        {
                            if (XmlFolderMatch(arrFolder, sys.strXmlFolderVersion, 2))
                            {
                                bTitleVersion = true;
                            }
                        }
                    }
                    else if (arrFolder.Count == 3)
                    {
                        if (bData)
                        {
                            // At depth 3 on the system path, the element name is the parameter
                            // title, which is where XmlConfigSave writes each value under System.
                            // A negative index from GetParamIdx leaves bParamData off, so that
                            // text is dropped.
                            if (XmlFolderMatch(arrFolder, sys.strXmlFolderSys, 2))
                            {
                                // Device data
                                i = config.GetParamIdx((string)arrFolder[2]);
                                if (i >= 0)
                                {
                                    bParamData = true;
                                }
                            }
                        }
                    }
                }
            }
            catch
            {
                // Any exception during reading shows an error box and returns false; the finally
                // block still closes the reader.
                DlgMsgBox  dlg = new DlgMsgBox("Configuration File Error", "Error", Color.Red, 0);
                dlg.ShowDialog();
                return false;
            }
            finally
            {
                if (tRead != null)
                {
                    tRead.Close();
                }
            }

            // bPass is set here whatever the Version text said, so from this point the dialog and
            // the return value depend only on bTitleFormat.
            bPass = true;

            if (!bTitleFormat || !bPass)
            {
                DlgMsgBox  dlg = new DlgMsgBox("Configuration File Error", "Error", Color.Red, 0);
                dlg.ShowDialog();
            }

            if (bTitleFormat)
            {
                return bPass;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Writes Format and Version elements followed by a System element that holds one child per
        /// config entry, named by its title and containing its raw text. This is the layout
        /// XmlConfigOpen reads back. With bAuto the target is XStartup.xcfg beside the executable;
        /// otherwise a dialog asks for it, and cancelling writes nothing.
        /// </summary>
        public void XmlConfigSave(bool bAuto)
        {
            int     i;
            string  strFile;
            XmlElement elemT;
            XmlDocument doc = new XmlDocument();
            XmlTextWriter tWrite;
            SaveFileDialog dlgSave;

            if (!bAuto)
            {
                dlgSave = new SaveFileDialog();
                dlgSave.Filter = "Configuration files (*.xcfg)|*.xcfg";
                if (dlgSave.ShowDialog() == DialogResult.OK)
                {
                    strFile = dlgSave.FileName;
                }
                else
                {
                    return;
                }
            }
            else
            {
                strFile = Application.StartupPath + System.IO.Path.DirectorySeparatorChar + "XStartup.xcfg";
            }

            // A null encoding leaves the writer on its default. The file is created or overwritten
            // here, before the document is built.
            tWrite = new XmlTextWriter(strFile, null);
            tWrite.Formatting = Formatting.Indented;
            tWrite.QuoteChar = '\'';

            // Loading a root element with an id namespace declaration gives doc a DocumentElement
            // to attach the children to.
            string strXml = "<Root xmlns:id='XConfig_v1.00'></Root>";
            doc.Load(new System.IO.StringReader(strXml));

            // Format
            XmlCreateElement(doc, "Format", "XConfig", doc.DocumentElement);

            // Version
            XmlCreateElement(doc, "Version", "9.07", doc.DocumentElement);

            // System Data
            elemT = XmlCreateElement(doc, "System", "", doc.DocumentElement);
            // One element per entry of config.strParam, in list order.
            for (i = 0; i < config.strParam.Count; i++)
            {
                XmlCreateElement(doc, config.GetParamTitle(i), config.GetParamRaw(i), elemT);
            }

            doc.Save(tWrite);

            tWrite.Close();
        }

        /// <summary>
        /// Loads channel parameters for device nDev from a .xdat file into dat[nDev, direction,
        /// channel]. A non-empty strFile is used as given, which XmlPackedDataSave relies on. An
        /// empty one opens a dialog, and startup uses XStartup.xdat. Parameters are stored only
        /// when their module is loaded, and titles the channel lacks are appended. Afterwards the
        /// file name is recorded, bProg is cleared and, outside startup, data from another major
        /// version goes through EQConvert.
        /// </summary>
        public bool XmlDatOpen(int nDev, bool bStartup, string strFile)
        {
            int    i = -1;
            int    j = 0;
            int    k = 0;
            string strData;
            bool   bData = false;
            bool   bFormat = false;
            bool   bTitleFormat = false;
            bool   bTitleVersion = false;
            bool   bVersionMatch = false;
            bool   bPass = false;
            bool   bParamData = false;
            XmlTextReader tRead;
            ArrayList arrFolder = new ArrayList();
            OpenFileDialog dlgOpen;

            // Select File
            if (!bStartup)
            {
				if ( strFile == "" )
				{
					dlgOpen = new OpenFileDialog();
					dlgOpen.Filter = "Data files (*.xdat)|*.xdat";
					if (dlgOpen.ShowDialog() == DialogResult.OK)
					{
						strFile = dlgOpen.FileName;
					}
					else
					{
						return false;
					}
				}
				//  Else - you already have filename specified, go with it.
            }
            else
            {
                strFile = Application.StartupPath + System.IO.Path.DirectorySeparatorChar + "XStartup.xdat";
            }
			

            // Open File
            tRead = new XmlTextReader(strFile);
            tRead.WhitespaceHandling = WhitespaceHandling.None;
            tRead.XmlResolver = null;
            try
            {
                while (tRead.Read())
                {
                    // XML Node
                    if (tRead.NodeType == XmlNodeType.Element)
                    {
                        bData = true;
                        arrFolder.Add(tRead.Name);
                    }

                    // XML Info
                    if (tRead.NodeType == XmlNodeType.Text)
                    {
                        strData = tRead.Value;
                        if (bFormat)
                        {
                            // Only the first five characters are compared, so any Format text
                            // beginning with XData is accepted.
                            if (sys.SubString(strData, 0, 5) == "XData")
                            {
                                bTitleFormat = true;
                            }
                            bFormat = false;
                        }
                        if (bTitleVersion)
                        {
                            // Only the leading character of the version text is compared with that
                            // of 9.07. Text starting with 9 sets bVersionMatch; anything else
                            // leaves it false, which triggers the warning and EQConvert after
                            // reading.
                            if (sys.SubString(strData, 0, 1) == sys.SubString("9.07", 0, 1))
                            {
                                // Version compatible (first digit)
                                bVersionMatch = true;
                            }
                            else
                            {
                                // Version Incompatible
                                bTitleVersion = false;
                            }
                        }
                        if (bParamData)
                        {
                            // j and k were decoded from the channel element's name when the
                            // parameter element was entered.
                            dat[nDev, j, k].SetParamRaw(i, strData);
                            bParamData = false;
                        }
                    }

                    // XML End Node
                    if (tRead.NodeType == XmlNodeType.EndElement)
                    {
                        bData = false;
                        bParamData = false;
                        arrFolder.RemoveAt(arrFolder.Count - 1);
                    }

                    // Specific Folder Check
                    if (arrFolder.Count == 2)
                    {
                        if (bData)
                        {
                            if (XmlFolderMatch(arrFolder, sys.strXmlFolderFormat, 2))
                            {
                                bFormat = true;
                            }
                        }
                    }
                    if (arrFolder.Count == 2)
                    {
                        if (bData)
                        {
                            if (XmlFolderMatch(arrFolder, sys.strXmlFolderVersion, 2))
                            {
                                bTitleVersion = true;
                            }
                        }
                    }
                    else if (arrFolder.Count == 4)
                    {
                        if (bData)
                        {
                            if (XmlFolderMatch(arrFolder, sys.strXmlFolderAudio, 2))
                            {
                                // Create Dev Data
                                if (((string)arrFolder[2]).Length >= 3 && sys.SubString((string)arrFolder[2], 0, 2) == "In")
                                {
                                    j = 0;
                                    k = sys.StrToInt32(sys.SubString((string)arrFolder[2], 2, -1)) - 1;
                                    // The parameter is kept only if the first four characters of
                                    // its module name match a loaded module. Otherwise bParamData
                                    // stays false and its text is dropped.
                                    if (ModIdx(sys.SubString(datInfo.GetModFromTitle((string)arrFolder[3]), 0, 4)) >= 0)
                                    {
                                        // A title new to this channel is appended as the title
                                        // followed by a colon, and i points at the new entry so
                                        // SetParamRaw fills it.
                                        i = dat[nDev, j, k].GetParamIdx((string)arrFolder[3]);
                                        if (i < 0)
                                        {
                                            dat[nDev, j, k].strParam.Add((string)arrFolder[3] + ":");
                                            i = dat[nDev, j, k].strParam.Count - 1;
                                        }
                                        bParamData = true;
                                    }
                                }
                                // Out needs at least one character after it. For example, Out5
                                // gives direction 1 and channel index 4.
                                if (((string)arrFolder[2]).Length >= 4 && sys.SubString((string)arrFolder[2], 0, 3) == "Out")
                                {
                                    j = 1;
                                    k = sys.StrToInt32(sys.SubString((string)arrFolder[2], 3, -1)) - 1;
                                    if (ModIdx(sys.SubString(datInfo.GetModFromTitle((string)arrFolder[3]), 0, 4)) >= 0)
                                    {
                                        i = dat[nDev, j, k].GetParamIdx((string)arrFolder[3]);
                                        if (i < 0)
                                        {
                                            dat[nDev, j, k].strParam.Add((string)arrFolder[3] + ":");
                                            i = dat[nDev, j, k].strParam.Count - 1;
                                        }
                                        bParamData = true;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch
            {
                DlgMsgBox  dlg = new DlgMsgBox("Data File Error", "Error", Color.Red, 0);
                dlg.ShowDialog();
                return false;
            }
            finally
            {
                if (tRead != null)
                {
                    tRead.Close();
                }
            }

            // LastIndexOf gives -1 when there is no separator, so nSlash + 1 is 0 and the whole
            // path is kept as the name.
            int nSlash = strFile.LastIndexOf(System.IO.Path.DirectorySeparatorChar);

            // These run before the format check below, so they take effect even when the file is
            // then reported as invalid.
            strFileName[nDev] = sys.SubString(strFile, nSlash + 1, -1);
            bProg[nDev] = false;
            
            bPass = true;

            if (!bTitleFormat || !bPass)
            {
                DlgMsgBox  dlg = new DlgMsgBox("Data File Error", "Error", Color.Red, 0);
                dlg.ShowDialog();
            }

            if (bTitleFormat)
            {
                // The older-version warning and EQConvert are skipped at startup. EQConvert
                // rewrites the loaded EQ values without sending them or applying links.
                if (!bStartup && !bVersionMatch)
                {
                    DlgMsgBox  dlg1 = new DlgMsgBox("Data file is in an older version. Please save file to achieve Version 9.xx compatibility", 
                                                    "Warning", Color.Red, 0);
                    dlg1.ShowDialog();

                    EQConvert(nDev);
                }
                strXmlFileName = strFile;
                return bPass;
            }
            else
                return false;
        }

        /// <summary>
        /// Writes device nDev's channels in the layout XmlDatOpen reads: Root/Audio/InN or
        /// OutN/&lt;title&gt;. With bAll, every channel and parameter is written. Otherwise only
        /// channels flagged in bSaveIn or bSaveOut, and only parameters admitted by a bSave*
        /// category flag, are written. An empty strFile opens a dialog, and cancelling writes
        /// nothing. Afterwards the file name is recorded and bProg is cleared.
        /// </summary>
        public void XmlDatSave(int nDev, string strFile, bool bAll)
        {
            int     i, j;
            string  strName;
            XmlElement elemT, elemAudio, elemD;
            XmlDocument doc = new XmlDocument();
            XmlTextWriter tWrite;
            SaveFileDialog dlgSave;

            if (strFile == "")
            {
                dlgSave = new SaveFileDialog();
                dlgSave.Filter = "Data files (*.xdat)|*.xdat";
                if (dlgSave.ShowDialog() == DialogResult.OK)
                {
                    strFile = dlgSave.FileName;
                }
                else
                {
                    return;
                }
            }

            tWrite = new XmlTextWriter(strFile, null);
            tWrite.Formatting = Formatting.Indented;
            tWrite.QuoteChar = '\'';

            string strXml = "<Root xmlns:id='XData_v1.00'></Root>";
            doc.Load(new System.IO.StringReader(strXml));

            // Format
            XmlCreateElement(doc, "Format", "XData", doc.DocumentElement);

            // Version
            XmlCreateElement(doc, "Version", "9.07", doc.DocumentElement);

            // Creates the Dev structure
            elemAudio = XmlCreateElement(doc, "Audio", "", doc.DocumentElement);
            // Channel elements are numbered from 1, so input index 0 becomes In1; XmlDatOpen
            // subtracts one when reading them back.
            for (i = 0; i < nDevChInCount[nDev]; i++)
            {
                if (bAll || bSaveIn[i])
                {
                    elemT = XmlCreateElement(doc, "In"+sys.NumToStr(i+1), "", elemAudio);
                    for (j = 0; j < dat[nDev, 0, i].strParam.Count; j++)
                    {
                        strName = dat[nDev, 0, i].GetParamTitle(j);
                        // bSaveMute, bSaveGain, bSavePol, bSaveDelay and bSaveMix compare 7
                        // characters; bSaveComp and bSaveLimit compare 6, and bSaveXOver compares
                        // 5 (Int_X). bSaveEQ and bSaveGEQ need one of the listed exact titles. For
                        // example, Int_LVL3 passes whenever bSaveGain is set.
                        if ( bAll
                        ||  (bSaveMute && sys.SubString(strName, 0, 7) == "Int_MUT")
                        ||  (bSaveGain && sys.SubString(strName, 0, 7) == "Int_LVL")
                        ||  (bSavePol && sys.SubString(strName, 0, 7) == "Int_POL")
                        ||  (bSaveDelay && sys.SubString(strName, 0, 7) == "Int_DLY")
                        ||  (bSaveEQ && (strName == "Int_EQT0" || strName == "Int_EQL0" || strName == "Int_EQF0" || 
                             strName == "Int_EQB0" || strName == "Int_EQb0"))
                        ||  (bSaveGEQ && (strName == "Int_EQL1" || strName == "Int_EQb1"))
                        ||  (bSaveXOver && sys.SubString(strName, 0, 5) == "Int_X")
                        ||  (bSaveComp && sys.SubString(strName, 0, 6) == "Int_CM")
                        ||  (bSaveLimit && sys.SubString(strName, 0, 6) == "Int_LM")
                        ||  (bSaveMix && sys.SubString(strName, 0, 7) == "Int_MIX")
                           )
                        {
                            XmlCreateElement(doc, strName, dat[nDev, 0, i].GetParamRaw(j), elemT);
                        }
                    }
                }
            }
            for (i = 0; i < nDevChOutCount[nDev]; i++)
            {
                if (bAll || bSaveOut[i])
                {
                    elemD = XmlCreateElement(doc, "Out" + sys.NumToStr(i + 1), "", elemAudio);
                    for (j = 0; j < dat[nDev, 1, i].strParam.Count; j++)
                    {
                        strName = dat[nDev, 1, i].GetParamTitle(j);
                        // This repeats the input filter, so a change to the categories has to be
                        // made in both places and in the link mapping of DatSet.
                        if (bAll
                        || (bSaveMute && sys.SubString(strName, 0, 7) == "Int_MUT")
                        || (bSaveGain && sys.SubString(strName, 0, 7) == "Int_LVL")
                        || (bSavePol && sys.SubString(strName, 0, 7) == "Int_POL")
                        || (bSaveDelay && sys.SubString(strName, 0, 7) == "Int_DLY")
                        || (bSaveEQ && (strName == "Int_EQT0" || strName == "Int_EQL0" || strName == "Int_EQF0" || 
                            strName == "Int_EQB0" || strName == "Int_EQb0"))
                        || (bSaveGEQ && (strName == "Int_EQL1" || strName == "Int_EQb1"))
                        || (bSaveXOver && sys.SubString(strName, 0, 5) == "Int_X")
                        || (bSaveComp && sys.SubString(strName, 0, 6) == "Int_CM")
                        || (bSaveLimit && sys.SubString(strName, 0, 6) == "Int_LM")
                        || (bSaveMix && sys.SubString(strName, 0, 7) == "Int_MIX")
                           )
                        {
                            XmlCreateElement(doc, strName, dat[nDev, 1, i].GetParamRaw(j), elemD);
                        }
                    }
                }
            }
            
            doc.Save(tWrite);

            tWrite.Close();

            int nSlash = strFile.LastIndexOf(System.IO.Path.DirectorySeparatorChar);

            strFileName[nDev] = sys.SubString(strFile, nSlash + 1, -1);
            bProg[nDev] = false;
        }

        /// <summary>
        /// Reads preset nProg (0-based) of a packed file written by XmlPackedDataSave into
        /// dat[nDev], with no dialog. Returns 0 if the Format text was not XData, 1 if it was but
        /// no element for the preset was found, and 2 if the preset was found. Parameters inside
        /// the preset are stored as in XmlDatOpen.
        /// </summary>
        public int XmlPackedDataOpen(int nDev, string strFile, int nProg)
        {
            int    i = -1;
            int    j = 0;
            int    k = 0;
            int    nProgFound = -1;
            string strData;
            bool   bData = false;
            bool   bFormat = false;
            bool   bTitleFormat = false;
            bool   bParamData = false;
            XmlTextReader tRead;
            ArrayList arrFolder = new ArrayList();
            int    nFound = 0;

            tRead = new XmlTextReader(strFile);
            tRead.WhitespaceHandling = WhitespaceHandling.None;
            tRead.XmlResolver = null;
            try
            {
                while (tRead.Read())
                {
                    // XML Node
                    if (tRead.NodeType == XmlNodeType.Element)
                    {
                        bData = true;
                        arrFolder.Add(tRead.Name);
                    }

                    // XML Info
                    if (tRead.NodeType == XmlNodeType.Text)
                    {
                        strData = tRead.Value;
                        if (bFormat)
                        {
                            if (strData == "XData")
                            {
                                bTitleFormat = true;
                                nFound = 1;
                            }
                            bFormat = false;
                        }
                        if (bParamData)
                        {
                            dat[nDev, j, k].SetParamRaw(i, strData);
                            bParamData = false;
                        }
                    }

                    // XML End Node
                    if (tRead.NodeType == XmlNodeType.EndElement)
                    {
                        bData = false;
                        bParamData = false;
                        arrFolder.RemoveAt(arrFolder.Count - 1);
                    }

                    // Specific Folder Check
                    if (arrFolder.Count == 2)
                    {
                        if (bData)
                        {
                            if (XmlFolderMatch(arrFolder, sys.strXmlFolderFormat, 2))
                            {
                                bFormat = true;
                            }
                        }
                        if (bData)
                        {
                            XmlFolderMatch(arrFolder, sys.strXmlFolderVersion, 2);
                        }
                        // Preset elements are considered only after Format has matched, so the
                        // Format element must come before the presets, as XmlPackedDataSave writes
                        // it.
                        if (bTitleFormat)
                        {
                            if (bData)
                            {
                                // At depth 2 under the root, any element whose name starts with
                                // Preset resets nProgFound. Parameters are therefore collected
                                // only inside the one preset whose number matches.
                                if (XmlFolderMatch(arrFolder, sys.strXmlFolderRoot, 1))
                                {
                                    if (((string)arrFolder[1]).Length >= 6 && sys.SubString((string)arrFolder[1], 0, 6) == "Preset")
                                    {
                                        nProgFound = -1;
                                        // The expected prefix is built the same way
                                        // XmlPackedDataSave names preset elements, from the
                                        // 1-based preset number. Only the first eight characters
                                        // are compared, so the program name that follows is
                                        // ignored.
                                        strData = "Preset" + sys.NumToStr(nProg + 1, 2, 0);
                                        if (bData && sys.SubString((string)arrFolder[1], 0, 8) == strData)
                                        {
                                            nProgFound = nProg;
											// The part after the first underscore, which
											// XmlPackedDataSave fills with the program name, is
											// kept for the caller.
											int nIdx = ((string)arrFolder[1]).IndexOf( '_' );
											if ( nIdx >= 0 )
											{
												strDownloadPresetFileName = sys.SubString( (string)arrFolder[ 1 ], nIdx + 1, -1 );
											}
											else
											{
												strDownloadPresetFileName = "";
											}
                                            nFound = 2;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    if (arrFolder.Count == 4)
                    {
                        if (nProgFound >= 0)
                        {
                            if (((string)arrFolder[2]).Length >= 3 && sys.SubString((string)arrFolder[2], 0, 2) == "In")
                            {
                                j = 0;
                                k = sys.StrToInt32(sys.SubString((string)arrFolder[2], 2, -1)) - 1;
                                // Unlike XmlDatOpen, this looks up the full module name rather
                                // than only its first four characters.
                                if (ModIdx(datInfo.GetModFromTitle((string)arrFolder[3])) >= 0)
                                {
                                    i = dat[nDev, j, k].GetParamIdx((string)arrFolder[3]);
                                    if (i < 0)
                                    {
                                        dat[nDev, j, k].strParam.Add((string)arrFolder[3] + ":");
                                        i = dat[nDev, j, k].strParam.Count - 1;
                                    }
                                    bParamData = true;
                                }
                            }
                            if (((string)arrFolder[2]).Length >= 4 && sys.SubString((string)arrFolder[2], 0, 3) == "Out")
                            {
                                j = 1;
                                k = sys.StrToInt32(sys.SubString((string)arrFolder[2], 3, -1)) - 1;
                                if (ModIdx(datInfo.GetModFromTitle((string)arrFolder[3])) >= 0)
                                {
                                    i = dat[nDev, j, k].GetParamIdx((string)arrFolder[3]);
                                    if (i < 0)
                                    {
                                        dat[nDev, j, k].strParam.Add((string)arrFolder[3] + ":");
                                        i = dat[nDev, j, k].strParam.Count - 1;
                                    }
                                    bParamData = true;
                                }
                            }
                        }
                    }
                }
            }
            catch
            {
                DlgMsgBox  dlg = new DlgMsgBox("Data File Error", "Error", Color.Red, 0);
                dlg.ShowDialog();
                // On a read error the code reached so far is returned, so a caller can receive 1
                // or 2 even though loading stopped part way.
                return nFound;
            }
            finally
            {
                if (tRead != null)
                {
                    tRead.Close();
                }
            }

            return nFound;
        }

        /// <summary>
        /// Bundles up to 30 per-preset .xdat files from strFile's folder into the single file
        /// strFile. For preset i it looks for a file named Preset, the number, an underscore and
        /// strDevProgName[nDev, i]. Each file found is loaded into dat[nDev] through XmlDatOpen and
        /// then copied, with all channels and parameters, under an element of the same name.
        /// Presets without a file are left out. dat[nDev] ends up holding values from the loaded
        /// presets, not its earlier contents.
        /// </summary>
        public void XmlPackedDataSave(int nDev, string strFile)
        {
            int     i, j, k;
            string  strName;
            XmlElement elemT, elemD, elemP;
            XmlDocument doc = new XmlDocument();
            XmlTextWriter tWrite;

            // strFolder keeps the trailing separator so file names can be appended directly; it is
            // empty when strFile has no separator.
            int nSlash = strFile.LastIndexOf(System.IO.Path.DirectorySeparatorChar);
            string strFolder = "";
            if (nSlash >= 0)
            {
                strFolder = strFile.Substring(0, nSlash + 1);
            }

            // The output file is opened before the folder is scanned, so it is among the files
            // GetFiles lists; it is only picked up if its name equals a preset's name.
            tWrite = new XmlTextWriter(strFile, null);
            tWrite.Formatting = Formatting.Indented;
            tWrite.QuoteChar = '\'';

            string strXml = "<Root xmlns:id='XData_v1.00'></Root>";
            doc.Load(new System.IO.StringReader(strXml));

            // Format
            XmlCreateElement(doc, "Format", "XData", doc.DocumentElement);

            // Version
            XmlCreateElement(doc, "Version", "9.07", doc.DocumentElement);

            // Creates the Dev structure
            for (i = 0; i < 30; i++)
            {
                // The folder is listed again for every preset, and the match is an exact string
                // comparison of the file name.
                System.IO.DirectoryInfo di = new System.IO.DirectoryInfo(strFolder);
                System.IO.FileInfo[]    fi = di.GetFiles();
                bool                    bFound = false;

                strName = "Preset" + sys.NumToStr(i + 1, 2, 0) + "_" + strDevProgName[nDev, i];
                foreach (System.IO.FileInfo fileInfo in fi)
                {
                    strFile = fileInfo.Name;
                    if (strFile == strName + ".xdat")
                    {
                        bFound = true;
                        break;
                    }
                }
                if (bFound)
                {
                    // A non-empty path makes XmlDatOpen skip its dialog, but it can still show
                    // error or older-version boxes and run EQConvert on the data.
                    XmlDatOpen(nDev, false, strFolder + strName + ".xdat");
                    elemP = XmlCreateElement(doc, strName, "", doc.DocumentElement);
                    for (j = 0; j < nDevChInCount[nDev]; j++)
                    {
                        elemT = XmlCreateElement(doc, "In" + sys.NumToStr(j + 1), "", elemP);
                        for (k = 0; k < dat[nDev, 0, j].strParam.Count; k++)
                        {
                            XmlCreateElement(doc, dat[nDev, 0, j].GetParamTitle(k), dat[nDev, 0, j].GetParamRaw(k), elemT);
                        }
                    }
                    for (j = 0; j < nDevChOutCount[nDev]; j++)
                    {
                        elemD = XmlCreateElement(doc, "Out" + sys.NumToStr(j + 1), "", elemP);
                        for (k = 0; k < dat[nDev, 1, j].strParam.Count; k++)
                        {
                            XmlCreateElement(doc, dat[nDev, 1, j].GetParamTitle(k), dat[nDev, 1, j].GetParamRaw(k), elemD);
                        }
                    }
                }
            }
            
            doc.Save(tWrite);

            tWrite.Close();
        }

        /// <summary>
        /// Loads the window and control layout from a .xcad file, or from XStartup.xcad at startup.
        /// It rebuilds the wnd pool and the ctl entries reached through each window's child list.
        /// Returns false on cancel, read error or a Format text other than XCAD.
        /// </summary>
        public bool XmlCADOpen(bool bStartup)
        {
            int    i = -1;
            string strFile, strData;
            bool   bData = false;
            bool   bFormat = false;
            bool   bTitleFormat = false;
            bool   bTitleVersion = false;
            bool   bPass = false;
            bool   bParamData = false;
            bool   bCtlParamData = false;
            XmlTextReader tRead;
            ArrayList arrFolder = new ArrayList();
            OpenFileDialog dlgOpen;

            // Select File
            if (!bStartup)
            {
                dlgOpen = new OpenFileDialog();
                dlgOpen.Filter = "CAD Design files (*.xcad)|*.xcad";
                if (dlgOpen.ShowDialog() == DialogResult.OK)
                {
                    strFile = dlgOpen.FileName;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                strFile = Application.StartupPath + System.IO.Path.DirectorySeparatorChar + "XStartup.xcad";
            }

            // Every window is reset before parsing, so after a failed load only what was read
            // before the failure remains.
            nWndCount = 0;

            // Clear wnd
            for (int wi = 0; wi < 50; wi++)
            {
                wnd[wi].Init(wi);
            }

            // Open File
            tRead = new XmlTextReader(strFile);
            tRead.WhitespaceHandling = WhitespaceHandling.None;
            tRead.XmlResolver = null;
            try
            {
                while (tRead.Read())
                {
                    // XML Node
                    if (tRead.NodeType == XmlNodeType.Element)
                    {
                        bData = true;
                        arrFolder.Add(tRead.Name);
                    }
                    
                    // XML Info
                    if (tRead.NodeType == XmlNodeType.Text)
                    {
                        strData = tRead.Value;

                        if (bFormat)
                        {
                            if (strData == "XCAD")
                            {
                                bTitleFormat = true;
                            }
                            bFormat = false;
                        }
                        if (bTitleVersion)
                        {
                            if (strData == "9.07")
                            {
                                bPass = true;
                            }
                            bTitleVersion = false;
                        }
                        if (bParamData)
                        {
                            if (i >= 0)
                            {
                                // Window parameters go to the most recently created window,
                                // nWndCount-1.
                                wnd[nWndCount - 1].SetParamRaw(i, strData);
                            }
                            bParamData = false;
                        }
                        if (bCtlParamData)
                        {
                            if (i >= 0)
                            {
                                // Control parameters go to the newest control. CtlCount()-1 is its
                                // index because CtlNew appends at CtlCount().
                                ctl[CtlCount() - 1].SetParamRaw(i, strData);
                            }
                            bCtlParamData = false;
                        }
                    }

                    // XML End Node
                    if (tRead.NodeType == XmlNodeType.EndElement)
                    {
                        bData = false;
                        bParamData = false;
                        bCtlParamData = false;
                        arrFolder.RemoveAt(arrFolder.Count - 1);
                    }

                    // Specific Folder Check
                    if (arrFolder.Count == 2)
                    {
                        if (bData)
                        {
                            if (XmlFolderMatch(arrFolder, sys.strXmlFolderFormat, 2))
                            {
                                bFormat = true;
                            }
                        }
                    }
                    if (arrFolder.Count == 2)
                    {
                        if (bData)
                        {
                            if (XmlFolderMatch(arrFolder, sys.strXmlFolderVersion, 2))
                            {
                                bTitleVersion = true;
                            }
                        }
                    }
                    if (arrFolder.Count == 3)
                    {
                        if (bData)
                        {
                            // A depth-3 element on the three-level window path opens a new window.
                            // XmlCADSave writes one Window element per window at this depth.
                            if (XmlFolderMatch(arrFolder, sys.strXmlFolderWindow, 3))
                            {
                                WndNew();
                            }
                        }
                    }
                    else if (arrFolder.Count == 5)
                    {
                        if (bData)
                        {
                            // At depth 5, elements under the window's Own path are window
                            // parameters; names Wnd does not know are skipped.
                            if (XmlFolderMatch(arrFolder, sys.strXmlFolderWindowOwn, 4))
                            {
                                // Create Wnd Data
                                i = wnd[nWndCount - 1].GetParamIdx((string)arrFolder[4]);
                                if (i >= 0)
                                {
                                    bParamData = true;
                                }
                            }
                        }
                        // At depth 5, elements under the window's Child path name a control type.
                        // A valid type creates a control attached to the current window, and that
                        // element's children at depth 6 become the control's parameters.
                        if (XmlFolderMatch(arrFolder, sys.strXmlFolderWindowChild, 4))
                        {
                            if (bData)
                            {
                                if (ctlInfo.StrTypeValid((string)arrFolder[4]))
                                {
                                    CtlNew(nWndCount - 1, (string)arrFolder[4]);
                                }
                            }
                        }
                    }
                    else if (arrFolder.Count == 6)
                    {
                        if (bData)
                        {
                            if (XmlFolderMatch(arrFolder, sys.strXmlFolderWindowChild, 4))
                            {
                                // Create Ctl Data
                                i = ctl[CtlCount() - 1].GetParamIdx((string)arrFolder[5]);
                                if (i >= 0)
                                {
                                    bCtlParamData = true;
                                }
                            }
                        }
                    }
                }
            }
            catch
            {
                DlgMsgBox  dlg = new DlgMsgBox("CAD Design File Error", "Error", Color.Red, 0);
                dlg.ShowDialog();
                return false;
            }
            finally
            {
                if (tRead != null)
                {
                    tRead.Close();
                }
            }
            
            bPass = true;

            if (!bTitleFormat || !bPass)
            {
                DlgMsgBox  dlg = new DlgMsgBox("CAD Design File Error", "Error", Color.Red, 0);
                dlg.ShowDialog();
            }

            if (bTitleFormat)
            {
                return bPass;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Writes the layout as Root/Child/Window. Each Window holds an Own element with the
        /// window's parameters and a Child element with one element per control, named by its type
        /// and containing its parameters; this is the nesting XmlCADOpen walks. An empty Own
        /// element is also written directly under the root. With bAuto the target is XStartup.xcad;
        /// otherwise a dialog asks for it.
        /// </summary>
        public void XmlCADSave(bool bAuto)
        {
            int     i, j;
            string  strFile;
            XmlElement elemT, elemD, elemO, elemC, elemM;
            XmlDocument doc = new XmlDocument();
            XmlTextWriter tWrite;
            SaveFileDialog dlgSave;

            if (!bAuto)
            {
                dlgSave = new SaveFileDialog();
                dlgSave.Filter = "CAD Design files (*.xcad)|*.xcad";
                if (dlgSave.ShowDialog() == DialogResult.OK)
                {
                    strFile = dlgSave.FileName;
                }
                else
                {
                    return;
                }
            }
            else
            {
                strFile = Application.StartupPath + System.IO.Path.DirectorySeparatorChar + "XStartup.xcad";
            }

            tWrite = new XmlTextWriter(strFile, null);
            tWrite.Formatting = Formatting.Indented;
            tWrite.QuoteChar = '\'';

            string strXml = "<Root xmlns:id='XCAD_v1.00'></Root>";
            doc.Load(new System.IO.StringReader(strXml));

            // Format
            XmlCreateElement(doc, "Format", "XCAD", doc.DocumentElement);

            // Version
            XmlCreateElement(doc, "Version", "9.07", doc.DocumentElement);

            // Creates the Wnd structure
            XmlCreateElement(doc, "Own", "", doc.DocumentElement);
            elemT = XmlCreateElement(doc, "Child", "", doc.DocumentElement);
            for (i = 0; i < nWndCount; i++)
            {
                elemD = XmlCreateElement(doc, "Window", "", elemT);
                elemO = XmlCreateElement(doc, "Own", "", elemD);
                for (j = 0; j < wnd[i].strParam.Count; j++)
                {
                    XmlCreateElement(doc, wnd[i].GetParamTitle(j), wnd[i].GetParamRaw(j), elemO);
                }
                elemC = XmlCreateElement(doc, "Child", "", elemD);
                for (j = 0; j < wnd[i].nChildCtlID.Count; j++)
                {
                    // Child lists hold indexes into the ctl pool, so controls are written in each
                    // window's list order, not in pool order.
                    int nIdx = wnd[i].nChildCtlID[j];
                    elemM = XmlCreateElement(doc, ctl[nIdx].strType, "", elemC);
                    for (int k = 0; k < ctl[nIdx].strParam.Count; k++)
                    {
                        XmlCreateElement(doc, ctl[nIdx].GetParamTitle(k), ctl[nIdx].GetParamRaw(k), elemM);
                    }
                }
            }
            
            doc.Save(tWrite);

            tWrite.Close();
        }

        /// <summary>
        /// Rebuilds the module table from XStartup.xmod in the application folder, with no dialog.
        /// Each depth-2 element on the module path starts a new module, and each of its children
        /// becomes a parameter, appended when the module lacks it. Returns false on a read error or
        /// a Format text other than XModules.
        /// </summary>
        public bool XmlModulesOpen()
        {
            int     i = -1;
            string  strData;
            bool    bData = false;
            bool    bFormat = false;
            bool    bTitleFormat = false;
            bool    bTitleVersion = false;
            bool    bPass = false;
            bool    bParamData = false;
            XmlTextReader tRead;
            ArrayList arrFolder = new ArrayList();

            // Resetting the count discards the previously loaded modules; ModNew reinitialises
            // each slot as it is reused.
            nModCount = 0;

            // Open File
            tRead = new XmlTextReader(Application.StartupPath + System.IO.Path.DirectorySeparatorChar + "XStartup.xmod");
            tRead.WhitespaceHandling = WhitespaceHandling.None;
            tRead.XmlResolver = null;
            try
            {
                while (tRead.Read())
                {
                    // XML Node
                    if (tRead.NodeType == XmlNodeType.Element)
                    {
                        bData = true;
                        arrFolder.Add(tRead.Name);
                    }
                    
                    // XML Info
                    if (tRead.NodeType == XmlNodeType.Text)
                    {
                        strData = tRead.Value;
                        if (bFormat)
                        {
                            if (strData == "XModules")
                            {
                                bTitleFormat = true;
                            }
                            bFormat = false;
                        }
                        if (bTitleVersion)
                        {
                            if (strData == "9.07")
                            {
                                bPass = true;
                            }
                            bTitleVersion = false;
                        }
                        if (bParamData)
                        {
                            if (i >= 0)
                            {
                                mod[nModCount - 1].SetParamRaw(i, strData);
                            }
                            bParamData = false;
                        }
                    }

                    // XML End Node
                    if (tRead.NodeType == XmlNodeType.EndElement)
                    {
                        bData = false;
                        bParamData = false;
                        arrFolder.RemoveAt(arrFolder.Count - 1);
                    }

                    // Specific Folder Check
                    if (arrFolder.Count == 2)
                    {
                        if (bData)
                        {
                            if (XmlFolderMatch(arrFolder, sys.strXmlFolderFormat, 2))
                            {
                                bFormat = true;
                            }
                        }
                    }
                    if (arrFolder.Count == 2)
                    {
                        if (bData)
                        {
                            if (XmlFolderMatch(arrFolder, sys.strXmlFolderVersion, 2))
                            {
                                bTitleVersion = true;
                            }
                        }
                    }
                    if (arrFolder.Count == 2)
                    {
                        if (bData)
                        {
                            // Each module element allocates the next slot; ModNew's result is not
                            // checked.
                            if (XmlFolderMatch(arrFolder, sys.strXmlFolderModule, 2))
                            {
                                ModNew();
                            }
                        }
                    }
                    else if (arrFolder.Count == 3)
                    {
                        if (bData)
                        {
                            if (XmlFolderMatch(arrFolder, sys.strXmlFolderModule, 2))
                            {
                                // Parameters belong to the most recently created module,
                                // nModCount-1, and unknown titles are appended as the title plus a
                                // colon.
                                i = mod[nModCount - 1].GetParamIdx((string)arrFolder[2]);
                                if (i < 0)
                                {
                                    mod[nModCount - 1].strParam.Add((string)arrFolder[2] + ":");
                                    i = mod[nModCount - 1].strParam.Count - 1;
                                }
                                bParamData = true;
                            }
                        }
                    }
                }
            }
            catch
            {
                DlgMsgBox  dlg = new DlgMsgBox("Module File Error", "Error", Color.Red, 0);
                dlg.ShowDialog();
                return false;
            }
            finally
            {
                if (tRead != null)
                {
                    tRead.Close();
                }
            }

            bPass = true;

            if (!bTitleFormat || !bPass)
            {
                DlgMsgBox  dlg = new DlgMsgBox("Module File Error", "Error", Color.Red, 0);
                dlg.ShowDialog();
            }

            if (bTitleFormat)
            {
                return bPass;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Returns the stored step index of one value, or -10000 when any index is negative or the
        /// stored value is negative. A value at or above the module's step count is replaced by the
        /// module default. For example, with a maximum of 16, a stored 20 yields ModDatDefault,
        /// while 15 is returned as is.
        /// </summary>
        public int DatGet(string strTitle, int nDev, int nIO, int nCh, int nAux)
        {
            if (nDev < 0 || nIO < 0 || nCh < 0 || nAux < 0)
            {
                return -10000;
            }

            string strMod = dat[nDev, nIO, nCh].GetParamName(strTitle);
            int nDat = dat[nDev, nIO, nCh].GetParamInt(strTitle, nAux);

            if (nDat < 0)
            {
                return -10000;
            }
            else if (nDat < ModDatMax(nDev, strMod))
            {
                return nDat;
            }
            else
            {
                return ModDatDefault(nDev, strMod);
            }
        }

        /// <summary>
        /// Same as the full overload with nAlter 0, which selects the primary range set.
        /// </summary>
        public double DatGetUsr(string strTitle, int nDev, int nIO, int nCh, int nAux)
        {
            return DatGetUsr(strTitle, nDev, nIO, nCh, nAux, 0);
        }

        /// <summary>
        /// Converts a stored step index into a user value by piecewise linear mapping over up to
        /// three sections. Each section has its own Min, Max and Steps entries in the module, and
        /// nAlter selects an alternate set of them. Section 1 covers indices 0 to steps1-1, section
        /// 2 the next steps2 indices, and section 3 the rest. Returns 0 for out-of-range indices
        /// and -10000 when the module is unknown or the index is not below DatMax.
        /// </summary>
        public double DatGetUsr(string strTitle, int nDev, int nIO, int nCh, int nAux, int nAlter)
        {
            double dblVal = -10000;
            double p_dblStart1;
            double p_dblStart2;
            double p_dblStart3;
            double p_dblEnd1;
            double p_dblEnd2;
            double p_dblEnd3;
            int p_nStepCount1;
            int p_nStepCount2;
            int p_nStepCount3;

            if (nDev < 0 || nDev >= 16 || nIO < 0 || nIO >= 2 || nCh < 0 || nCh >= 8 || nAux < 0)
            {
                return 0;
            }
            string strMod = dat[nDev, nIO, nCh].GetParamName(strTitle);
            int nDat = dat[nDev, nIO, nCh].GetParamInt(strTitle, nAux);
            int nIdx = ModIdx(strMod);

            if (nIdx >= 0 && nDat < DatMax(nDev, strMod))
            {
                p_dblStart1 = mod[nIdx].GetParamDbl("Dbl_DataMin1", nAlter);
                p_dblEnd1 = mod[nIdx].GetParamDbl("Dbl_DataMax1", nAlter);
                // Step counts are reduced to last-index values, which is why the section
                // boundaries below add 1 or 2.
                p_nStepCount1 = mod[nIdx].GetParamInt("Int_DataSteps1", nAlter) - 1;
                p_dblStart2 = mod[nIdx].GetParamDbl("Dbl_DataMin2", nAlter);
                p_dblEnd2 = mod[nIdx].GetParamDbl("Dbl_DataMax2", nAlter);
                p_nStepCount2 = mod[nIdx].GetParamInt("Int_DataSteps2", nAlter) - 1;
                p_dblStart3 = mod[nIdx].GetParamDbl("Dbl_DataMin3", nAlter);
                p_dblEnd3 = mod[nIdx].GetParamDbl("Dbl_DataMax3", nAlter);
                p_nStepCount3 = mod[nIdx].GetParamInt("Int_DataSteps3", nAlter) - 1;

                if (nDat <= p_nStepCount1)
                {
                    if (p_nStepCount1 > 0)
                    {
                        // Example: min 0, max 10 and 11 steps give p_nStepCount1 = 10, so index 4
                        // maps to 10 × 4 / 10 + 0 = 4.0.
                        dblVal = (p_dblEnd1 - p_dblStart1) * nDat / p_nStepCount1 + p_dblStart1;
                    }
                    else
                    {
                        // A section with a single step has only its start value, which also avoids
                        // dividing by zero.
                        dblVal = p_dblStart1;
                    }
                }
                else if (nDat <= p_nStepCount1 + p_nStepCount2 + 1)
                {
                    if (p_nStepCount2 > 0)
                    {
                        // Example: with 11 steps in section 1, and section 2 running from 12 to 20
                        // over 5 steps, index 13 is section-2 step 2 and maps to 8 × 2 / 4 + 12 =
                        // 16.
                        dblVal = (p_dblEnd2 - p_dblStart2) * (nDat - p_nStepCount1 - 1) / p_nStepCount2 + p_dblStart2;
                    }
                    else
                    {
                        dblVal = p_dblStart2;
                    }
                }
                else
                {
                    if (p_nStepCount3 > 0)
                    {
                        // The index is offset by both earlier sections. For example, with 11 and 5
                        // steps, index 16 is the first step of section 3 and yields its start
                        // value.
                        dblVal = (p_dblEnd3 - p_dblStart3) * (nDat - p_nStepCount1 - p_nStepCount2 - 2) / p_nStepCount3 + p_dblStart3;
                    }
                    else
                    {
                        dblVal = p_dblStart3;
                    }
                }
            }

            return dblVal;
        }

        /// <summary>
        /// Formats a value for display. Int_NCH0 is decoded as six characters. Modules with
        /// selection texts return the text for the index, and other modules show the DatGetUsr
        /// value with the module's Int_Decimal places, plus its unit when bUnit is set. Any result
        /// starting with the text of -10000 is shown as Off. Out-of-range indices give an empty
        /// string.
        /// </summary>
        public string DatGetStr(string strTitle, int nDev, int nIO, int nCh, int nAux, bool bUnit)
        {
            if (nDev < 0 || nDev >= 16 || nIO < 0 || nIO >= 2 || nCh < 0 || nCh >= 8 || nAux < 0)
            {
                return "";
            }
            int i;

            int nDat = DatGet(strTitle, nDev, nIO, nCh, nAux);
            string strMod = datInfo.GetModFromTitle(strTitle);
            string strVal = "";
            int nMod = ModIdx(strMod);
            int nDecimal;
            int nModeAlt;
            if (nMod >= 0)
            {
                // A missing or negative decimal count falls back to 0 places.
                nDecimal = mod[nMod].GetParamInt("Int_Decimal");
            }
            else
            {
                nDecimal = 0;
            }
            if (nDecimal < 0)
            {
                nDecimal = 0;
            }

            if (nMod >= 0)
            {
                if (strTitle == "Int_NCH0")
                {
                    string strRetVal = "";
                    // Int_NCH0 keeps one character per aux slot 0..5, so the nAux argument is not
                    // used here. Each slot is decoded separately and StrShrink is applied to the
                    // joined text.
                    for (i = 0; i < 6; i++)
                    {
                        strRetVal += (sys.CharDecode(DatGet(strTitle, nDev, nIO, nCh, i)));
                    }
                    return sys.StrShrink(strRetVal);
                }

                // The alternate range set (index 1) applies to the module that owns Int_EQB0 when
                // the band's Int_EQT0 is 3. The string DatSet makes the same choice, so display
                // and entry use the same scale.
                if (mod[nMod].GetParamStr("Str_Module") == datInfo.GetModFromTitle("Int_EQB0") &&
                    dat[nDev, nIO, nCh].GetParamInt("Int_EQT0", nAux) == 3)
                {
                    nModeAlt = 1;
                }
                else
                {
                    nModeAlt = 0;
                }

                // A non-empty selection string takes precedence over the numeric value.
                strVal = mod[nMod].GetSelectionStr(nDat);
                if (strVal == "")
                {
                    strVal = sys.NumToStr(DatGetUsr(strTitle, nDev, nIO, nCh, nAux, nModeAlt), nDecimal);
                }

                if (bUnit)
                {
                    strVal = strVal + mod[nMod].GetParamStr("Str_Unit", nModeAlt);
                }
                if (strTitle == "Int_CMX0")
                {
                    // Int_CMX0 is prefixed with 1:, so 4 becomes 1:4, with the unit added if it
                    // was requested.
                    strVal = strVal.Insert(0, "1:");
                }
            }

            // DatGetUsr gives -10000 when a value cannot be mapped, so a string starting with that
            // number shows as Off. The length test keeps SubString from reading past a shorter
            // string.
            if (strVal.Length >= sys.NumToStr(-10000).Length && sys.SubString(strVal, 0, sys.NumToStr(-10000).Length) == sys.NumToStr(-10000))
            {
                strVal = "Off";
            }

            return strVal;
        }

        /// <summary>
        /// Clamps nDat into 0..max-1, stores it and marks the device program as modified. It then
        /// copies the value to the other channels of the same direction that share a link group,
        /// and, when bCommOut is set, sends each change through the frame. Returns the stored
        /// value, or 0 when an index is negative or the title's module is not loaded.
        /// </summary>
        public int DatSet(string strTitle, int nDev, int nIO, int nCh, int nAux, int nDat, bool bCommOut, bool bLinkEnable)
        {
            if (nDev < 0 || nIO < 0 || nCh < 0 || nAux < 0)
            {
                return 0;
            }
            int i;
            int nLink;

            if (ModIdx(datInfo.GetModFromTitle(strTitle)) >= 0)
            {
                bProgModified[nDev] = true;
                if (nDat < 0)
                {
                    nDat = 0;
                }
                // Example: if DatMax is 16, a request of 20 is stored as 15 and -3 as 0.
                int nMax = DatMax(nDev, strTitle);
                if (nDat >= nMax)
                {
                    nDat = nMax - 1;
                }
                dat[nDev, nIO, nCh].SetParamInt(strTitle, nDat, nAux);

                // The link key is Int_Link_Dev, then the device number, _In_ or _Out_, then a
                // category. For example, Int_LVL2 on device 1, direction 0 looks up
                // Int_Link_Dev1_In_Gain. A title in no category leaves the key as just _In_ or
                // _Out_.
                string strLink;
                if (nIO == 0)
                {
                    strLink = "_In_";
                }
                else
                {
                    strLink = "_Out_";
                }

                if (sys.SubString(strTitle, 0, 7) == "Int_MUT")
                {
                    strLink = "Int_Link_Dev" + nDev.ToString() + strLink + "Mute";
                }
                else if (sys.SubString(strTitle, 0, 7) == "Int_LVL")
                {
                    strLink = "Int_Link_Dev" + nDev.ToString() + strLink + "Gain";
                }
                else if (sys.SubString(strTitle, 0, 7) == "Int_POL")
                {
                    strLink = "Int_Link_Dev" + nDev.ToString() + strLink + "Pol";
                }
                else if (sys.SubString(strTitle, 0, 7) == "Int_DLY")
                {
                    strLink = "Int_Link_Dev" + nDev.ToString() + strLink + "Delay";
                }
                else if (strTitle == "Int_EQT0" || strTitle == "Int_EQL0" || strTitle == "Int_EQF0" || strTitle == "Int_EQB0" || strTitle == "Int_EQb0")
                {
                    strLink = "Int_Link_Dev" + nDev.ToString() + strLink + "EQ";
                }
                else if (strTitle == "Int_EQL1" || strTitle == "Int_EQb1")
                {
                    strLink = "Int_Link_Dev" + nDev.ToString() + strLink + "GEQ";
                }
                else if (sys.SubString(strTitle, 0, 6) == "Int_XR" || sys.SubString(strTitle, 0, 6) == "Int_XF")
                {
                    strLink = "Int_Link_Dev" + nDev.ToString() + strLink + "XOver";
                }
                else if (sys.SubString(strTitle, 0, 6) == "Int_CM")
                {
                    strLink = "Int_Link_Dev" + nDev.ToString() + strLink + "Comp";
                }
                else if (sys.SubString(strTitle, 0, 6) == "Int_LM")
                {
                    strLink = "Int_Link_Dev" + nDev.ToString() + strLink + "Limit";
                }
                else if (sys.SubString(strTitle, 0, 7) == "Int_MIX")
                {
                    strLink = "Int_Link_Dev" + nDev.ToString() + strLink + "Mix";
                }

                // The config entry holds one group number per channel, read with the channel as
                // its index, and values of 0 or less mean unlinked. Example: with groups
                // 1,0,1,0,2,2,0,0 a change on channel 0 is also written to channel 2.
                nLink = config.GetParamInt(strLink, nCh);
                // Passing bLinkEnable false changes a single channel only, as EQConvert does.
                if (bLinkEnable && nLink > 0)
                {
                    for (i = 0; i < 8; i++)
                    {
                        if (i != nCh && config.GetParamInt(strLink, i) == nLink)
                        {
                            dat[nDev, nIO, i].SetParamInt(strTitle, nDat, nAux);
                            if (bCommOut)
                            {
                                // Linked copies pass 0 in this argument, while the change to nCh
                                // itself passes -1.
                                wndFrame.Send(true, datInfo.GetModFromTitle(strTitle), nDev, nIO, i, nAux, 0, nDat);
                            }
                        }
                    }
                }

                if (bCommOut)
                {
                    wndFrame.Send(true, datInfo.GetModFromTitle(strTitle), nDev, nIO, nCh, nAux, -1, nDat);
                }

                return nDat;
            }

            return 0;
        }

        /// <summary>
        /// Default form: sends the change and applies channel links.
        /// </summary>
        public int DatSet(string strTitle, int nDev, int nIO, int nCh, int nAux, int nDat)
        {
            return DatSet(strTitle, nDev, nIO, nCh, nAux, nDat, true, true);
        }

        /// <summary>
        /// Parses str as a user value and stores the first step whose mapped value is at or above
        /// it, searching section 1, then 2, then 3, as an upward-rounding inverse of DatGetUsr.
        /// Int_NCH0 instead stores the encoded text one character per aux slot. When no step
        /// qualifies nothing is stored, though bProgModified has already been set.
        /// </summary>
        public void DatSet(string strTitle, int nDev, int nIO, int nCh, int nAux, string str)
        {
            int i;
            int nModeAlt;
            double dblVal = sys.StrToDouble(str);
            string strTemp;

            int nMod = ModIdx(datInfo.GetModFromTitle(strTitle));

            if (nMod >= 0)
            {
                bProgModified[nDev] = true;
                if (strTitle == "Int_NCH0")
                {
                    // StrEncode limits the text to 6 characters. Each character code minus one is
                    // stored, and the remaining slots are set to 0.
                    strTemp = sys.StrEncode(str, 6);
                    for (i = 0; i < strTemp.Length; i++)
                    {
                        DatSet(strTitle, nDev, nIO, nCh, i, (int)strTemp[i] - 1, true, true);
                    }
                    for (; i < 6; i++)
                    {
                        DatSet(strTitle, nDev, nIO, nCh, i, 0, true, true);
                    }
                    return;
                }
                else if (strTitle == "Int_EQB0" &&
                    dat[nDev, nIO, nCh].GetParamInt("Int_EQT0", nAux) == 3)
                {
                    nModeAlt = 1;
                }
                else
                {
                    nModeAlt = 0;
                }

                double dblStart1 = mod[nMod].GetParamDbl("Dbl_DataMin1", nModeAlt);
                double dblEnd1 = mod[nMod].GetParamDbl("Dbl_DataMax1", nModeAlt);
                // These are raw step counts, not minus one as in DatGetUsr, so section-2 indices
                // start at nStepCount1. That agrees with DatGetUsr's section-2 offset of nDat -
                // (steps1 - 1) - 1.
                int nStepCount1 = mod[nMod].GetParamInt("Int_DataSteps1");
                double dblStart2 = mod[nMod].GetParamDbl("Dbl_DataMin2", nModeAlt);
                double dblEnd2 = mod[nMod].GetParamDbl("Dbl_DataMax2", nModeAlt);
                int nStepCount2 = mod[nMod].GetParamInt("Int_DataSteps2");
                double dblStart3 = mod[nMod].GetParamDbl("Dbl_DataMin3", nModeAlt);
                double dblEnd3 = mod[nMod].GetParamDbl("Dbl_DataMax3", nModeAlt);
                int nStepCount3 = mod[nMod].GetParamInt("Int_DataSteps3");

                // Example: with min 0, max 10 and 11 steps, input 3.4 is first covered at i = 4
                // (value 4.0), so index 4 is stored. Inputs below the section-1 minimum skip this
                // section entirely.
                for (i = 0; i < nStepCount1; i++)
                {
                    if (dblVal >= dblStart1 
                        && dblVal <= (dblEnd1 - dblStart1) * i / (nStepCount1 - 1) + dblStart1)
                    {
                        DatSet(strTitle, nDev, nIO, nCh, nAux, i, true, true);
                        return;
                    }
                }
                // This loop has no lower-bound test, so a value not placed in section 1 takes the
                // first section-2 step at or above it.
                for (i = 0; i < nStepCount2; i++)
                {
                    if (dblVal <= (dblEnd2 - dblStart2) * i / (nStepCount2 - 1) + dblStart2)
                    {
                        DatSet(strTitle, nDev, nIO, nCh, nAux, i + nStepCount1, true, true);
                        return;
                    }
                }
                for (i = 0; i < nStepCount3; i++)
                {
                    if (dblVal <= (dblEnd3 - dblStart3) * i / (nStepCount3 - 1) + dblStart3)
                    {
                        DatSet(strTitle, nDev, nIO, nCh, nAux, i + nStepCount1 + nStepCount2, true, true);
                        return;
                    }
                }
            }
        }
        /// <summary>
        /// Like the string DatSet, but for delayType m or ft it converts each section-1 step index
        /// into a distance and stores the first index whose distance reaches the input. Other
        /// delayType values use the linear section-1 search. Sections 2 and 3 are not searched.
        /// </summary>
        public void DatSetMs(string strTitle, int nDev, int nIO, int nCh, int nAux, string str, string delayType)
        {
            int i;
            int nModeAlt;
            double dblVal = sys.StrToDouble(str);
            string strTemp;

            int nMod = ModIdx(datInfo.GetModFromTitle(strTitle));

            if (nMod >= 0)
            {
                bProgModified[nDev] = true;
                if (strTitle == "Int_NCH0")
                {
                    strTemp = sys.StrEncode(str, 6);
                    for (i = 0; i < strTemp.Length; i++)
                    {
                        DatSet(strTitle, nDev, nIO, nCh, i, (int)strTemp[i] - 1, true, true);
                    }
                    for (; i < 6; i++)
                    {
                        DatSet(strTitle, nDev, nIO, nCh, i, 0, true, true);
                    }
                    return;
                }
                else if (strTitle == "Int_EQB0" &&
                    dat[nDev, nIO, nCh].GetParamInt("Int_EQT0", nAux) == 3)
                {
                    nModeAlt = 1;
                }
                else
                {
                    nModeAlt = 0;
                }

                double dblStart1 = mod[nMod].GetParamDbl("Dbl_DataMin1", nModeAlt);
                double dblEnd1 = mod[nMod].GetParamDbl("Dbl_DataMax1", nModeAlt);
                int nStepCount1 = mod[nMod].GetParamInt("Int_DataSteps1");

                // c depends on Int_DelayTemp from config. At 20 it is about 342.6, since 400.4 ×
                // 293.15 = 117377.26 and the square root of that is about 342.6.
                double c = Math.Pow(400.4 * (273.15 + config.GetParamInt("Int_DelayTemp")), 0.5);

                for (i = 0; i < nStepCount1; i++)
                {
                    double dblMeters, dblFeet;
                    if (delayType == "m")
                    {
                        // Each step adds c / 96000 metres. With c = 342.6, 280 steps give about
                        // 0.9993 m, so an input of 1 stores index 281.
                        dblMeters = i * c / 96000;

                        if (dblMeters >= dblVal)
                        {
                            DatSet(strTitle, nDev, nIO, nCh, nAux, i, true, true);
                            return;
                        }
                    }
                    else if (delayType == "ft")
                    {
                        // The same distance converted to feet: metres × 100 / 2.54 / 12.
                        dblFeet = i * c / 96000 * 100 / 2.54 / 12;
                        if (dblFeet >= dblVal)
                        {
                            DatSet(strTitle, nDev, nIO, nCh, nAux, i, true, true);
                            return;
                        }
                    }
                    else
                    if (dblVal >= dblStart1
                        && dblVal <= (dblEnd1 - dblStart1) * i / (nStepCount1 - 1) + dblStart1)
                    {
                        DatSet(strTitle, nDev, nIO, nCh, nAux, i, true, true);
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Number of values stored under the title on one channel, or 0 for negative indices.
        /// </summary>
        public int DatGetCount(string strTitle, int nDev, int nIO, int nCh)
        {
            if (nDev < 0 || nIO < 0 || nCh < 0)
            {
                return 0;
            }

            return dat[nDev, nIO, nCh].GetParamCount(strTitle);
        }

        /// <summary>
        /// Step-count limit for a title through its module; a title whose module is not loaded
        /// gives 1.
        /// </summary>
        public int DatMax(int nDev, string strTitle)
        {
            return ModDatMax(nDev, datInfo.GetModFromTitle(strTitle));
        }

        /// <summary>
        /// Lower limit through the title's module, or 0 when that module is not loaded.
        /// </summary>
        public int DatMin(int nDev, string strTitle)
        {
            return ModDatMin(nDev, datInfo.GetModFromTitle(strTitle));
        }

        /// <summary>
        /// Default step through the title's module, or 0 when that module is not loaded.
        /// </summary>
        public int DatDefault(int nDev, string strTitle)
        {
            return ModDatDefault(nDev, datInfo.GetModFromTitle(strTitle));
        }

        /// <summary>
        /// True for every product code except XM.
        /// </summary>
        public bool ProductRack(int nDev)
        {
            if (strProduct[nDev] != "XM")
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// True only for XD and XP; ModDatMax gives other products a fixed DLY3 limit.
        /// </summary>
        public bool ProductHigh(int nDev)
        {
            if (strProduct[nDev] == "XD" || strProduct[nDev] == "XP")
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Name of the device's current program; program numbers 30 and above give an empty string.
        /// </summary>
        public string ProgName(int nDev)
        {
            if (nProgNum[nDev] < 30)
            {
                return strDevProgName[nDev, nProgNum[nDev]];
            }
            return "";
        }

        /// <summary>
        /// Rescales the Int_EQB0 value of each band whose Int_EQT0 is 0, on every input and output
        /// channel of the device. The factor comes from a table entry picked by the band's Int_EQL0
        /// value. Values are written without sending and without links. XmlDatOpen calls this for
        /// data files whose version has a different first digit.
        /// </summary>
        public void EQConvert(int nDev)
        {
            int     i, j, k;
            double  dblDb;
            double[]  EQFILTER = new double[]{1, 0.97, 0.96, 0.94, 0.93, 0.92, 0.9, 0.89, 0.88, 0.86, 0.85, 0.84, 0.83, 0.82, 0.81, 0.8, 0.79, 0.78, 0.77, 0.75, 0.74, 0.73, 0.72, 0.71, 0.7, 0.69, 0.68, 0.67, 0.66, 0.65, 0.64, 0.63, 0.62, 0.62, 0.61, 0.6, 0.59, 0.58, 0.57, 0.56, 0.55, 0.55, 0.54, 0.54, 0.53, 0.52, 0.51, 0.5, 0.5, 0.49, 0.48, 0.48, 0.47, 0.46, 0.45, 0.44, 0.43, 0.42, 0.41, 0.4, 0.39, 0.42, 0.43, 0.44, 0.45, 0.45, 0.46, 0.47, 0.47, 0.48, 0.49, 0.5, 0.51, 0.51, 0.52, 0.52, 0.53, 0.54, 0.55, 0.56, 0.56, 0.57, 0.58, 0.59, 0.6, 0.61, 0.61, 0.62, 0.63, 0.64, 0.65, 0.65, 0.66, 0.67, 0.68, 0.69, 0.7, 0.71, 0.72, 0.73, 0.74, 0.75, 0.76, 0.77, 0.78, 0.79, 0.8, 0.81, 0.83, 0.84, 0.85, 0.86, 0.87, 0.89, 0.9, 0.91, 0.93, 0.94, 0.95, 0.97, 0.98, 0.99, 1, 1.02, 1.04, 1.05, 1.07, 1.08, 1.09, 1.11, 1.12, 1.14, 1.16, 1.17, 1.19, 1.2, 1.22, 1.24, 1.25, 1.27, 1.29, 1.3, 1.32, 1.34, 1.36, 1.38, 1.4, 1.42, 1.43, 1.45, 1.47, 1.49, 1.51, 1.53, 1.55, 1.57, 1.59, 1.62, 1.64, 1.66, 1.68, 1.7, 1.72, 1.75, 1.77, 1.79, 1.81, 1.84, 1.86, 1.88, 1.91, 1.93, 1.96, 1.99, 2.01, 2.03, 2.06, 2.08, 2.11, 2.14, 2.17};

            // Inputs come first, then outputs; with 4 inputs, i = 5 addresses output channel index
            // 1.
            for (i = 0; i < nDevChInCount[nDev] + nDevChOutCount[nDev]; i++)
            {
                int nIO = 0;
                int nCh = i;
                if (i >= nDevChInCount[nDev])  nIO = 1;
                if (i >= nDevChInCount[nDev])  nCh -= nDevChInCount[nDev];

                for (j = 0; j < 8; j++)
                {
                    if (DatGet("Int_EQT0", nDev, nIO, nCh, j) == 0)
                    {
                        // The table is read from the level's far end: k = 180 - level index, so
                        // level 180 uses the first entry.
                        k = 180 - DatGet("Int_EQL0", nDev, nIO, nCh, j);
                        dblDb = DatGet("Int_EQB0", nDev, nIO, nCh, j);

                        // Example: a stored 98 gives 0.98 + 0.02 = 1.0; with a table entry of 0.5
                        // this becomes 2.0, stored as 2.0 × 100 - 2 = 198. Results above 3.6 are
                        // capped at 3.61 before conversion.
                        dblDb = (dblDb * 0.01 + 0.02) / EQFILTER[k];
                        if (dblDb > 3.6)
                        {
                            dblDb = 3.61;
                        }

                        DatSet("Int_EQB0", nDev, nIO, nCh, j, (int)(dblDb * 100 - 2), false, false);
                    }
                }
            }
        }

        ///////////////////
        //  WINDOW/SETUP //
        ///////////////////
        public int WndIdx(string strTitle, string strValue)
        {
            // Index of the first live window whose parameter strTitle equals strValue, or -1.
            for (int i = 0; i < nWndCount; i++)
            {
                if (wnd[i].GetParamStr(strTitle) == strValue)
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Reinitialises the next free slot and offsets its position by 8 pixels right and down per
        /// existing window, so the third window (count 2) sits at (316, 36). Returns false when all
        /// 50 slots are in use.
        /// </summary>
        public bool WndNew()
        {
            if (nWndCount < 50)
            {
                wnd[nWndCount].Init(nWndCount);
                wnd[nWndCount].SetLocation(new Point(300 + nWndCount * 8, 20 + nWndCount * 8));
                nWndCount++;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Removes a window. Its controls are deleted first, one at a time; CtlDelete removes the
        /// ID from the list, so the first child is taken each time until none remain. Later windows
        /// are then shifted down one slot.
        /// </summary>
        public void WndDelete(int nWndID)
        {
            while (WndCtlCount(nWndID) > 0) 
            {
                CtlDelete(nWndID, wnd[nWndID].nChildCtlID[0]);
            }

            nWndCount--;
            // Since removed arrays are preallocated, need to transfer values instead of Remove function
            for (int i = nWndID; i < nWndCount; i++)
            {
                // Lists are copied entry by entry into the existing slot objects. The old last
                // slot keeps its data but now lies beyond nWndCount.
                wnd[i].strParam.Clear();
                wnd[i].nChildCtlID.Clear();
                for (int j = 0; j < wnd[i + 1].strParam.Count; j++)
                {
                    wnd[i].strParam.Add(wnd[i + 1].strParam[j]);
                }
                for (int j = 0; j < wnd[i + 1].nChildCtlID.Count; j++)
                {
                    wnd[i].nChildCtlID.Add(wnd[i + 1].nChildCtlID[j]);
                }
            }
        }


        //////////////
        //  MODULE  //
        //////////////
        public bool ModNew()
        {
            // Reinitialises the next module slot with its index; returns false when all 100 are
            // used.
            if (nModCount < 100)
            {
                mod[nModCount].Init(nModCount);
                nModCount++;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Linear search on Str_Module; if two modules share a name, the first one wins.
        /// </summary>
        public int ModIdx(string strMod)
        {
            for (int i = 0; i < nModCount; i++)
            {
                if (mod[i].GetParamStr("Str_Module") == strMod)
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Number of valid step indices. This is the Str_Selection count, replaced by the section
        /// step counts when Int_DataSections is at least 1. Example: 2 sections of 11 and 5 steps
        /// give 16. A module that is not loaded gives 1.
        /// </summary>
        public int ModDatMax(int nDev, string strMod)
        {
            int nMax = 1;

            int nIdx = ModIdx(strMod);
            if (nIdx >= 0)
            {
                int nSection = mod[nIdx].GetParamInt("Int_DataSections");
                nMax = mod[nIdx].GetParamStrArray("Str_Selection").Count;
                if (nSection >= 1)
                {
                    nMax = mod[nIdx].GetParamInt("Int_DataSteps1");
                    if (nSection >= 2)
                    {
                        nMax += mod[nIdx].GetParamInt("Int_DataSteps2");
                    }
                    if (nSection == 3)
                    {
                        nMax += mod[nIdx].GetParamInt("Int_DataSteps3");
                    }
                }
            }

            // Products other than XD and XP get a fixed limit of 8641 for DLY3, whatever the
            // module table holds.
            if (!ProductHigh(nDev) && strMod == "DLY3")
            {
                return 8641;
            }
            return nMax;
        }

        /// <summary>
        /// Reads the Dbl_ entries as integers. The _96 variant applies when the module sets
        /// Int_Sampling and the device's sampling selector is 1; a module that is not loaded gives
        /// 0.
        /// </summary>
        public int ModDatMin(int nDev, string strMod)
        {
            int nMin = 0;
            int nIdx = ModIdx(strMod);
            if (nIdx >= 0)
            {
                if (mod[nIdx].GetParamInt("Int_Sampling") > 0 && nDevSampling[nDev] == 1)
                {
                    nMin = mod[nIdx].GetParamInt("Dbl_DataMin1_96");
                }
                else
                {
                    nMin = mod[nIdx].GetParamInt("Dbl_DataMin1");
                }
            }
            return nMin;
        }

        public int ModDatDefault(int nDev, string strModule)
        {
            int nDef = 0;
            int nIdx = ModIdx(strModule);
            if (nIdx >= 0)
            {
                nDef = mod[nIdx].GetParamInt("Int_DataDefault");
            }
            return nDef;
        }

        /// <summary>
        /// First four characters of a module name longer than four; a name of four characters or
        /// fewer gives an empty string.
        /// </summary>
        public string ModCommCmd(string strModule)
        {
            if (strModule.Length > 4)
            {
                return sys.SubString(strModule, 0, 4);
            }
            else
            {
                return "";
            }
        }


        ////////////
        //  CTRL  //
        ////////////
        public bool CtlNew(int nWndID, string strCtlType)
        {
            // Appends a control at index CtlCount(). The slot is initialised with that index, then
            // the same index goes into the window's child list, which raises CtlCount() by one.
            // Returns false once 1000 controls exist.
            if (CtlCount() < 1000)
            {
                ctl[CtlCount()].Init(CtlCount(), strCtlType);
                wnd[nWndID].nChildCtlID.Add(CtlCount());
                return true;
            }
            return false;
        }

        /// <summary>
        /// Removes control nCtlID from the pool and from its window, keeping IDs dense. Example:
        /// with controls 0..4, deleting 2 moves 3 into 2 and 4 into 3, removes 2 from the window's
        /// list and renumbers IDs 3 and 4 to 2 and 3 in every window.
        /// </summary>
        public void CtlDelete(int nWndID, int nCtlID)
        {
            int     i, j;

            // IDs at or beyond the live count are ignored.
            if (nCtlID >= CtlCount())
            {
                return;
            }

            // Clear the control data
            for (i = nCtlID; i < CtlCount() - 1; i++)
            {
                // The loop bound is taken before the window list shrinks, so the last live control
                // is also moved down; its old slot keeps a stale copy.
                ctl[i].strType = ctl[i + 1].strType;
                ctl[i].strParam.Clear();
                for (j = 0; j < ctl[i + 1].strParam.Count; j++)
                {
                    ctl[i].strParam.Add(ctl[i + 1].strParam[j]);
                }
            }

            // Clear window linkage
            wnd[nWndID].nChildCtlID.Remove(nCtlID);

            // Renumber the window linkage
            for (i = 0; i < nWndCount; i++)
            {
                // Every window is renumbered, because any window may hold IDs above the deleted
                // one.
                for (j = 0; j < WndCtlCount(i); j++)
                {
                    if (wnd[i].nChildCtlID[j] > nCtlID)
                    {
                        wnd[i].nChildCtlID[j] = wnd[i].nChildCtlID[j] - 1;
                    }
                }
            }
        }

        /// <summary>
        /// Length of the window's child list.
        /// </summary>
        public int WndCtlCount(int nWndID)
        {
            return wnd[nWndID].nChildCtlID.Count;
        }

        /// <summary>
        /// The control count is not stored: it is the total length of the live windows' child
        /// lists. It is therefore correct only while every live control appears in exactly one
        /// list.
        /// </summary>
        public int CtlCount()
        {
            int nCount = 0;

            for (int i = 0; i < nWndCount; i++)
            {
                nCount += (wnd[i].nChildCtlID.Count);
            }

            return nCount;
        }


        //////////////////
        //  OTHERS      //
        //////////////////
        public bool IsDatExist(string strTitle, int nDev, int nIO, int nCh)
        {
            // True when the channel's parameter list contains the title; the indexes are not
            // range-checked.
            int i = dat[nDev, nIO, nCh].GetParamIdx(strTitle);
            if (i < 0)
            {
                return false;
            }
            return true;
        }
    }
}
