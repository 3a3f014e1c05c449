using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections;
using System.ComponentModel;

namespace XConsole
{
	/// <summary>
	/// Each instance belongs to one entry, doc.wnd[nWndID]. Its geometry, colours, target address
	/// and child control list all come from that entry, and the move, resize and close handlers
	/// write the geometry back to it.
	/// </summary>
	public class WndUsr : System.Windows.Forms.Form
	{
		private Sys sys;
		private Doc doc;
		/// <summary>
		/// Maps module names to data titles and back with GetTitleFromMod and GetModFromTitle;
		/// every data read or write below first passes a control's Str_Module through it.
		/// </summary>
		private DatInfo datInfo;
		/// <summary>
		/// The frame that owns every user window; it is used to open and close sibling windows,
		/// refresh all windows, send to devices and reach their ports.
		/// </summary>
		public WndFrame parent;
		public int nWndID;
		/// <summary>
		/// Slot i holds the ModCtl for the i-th entry of doc.wnd[nWndID].nChildCtlID, so the window
		/// can hold at most 500 controls. Slots that were never filled stay null, which the
		/// ModGetCtl accessors and OnKeyDown check for.
		/// </summary>
		public ModCtl[] modCtl;
		/// <summary>
		/// Caption height and frame border width, used to convert between the form's outer bounds
		/// and the client rectangle stored as Rect_Window. nBorder is assigned only in setup mode
		/// and otherwise keeps its default of 0.
		/// </summary>
		private int nTopHeight, nBorder;
		/// <summary>
		/// The window's resolved target address, set by Init. ModCtlLoad passes it to every
		/// control, and the doc arrays below are indexed by nDev.
		/// </summary>
		public int nDev, nIO, nCh, nAux;
		public System.Drawing.Color colorTop, colorBottom;
		/// <summary>
		/// bLoad turns true in OnLoad and gates OnResize; bGroupSelect is true while a rubber-band
		/// selection is being dragged in setup mode.
		/// </summary>
		private bool bLoad, bGroupSelect;
		/// <summary>
		/// Holds the bOn value of the last Block call that matched this window's device.
		/// </summary>
		public bool bBlock;

		public System.Windows.Forms.ContextMenu contextMenu;
		/// <summary>
		/// A fixed set of 20 items. Only the first sys.strWndUsrMenu.Length of them go into the
		/// context menu, so that list must have no more than 20 entries, and item i is handled by
		/// menuItemi_Click.
		/// </summary>
		public System.Windows.Forms.MenuItem[] menuItem;
		/// <summary>
		/// Slot index and data address of the highlighted control. ModShuttle edits the data at
		/// this address, and OnKeyDown sends arrow, Return and Space keys to nModSelected.
		/// </summary>
		private int nModSelected, nDevSelected, nIOSelected, nChSelected, nAuxSelected;
		public Point[,] ptMixStart;
		public Point[,] ptMixEnd;
		/// <summary>
		/// ptGroupSelect is the fixed corner of the rubber band. ptGroupMove holds the most recent
		/// mouse point, and MouseMoveSignal measures drag offsets from it.
		/// </summary>
		private Point ptGroupSelect, ptGroupMove;
		private System.Drawing.Rectangle rectGroupSelect;
		/// <summary>
		/// Data title of the selected control's module; ModShuttle reads and writes the data under
		/// this title.
		/// </summary>
		private string strTitleSelected;
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Builds the menu and one ModCtl per existing child control, then places and sizes the
		/// form from the stored Rect_Window. The controls are only added to the form and bound to
		/// data by ModCtlLoad, which Init calls.
		/// </summary>
		public WndUsr(WndFrame _parent, Doc _doc, Sys _sys, int nID)
		{
			InitializeComponent();

            parent = _parent;
            // Setting MdiParent makes the form an MDI child of the frame, so the Location assigned
            // below is relative to the frame's client area.
            MdiParent = _parent;
            nWndID = nID;
            doc = _doc;
            sys = _sys;
            datInfo = new DatInfo();

            int i;

            modCtl = new ModCtl[500];

            contextMenu = new System.Windows.Forms.ContextMenu();
            menuItem = new System.Windows.Forms.MenuItem[20];
            for(i = 0; i < menuItem.Length; i++)
            {
                menuItem[i] = new System.Windows.Forms.MenuItem();
            }
            for(i = 0; i < sys.strWndUsrMenu.Length; i++)
            {
                menuItem[i].Text = sys.strWndUsrMenu[i];
                contextMenu.MenuItems.Add(menuItem[i]);
            }

            nModSelected = 0;
            nDevSelected = 0;
            nIOSelected = 0;
            nChSelected = 0;
            nAuxSelected = 0;
            ptMixStart = new Point[8,8];
            ptMixEnd = new Point[8,8];
            for(i=0; i<8; i++)
            {
                for(int j=0; j<8; j++)
                {
                    ptMixStart[i,j] = new Point(0,0);
                    ptMixEnd[i,j] = new Point(0,0);
                }
            }
            ptGroupSelect = new Point(0,0);
            ptGroupMove = new Point(0,0);
            rectGroupSelect = new Rectangle(0,0,0,0);
            strTitleSelected = "";

            // All 20 handlers are attached, including those for items never added to the menu; the
            // item index must follow the text order in sys.strWndUsrMenu.
            menuItem[0].Click     += new System.EventHandler(menuItem0_Click);
            menuItem[1].Click     += new System.EventHandler(menuItem1_Click);
            menuItem[2].Click     += new System.EventHandler(menuItem2_Click);
            menuItem[3].Click     += new System.EventHandler(menuItem3_Click);
            menuItem[4].Click     += new System.EventHandler(menuItem4_Click);
            menuItem[5].Click     += new System.EventHandler(menuItem5_Click);
            menuItem[6].Click     += new System.EventHandler(menuItem6_Click);
            menuItem[7].Click     += new System.EventHandler(menuItem7_Click);
            menuItem[8].Click     += new System.EventHandler(menuItem8_Click);
            menuItem[9].Click     += new System.EventHandler(menuItem9_Click);
            menuItem[10].Click     += new System.EventHandler(menuItem10_Click);
            menuItem[11].Click     += new System.EventHandler(menuItem11_Click);
            menuItem[12].Click     += new System.EventHandler(menuItem12_Click);
            menuItem[13].Click     += new System.EventHandler(menuItem13_Click);
            menuItem[14].Click     += new System.EventHandler(menuItem14_Click);
            menuItem[15].Click     += new System.EventHandler(menuItem15_Click);
            menuItem[16].Click     += new System.EventHandler(menuItem16_Click);
            menuItem[17].Click     += new System.EventHandler(menuItem17_Click);
            menuItem[18].Click     += new System.EventHandler(menuItem18_Click);
            menuItem[19].Click     += new System.EventHandler(menuItem19_Click);

            // With user paint and double buffering, OnPaint draws into an off-screen buffer, so
            // redrawing the rubber band on every mouse move doesn't flicker.
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint |
                            ControlStyles.DoubleBuffer, true);

            // In setup mode the frame becomes sizable and nBorder records its width; otherwise the
            // designer's Fixed3D border stays and nBorder remains 0.
            if(doc.bSetup)
            {
                nBorder = SystemInformation.FrameBorderSize.Width;
                FormBorderStyle = FormBorderStyle.Sizable;
            }
            nTopHeight = SystemInformation.CaptionHeight;

			Point ptLocation = new Point(0, 0);
            {
                // Rect_Window holds the client area, and the outer bounds add the caption and
                // borders. With nBorder 4 and a caption of 23, a stored rect at (100, 50) sized
                // 300x200 gives Location (96, 23) and Size 308x231. Negative coordinates are
                // clamped to 0.
                Rectangle r = doc.wnd[nWndID].GetParamRect("Rect_Window");
                ptLocation = r.Location - new Size(nBorder, nTopHeight + nBorder);
                Size =  doc.wnd[nWndID].GetParamRect("Rect_Window").Size +
                	new Size(nBorder * 2, nTopHeight + nBorder * 2);
                if(ptLocation.X < 0)
                {
                    ptLocation.X = 0;
                }
                if(ptLocation.Y < 0)
                {
                    ptLocation.Y = 0;
                }
                Location           = ptLocation;
                colorTop           = doc.wnd[nWndID].GetParamColor("Color_Top");
                colorBottom        = doc.wnd[nWndID].GetParamColor("Color_Bottom");
                BackColor          = doc.colorBack;

                // Only ModCtl objects are created here; setting them up from their document
                // entries waits for Init, which calls ModCtlLoad.
                for(i = 0; i< doc.WndCtlCount(nWndID); i++)
                {
                    modCtl[i] = new ModCtl(this, doc, sys, i);
                }
			}
		}

		protected override void Dispose(bool disposing)
		{
			if(disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Designer setup. The event wiring connects the load, paint, mouse, key, move, resize and
		/// close events to the handlers below, and KeyPreview lets OnKeyDown see a key before the
		/// focused child control does.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WndUsr));
            this.SuspendLayout();
            // 
            // WndUsr
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
            this.AutoSize = true;
            this.BackColor = System.Drawing.Color.LightGray;
            this.ClientSize = new System.Drawing.Size(294, 275);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "WndUsr";
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.TopMost = true;
            this.Load += new System.EventHandler(this.OnLoad);
            this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.OnMouseUp);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.OnPaint);
            this.Shown += new System.EventHandler(this.OnShown);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.OnClosed);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.OnMouseDown);
            this.Move += new System.EventHandler(this.OnMove);
            this.Resize += new System.EventHandler(this.OnResize);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.OnMouseMove);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnKeyDown);
            this.ResumeLayout(false);

		}


		/// <summary>
		/// Resolves the target address. A window parameter of -1 (the Generic entry in the setup
		/// dialogs) falls back to the caller's value, and a value that is still negative becomes 0.
		/// For example Int_TargetCh -1 with _nCh 3 gives nCh 3, and both at -1 gives 0. The
		/// selection starts at the resolved address; nAuxSelected is not set here. Controls are
		/// then loaded and the first focusable one on this channel is highlighted.
		/// </summary>
		public void Init(int _nDev, int _nIO, int _nCh, int _nAux)
        {
            nDev = doc.wnd[nWndID].GetParamInt("Int_TargetDev");
            nIO = doc.wnd[nWndID].GetParamInt("Int_TargetIO");
            nCh = doc.wnd[nWndID].GetParamInt("Int_TargetCh");
            nAux = doc.wnd[nWndID].GetParamInt("Int_TargetAux");

            if(nDev < 0)
            {
                nDev = _nDev;
            }
            if(nIO < 0)
            {
                nIO = _nIO;
            }
            if(nCh < 0)
            {
                nCh = _nCh;
            }
            if(nAux < 0)
            {
                nAux = _nAux;
            }
            if(nDev < 0)
            {
                nDev = 0;
            }
            if(nIO < 0)
            {
                nIO = 0;
            }
            if(nCh < 0)
            {
                nCh = 0;
            }
            if(nAux < 0)
            {
                nAux = 0;
            }
            nDevSelected = nDev;
            nIOSelected = nIO;
            nChSelected = nCh;

            ModCtlLoad();
            ModCtlTabInit();
        }

		/// <summary>
		/// Flattens every child control into one list: a control's type, followed by all of its
		/// parameters, then the next control. Nothing separates controls except each type's
		/// parameter count.
		/// </summary>
		public void WndCopy()
		{
			int i, j;
			ArrayList str = new ArrayList();

			for(i = 0; i < doc.WndCtlCount(nWndID) ; i++)
			{
				j = doc.wnd[nWndID].nChildCtlID[i];
				str.Add(doc.ctl[j].strType);
				for(int k=0; k<doc.ctl[j].strParam.Count; k++)
				{
					str.Add(doc.ctl[j].strParam[k]);
				}
			}
			ClipboardCopy(str);
		}
		/// <summary>
		/// All windows are closed before doc.WndDelete changes the window list and reopened after
		/// it, so no form stays open across the change.
		/// </summary>
		public void WndDelete()
		{
			parent.WndCloseAll();
			doc.WndDelete(nWndID);
            parent.WndShowAll();
		}

		/// <summary>
		/// Wraps the list in a DataObject under a named application format; DataFormats.GetFormat
		/// registers the name on first use. ModCtlPaste reads the same name back, so the two
		/// strings must match.
		/// </summary>
		private void ClipboardCopy(ArrayList str)
		{
 			DataFormats.Format df = DataFormats.GetFormat("DALVITRA Console");
			DataObject o = new DataObject(df.Name, str);
			Clipboard.SetDataObject(o);
		}

		/// <summary>
		/// Only windows targeting device _nDev react. Blocking shows the wait cursor and passes the
		/// flag to every child control; unblocking restores the arrow cursor.
		/// </summary>
		public void Block(int _nDev, bool bOn)
		{
			if(nDev == _nDev)
			{
				bBlock = bOn;
				if(bOn)
				{
					Cursor = Cursors.WaitCursor;
				}
				else
				{
					Cursor = Cursors.Arrow;
				}
				for(int i=0; i < doc.WndCtlCount(nWndID) ; i++)
				{
					modCtl[i].Block(bOn);
				}
			}
		}

		/// <summary>
		/// Only Meter controls are updated, and each reads Int_MTR0 at its own address, which can
		/// differ from the window's.
		/// </summary>
		public void UpdateMeters()
		{
			for(int i=0; i < doc.WndCtlCount(nWndID) ; i++)
			{
				if(modCtl[i].StrType() == "Meter")
				{
					modCtl[i].SetDat(doc.DatGet("Int_MTR0",
						modCtl[i].nDev, modCtl[i].nIO, modCtl[i].nCh, modCtl[i].nAux));
				}
			}
		}

		/// <summary>
		/// Uses the same list layout as WndCopy, but for a single control: its type first, then its
		/// parameters in order.
		/// </summary>
		public void ModCtlCopy(int nCtlID)
		{
			ArrayList str = new ArrayList();

			str.Add(doc.ctl[nCtlID].strType);
			for(int i=0; i < doc.ctl[nCtlID].strParam.Count; i++)
			{
				str.Add(doc.ctl[nCtlID].strParam[i]);
			}
			ClipboardCopy(str);
		}

		/// <summary>
		/// Creates a control of the copied type, then overwrites its parameters by position, so
		/// parameter i gets list entry i + 1. When the clipboard has no data in this format,
		/// GetData returns null, indexing it inside the try throws, and the error box appears.
		/// </summary>
		public void ModCtlPaste()
		{
			IDataObject o = Clipboard.GetDataObject();
			ArrayList str = (ArrayList)o.GetData("DALVITRA Console");
			try
			{
				if(ModCtlNew((string)str[0]))
				{
					// Relies on doc.CtlNew appending, so the new control is the last entry of
					// doc.ctl.
					int j = doc.CtlCount() - 1;
					for(int i = 0; i < str.Count - 1; i++)
					{
						doc.ctl[j].strParam[i] = (string)str[i + 1];
					}
					// The copied Rect_Window is replaced by a location of (0, 0); ModCtlLoad then
					// shows the control there.
					doc.ctl[j].SetLocation(new Point (0, 0));
					ModCtlLoad();
				}
			}
			catch(Exception)
			{
				DlgMsgBox msgbox = new DlgMsgBox("Clipboard Paste Error", "Error", Color.Red, 0);
				msgbox.ShowDialog();
			}
		}

		/// <summary>
		/// The document decides whether the control can be added. On success the new child is last
		/// in the window's list, so its ModCtl goes into slot WndCtlCount - 1 and ModCtlLoad sets
		/// up and redraws every control. If the document refuses, it returns false and modCtl is
		/// left unchanged.
		/// </summary>
		public bool ModCtlNew(string strCtlType)
		{
			if(doc.CtlNew(nWndID, strCtlType))
			{
				int i = doc.WndCtlCount(nWndID) - 1;
				modCtl[i] = new ModCtl(this, doc, sys, i);
				ModCtlLoad();
				return true;
			}
			return false;
		}

		/// <summary>
		/// ModCtlLoad re-Inits each slot with the control now at that position in the shortened
		/// child list, so the slots after the removed one take on the next control ids.
		/// </summary>
		public void ModCtlDelete(int nCtlID)
		{
			doc.CtlDelete(nWndID, nCtlID);
			ModCtlLoad();
		}

		/// <summary>
		/// True when a device lock hides module strMod. This only applies below security level 2
		/// and only when the matching slot of doc.nDevLock is nonzero for the window's nDev field;
		/// the nIO and nAux parameters shadow the fields. Since &amp;&amp; binds tighter than ||,
		/// each "nIO == 0 &amp;&amp; A || nIO == 1 &amp;&amp; B" test reads as (input and A) or
		/// (output and B). Modules are matched on sys.SubString pieces; for example "EQL1" gives
		/// "EQ" at 0 and "1" at position 3.
		/// </summary>
		public bool ModLocked(string strMod, int nIO, int nAux)
		{
			bool bLock = false;
			if(doc.nSecurityLevel < 2)
			{
				if(nIO == 0 && doc.nDevLock[nDev, 1] != 0 || nIO == 1 && doc.nDevLock[nDev, 7] != 0)
				{
					if(strMod == "LVL0" || strMod == "POL0")
					{
						bLock = true;
					}
				}
				if(nIO == 0 && doc.nDevLock[nDev, 18] != 0 || nIO == 1 && doc.nDevLock[nDev, 19] != 0)
				{
					if(sys.SubString(strMod, 0, 3) == "DLY")
					{
						bLock = true;
					}
				}
				if(nIO == 0 && doc.nDevLock[nDev, 2] != 0 || nIO == 1 && doc.nDevLock[nDev, 8] != 0)
				{
					// Character 3 selects the EQ set. "EQL0" has "0" there and falls under this
					// pair of slots; "EQL1" has "1" and is tested by the input-only check below.
					if(sys.SubString(strMod, 0, 2) == "EQ" && sys.SubString(strMod, 3, 1) == "0")
					{
						bLock = true;
					}
				}
				if(nIO == 0 && doc.nDevLock[nDev, 3] != 0)
				{
					if(sys.SubString(strMod, 0, 2) == "EQ" && sys.SubString(strMod, 3, 1) == "1")
					{
						bLock = true;
					}
				}
				if(nIO == 0 && doc.nDevLock[nDev, 4] != 0 || nIO == 1 && doc.nDevLock[nDev, 9] != 0)
				{
					if(sys.SubString(strMod, 0, 2) == "XR" || sys.SubString(strMod, 0, 2) == "XF")
					{
						bLock = true;
					}
				}
				if(nIO == 0 && doc.nDevLock[nDev, 5] != 0)
				{
					// With aux 1, the MTR0 module is locked together with the CM modules on the
					// input side; the output test below does the same with the LM modules.
					if(sys.SubString(strMod, 0, 2) == "CM" || (nAux == 1 && strMod == "MTR0"))
					{
						bLock = true;
					}
				}
				if(nIO == 1 && doc.nDevLock[nDev, 11] != 0)
				{
					if(sys.SubString(strMod, 0, 2) == "LM" || (nAux == 1 && strMod == "MTR0"))
					{
						bLock = true;
					}
				}
				// Uses the same slot as the %V_MIXNUM rule in ModCtlLoad.
				if(nIO == 1 && doc.nDevLock[nDev, 12] != 0 && strMod == "MIX0")
				{
					bLock = true;
				}
				if(nIO == 0 && doc.nDevLock[nDev, 6] != 0 || nIO == 1 && doc.nDevLock[nDev, 13] != 0)
				{
					if(strMod == "NCH0")
					{
						bLock = true;
					}
				}
				// This slot applies to both sides, whatever nIO is.
				if(doc.nDevLock[nDev, 17] != 0)
				{
					if(strMod == "MUT0")
					{
						bLock = true;
					}
				}
			}
			return bLock;
		}

		/// <summary>
		/// Rebuilds the form's child list from scratch. Every ModCtl is removed, re-initialised
		/// with the window's address, given its geometry, colours, text and focus links from its
		/// document entry, and added back only if it passes all the visibility rules below. Init
		/// calls it, and so does every add, delete, paste or property edit.
		/// </summary>
		public void ModCtlLoad()
		{
			int nCtlID;

			// Clearing first keeps hidden controls out of the form; only those passing the checks
			// are added again.
			this.Controls.Clear();
        	for(int i = 0; i < doc.WndCtlCount(nWndID) ; i++)
        	{
				nCtlID = doc.wnd[nWndID].nChildCtlID[i];

				// The ModCtl is given the window's address, but the checks below use the control's
				// own nDev, nIO, nCh and nAux after Init.
				modCtl[i].Init(nCtlID, nDev, nIO, nCh, nAux);

				modCtl[i].Location = doc.ctl[nCtlID].GetParamRect("Rect_Window").Location;
				modCtl[i].Size = doc.ctl[nCtlID].GetParamRect("Rect_Window").Size;

                modCtl[i].colorOff = doc.ctl[nCtlID].GetParamColor("Color_Off");
                modCtl[i].colorOn = doc.ctl[nCtlID].GetParamColor("Color_On");
                modCtl[i].colorTextOff = doc.ctl[nCtlID].GetParamColor("Color_TextOff");
                modCtl[i].colorTextOn = doc.ctl[nCtlID].GetParamColor("Color_TextOn");
                modCtl[i].bVertical = doc.ctl[nCtlID].GetParamBool("Bool_Vertical");
                modCtl[i].nCount = doc.ctl[nCtlID].GetParamInt("Int_Count");
                // Stores one less than doc.ModDatMax for the window's device; for example a result
                // of 64 gives 63.
                modCtl[i].nDatMax = doc.ModDatMax(nDev, doc.ctl[nCtlID].GetParamStr("Str_Module"))-1;
                modCtl[i].SetText(doc.ctl[nCtlID].GetParamStr("Str_Name"));
                modCtl[i].nTextLength = doc.ctl[nCtlID].GetParamInt("Int_TextLength");
                // Int_Focus is a list of five numbers: this control's focus id, then the ids
                // reached with Left, Right, Up and Down, which ModCtlTab follows.
                modCtl[i].nFocusID = doc.ctl[nCtlID].GetParamInt("Int_Focus", 0);
                modCtl[i].nFocusLeft = doc.ctl[nCtlID].GetParamInt("Int_Focus", 1);
                modCtl[i].nFocusRight = doc.ctl[nCtlID].GetParamInt("Int_Focus", 2);
                modCtl[i].nFocusUp = doc.ctl[nCtlID].GetParamInt("Int_Focus", 3);
                modCtl[i].nFocusDown = doc.ctl[nCtlID].GetParamInt("Int_Focus", 4);

                string strMod = ModGetCtlStr(i, "Str_Module");
				string strProc = ModGetCtlStr(i, "Str_Process");
				string strName = ModGetCtlStr(i, "Str_Name");
				bool bShow = false;
    			// A control starts out visible in setup mode, when it has no module, or when its
    			// data lookup returns something other than -10000. The later checks can only turn
    			// it off, so setup mode doesn't bypass them.
    			if(doc.bSetup || strMod == "" || (doc.DatGet(datInfo.GetTitleFromMod(strMod), modCtl[i].nDev, modCtl[i].nIO, modCtl[i].nCh, modCtl[i].nAux) != -10000))
                {
                    bShow = true;
                }
                // The mic setup button also needs a port connection and the device's mic flag.
                if(strProc == "%P_MICSETUP")
                {
					if(!doc.bPortConnect || !doc.bDevMicExist[nDev])
					{
						bShow = false;
					}
				}
                // FIR setup buttons and XF modules appear only when doc.strProduct for the
                // window's device equals the string tested here.
                if(doc.strProduct[nDev] != "XD" && strProc == "%P_FIRSETUP")
                {
					bShow = false;
				}
                if(doc.strProduct[nDev] != "XD" && sys.SubString(strMod, 0, 2) == "XF")
                {
					bShow = false;
				}
				// Channels past the device's input or output count are hidden; for example channel
				// index 4 on a device with 4 inputs is never shown.
				if((modCtl[i].nIO == 0 && modCtl[i].nCh >= doc.nDevChInCount[nDev]) ||
					(modCtl[i].nIO != 0 && modCtl[i].nCh >= doc.nDevChOutCount[nDev]))
				{
					bShow = false;
				}
				// A mix control whose aux index is at or past the input count is hidden, so each
				// mix column stays within the device's inputs.
				if(strMod == "MIX0" && modCtl[i].nAux >= doc.nDevChInCount[nDev])
				{
					bShow = false;
				}
                // The second EQ set (character 3 is "1") needs doc.ProductHigh for the device.
                if(doc.ProductHigh(nDev) == false && sys.SubString(strMod, 0,2) == "EQ" && sys.SubString(strMod, 3, 1) == "1")
				{
					bShow = false;
				}
				if(ModLocked(strMod, modCtl[i].nIO, modCtl[i].nAux))
				{
					bShow = false;
				}
				if(doc.nSecurityLevel < 2 && modCtl[i].nIO == 1 && doc.nDevLock[nDev, 12] != 0 && strName == "%V_MIXNUM")
				{
					bShow = false;
				}
				if(bShow)
				{
					Controls.Add(modCtl[i]);
					modCtl[i].BringToFront();
				}
        	}
			// Gain and mix windows size themselves to the channel count at 64 pixels per channel
			// plus 8; for example 4 inputs give 4 * 64 + 8 = 264.
			if(doc.wnd[nWndID].GetParamStr("Str_ID") == "WndGain")
			{
				if(nIO == 0)
				{
					Width = doc.nDevChInCount[nDev] * 64 + 8;
				}
				else
				{
					Width = doc.nDevChOutCount[nDev] * 64 + 8;
				}
			}
			if(doc.wnd[nWndID].GetParamStr("Str_ID") == "WndMix")
			{
				Width = doc.nDevChInCount[nDev] * 64 + 8;
			}
        }
		/// <summary>
		/// Refreshes every child's text, and for some children its value, from the document at the
		/// control's own address. The text depends on Str_Name. An empty name shows the formatted
		/// value and sets the control's value. A name starting with % picks one of the computed
		/// views below. Any other name is shown literally, after %Ch substitution. The form is
		/// invalidated at the end.
		/// </summary>
		public void ModCtlDatUpdate()
		{
			for(int i = 0; i < doc.WndCtlCount(nWndID); i++)
        	{
        		string str = "";
				int n, j;
				int nCtlID = modCtl[i].nCtlID;
				int nDStatus =  modCtl[i].nDev;
				int nIStatus =  modCtl[i].nIO;
				int nCStatus =  modCtl[i].nCh;
				int nAStatus =  modCtl[i].nAux;
				string strTemp;
				int nTemp;

				string strTitle = datInfo.GetTitleFromMod(doc.ctl[nCtlID].GetParamStr("Str_Module"));
				string strName = doc.ctl[nCtlID].GetParamStr("Str_Name");
				// The FaderA type passes false as the last DatGetStr argument and every other type
				// passes true; ModCtlSignal makes the same split when a fader moves.
				nTemp = doc.DatGet(strTitle,  nDStatus, nIStatus, nCStatus, nAStatus);
				if(modCtl[i].StrType() == "FaderA")
				{
					strTemp = doc.DatGetStr(strTitle, nDStatus, nIStatus, nCStatus, nAStatus, false);
				}
				else
				{
					strTemp = doc.DatGetStr(strTitle, nDStatus, nIStatus, nCStatus, nAStatus, true);
				}
				// Every child is made Visible on each refresh; controls that ModCtlLoad left out
				// aren't in the form's Controls list anyway.
				modCtl[i].Visible = true;
				if(strName != "")
				{
					if(sys.SubString(strName, 0, 1) == "%")
					{
						// Gives "In 3" for input channel index 2, and adds ": " and the name when
						// Int_NCH0 holds one, e.g. "Out 1: Main".
						if(strName == "%V_CH")
						{
							strTemp = doc.DatGetStr("Int_NCH0", nDStatus, nIStatus, nCStatus, nAStatus, true);
							if(nIStatus == 0)
							{
								str = "In ";
							}
							else
							{
								str = "Out ";
							}
							str += sys.NumToStr(nCStatus + 1);
							if(strTemp != "")
							{
								str = str + ": " + strTemp;
							}
						}
						if(strName == "%V_DAT")
						{
							str = strTemp;
						}
						// Counts the 31 GEQ bands with a nonzero level, but only while the single
						// Int_EQb1 flag at aux 0 is 0; five such bands show "5 GEQ" and a line
						// break. Locked or absent GEQ data, no counted bands, or a nonzero
						// Int_EQb1 all end in "Bypass".
						if(strName == "%V_FILTER_GEQ")
						{
							str = "";
							if(!ModLocked("EQL1", nIStatus, nAStatus) && doc.IsDatExist("Int_EQL1", nDStatus, nIStatus, nCStatus))
							{
								n = j = 0;
								for(; n < 31; n++)
								{
									if(doc.DatGet("Int_EQb1", nDStatus, nIStatus, nCStatus, 0) == 0 && doc.DatGetUsr("Int_EQL1", nDStatus, nIStatus, nCStatus, n) != 0)
									{
										j++;
									}
								}
								if(j > 0)
								{
									str = str + sys.NumToStr(j) + " GEQ\n";
								}
							}
							if(str == "")
							{
								str = "Bypass";
							}
						}
						else if(strName == "%V_FILTER")
						{
							str = "";
							if(!ModLocked("EQL0", nIStatus, nAStatus))
							{
								n = j = 0;
								for(; n < 8; n++)
								{
									if(doc.DatGet("Int_EQb0", nDStatus, nIStatus, nCStatus, n) == 0 &&
										doc.DatGetUsr("Int_EQL0", nDStatus, nIStatus, nCStatus, n) != 0)
									{
										j++;
									}
								}
								if(j > 0)
								{
									str = sys.NumToStr(j) + " PEQ\n";
								}
							}
							if(!ModLocked("XRT0", nIStatus, nAStatus) && doc.IsDatExist("Int_XRT0", nDStatus, nIStatus, nCStatus))
							{
								n = j = 0;
								for(; n < 2; n++)
								{
									if(doc.DatGet("Int_XRT0", nDStatus, nIStatus, nCStatus, n) != 0 ||
										(nIStatus == 1 && doc.DatGet("Int_XFE0", nDStatus, nIStatus, nCStatus, n) != 0))
									{
										if(n == 0)
										{
											j++;
										}
										else
										{
											j += 2;
										}
									}
								}
								if(j > 0)
								{
									if(j == 1)
									{
										str += "HP";
									}
									else if(j == 2)
									{
										str += "LP";
									}
									else if(j == 3)
									{
										str += "BP";
									}
								}
							}
							if(str == "")
							{
								str = "Bypass";
							}
						}
						else if(strName == "%V_MIXNUM")
						{
							n = 0;
							str = "";
							for(; n < doc.DatGetCount("Int_MIX0", nDStatus, nIStatus, nCStatus); n++)
							{
								if(doc.DatGet("Int_MIX0", nDStatus, nIStatus, nCStatus, n) != 0)
								{
									str += sys.NumToStr(n + 1);
								}
							}
							if(str == "")
							{
								str = "Off";
							}
						}
						else if(strName == "%V_DELAY")
						{
							// nSpeed is the square root of 400.4 times (the configured
							// Int_DelayTemp plus 273.15), which is about 342.6 when the setting is
							// 20. The stored delay times nSpeed divided by 96000 gives metres, and
							// dividing that by 2.54 / 100 * 12 gives feet, so a value of 960 shows
							// "3.43 m" or "11.24ft". Any other unit setting shows the formatted
							// value.
							double nSpeed = Math.Pow(400.4 * (273.15 + doc.config.GetParamInt("Int_DelayTemp")), 0.5);
							if(doc.config.GetParamStr("Str_DelayUnit") == "m")
							{
								str = sys.NumToStr(nTemp * nSpeed / 96000, 2) + " m";
							}
							else if(doc.config.GetParamStr("Str_DelayUnit") == "ft")
							{
								str = sys.NumToStr(nTemp * nSpeed / 96000 * 100 / 2.54 / 12, 2) + "ft";
							}
							else
							{
								str = strTemp;
							}
						}
						else if(strName == "%V_DELAYM" || strName == "%V_DELAYFT")
						{
							double nSpeed = Math.Pow(400.4 * (273.15 + doc.config.GetParamInt("Int_DelayTemp")), 0.5);
							if(strName == "%V_DELAYM")
							{
								str = sys.NumToStr(nTemp * nSpeed / 96000, 2) + "m";
							}
							else
							{
								str = sys.NumToStr(nTemp * nSpeed / 96000 * 100 / 2.54 / 12, 2) + "ft";
							}
						}
						else if(strName == "%V_EQBWQ")
						{
							double nBW = Math.Pow(2, (nTemp + 2) / 200.0);
							nBW /= Math.Pow(2, (nTemp + 2) / 100.0) - 1;
							str = "Q=" + sys.NumToStr(nBW, 3);
						}
						else if(strName == "%LIST")
						{
							if(strTitle != "Int_NCH0")
							{
								modCtl[i].SetDat(doc.DatGet(strTitle, nDStatus, nIStatus, nCStatus, nAStatus));
							}
							str = strTemp;
						}
					}
					else
					{
						// "%Ch" is replaced by ":" plus the channel's name (read at aux 0 with
						// false), not by the channel number. For example "Gain %Ch" becomes "Gain
						// :Vocal", and with no name it becomes "Gain ".
						int nPos = strName.IndexOf("%Ch");
						if(nPos >= 0)
						{
							strTemp = doc.DatGetStr("Int_NCH0", nDStatus, nIStatus, nCStatus, 0, false);
							if(strTemp != "")
							{
								strName = strName.Insert(nPos + 3, ":" + strTemp);
							}
							strName = strName.Remove(nPos, 3);
						}
						str = strName;
					}
				}
				else
				{
					if(strTitle != "Int_NCH0")
					{
						modCtl[i].SetDat(doc.DatGet(strTitle, nDStatus, nIStatus, nCStatus, nAStatus));
							}
					str = strTemp;
				}
				// Graph controls are redrawn on every refresh, whatever their name.
				if(modCtl[i].StrType() == "Graph")
				{
					modCtl[i].ScreenRedraw();
				}
				// A %V_STATUS name replaces whatever was built above with doc.strStatus for the
				// window's device.
				if(strName == "%V_STATUS")
				{
					str = doc.strStatus[nDev];
				}
				modCtl[i].SetText(str);
			}
			Invalidate();
		}
		/// <summary>
		/// Handles a change of value from child slot nID to nDat. The type tests are separate ifs,
		/// and each applies to its own StrType. A Button opens or closes a child window, runs a
		/// named process or toggles its data. The fader types and Editer write nDat straight to the
		/// document and refresh their text. A Shuttle steps the selected data through ModShuttle.
		/// </summary>
		public void ModCtlSignal(int nID, int nDat)
        {
            int i, j;
            int nCtlID = modCtl[nID].nCtlID;
            string strTitle = datInfo.GetTitleFromMod(doc.ctl[nCtlID].GetParamStr("Str_Module"));
            if(modCtl[nID].StrType() == "Button")
            {
                string strChild = doc.ctl[nCtlID].GetParamStr("Str_ChildID");
                string strProc = doc.ctl[nCtlID].GetParamStr("Str_Process");

                // Buttons in any window that share a Str_ChildID act as a group. Below security
                // level 2, pressing one first clears the value of the others. This button is
                // skipped by the window and slot test, and closed windows or empty slots are
                // skipped by the null checks. A nonzero nDat then opens the child window at this
                // button's address, and zero closes it.
                if(strChild != "")
                {
                    for(i = 0; i < doc.nWndCount; i++)
                    {
                        for(j = 0; j < doc.WndCtlCount(i); j++)
                        {
                            if(doc.nSecurityLevel < 2 && strChild == doc.ctl[doc.wnd[i].nChildCtlID[j]].GetParamStr("Str_ChildID") &&
                                (i != nWndID || nID != j) && parent.wndUsr[i] != null && parent.wndUsr[i].modCtl[j] != null)
                            {
                                parent.wndUsr[i].modCtl[j].SetDat(0);
                            }
                        }
                    }
                    if(nDat != 0)
                    {
						// Opening the meter window needs a port connection. Offline, the frame
						// shows its offline message and the button is reset and released instead.
						if(!doc.bPortConnect && strChild == "WndMeter")
						{
							parent.OfflineMsgBox();
							modCtl[nID].SetDat(0);
							modCtl[nID].BtnRelease();
						}
						else
						{
							parent.WndShow(strChild, modCtl[nID].nDev,
								modCtl[nID].nIO, modCtl[nID].nCh, modCtl[nID].nAux, false);
						}
                    }
                    else
                    {
                        parent.WndClose(strChild);
                    }
                }
                else
                {
                    if(strProc != "")
                    {
						// Each %P name runs a dialog or action, and the button's value is set back
						// to 0 after any of them.
						if(sys.SubString(strProc, 0, 2) == "%P")
						{
							// After confirmation, all 8 PEQ bands at the window's own address (not
							// the button's) get the fixed Int_EQL0, Int_EQF0 and Int_EQB0 values
							// below, and their Int_EQb0 flags are cleared.
							if(strProc == "%P_PEQRESET")
							{
								DlgMsgBox msgbox = new DlgMsgBox("Are you sure to reset all PEQ bands?", "Confirm", Color.Red, 1);
								if(msgbox.ShowDialog() == System.Windows.Forms.DialogResult.OK)
								{
									for(i = 0; i < 8; i++)
									{
										doc.DatSet("Int_EQL0", nDev, nIO, nCh, i, 120);
										doc.DatSet("Int_EQF0", nDev, nIO, nCh, i, 980);
										doc.DatSet("Int_EQB0", nDev, nIO, nCh, i, 31);
										doc.DatSet("Int_EQb0", nDev, nIO, nCh, i, 0);
									}
								}
							}
							// Writes the same fixed level to all 31 GEQ bands and clears the
							// single Int_EQb1 flag at aux 0.
							if(strProc == "%P_GEQRESET")
							{
								DlgMsgBox msgbox = new DlgMsgBox("Are you sure to reset all GEQ bands?", "Confirm", Color.Red, 1);
								if(msgbox.ShowDialog() == System.Windows.Forms.DialogResult.OK)
								{
									for(i = 0; i < 31; i++)
									{
										doc.DatSet("Int_EQL1", nDev, nIO, nCh, i, 120);
									}
									doc.DatSet("Int_EQb1", nDev, nIO, nCh, 0, 0);
								}
							}
							// Reopens a window with this window's Str_ID for the channel picked in
							// the dialog, passing aux 1.
							if(strProc == "%P_CHANGECH")
							{
								DlgSetupCh dlg = new DlgSetupCh(doc, nDev, nIO, nCh);
								if(dlg.ShowDialog() == DialogResult.OK)
								{
									string strID = doc.wnd[nWndID].GetParamStr("Str_ID");
									parent.WndShow(strID, nDev, nIO, dlg.nCh, 1, false);
								}
							}
							else if(strProc == "%P_GRAPHOPTION")
							{
								for(i = 0; i < doc.WndCtlCount(nWndID); i++)
								{
									if(modCtl[i].StrType() == "Graph")
									{
										break;
									}
								}
								if(i < doc.WndCtlCount(nWndID))
								{
									DlgSetupSysWnd dlg = new DlgSetupSysWnd(this, doc, sys, nDev);
									dlg.checkBoxPlot1.Checked = doc.bGraphPlotCh[0];
									dlg.checkBoxPlot2.Checked = doc.bGraphPlotCh[1];
									dlg.checkBoxPlot3.Checked = doc.bGraphPlotCh[2];
									dlg.checkBoxPlot4.Checked = doc.bGraphPlotCh[3];
									dlg.checkBoxPlot5.Checked = doc.bGraphPlotCh[4];
									dlg.checkBoxPlot6.Checked = doc.bGraphPlotCh[5];
									dlg.checkBoxPlot7.Checked = doc.bGraphPlotCh[6];
									dlg.checkBoxPlot8.Checked = doc.bGraphPlotCh[7];
									dlg.checkBoxPEQ.Checked = doc.bGraphPlotPEQ;
									dlg.checkBoxGEQ.Checked = doc.bGraphPlotGEQ;
									dlg.checkBoxMag.Checked = doc.bGraphPlotMag;
									dlg.checkBoxPhase.Checked = doc.bGraphPlotPhase;
									if(dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
									{
										doc.bGraphPlotCh[0] = dlg.checkBoxPlot1.Checked;
										doc.bGraphPlotCh[1] = dlg.checkBoxPlot2.Checked;
										doc.bGraphPlotCh[2] = dlg.checkBoxPlot3.Checked;
										doc.bGraphPlotCh[3] = dlg.checkBoxPlot4.Checked;
										doc.bGraphPlotCh[4] = dlg.checkBoxPlot5.Checked;
										doc.bGraphPlotCh[5] = dlg.checkBoxPlot6.Checked;
										doc.bGraphPlotCh[6] = dlg.checkBoxPlot7.Checked;
										doc.bGraphPlotCh[7] = dlg.checkBoxPlot8.Checked;
										doc.bGraphPlotPEQ = dlg.checkBoxPEQ.Checked;
										doc.bGraphPlotGEQ = dlg.checkBoxGEQ.Checked;
										doc.bGraphPlotMag = dlg.checkBoxMag.Checked;
										doc.bGraphPlotPhase = dlg.checkBoxPhase.Checked;
										Invalidate(true);
									}
									modCtl[nID].bBtnPressed = false;
								}
							}
							else if(strProc == "%P_TARGETEQAUX")
							{
								for(i = 0; i < doc.WndCtlCount(nWndID); i++)
								{
									modCtl[i].nEQCtlNum = doc.ctl[nCtlID].GetParamInt("Int_TargetAux");
								}
								Invalidate(true);
							}
							else if(strProc == "%P_TARGETXAUX")
							{
								for(i = 0; i < doc.WndCtlCount(nWndID); i++)
								{
									modCtl[i].nXCtlNum = doc.ctl[nCtlID].GetParamInt("Int_TargetAux");
								}
								Invalidate(true);
							}
							else if(strProc == "%P_RESET")
							{
								DlgMsgBox msgbox = new DlgMsgBox("Are you sure to reset all data? " +
									"Make sure to lower system volume before proceeding.", "Warning", Color.Red, 1);
								if(msgbox.ShowDialog() == System.Windows.Forms.DialogResult.OK)
								{
									doc.XmlDatOpen(nDev, true, "");
									parent.SendAll(nDev, true);
								}
							}
							else if(strProc == "%P_PRESETS")
							{
								DlgSetupProg dlg = new DlgSetupProg(doc, sys, nDev, parent.port[nDev].bConnect);
								if(dlg.ShowDialog() == DialogResult.OK)
								{
									if(dlg.nOption == 0)
									{
										if(doc.XmlDatOpen(nDev, false, ""))
										{
											parent.SendAll(nDev, true);
										}
									}
									else if(dlg.nOption == 1)
									{
										DlgMsgBox msgbox = new DlgMsgBox("This action will erase current data " +
											"in the device. Preset 1 will be recalled after the action. Proceed?", "Confirm", Color.Blue, 1);
										if(msgbox.ShowDialog() == System.Windows.Forms.DialogResult.OK)
										{
											OpenFileDialog dlgOpen = new OpenFileDialog();
											dlgOpen.Filter = "Packed Data files (*.xpdt)|*.xpdt";
											if(dlgOpen.ShowDialog() == System.Windows.Forms.DialogResult.OK)
											{
												parent.port[nDev].Download(dlgOpen.FileName);
											}
										}
									}
									else if(dlg.nOption == 2)
									{
										DlgSetupPartialSave dlgSave = new DlgSetupPartialSave(doc, sys, nDev);
										if(dlgSave.ShowDialog() == DialogResult.OK)
										{
											if(dlgSave.checkBoxAll.Checked)
											{
												doc.XmlDatSave(nDev, "", true);
											}
											else
											{
												doc.XmlDatSave(nDev, "", false);
											}
										}
									}
									else if(dlg.nOption == 3)
									{
										DlgMsgBox msgbox = new DlgMsgBox("Preset 1 will be recalled " +
											"after the action. Proceed?", "Confirm", Color.Blue, 1);
										if(msgbox.ShowDialog() == System.Windows.Forms.DialogResult.OK)
										{
											SaveFileDialog dlgSave = new SaveFileDialog();
											dlgSave.Filter = "Packed Data files (*.xpdt)|*.xpdt";
											if(dlgSave.ShowDialog() == System.Windows.Forms.DialogResult.OK)
											{
												parent.port[nDev].Upload(dlgSave.FileName);
											}
										}
									}
									else if(dlg.nOption == 4)
									{
										parent.ProgRecall(nDev, dlg.comboBoxNum.SelectedIndex);
									}
									else
									{
										// The name is always sent as 12 characters, cut or padded
										// with spaces; "Live" sends L, i, v, e and 8 spaces, each
										// through sys.CharEncode with its position.
										for(i = 0; i < 12; i++)
										{
											char c;
											if(i < dlg.textBoxName.Text.Length)
											{
												c = dlg.textBoxName.Text[i];
											}
											else
											{
												c = ' ';
											}
											parent.ProgName(nDev, i, sys.CharEncode(c));
										}
										parent.ProgStore(nDev, dlg.comboBoxNum.SelectedIndex);
									}
								}
							}
							else if(strProc == "%P_FIRSETUP")
							{
								DlgSetupFIR dlg = new DlgSetupFIR(doc, sys, nDev);
								dlg.ShowDialog();
							}
							else if (strProc == "%P_MICSETUP")
							{
								DlgSetupMic dlg = new DlgSetupMic(doc, nDev);
								if(dlg.ShowDialog() == DialogResult.OK)
								{
									// For each of the 8 inputs, a combo index of 0 means disabled
									// and any other index means enabled.
									if(dlg.comboBoxType1.SelectedIndex == 0)
									{
										doc.bDevMicEnable[nDev, 0] = false;
									}
									else
									{
										doc.bDevMicEnable[nDev, 0] = true;
									}
									if(dlg.comboBoxType2.SelectedIndex == 0)
									{
										doc.bDevMicEnable[nDev, 1] = false;
									}
									else
									{
										doc.bDevMicEnable[nDev, 1] = true;
									}
									if(dlg.comboBoxType3.SelectedIndex == 0)
									{
										doc.bDevMicEnable[nDev, 2] = false;
									}
									else
									{
										doc.bDevMicEnable[nDev, 2] = true;
									}
									if(dlg.comboBoxType4.SelectedIndex == 0)
									{
										doc.bDevMicEnable[nDev, 3] = false;
									}
									else
									{
										doc.bDevMicEnable[nDev, 3] = true;
									}
									if(dlg.comboBoxType5.SelectedIndex == 0)
									{
										doc.bDevMicEnable[nDev, 4] = false;
									}
									else
									{
										doc.bDevMicEnable[nDev, 4] = true;
									}
									if(dlg.comboBoxType6.SelectedIndex == 0)
									{
										doc.bDevMicEnable[nDev, 5] = false;
									}
									else
									{
										doc.bDevMicEnable[nDev, 5] = true;
									}
									if(dlg.comboBoxType7.SelectedIndex == 0)
									{
										doc.bDevMicEnable[nDev, 6] = false;
									}
									else
									{
										doc.bDevMicEnable[nDev, 6] = true;
									}
									if(dlg.comboBoxType8.SelectedIndex == 0)
									{
										doc.bDevMicEnable[nDev, 7] = false;
									}
									else
									{
										doc.bDevMicEnable[nDev, 7] = true;
									}
									// One batch is built with SendClear and SendAdd, a %MP0 value
									// of 1 or 0 for each of the device's input channels, and Send
									// transmits it. The phantom flags below follow the same
									// pattern with %PH0.
									parent.SendClear();
									for(i = 0; i < doc.nDevChInCount[nDev]; i++)
									{
										if(doc.bDevMicEnable[nDev, i])
										{
											parent.SendAdd("%MP0", -1, -1, i, -1, 1);
										}
										else
										{
											parent.SendAdd("%MP0", -1, -1, i, -1, 0);
										}
									}
									parent.Send(nDev, true);

									if(!dlg.checkBoxPhantom1.Checked)
									{
										doc.bDevMicPhantom[nDev, 0] = false;
									}
									else
									{
										doc.bDevMicPhantom[nDev, 0] = true;
									}
									if(!dlg.checkBoxPhantom2.Checked)
									{
										doc.bDevMicPhantom[nDev, 1] = false;
									}
									else
									{
										doc.bDevMicPhantom[nDev, 1] = true;
									}
									if(!dlg.checkBoxPhantom3.Checked)
									{
										doc.bDevMicPhantom[nDev, 2] = false;
									}
									else
									{
										doc.bDevMicPhantom[nDev, 2] = true;
									}
									if(!dlg.checkBoxPhantom4.Checked)
									{
										doc.bDevMicPhantom[nDev, 3] = false;
									}
									else
									{
										doc.bDevMicPhantom[nDev, 3] = true;
									}
									if(!dlg.checkBoxPhantom5.Checked)
									{
										doc.bDevMicPhantom[nDev, 4] = false;
									}
									else
									{
										doc.bDevMicPhantom[nDev, 4] = true;
									}
									if(!dlg.checkBoxPhantom6.Checked)
									{
										doc.bDevMicPhantom[nDev, 5] = false;
									}
									else
									{
										doc.bDevMicPhantom[nDev, 5] = true;
									}
									if(!dlg.checkBoxPhantom7.Checked)
									{
										doc.bDevMicPhantom[nDev, 6] = false;
									}
									else
									{
										doc.bDevMicPhantom[nDev, 6] = true;
									}
									if(!dlg.checkBoxPhantom8.Checked)
									{
										doc.bDevMicPhantom[nDev, 7] = false;
									}
									else
									{
										doc.bDevMicPhantom[nDev, 7] = true;
									}
									parent.SendClear();
									for(i = 0; i < doc.nDevChInCount[nDev]; i++)
									{
										if(doc.bDevMicPhantom[nDev, i])
										{
											parent.SendAdd("%PH0", -1, -1, i, -1, 1);
										}
										else
										{
											parent.SendAdd("%PH0", -1, -1, i, -1, 0);
										}
									}
									parent.Send(nDev, true);

									// Gains are written only for channels the device has; with 4
									// inputs, the combo boxes for channels 5 to 8 are ignored.
									if(doc.nDevChInCount[nDev] >= 1)
									{
										doc.DatSet("Int_MIC0", nDev, 0, 0, 0, dlg.comboBoxGain1.SelectedIndex);
									}
									if(doc.nDevChInCount[nDev] >= 2)
									{
                                		doc.DatSet("Int_MIC0", nDev, 0, 1, 0, dlg.comboBoxGain2.SelectedIndex);
									}
									if(doc.nDevChInCount[nDev] >= 3)
									{
                                		doc.DatSet("Int_MIC0", nDev, 0, 2, 0, dlg.comboBoxGain3.SelectedIndex);
									}
									if(doc.nDevChInCount[nDev] >= 4)
									{
                                		doc.DatSet("Int_MIC0", nDev, 0, 3, 0, dlg.comboBoxGain4.SelectedIndex);
									}
									if(doc.nDevChInCount[nDev] >= 5)
									{
                                		doc.DatSet("Int_MIC0", nDev, 0, 4, 0, dlg.comboBoxGain5.SelectedIndex);
									}
									if(doc.nDevChInCount[nDev] >= 6)
									{
                                		doc.DatSet("Int_MIC0", nDev, 0, 5, 0, dlg.comboBoxGain6.SelectedIndex);
									}
									if(doc.nDevChInCount[nDev] >= 7)
									{
                                		doc.DatSet("Int_MIC0", nDev, 0, 6, 0, dlg.comboBoxGain7.SelectedIndex);
									}
									if(doc.nDevChInCount[nDev] >= 8)
									{
                                		doc.DatSet("Int_MIC0", nDev, 0, 7, 0, dlg.comboBoxGain8.SelectedIndex);
									}
								}
							}
							else if (strProc == "%P_DEVICE")
							{
								// Device settings need a port connection; offline, only the
								// frame's offline message appears.
								if(!doc.bPortConnect)
								{
									parent.OfflineMsgBox();
								}
								else
								{
									DlgSetupDevice dlg = new DlgSetupDevice(doc, sys, nDev);
									if(dlg.ShowDialog() == DialogResult.OK)
									{
										doc.strDevName[nDev] = dlg.textBoxName.Text;
										// The device name is always sent as 16 characters, cut or
										// padded with spaces, one %ND0 message per character.
										for(i = 0; i < 16; i++)
										{
											char c;
											if(i < dlg.textBoxName.Text.Length)
											{
												c = dlg.textBoxName.Text[i];
											}
											else
											{
												c = ' ';
											}
											parent.Send(true, "%ND0", nDev, -1, -1, i, -1, sys.CharEncode(c));
										}
										// The device number is sent only when it differs from the
										// current one, after a message saying it takes effect only
										// once the program is reopened.
										if(nDev != dlg.comboBoxDevNum.SelectedIndex)
										{
											DlgMsgBox msgbox = new DlgMsgBox("Changing the device number " +
											"requires closing and reopening DALVITRA Console to take effect",
											"Message", Color.Blue, 0);
											msgbox.ShowDialog();
											parent.Send(true, "%nD0", nDev, -1, -1, 1, -1, dlg.comboBoxDevNum.SelectedIndex);
										}

										doc.nDevIP[0] = sys.StrToInt32(dlg.textBoxIP1.Text);
										doc.nDevIP[1] = sys.StrToInt32(dlg.textBoxIP2.Text);
										doc.nDevIP[2] = sys.StrToInt32(dlg.textBoxIP3.Text);
										doc.nDevIP[3] = sys.StrToInt32(dlg.textBoxIP4.Text);
										doc.nDevGateway[0] = sys.StrToInt32(dlg.textBoxGateway1.Text);
										doc.nDevGateway[1] = sys.StrToInt32(dlg.textBoxGateway2.Text);
										doc.nDevGateway[2] = sys.StrToInt32(dlg.textBoxGateway3.Text);
										doc.nDevGateway[3] = sys.StrToInt32(dlg.textBoxGateway4.Text);
										doc.nDevSubnet[0] = sys.StrToInt32(dlg.textBoxSubnet1.Text);
										doc.nDevSubnet[1] = sys.StrToInt32(dlg.textBoxSubnet2.Text);
										doc.nDevSubnet[2] = sys.StrToInt32(dlg.textBoxSubnet3.Text);
										doc.nDevSubnet[3] = sys.StrToInt32(dlg.textBoxSubnet4.Text);
										doc.nDevNetworkID = sys.StrToInt32(dlg.textBoxNetworkID.Text);
										parent.Send(true, "%nN0", nDev, -1, -1, -1, -1, doc.nDevNetworkID);

										// A single batch of 12 %EN0 values is sent: positions 0 to
										// 3 carry the IP, 4 to 7 the gateway and 8 to 11 the
										// subnet, so the loops must keep these offsets.
										parent.SendClear();
										for(i = 0; i < 4; i++)
										{
											parent.SendAdd("%EN0", -1, -1, i, -1, doc.nDevIP[i]);
										}
										for(i = 4; i < 8; i++)
										{
											parent.SendAdd("%EN0", -1, -1, i, -1, doc.nDevGateway[i - 4]);
										}
										for(i = 8; i < 12; i++)
										{
											parent.SendAdd("%EN0", -1, -1, i, -1, doc.nDevSubnet[i - 8]);
										}
										parent.Send(nDev, true);

										// Only security level 3 may set and send the OEM preset
										// number.
										if(doc.nSecurityLevel == 3)
										{
											doc.nDevOemProgNum[nDev] = dlg.comboBoxPresets.SelectedIndex;
											parent.Send(true, "%PO0", nDev, -1, -1, -1, -1, doc.nDevOemProgNum[nDev]);
										}
									}
								}
							}
							modCtl[nID].SetDat(0);
						}
                    }
                    else if(modCtl[nID].nDat != 0)
                    {
                        doc.DatSet(strTitle,
                        	modCtl[nID].nDev, modCtl[nID].nIO, modCtl[nID].nCh, modCtl[nID].nAux, doc.DatMax(nDev, strTitle) - 1);
                    }
                    else
                    {
                        doc.DatSet(strTitle,
                        	modCtl[nID].nDev, modCtl[nID].nIO, modCtl[nID].nCh, modCtl[nID].nAux, 0);
                    }
					parent.WndDatUpdateAll();
                    modCtl[nID].BtnRelease();
                }
            }
            // Fader types write nDat directly; the text then uses the same FaderA split as
            // ModCtlDatUpdate.
            if(modCtl[nID].StrType() == "Fader" || modCtl[nID].StrType() == "DelayFader"
            	|| modCtl[nID].StrType() == "FaderA" || modCtl[nID].StrType() == "Editer")
            {
                doc.DatSet(strTitle,
                    modCtl[nID].nDev, modCtl[nID].nIO, modCtl[nID].nCh, modCtl[nID].nAux, nDat);
                if(modCtl[nID].StrType() == "FaderA")
                {
                    modCtl[nID].SetText(doc.DatGetStr(strTitle, modCtl[nID].nDev,
                        modCtl[nID].nIO, modCtl[nID].nCh, modCtl[nID].nAux, false));
                }
                else
                {
                    modCtl[nID].SetText(doc.DatGetStr(strTitle, modCtl[nID].nDev,
                        modCtl[nID].nIO, modCtl[nID].nCh, modCtl[nID].nAux, true));
                }
                // DelayFader also shows metres and feet, using the same conversion as %V_DELAY;
                // 960 at a setting of 20 gives "3.43 m" and "11.24 ft".
                if(modCtl[nID].StrType() == "DelayFader")
                {
					double nSpeed = Math.Pow(400.4 * (273.15 + doc.config.GetParamInt("Int_DelayTemp")), 0.5);
                    modCtl[nID].SetDelayMText(sys.NumToStr(nDat * nSpeed / 96000, 2) + " m");
                    modCtl[nID].SetDelayFtText(sys.NumToStr(nDat * nSpeed / 96000 * 100 / 2.54 / 12, 2) + " ft");
                }
			}
            // The shuttle is repainted first, then ModShuttle steps the selected data.
            if(modCtl[nID].StrType() == "Shuttle")
            {
				modCtl[nID].Update();
 				ModShuttle(nDat);
           }
        }

		/// <summary>
		/// Steps the selected data (strTitleSelected at the selected address), not the shuttle's
		/// own. The step is entry |nDat| - 1 of the module's Int_DataScale list, negated when nDat
		/// is negative; with scales 1 and 10, nDat -2 gives -10. Nothing happens unless ModIdx is
		/// above 0, the title is not the channel name, and the module is not locked. On the input
		/// side, an Int_XRT0 result of 4 or more is dropped.
		/// </summary>
		public void ModShuttle(int nDat)
		{
			string strMod = datInfo.GetModFromTitle(strTitleSelected);
			int n = doc.ModIdx(strMod);
			if(n > 0 && strTitleSelected != "Int_NCH0" && !ModLocked(strMod, nIOSelected, nAuxSelected))
			{
				int nDataScale = doc.mod[n].GetParamInt("Int_DataScale", Math.Abs(nDat) - 1);
				if(nDat < 0)
				{
					nDataScale *= -1;
				}
				int nDat2 = doc.DatGet(strTitleSelected, nDevSelected, nIOSelected, nChSelected, nAuxSelected) + nDataScale;
				if(nIOSelected == 0 && strTitleSelected == "Int_XRT0" && nDat2 >= 4)
				{
					return;
				}
				doc.DatSet(strTitleSelected, nDevSelected, nIOSelected, nChSelected, nAuxSelected, nDat2);
				parent.WndDatUpdateAll();
				Update();
			}
		}

		/// <summary>
		/// Pending text edits are committed and every window refreshed first. A first click on a
		/// control moves the highlight and selection to it. A click on the control that is already
		/// highlighted opens its inline text box, if its Int_TextLength is 0 or more.
		/// </summary>
		public void TextClicked(int nID)
		{
			TextUpdate();
			parent.WndDatUpdateAll();
			if(!modCtl[nID].bHighlight)
			{
				for(int i = 0; i < doc.WndCtlCount(nWndID) ; i++)
				{
					modCtl[i].bHighlight = false;
				}
				strTitleSelected = datInfo.GetTitleFromMod(
					ModGetCtlStr(nID, "Str_Module"));
				nModSelected = nID;
				nDevSelected = modCtl[nID].nDev;
				nIOSelected = modCtl[nID].nIO;
				nChSelected = modCtl[nID].nCh;
				nAuxSelected = modCtl[nID].nAux;
				modCtl[nID].bHighlight = true;
				Invalidate(true);
			}
			else
			{
				if(ModGetCtlInt(nID, "Int_TextLength") >= 0)
				{
					strTitleSelected = datInfo.GetTitleFromMod(ModGetCtlStr(nID, "Str_Module"));
					modCtl[nID].bTextClicked = true;
					modCtl[nID].textBox.Visible = true;
					modCtl[nID].textBox.Text = modCtl[nID].strName;
					modCtl[nID].textBox.Focus();
					modCtl[nID].textBox.SelectAll();
				}
			}
		}

		/// <summary>
		/// Writes each modified text box to the document through the string overload of DatSet,
		/// then clears strName and shows the value as the document formats it.
		/// </summary>
		public void TextUpdate()
		{
			for(int i = 0; i < doc.WndCtlCount(nWndID) ; i++)
			{
				if(modCtl[i].bTextModified)
				{
					string strTitle = datInfo.GetTitleFromMod(doc.ctl[modCtl[i].nCtlID].GetParamStr("Str_Module"));
					doc.DatSet(strTitle, modCtl[i].nDev, modCtl[i].nIO, modCtl[i].nCh, modCtl[i].nAux, modCtl[i].textBox.Text);
					modCtl[i].strName = "";
					modCtl[i].SetText(doc.DatGetStr(strTitle,
						modCtl[i].nDev, modCtl[i].nIO, modCtl[i].nCh, modCtl[i].nAux,  true));
				}
			}
		}

		/// <summary>
		/// The focused box decides the unit passed to DatSetMs: ms, m or ft. If none of them has
		/// focus, nothing is written, but the text and the metre and feet labels are still
		/// refreshed.
		/// </summary>
		public void TextDelayUpdate()
		{
			for(int j = 0; j < doc.WndCtlCount(nWndID) ; j++)
			{
				if(modCtl[j].bTextModified && modCtl[j].StrType() == "DelayFader")
				{
					string strTitle = datInfo.GetTitleFromMod(doc.ctl[modCtl[j].nCtlID].GetParamStr("Str_Module"));
					if(modCtl[j].textBoxMs.Focused)
					{
						doc.DatSetMs(strTitle, modCtl[j].nDev, modCtl[j].nIO, modCtl[j].nCh, modCtl[j].nAux,
							modCtl[j].textBoxMs.Text, "ms");
					}
					else if(modCtl[j].textBoxM.Focused)
					{
						doc.DatSetMs(strTitle, modCtl[j].nDev, modCtl[j].nIO,
							modCtl[j].nCh, modCtl[j].nAux, modCtl[j].textBoxM.Text, "m");
					}
					else if(modCtl[j].textBoxFt.Focused)
					{
						doc.DatSetMs(strTitle, modCtl[j].nDev, modCtl[j].nIO,
							modCtl[j].nCh, modCtl[j].nAux, modCtl[j].textBoxFt.Text, "ft");
					}
					modCtl[j].strName = "";
					modCtl[j].SetText(doc.DatGetStr(strTitle,
						modCtl[j].nDev, modCtl[j].nIO, modCtl[j].nCh, modCtl[j].nAux, true));
					double nSpeed = Math.Pow(400.4 * (273.15 + doc.config.GetParamInt("Int_DelayTemp")), 0.5);
					int nTemp = doc.DatGet(strTitle, modCtl[j].nDev, modCtl[j].nIO, modCtl[j].nCh, modCtl[j].nAux);
					modCtl[j].SetDelayMText(sys.NumToStr(nTemp * nSpeed / 96000, 2) + " m");
					modCtl[j].SetDelayFtText(sys.NumToStr(nTemp * nSpeed / 96000 * 100 / 2.54 / 12, 2) + " ft");
				}
			}
		}

		/// <summary>
		/// Copies each control's current location and size back into its Rect_Window.
		/// </summary>
		public void ModCtlSaveWnd()
		{
			int nCtlID;
			Ctl ctl;
			for(int i=0; i < doc.WndCtlCount(nWndID) ; i++)
			{
				nCtlID = doc.wnd[nWndID].nChildCtlID[i];
				ctl = doc.ctl[nCtlID];
				ctl.SetParamRect("Rect_Window", new Rectangle(modCtl[i].Location, modCtl[i].Size));
			}
		}

		/// <summary>
		/// A null slot gives 0 or "" instead of throwing; nID must still be within the 500 slots.
		/// </summary>
		public int ModGetCtlInt(int nID, string str)
		{
			if(modCtl[nID] != null)
			{
				return doc.ctl[modCtl[nID].nCtlID].GetParamInt(str);
			}
			return 0;
		}
		public int ModGetCtlInt(int nID, string str, int nPos)
		{
			if(modCtl[nID] != null)
			{
				return doc.ctl[modCtl[nID].nCtlID].GetParamInt(str, nPos);
			}
			return 0;
		}
		public string ModGetCtlStr(int nID, string str)
		{
			if(modCtl[nID] != null)
			{
				return doc.ctl[modCtl[nID].nCtlID].GetParamStr(str);
			}
			return "";
		}

		/// <summary>
		/// Handles a control's own context menu. Item 0 edits its properties, 2 copies it and 3
		/// deletes it. The dialog is created for every item and disposed at the end.
		/// </summary>
		public void MenuCtlClick(string strType, int nID, int nMenuItem)
		{
			int i, j;
			Ctl c;
            DlgSetupControl dlg = new DlgSetupControl(sys);

			j = modCtl[nID].nCtlID;
			c = doc.ctl[j];

			if(nMenuItem == 0)
			{
				dlg.strType = strType;
				dlg.textBoxWnd.Text = c.GetParamRaw("Rect_Window");
				dlg.comboBoxMod.Text = c.GetParamStr("Str_Module");

				dlg.comboBoxDev.Items.Add("Generic");
				for(i = 0; i < 16; i++)
				{
					dlg.comboBoxDev.Items.Add("Dev" + sys.NumToStr(i + 1));
				}
				dlg.comboBoxIO.Items.Add("Generic");
				dlg.comboBoxIO.Items.Add("In");
				dlg.comboBoxIO.Items.Add("Out");
				dlg.comboBoxCh.Items.Add("Generic");
				for(i = 0; i < 8; i++)
				{
					dlg.comboBoxCh.Items.Add(sys.NumToStr(i + 1));
				}
				dlg.comboBoxAux.Items.Add("Generic");
				for(i = 0; i < 31; i++)
				{
					dlg.comboBoxAux.Items.Add(sys.NumToStr(i + 1));
				}
				// Each combo lists "Generic" at index 0, so index = stored value + 1 and a stored
				// -1 selects Generic; saving subtracts 1 again. The lists hold 16 devices, 2
				// sides, 8 channels and 31 aux values.
				dlg.comboBoxDev.SelectedIndex = c.GetParamInt("Int_TargetDev") + 1;
	 			dlg.comboBoxIO.SelectedIndex = c.GetParamInt("Int_TargetIO") + 1;
	 			dlg.comboBoxCh.SelectedIndex = c.GetParamInt("Int_TargetCh") + 1;
	 			dlg.comboBoxAux.SelectedIndex = c.GetParamInt("Int_TargetAux") + 1;

                dlg.comboBoxMod.Items.Add("");
                for(i = 0; i < doc.nModCount; i++)
                {
                    dlg.comboBoxMod.Items.Add(doc.mod[i].GetParamStr("Str_Module"));
                }
                // If the stored module isn't in the module list, the blank entry at index 0 is
                // selected.
                for(i = 0; i < dlg.comboBoxMod.Items.Count;i++)
                {
                    if((string)dlg.comboBoxMod.Items[i] == c.GetParamStr("Str_Module"))
                    {
                        break;
                    }
                }
                if(i < dlg.comboBoxMod.Items.Count)
                {
                    dlg.comboBoxMod.SelectedIndex = i;
                }
                else
                {
                    dlg.comboBoxMod.SelectedIndex = 0;
                }
				dlg.buttonColor1.BackColor = c.GetParamColor("Color_Off");
				dlg.buttonColor2.BackColor = c.GetParamColor("Color_On");
				dlg.buttonColor3.BackColor = c.GetParamColor("Color_TextOff");
				dlg.buttonColor4.BackColor = c.GetParamColor("Color_TextOn");
				dlg.textBox1.Text = c.GetParamStr("Str_Name");
				dlg.textBox2.Text = c.GetParamStr("Str_ChildID");
				dlg.textBox3.Text = c.GetParamStr("Str_Process");
				dlg.textBox4.Text = Convert.ToString(c.GetParamInt("Int_TextLength"));
				dlg.textBox5.Text = Convert.ToString(c.GetParamInt("Int_Count"));
				dlg.textBox6.Text = c.GetParamRaw("Int_Focus");
				dlg.checkBox1.Checked = c.GetParamBool("Bool_Vertical");

				if(dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
				{
					c.SetParamStr("Str_Module", dlg.comboBoxMod.Text);
					c.SetParamRect("Rect_Window", dlg.textBoxWnd.Text);
					c.SetParamInt("Int_TargetDev", dlg.comboBoxDev.SelectedIndex - 1);
					c.SetParamInt("Int_TargetIO", dlg.comboBoxIO.SelectedIndex - 1);
					c.SetParamInt("Int_TargetCh", dlg.comboBoxCh.SelectedIndex - 1);
					c.SetParamInt("Int_TargetAux", dlg.comboBoxAux.SelectedIndex - 1);
					c.SetParamColor("Color_Off", dlg.buttonColor1.BackColor);
					c.SetParamColor("Color_On", dlg.buttonColor2.BackColor);
					c.SetParamColor("Color_TextOff", dlg.buttonColor3.BackColor);
					c.SetParamColor("Color_TextOn", dlg.buttonColor4.BackColor);
					c.SetParamStr("Str_Name", dlg.textBox1.Text);
					c.SetParamStr("Str_ChildID", dlg.textBox2.Text);
					c.SetParamStr("Str_Process", dlg.textBox3.Text);
					c.SetParamInt("Int_TextLength", Convert.ToInt32(dlg.textBox4.Text));
					c.SetParamInt("Int_Count", Convert.ToInt32(dlg.textBox5.Text));
					c.SetParamRaw("Int_Focus", dlg.textBox6.Text);
					// When the orientation changes, width and height are swapped, so 40x200
					// becomes 200x40.
					if(dlg.checkBox1.Checked != c.GetParamBool("Bool_Vertical"))
					{
						c.SetParamBool("Bool_Vertical", dlg.checkBox1.Checked);
						Size s = c.GetParamRect("Rect_Window").Size;
						s = new Size(s.Height, s.Width);
						c.SetSize(s);
					}
					ModCtlLoad();
				}
			}
			else if(nMenuItem == 2)
			{
				ModCtlCopy(j);
			}
			else if(nMenuItem == 3)
			{
				ModCtlDelete(j);
			}
			dlg.Dispose();
		}

		public void MouseDownSignal(Point ptMouse)
		{
			if(doc.bSetup)
			{
				ptGroupMove = ptMouse;
			}
		}

		/// <summary>
		/// Moves every selected control by the offset of ptMouse from ptGroupMove and stores its
		/// new Rect_Window at once. Pressed at (10, 10) and now at (14, 7), each selected control
		/// moves 4 right and 3 up.
		/// </summary>
		public void MouseMoveSignal(Point ptMouse)
		{
			if(doc.bSetup && ptGroupMove != ptMouse)
			{
				for(int i = 0; i < doc.WndCtlCount(nWndID) ; i++)
				{
					int j = doc.wnd[nWndID].nChildCtlID[i];
					if(modCtl[i].bSelect)
					{
						modCtl[i].Location += new Size(ptMouse.X, ptMouse.Y) - new Size(ptGroupMove.X, ptGroupMove.Y);
						doc.ctl[j].SetParamRect("Rect_Window", new Rectangle(modCtl[i].Location, modCtl[i].Size));
					}
				}
			}
		}

		/// <summary>
		/// Ends any drag in setup mode by clearing bMove on every child, then repaints.
		/// </summary>
		public void MouseUpSignal()
		{
			if(doc.bSetup)
			{
				for(int i = 0; i < doc.WndCtlCount(nWndID) ; i++)
				{
					modCtl[i].bMove = false;
				}
				Invalidate();
			}
		}

		/// <summary>
		/// Acts only when the control isn't already highlighted. It does the same selection work as
		/// TextClicked, then gives the control focus and repaints at once with Update.
		/// </summary>
		public void ModCtlTabShow(int nID)
		{
			if(!modCtl[nID].bHighlight)
			{
				for(int i = 0; i < doc.WndCtlCount(nWndID) ; i++)
				{
					modCtl[i].bHighlight = false;
				}
				strTitleSelected = datInfo.GetTitleFromMod(
					ModGetCtlStr(nID, "Str_Module"));
				nModSelected = nID;
				nDevSelected = modCtl[nID].nDev;
				nIOSelected = modCtl[nID].nIO;
				nChSelected = modCtl[nID].nCh;
				nAuxSelected = modCtl[nID].nAux;
				modCtl[nID].bHighlight = true;
				modCtl[nID].Focus();
				Invalidate(true);
				Update();
			}
		}

		/// <summary>
		/// Follows the focus link in the key's direction to the control whose focus id matches, and
		/// highlights it if it can take focus. If it can't, that control becomes the start point
		/// and its own link in the same direction is tried on the next pass. A link below 1 matches
		/// nothing. The guard returns after at most 22 passes, so a chain of unfocusable controls
		/// can't loop forever.
		/// </summary>
		public void ModCtlTab(int nID, Keys key)
		{
			int nNext;
			int i;

			int j = 0;
			do
			{
				if(key == Keys.Left)
				{
					nNext = modCtl[nID].nFocusLeft;
				}
				else if(key == Keys.Right)
				{
					nNext = modCtl[nID].nFocusRight;
				}
				else if(key == Keys.Up)
				{
					nNext = modCtl[nID].nFocusUp;
				}
				else
				{
					nNext = modCtl[nID].nFocusDown;
				}
				i = 0;
				for(; i < doc.WndCtlCount(nWndID); i++)
				{
					if(nNext >= 1 && modCtl[i].nFocusID == nNext)
					{
						if(modCtl[i].CanFocus)
						{
							ModCtlTabShow(modCtl[i].nID);
							break;
						}
						else
						{
							nID = modCtl[i].nID;
						}
					}
				}
				if(j++ > 20)
				{
					return;
				}
			}while(i >= doc.WndCtlCount(nWndID));
		}

		/// <summary>
		/// Highlights the first created control on the window's channel that has a focus id of 1 or
		/// more. Created stays false until a control's handle exists, so OnShown runs this again
		/// after the Init call.
		/// </summary>
		private void ModCtlTabInit()
		{
			for(int i = 0; i < doc.WndCtlCount(nWndID) ; i++)
			{
				if(modCtl[i].Created && modCtl[i].nFocusID >= 1 && modCtl[i].nCh == nCh)
				{
					ModCtlTabShow(i);
					break;
				}
			}
		}

        private void OnLoad(object sender, System.EventArgs e)
        {
            // Lets OnResize store sizes only after loading, so the Size set in the constructor
            // isn't written back.
            bLoad = true;
        }

		private void OnShown(object sender, System.EventArgs e)
		{
			ModCtlTabInit();
		}

		/// <summary>
		/// Builds the title from the Str_Name template. Splitting on % makes every piece after the
		/// first a possible token. A piece starting with IO, Ch, Dev or Aux becomes "In"/"Out", the
		/// 1-based channel, device or aux number, followed by sys.SubString of the rest of the
		/// piece. Ch also appends ":" and the channel name when one is set. Other pieces are kept
		/// with the % removed; for example "Gain %IO" on input side 0 becomes "Gain In".
		/// </summary>
		private void OnPaint(object sender, System.Windows.Forms.PaintEventArgs e)
        {
            int i;
            StringFormat stringFormat = new StringFormat();
            stringFormat.Alignment = StringAlignment.Center;
            stringFormat.LineAlignment = StringAlignment.Center;
            string[] strArray = new string[10];
            string strText = doc.wnd[nWndID].GetParamStr("Str_Name");

            strArray = strText.Split(new char[] {'%'});
            i = 0;
            strText = "";
            for(; i < strArray.Length; i++)
            {
                string str = "";
                if(i > 0 && strArray[i] != "")
                {
                    if(strArray[i].Length >= 2)
                    {
                        if(sys.SubString(strArray[i], 0, 2) == "IO")
                        {
                            if(nIO == 0)
                            {
                                str = str + "In" + sys.SubString(strArray[i], 2, -1);
                            }
                            else if(nIO == 1)
                            {
                                str = str + "Out" + sys.SubString(strArray[i], 2, -1);
                            }
                        }
                        if(sys.SubString(strArray[i], 0, 2) == "Ch")
                        {
                            str = str + sys.NumToStr(nCh + 1) + sys.SubString(strArray[i], 2, -1);
                            string strTemp = doc.DatGetStr("Int_NCH0", nDev, nIO, nCh, 0, false);
                            if(strTemp != "")
                            {
                                str = str + ":" + strTemp;
                            }
                        }
                    }
                    if(strArray[i].Length >= 3)
                    {
                        if(sys.SubString(strArray[i], 0, 3) == "Dev")
                        {
                            str = str + sys.NumToStr(nDev + 1) +  sys.SubString(strArray[i], 3, -1);
                        }
                        if(sys.SubString(strArray[i], 0, 3) == "Aux")
                        {
                            str = str + sys.NumToStr(nAux + 1) +  sys.SubString(strArray[i], 3, -1);
                        }
                    }
                }
                if(str != "")
                {
                    strText += str;
                }
                else
                {
                    strText += strArray[i];
                }
            }

			// Device windows add the device name, the preset number with "*" when modified, the
			// preset name, the firmware version, and the serial port name or the IP address of the
			// port.
			if(nDev >= 0 && doc.wnd[nWndID].GetParamStr("Str_ID") == "%WndDev")
            {
				if(doc.wnd[nWndID].GetParamStr("Str_ID") == "%WndDev")
				{
            	    strText = strText + " - " + doc.strDevName[nDev];
				}
				if(doc.bProg[nDev])
				{
            	    strText = strText + "  Preset " + sys.NumToStr(doc.nProgNum[nDev] + 1);
					if(doc.bProgModified[nDev])
					{
		                strText += "*";
					}
            	    strText = strText + "  " + doc.ProgName(nDev);
				}
                strText += " [";
                strText = strText + "Firmware v" + doc.strDevVer + "]";
				if(doc.bProg[nDev])
				{
					if(parent.port[nDev].isPortSerial())
					{
            	    	strText = strText + "   " + parent.port[nDev].strPortName;
					}
					else
					{
            	    	strText = strText + "   " + "IP: " + parent.port[nDev].nIPAdr[0] +
							"." + parent.port[nDev].nIPAdr[1] +
							"." + parent.port[nDev].nIPAdr[2] +
							"." + parent.port[nDev].nIPAdr[3];
					}
				}
            }

            // In setup mode the window id is shown first, e.g. "7 : Gain In 2".
            if(doc.bSetup)
            {
                Text = nWndID.ToString() + " : " + strText;
            }
            else
            {
                Text = strText;
            }

		    if(doc.bSetup)
			{
            	if(bGroupSelect)
            	{
                	e.Graphics.DrawRectangle(Pens.LightGray, rectGroupSelect);
            	}
            }
            stringFormat.Dispose();
        }

        /// <summary>
        /// Outside setup mode a left click commits pending text edits and refreshes all windows. In
        /// setup mode a left click clears every selection and starts a rubber band, or only records
        /// the point if one is already active. A right click opens the context menu.
        /// </summary>
        private void OnMouseDown(object sender, MouseEventArgs e)
        {
            if(!doc.bSetup && (e.Button == System.Windows.Forms.MouseButtons.Left))
            {
                TextUpdate();
                parent.WndDatUpdateAll();
            }
            else if(doc.bSetup)
            {
                if(e.Button == System.Windows.Forms.MouseButtons.Left)
                {
                    for(int i = 0; i < doc.WndCtlCount(nWndID) ; i++)
                    {
                        modCtl[i].bSelect = false;
                    }
                    if(bGroupSelect)
                    {
                        ptGroupMove = new Point(e.X, e.Y);
                    }
                    else
                    {
                        bGroupSelect = true;
                        ptGroupSelect = new Point(e.X, e.Y);
                        ptGroupMove = new Point(e.X, e.Y);
                    }
                }
                else if(e.Button == System.Windows.Forms.MouseButtons.Right)
                {
                    contextMenu.Show(this, new Point(e.X, e.Y));
                }
            }
        }

        /// <summary>
        /// The rubber band is normalised from its fixed corner to the mouse; anchored at (50, 40)
        /// with the mouse at (20, 60), it is (20, 40) sized 30x20.
        /// </summary>
        private void OnMouseMove(object sender, MouseEventArgs e)
        {
            if(doc.bSetup && bGroupSelect && e.Button == System.Windows.Forms.MouseButtons.Left)
            {
				rectGroupSelect = new Rectangle(Math.Min(e.X, ptGroupSelect.X),
					Math.Min(e.Y, ptGroupSelect.Y), Math.Abs(ptGroupSelect.X - e.X), Math.Abs(ptGroupSelect.Y - e.Y));
				ptGroupMove.X = e.X;
				ptGroupMove.Y = e.Y;
				Invalidate();
            }
        }

        /// <summary>
        /// Selects every child whose bounds touch the rubber band and gives it a Fixed3D border;
        /// all other children lose both the selection and the border.
        /// </summary>
        private void OnMouseUp(object sender, MouseEventArgs e)
        {
            if(doc.bSetup && (e.Button == System.Windows.Forms.MouseButtons.Left) && bGroupSelect)
            {
                ptGroupMove = new Point(e.X, e.Y);
                bGroupSelect = false;
                for(int i = 0; i < doc.WndCtlCount(nWndID) ; i++)
                {
                    Rectangle r = new Rectangle(modCtl[i].Location, modCtl[i].Size);
                    if(rectGroupSelect.Contains(r) || rectGroupSelect.IntersectsWith(r))
                    {
                        modCtl[i].bSelect = true;
                        modCtl[i].BorderStyle = BorderStyle.Fixed3D;
                    }
                    else
                    {
                        modCtl[i].bSelect = false;
                        modCtl[i].BorderStyle = BorderStyle.None;
                    }
                }
            }
			Invalidate();
        }

		/// <summary>
		/// Arrow keys commit an open inline edit on a Label or Editer and then move focus through
		/// ModCtlTab. Return, or Space on a Button, acts on the selected control with KeyEnter.
		/// Escape closes the window.
		/// </summary>
		private void OnKeyDown(object sender, KeyEventArgs e)
		{
			if(modCtl[nModSelected] != null && (e.KeyCode == Keys.Up || e.KeyCode == Keys.Down || e.KeyCode == Keys.Left || e.KeyCode == Keys.Right))
			{
				if(modCtl[nModSelected].StrType() == "Label" || modCtl[nModSelected].StrType() == "Editer")
                {
					if(modCtl[nModSelected].bTextClicked)
					{
						modCtl[nModSelected].KeyEnter();
						TextUpdate();
						parent.WndDatUpdateAll();
					}
				}
				ModCtlTab(nModSelected, e.KeyCode);
				e.Handled = true;
			}
			if(modCtl[nModSelected] != null && (e.KeyCode == Keys.Return ||
				(modCtl[nModSelected].StrType() == "Button" && e.KeyCode == Keys.Space)))
            {
				modCtl[nModSelected].KeyEnter();
			}
			if(e.KeyCode == Keys.Escape)
			{
				Close();
			}
		}

        /// <summary>
        /// Stores the form's position as a client location, the inverse of the constructor's
        /// offset, then tells the frame that this window closed and refreshes all windows.
        /// </summary>
        private void OnClosed(object sender, FormClosedEventArgs e)
        {
            Rectangle r;

            r = doc.wnd[nWndID].GetParamRect("Rect_Window");
            r.Location = Location + new Size(nBorder, nTopHeight + nBorder);
            doc.wnd[nWndID].SetParamRect("Rect_Window", r);
            parent.WndClosed(doc.wnd[nWndID].GetParamStr("Str_ID"));
            parent.WndDatUpdateAll();
        }

        /// <summary>
        /// Only after loading and in setup mode, stores the client rectangle: the outer bounds
        /// minus the caption and borders.
        /// </summary>
        private void OnResize(object sender, System.EventArgs e)
        {
        	if(bLoad && doc.bSetup)
			{
            	doc.wnd[nWndID].SetParamRect("Rect_Window", new Rectangle(Location + new Size(nBorder, nTopHeight + nBorder),
                	                                                       Size - new Size(nBorder * 2, nTopHeight + nBorder * 2)));
			}
        }

        /// <summary>
        /// Stores the client location on every move, using the same border and caption offset as
        /// OnClosed.
        /// </summary>
        private void OnMove(object sender, System.EventArgs e)
        {
            doc.wnd[nWndID].SetLocation(Location + new Size(nBorder, nTopHeight + nBorder));
        }

        /// <summary>
        /// Edits the window's own name, id, colours, target address and rectangle, using the same
        /// index offset between "Generic" and -1 as MenuCtlClick.
        /// </summary>
        private void menuItem0_Click(object sender, System.EventArgs e)
        {
            if(doc.bSetup)
            {
                DlgSetupUsrWnd dlg = new DlgSetupUsrWnd(this, doc, sys);
                dlg.comboBoxDev.Items.Add("Generic");
                for(int i = 0; i < 16; i++)
                {
                    dlg.comboBoxDev.Items.Add("Dev" + sys.NumToStr(i + 1));
                }
                dlg.comboBoxOut.Items.Add("Generic");
                dlg.comboBoxOut.Items.Add("In");
                dlg.comboBoxOut.Items.Add("Out");
                dlg.comboBoxCh.Items.Add("Generic");
                for(int i = 0; i < 8; i++)
                {
                    dlg.comboBoxCh.Items.Add(sys.NumToStr(i + 1));
                }
                dlg.comboBoxAux.Items.Add("Generic");
                for(int i = 0; i < 31; i++)
                {
                    dlg.comboBoxAux.Items.Add(sys.NumToStr(i + 1));
                }
                dlg.comboBoxDev.SelectedIndex = doc.wnd[nWndID].GetParamInt("Int_TargetDev") + 1;
                dlg.comboBoxOut.SelectedIndex = doc.wnd[nWndID].GetParamInt("Int_TargetIO") + 1;
                dlg.comboBoxCh.SelectedIndex = doc.wnd[nWndID].GetParamInt("Int_TargetCh") + 1;
                dlg.comboBoxAux.SelectedIndex = doc.wnd[nWndID].GetParamInt("Int_TargetAux") + 1;
                dlg.buttonTop.BackColor = colorTop;
                dlg.buttonBottom.BackColor = colorBottom;
                if(dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    doc.wnd[nWndID].SetParamStr("Str_Name", dlg.textBoxName.Text);
                    doc.wnd[nWndID].SetParamStr("Str_ID", dlg.textBoxID.Text);
                    doc.wnd[nWndID].SetParamColor("Color_Top", dlg.buttonTop.BackColor);
                    doc.wnd[nWndID].SetParamColor("Color_Bottom", dlg.buttonBottom.BackColor);
                    doc.wnd[nWndID].SetParamInt("Int_TargetDev", dlg.comboBoxDev.SelectedIndex - 1);
                    doc.wnd[nWndID].SetParamInt("Int_TargetIO", dlg.comboBoxOut.SelectedIndex - 1);
                    doc.wnd[nWndID].SetParamInt("Int_TargetCh", dlg.comboBoxCh.SelectedIndex - 1);
                    doc.wnd[nWndID].SetParamInt("Int_TargetAux", dlg.comboBoxAux.SelectedIndex - 1);
                    doc.wnd[nWndID].SetParamRect("Rect_Window", dlg.textBoxWnd.Text);
                }
            }
        }
#region private menu Handlers
		private void menuItem1_Click(object sender, System.EventArgs e)
        {
        }

        /// <summary>
        /// Items 2 to 12 each add one control of a fixed type, and only in setup mode.
        /// </summary>
        private void menuItem2_Click(object sender, System.EventArgs e)
        {
            if(doc.bSetup)
            {
                ModCtlNew("Button");
            }
        }

        private void menuItem3_Click(object sender, System.EventArgs e)
        {
            if(doc.bSetup)
            {
                ModCtlNew("Fader");
            }
        }

        private void menuItem4_Click(object sender, System.EventArgs e)
        {
            if(doc.bSetup)
            {
                ModCtlNew("Shuttle");
            }
        }

        private void menuItem5_Click(object sender, System.EventArgs e)
        {
            if(doc.bSetup)
            {
                ModCtlNew("Meter");
            }
        }

        private void menuItem6_Click(object sender, System.EventArgs e)
        {
            if(doc.bSetup)
            {
                ModCtlNew("Label");
            }
        }

        private void menuItem7_Click(object sender, System.EventArgs e)
        {
            if(doc.bSetup)
            {
                ModCtlNew("Graph");
            }
        }

        private void menuItem8_Click(object sender, System.EventArgs e)
        {
            if(doc.bSetup)
            {
                ModCtlNew("Mixer");
            }
        }

		private void menuItem9_Click(object sender, System.EventArgs e)
        {
            if(doc.bSetup)
            {
                ModCtlNew("Link");
            }
        }

       private void menuItem10_Click(object sender, System.EventArgs e)
        {
            if(doc.bSetup)
            {
                ModCtlNew("FaderA");
            }
        }

        private void menuItem11_Click(object sender, System.EventArgs e)
        {
            if(doc.bSetup)
            {
                ModCtlNew("DelayFader");
            }
        }
        private void menuItem12_Click(object sender, System.EventArgs e)
        {
            if(doc.bSetup)
            {
                ModCtlNew("Editer");
            }
        }

        private void menuItem13_Click(object sender, System.EventArgs e)
        {
        }

        /// <summary>
        /// Items 14 to 16 paste a control, copy the whole window, and delete the window after a Yes
        /// answer, all only in setup mode.
        /// </summary>
        private void menuItem14_Click(object sender, System.EventArgs e)
        {
            if(doc.bSetup)
            {
                ModCtlPaste();
            }
        }

        private void menuItem15_Click(object sender, System.EventArgs e)
        {
            if(doc.bSetup)
            {
                WndCopy();
            }
        }

        private void menuItem16_Click(object sender, System.EventArgs e)
        {
            if(doc.bSetup)
            {
                if(MessageBox.Show("Are you sure you want to delete this window?",
                    "Warning", MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.Yes)
                {
                    WndDelete();
                }
            }
        }

        private void menuItem17_Click(object sender, System.EventArgs e)
        {
        }

        private void menuItem18_Click(object sender, System.EventArgs e)
        {
        }

        private void menuItem19_Click(object sender, System.EventArgs e)
        {
        }
        #endregion
	}
}
