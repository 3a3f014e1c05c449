/*
 * Main MDI window of the console: on load it reads configuration, module, per-device data and
 * layout files, then creates up to 50 user windows and 16 device ports, and it turns menu actions
 * into dialogs or device traffic. Device commands are staged in six parallel ArrayList queues
 * (command, IO, channel, aux, column, data) through SendClear and SendAdd. The list-based Send
 * then encodes them into one framed byte packet for port[nDev].TxAdd. doc.bPortConnect gates the
 * sending methods, and doc.nSecurityLevel, set by log-on or by an empty device master password,
 * decides which menus MenuUpdate shows.
 */
using System.Collections;
using System;
using System.Windows.Forms;



using System.Drawing;
using System.Drawing.Printing;
using System.Timers;
using System.Diagnostics;
using System.Net.Sockets;
using System.Threading;
using System.IO.Ports;
namespace XConsole
{
	public class WndFrame : Form
	{
		Sys sys = new Sys();
		public  Doc doc;
		DatInfo datInfo = new DatInfo();
		CtlInfo ctlInfo = new CtlInfo();
		/// <summary>
		/// Slots for the user windows; indices 0 to doc.nWndCount-1 are used, so the window count
		/// must stay within these 50 entries.
		/// </summary>
		public WndUsr[] wndUsr = new WndUsr[50];
		AutoConnect autoConnect;
		/// <summary>
		/// One Port per device index, 16 in all, created in OnLoad; WndStatus, UpSync, SendAll and
		/// Send index this array directly, so they need OnLoad to have run.
		/// </summary>
		public Port[] port = new Port[16];
		/// <summary>
		/// Device of the last window opened through WndShow(string,...); OnMenuUpgradeFirmware
		/// reads this rather than taking a device argument.
		/// </summary>
		int nDev=0;
		/// <summary>
		/// Per-device firmware flag read by FirmwareVersionCheck; the constructor starts every
		/// entry as true.
		/// </summary>
		public bool[] bVersionOK = new bool[16];

		/// <summary>
		/// Staging queues for the next packet, kept in step by position: entry i of each list
		/// describes one command item. Send drains them from the front, and SendClear empties them.
		/// </summary>
		System.Collections.ArrayList		strPortCmd = new System.Collections.ArrayList();
		System.Collections.ArrayList		nPortIO = new System.Collections.ArrayList();
		System.Collections.ArrayList		nPortCh = new System.Collections.ArrayList();
		System.Collections.ArrayList		nPortAux = new System.Collections.ArrayList();
		System.Collections.ArrayList		nPortCol = new System.Collections.ArrayList();
		System.Collections.ArrayList		nPortDat = new System.Collections.ArrayList();
		public WndDevList wndDevList;
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.HelpProvider helpProvider;
		private System.Drawing.Printing.PrintDocument printDoc;
		private System.Windows.Forms.MenuItem menuCADWndShowAll;

		private System.Windows.Forms.MenuItem menuMode;

		private System.Windows.Forms.MainMenu mainMenu;
		private System.Windows.Forms.MenuItem menuModeCAD;
		private System.Windows.Forms.MenuItem menuModeOperation;
		private System.Windows.Forms.MenuItem menuCAD;
		private System.Windows.Forms.MenuItem menuCADFileNew;
		private System.Windows.Forms.MenuItem menuCADFileOpen;
		private System.Windows.Forms.MenuItem menuCADFileSave;
		private System.Windows.Forms.MenuItem menuItem2;


		private System.Windows.Forms.MenuItem menuCADWndCloseAll;
		private System.Windows.Forms.MenuItem menuCADWndNew;
		private System.Windows.Forms.MenuItem menuSetup;
		private System.Windows.Forms.MenuItem menuStartLogOn;
		private System.Windows.Forms.MenuItem menuSetupConnect;
		private System.Windows.Forms.MenuItem menuSetupLink;
		private System.Windows.Forms.MenuItem menuHelpAbout;
		private System.Windows.Forms.MenuItem menuSetupSecurity;
		private System.Windows.Forms.MenuItem menuHelp;
		private System.Windows.Forms.MenuItem menuStart;
        private System.Windows.Forms.MenuItem menuSetupCopy;
        private System.Windows.Forms.MenuItem menuSetupDelay;
        private System.Windows.Forms.MenuItem menuSetupDevice;
        private System.Windows.Forms.MenuItem menuUpgrade;
        private System.Windows.Forms.MenuItem menuItem5;
        private System.Windows.Forms.MenuItem menuHelpHelp;
        private System.Windows.Forms.MenuItem menuSetupFactory;
        private System.Windows.Forms.MenuItem menuXPanel;
		private System.Windows.Forms.MenuItem menuXPanelSetup;
        private System.Windows.Forms.MenuItem menuSetupLockDev;
        private System.Windows.Forms.MenuItem menuSetupOEM;
        private System.Windows.Forms.MenuItem menuSecurity;
        private System.Windows.Forms.MenuItem menuItem1;
        private System.Windows.Forms.MenuItem menuItem3;
        private System.Windows.Forms.MenuItem menuItem6;
        private System.Windows.Forms.MenuItem menuItem7;
        private System.Windows.Forms.MenuItem menuItem4;
        private MenuItem menuCADWndPaste;

       
		public WndFrame()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			// The document and auto-connect helper are built after InitializeComponent and share
			// this frame and the same Sys instance.
			doc = new Doc(this,sys);
			autoConnect = new AutoConnect(this,doc,sys);
            // User painting with double buffering on the frame itself.
            this.SetStyle(ControlStyles.UserPaint | ControlStyles.Opaque | ControlStyles.UserMouse | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);

            menuCAD.Enabled = true;
			for(int i=0;i<16;i++)
			{bVersionOK[i] = true;}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
				// Stops the auto-connect server as the frame is disposed, so it does not outlive
				// the window.
				if (autoConnect != null)
					autoConnect.StopServer();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WndFrame));
            this.printDoc = new System.Drawing.Printing.PrintDocument();
            this.helpProvider = new System.Windows.Forms.HelpProvider();
            this.mainMenu = new System.Windows.Forms.MainMenu(this.components);
            this.menuStart = new System.Windows.Forms.MenuItem();
            this.menuStartLogOn = new System.Windows.Forms.MenuItem();
            this.menuSetup = new System.Windows.Forms.MenuItem();
            this.menuSetupConnect = new System.Windows.Forms.MenuItem();
            this.menuSetupDevice = new System.Windows.Forms.MenuItem();
            this.menuSetupCopy = new System.Windows.Forms.MenuItem();
            this.menuSetupLink = new System.Windows.Forms.MenuItem();
            this.menuSetupDelay = new System.Windows.Forms.MenuItem();
            this.menuSetupFactory = new System.Windows.Forms.MenuItem();
            this.menuItem1 = new System.Windows.Forms.MenuItem();
            this.menuItem3 = new System.Windows.Forms.MenuItem();
            this.menuSecurity = new System.Windows.Forms.MenuItem();
            this.menuSetupSecurity = new System.Windows.Forms.MenuItem();
            this.menuSetupLockDev = new System.Windows.Forms.MenuItem();
            this.menuSetupOEM = new System.Windows.Forms.MenuItem();
            this.menuItem6 = new System.Windows.Forms.MenuItem();
            this.menuItem7 = new System.Windows.Forms.MenuItem();
            this.menuItem4 = new System.Windows.Forms.MenuItem();
            this.menuUpgrade = new System.Windows.Forms.MenuItem();
            this.menuItem5 = new System.Windows.Forms.MenuItem();
            this.menuXPanel = new System.Windows.Forms.MenuItem();
            this.menuXPanelSetup = new System.Windows.Forms.MenuItem();
            this.menuMode = new System.Windows.Forms.MenuItem();
            this.menuModeOperation = new System.Windows.Forms.MenuItem();
            this.menuModeCAD = new System.Windows.Forms.MenuItem();
            this.menuCAD = new System.Windows.Forms.MenuItem();
            this.menuCADFileNew = new System.Windows.Forms.MenuItem();
            this.menuCADFileOpen = new System.Windows.Forms.MenuItem();
            this.menuCADFileSave = new System.Windows.Forms.MenuItem();
            this.menuItem2 = new System.Windows.Forms.MenuItem();
            this.menuCADWndNew = new System.Windows.Forms.MenuItem();
            this.menuCADWndPaste = new System.Windows.Forms.MenuItem();
            this.menuCADWndShowAll = new System.Windows.Forms.MenuItem();
            this.menuCADWndCloseAll = new System.Windows.Forms.MenuItem();
            this.menuHelp = new System.Windows.Forms.MenuItem();
            this.menuHelpHelp = new System.Windows.Forms.MenuItem();
            this.menuHelpAbout = new System.Windows.Forms.MenuItem();
            this.SuspendLayout();
            // 
            // printDoc
            // 
            this.printDoc.PrintPage += new System.Drawing.Printing.PrintPageEventHandler(this.XConsolePrintPage);
            // 
            // mainMenu
            // 
            this.mainMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuStart,
            this.menuSetup,
            this.menuItem1,
            this.menuSecurity,
            this.menuItem6,
            this.menuUpgrade,
            this.menuXPanel,
            this.menuMode,
            this.menuCAD,
            this.menuHelp});
            // 
            // menuStart
            // 
            this.menuStart.Index = 0;
            this.menuStart.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuStartLogOn});
            this.menuStart.Text = "&Start";
            // 
            // menuStartLogOn
            // 
            this.menuStartLogOn.Index = 0;
            this.menuStartLogOn.Text = "Log&On";
            this.menuStartLogOn.Click += new System.EventHandler(this.OnMenuLogOn);
            // 
            // menuSetup
            // 
            this.menuSetup.Index = 1;
            this.menuSetup.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuSetupConnect,
            this.menuSetupDevice,
            this.menuSetupCopy,
            this.menuSetupLink,
            this.menuSetupDelay,
            this.menuSetupFactory});
            this.menuSetup.Text = "S&etup";
            // 
            // menuSetupConnect
            // 
            this.menuSetupConnect.Index = 0;
            this.menuSetupConnect.Text = "&Port Connection";
            this.menuSetupConnect.Visible = false;
            this.menuSetupConnect.Click += new System.EventHandler(this.OnMenuConnect);
            // 
            // menuSetupDevice
            // 
            this.menuSetupDevice.Index = 1;
            this.menuSetupDevice.Text = "&Device List";
            this.menuSetupDevice.Visible = false;
            this.menuSetupDevice.Click += new System.EventHandler(this.OnMenuDevice);
            // 
            // menuSetupCopy
            // 
            this.menuSetupCopy.Index = 2;
            this.menuSetupCopy.Text = "C&opy";
            this.menuSetupCopy.Click += new System.EventHandler(this.OnMenuCopy);
            // 
            // menuSetupLink
            // 
            this.menuSetupLink.Index = 3;
            this.menuSetupLink.Text = "&Link";
            this.menuSetupLink.Visible = false;
            this.menuSetupLink.Click += new System.EventHandler(this.OnMenuLink);
            // 
            // menuSetupDelay
            // 
            this.menuSetupDelay.Index = 4;
            this.menuSetupDelay.Text = "&Delay";
            this.menuSetupDelay.Click += new System.EventHandler(this.OnMenuTemp);
            // 
            // menuSetupFactory
            // 
            this.menuSetupFactory.Index = 5;
            this.menuSetupFactory.Text = "&Factory";
            this.menuSetupFactory.Visible = false;
            this.menuSetupFactory.Click += new System.EventHandler(this.OnMenuFactory);
            // 
            // menuItem1
            // 
            this.menuItem1.Index = 2;
            this.menuItem1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItem3});
            this.menuItem1.Text = "&Tools";
            this.menuItem1.Visible = false;
            // 
            // menuItem3
            // 
            this.menuItem3.Index = 0;
            this.menuItem3.Text = "&Synchronize";
            this.menuItem3.Click += new System.EventHandler(this.OnMenuSync);
            // 
            // menuSecurity
            // 
            this.menuSecurity.Index = 3;
            this.menuSecurity.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuSetupSecurity,
            this.menuSetupLockDev,
            this.menuSetupOEM});
            this.menuSecurity.Text = "Se&curity";
            // 
            // menuSetupSecurity
            // 
            this.menuSetupSecurity.Index = 0;
            this.menuSetupSecurity.Text = "&Password";
            this.menuSetupSecurity.Click += new System.EventHandler(this.OnMenuSecurity);
            // 
            // menuSetupLockDev
            // 
            this.menuSetupLockDev.Index = 1;
            this.menuSetupLockDev.Text = "&Lock Controls";
            this.menuSetupLockDev.Click += new System.EventHandler(this.OnMenuLockDev);
            // 
            // menuSetupOEM
            // 
            this.menuSetupOEM.Index = 2;
            this.menuSetupOEM.Text = "S&ystem";
            this.menuSetupOEM.Click += new System.EventHandler(this.OnMenuOEMLock);
            // 
            // menuItem6
            // 
            this.menuItem6.Index = 4;
            this.menuItem6.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItem7,
            this.menuItem4});
            this.menuItem6.Text = "&Configuration";
            this.menuItem6.Visible = false;
            // 
            // menuItem7
            // 
            this.menuItem7.Index = 0;
            this.menuItem7.Text = "&Save";
            this.menuItem7.Click += new System.EventHandler(this.OnMenuConfigSave);
            // 
            // menuItem4
            // 
            this.menuItem4.Index = 1;
            this.menuItem4.Text = "&Open";
            this.menuItem4.Click += new System.EventHandler(this.OnMenuConfigOpen);
            // 
            // menuUpgrade
            // 
            this.menuUpgrade.Index = 5;
            this.menuUpgrade.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItem5});
            this.menuUpgrade.Text = "&Upgrade";
            this.menuUpgrade.Visible = false;
            // 
            // menuItem5
            // 
            this.menuItem5.Index = 0;
            this.menuItem5.Text = "&Firmware";
            this.menuItem5.Click += new System.EventHandler(this.OnMenuUpgradeFirmware);
            // 
            // menuXPanel
            // 
            this.menuXPanel.Index = 6;
            this.menuXPanel.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuXPanelSetup});
            this.menuXPanel.Text = "&WallPanel";
            // 
            // menuXPanelSetup
            // 
            this.menuXPanelSetup.Index = 0;
            this.menuXPanelSetup.Text = "&Setup";
            this.menuXPanelSetup.Click += new System.EventHandler(this.OnMenuXPanel);
            // 
            // menuMode
            // 
            this.menuMode.Index = 7;
            this.menuMode.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuModeOperation,
            this.menuModeCAD});
            this.menuMode.Text = "&Mode";
            // 
            // menuModeOperation
            // 
            this.menuModeOperation.Index = 0;
            this.menuModeOperation.Text = "&Operation";
            this.menuModeOperation.Click += new System.EventHandler(this.OnMenuOperation);
            // 
            // menuModeCAD
            // 
            this.menuModeCAD.Index = 1;
            this.menuModeCAD.Text = "&CAD Design";
            this.menuModeCAD.Click += new System.EventHandler(this.OnMenuCAD);
            // 
            // menuCAD
            // 
            this.menuCAD.Index = 8;
            this.menuCAD.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuCADFileNew,
            this.menuCADFileOpen,
            this.menuCADFileSave,
            this.menuItem2,
            this.menuCADWndNew,
            this.menuCADWndPaste,
            this.menuCADWndShowAll,
            this.menuCADWndCloseAll});
            this.menuCAD.Text = "&CAD";
            // 
            // menuCADFileNew
            // 
            this.menuCADFileNew.Index = 0;
            this.menuCADFileNew.Text = "File &New";
            this.menuCADFileNew.Click += new System.EventHandler(this.menuSetupFileNew_Click);
            // 
            // menuCADFileOpen
            // 
            this.menuCADFileOpen.Index = 1;
            this.menuCADFileOpen.Text = "File &Open";
            this.menuCADFileOpen.Click += new System.EventHandler(this.menuSetupFileOpen_Click);
            // 
            // menuCADFileSave
            // 
            this.menuCADFileSave.Index = 2;
            this.menuCADFileSave.Text = "File &Save";
            this.menuCADFileSave.Click += new System.EventHandler(this.menuSetupFileSave_Click);
            // 
            // menuItem2
            // 
            this.menuItem2.Index = 3;
            this.menuItem2.Text = "-";
            // 
            // menuCADWndNew
            // 
            this.menuCADWndNew.Index = 4;
            this.menuCADWndNew.Text = "&Window New";
            this.menuCADWndNew.Click += new System.EventHandler(this.OnMenuSetupWndNew);
            // 
            // menuCADWndPaste
            // 
            this.menuCADWndPaste.Index = 5;
            this.menuCADWndPaste.Text = "Window &Paste";
            this.menuCADWndPaste.Click += new System.EventHandler(this.OnMenuSetupWndPaste);
            // 
            // menuCADWndShowAll
            // 
            this.menuCADWndShowAll.Index = 6;
            this.menuCADWndShowAll.Text = "&Show All";
            this.menuCADWndShowAll.Click += new System.EventHandler(this.OnMenuWndShowAll);
            // 
            // menuCADWndCloseAll
            // 
            this.menuCADWndCloseAll.Index = 7;
            this.menuCADWndCloseAll.Text = "&Close All";
            this.menuCADWndCloseAll.Click += new System.EventHandler(this.OnSetupMenuCloseAll);
            // 
            // menuHelp
            // 
            this.menuHelp.Index = 9;
            this.menuHelp.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuHelpHelp,
            this.menuHelpAbout});
            this.menuHelp.Text = "&Help";
            // 
            // menuHelpHelp
            // 
            this.menuHelpHelp.Index = 0;
            this.menuHelpHelp.Text = " &Help";
            this.menuHelpHelp.Click += new System.EventHandler(this.OnMenuHelp);
            // 
            // menuHelpAbout
            // 
            this.menuHelpAbout.Index = 1;
            this.menuHelpAbout.Text = "&About";
            this.menuHelpAbout.Click += new System.EventHandler(this.OnMenuAbout);
            // 
            // WndFrame
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
            this.BackColor = System.Drawing.SystemColors.AppWorkspace;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.ClientSize = new System.Drawing.Size(1012, 576);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.IsMdiContainer = true;
            this.Menu = this.mainMenu;
            this.Name = "WndFrame";
            this.helpProvider.SetShowHelp(this, true);
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "XConsole";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.Load += new System.EventHandler(this.OnLoad);
            this.Shown += new System.EventHandler(this.OnShown);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.OnClosing);
            this.ResumeLayout(false);

		}
		#endregion

		private void ShowHelpTopics()
		{
		}
		#region print document
		/// <summary>
		/// Prints through printDoc; any exception is shown in a message box instead of propagating.
		/// </summary>
		void Print()
		{
			try
			{
				printDoc.Print();
			}
			catch(System.Exception ex)
			{
				MessageBox.Show(ex.ToString());
			}
		}
		private void XConsolePrintPage(Object sender, PrintPageEventArgs ev)
		{
		}
		#endregion

		void PrintPreview()
		{
		}


		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		public static void Main(string[] args) 
		{
			Application.Run(new WndFrame());
		}

		/// <summary>
		/// Stores the status text for one device, refreshes every window (and with it the menus),
		/// and resets that port's status timer to zero.
		/// </summary>
		public void WndStatus(int nDev,string str)
		{
			doc.strStatus[nDev] = str;
			WndDatUpdateAll();
			port[nDev].nTimerStatus=0;
		}

		/// <summary>
		/// Reloads the controls of every window in use; it expects each slot below doc.nWndCount to
		/// hold a window.
		/// </summary>
		public  void		WndLoadCtlAll()
		{
			for(int i=0;i<doc.nWndCount;i++)
			{
				wndUsr[i].ModCtlLoad();
			}
		}
		/// <summary>
		/// Only windows that sys.IsExist reports as present are refreshed, so closed slots are
		/// skipped.
		/// </summary>
		public void UpdateMeters()
		{
			for(int i=0;i<doc.nWndCount;i++)
			{
				if(sys.IsExist(wndUsr[i]))
				{
					wndUsr[i].UpdateMeters();
				}
			}
		}
		/// <summary>
		/// Pushes current data into every live window and then rebuilds menu visibility through
		/// MenuUpdate.
		/// </summary>
		public void WndDatUpdateAll()
		{
			for(int i=0;i<doc.nWndCount;i++)
			{
				if(sys.IsExist(wndUsr[i]))
				{
					wndUsr[i].ModCtlDatUpdate();
				}
			}
            MenuUpdate();
		}
		public  void		WndShowAll()
		{
			for(int i=0;i<doc.nWndCount;i++)
			{
				WndShow(i);
			}
		}
		public  void		WndCloseAll()
		{
			for(int i=0;i<doc.nWndCount;i++)
			{
				wndUsr[i].Close();
			}
		}
		/// <summary>
		/// Closes each window whose layout entry has a Str_ID equal to strWnd; several windows can
		/// match.
		/// </summary>
		public  void		WndClose(string strWnd)
		{
			for(int i=0;i<doc.nWndCount;i++)
			{
				if(doc.wnd[wndUsr[i].nWndID].GetParamStr("Str_ID")==strWnd)
				{
					wndUsr[i].Close();
				}
			}
		}
		/// <summary>
		/// Opens every layout window whose Str_ID equals strWnd, creating missing ones first, and
		/// applies the online, connection and company checks before Init and Show. bForce skips the
		/// %WndDev online checks and still shows the window even when the company check clears
		/// bShow.
		/// </summary>
		public  void		WndShow(string strWnd,int nDev,int nIO,int nCh,int nAux,bool bForce)
		{
			for(int i=0;i<doc.nWndCount;i++)
			{
				bool bShow=false;
				if(!sys.IsExist(wndUsr[i]))
				{
					// Recreates a closed window so its layout entry can be compared and shown.
					wndUsr[i] = new WndUsr(this,doc,sys,i);
				}
				if(doc.wnd[wndUsr[i].nWndID].GetParamStr("Str_ID")==strWnd)
				{

					this.nDev = nDev;
                    if (doc.bPortConnect)
					{
						bShow = true;
						if(!bForce)
						{
							if(strWnd == "%WndDev")
							{
								// With a port connection, a %WndDev request for a device marked
								// offline only warns; the window still opens.
								if(doc.config.GetParamInt("Int_CommOnline",nDev ) == 0)
								{
									DlgMsgBox dlgMsgBox = new DlgMsgBox ("Device is Offline" , "Warning" , Color.Red , 0) ;
									dlgMsgBox.ShowDialog();
								}
								else if(doc.strDevMasterPassword=="\x02")
								{
									DlgMsgBox dlgMsgBox = new DlgMsgBox ("Device not connected" , "Warning" , Color.Red , 0) ;
									dlgMsgBox.ShowDialog();
									WndClosed("%WndDev");
									return;
								}
							}
						}
					}
					else
					{
						bShow = true;
					}
					// A non-empty company string other than the one allowed name blocks the window
					// unless bForce is set.
					if(doc.strCompany != "" && doc.strCompany != "DALVITRA")
					{
						DlgMsgBox dlgMsgBox = new DlgMsgBox ("Access restricted by Manufacturer" , "Error" , Color.Red,0) ;
						dlgMsgBox.ShowDialog();
						bShow = false;
					}
					if(bForce || bShow)
					{
						wndUsr[i].Init(nDev,nIO,nCh,nAux);
						wndUsr[i].Show();
						wndUsr[i].BringToFront();
						wndUsr[i].Focus();
					}
				}
			}
			// Refreshes all windows after any window was opened.
			WndDatUpdateAll();
		}	
		/// <summary>
		/// Shows the window at slot nWnd, creating it if needed, then loads its controls after
		/// Show.
		/// </summary>
		public void		WndShow(	int nWnd)
		{
			if(!sys.IsExist(wndUsr[nWnd]))
			{
				wndUsr[nWnd] = new WndUsr(this,doc,sys,nWnd);
			}
			wndUsr[nWnd].Show();
			wndUsr[nWnd].ModCtlLoad();
		}
		/// <summary>
		/// Resets to 0 every control, in any window, whose Str_ChildID names the window that
		/// closed. The index j into nChildCtlID also indexes that window's modCtl array, so both
		/// lists must stay aligned.
		/// </summary>
		public void		WndClosed(string strID)
		{
			for(int i=0;i<doc.nWndCount;i++)
			{
				for(int j=0;j<doc.wnd[i].nChildCtlID.Count;j++)
				{
					if(strID == doc.ctl[doc.wnd[i].nChildCtlID[j]].GetParamStr("Str_ChildID"))
					{
						if(wndUsr[i].modCtl[j]!=null)
						{
							wndUsr[i].modCtl[j].SetDat(0);
						}
					}
				}
			}
		}
		public void WndDevShow(int _nDev)
		{
		}
		/// <summary>
		/// Syncs the device from its port first, then closes all windows and opens %WndDev for it.
		/// Without bForce the firmware flag must pass; with bForce it opens regardless.
		/// </summary>
		public void WndDevOpen(int _nDev,bool bForce)
		{
			UpSync(_nDev,false);
			if(!bForce)
			{
				if(FirmwareVersionCheck(_nDev))
				{
					WndCloseAll();
					WndShow("%WndDev",_nDev,0,0,0,bForce);
				}
			}
			else
			{
				WndCloseAll();
				WndShow("%WndDev",_nDev,0,0,0,true);
			}
		}
		/// <summary>
		/// Forwards the block state for one device to each window below doc.nWndCount.
		/// </summary>
		public void Block(int nDev, bool bOn)
		{
			for (int i=0; i<doc.nWndCount; i++)
			{
				wndUsr[i].Block(nDev,bOn);
			}
		}
		/// <summary>
		/// Rebuilds menu visibility from the connection state and doc.nSecurityLevel, where 0 hides
		/// setup items, 1 or more shows Copy, Delay and Lock Controls, 2 or more adds Upgrade and
		/// Security, and 3 also shows Factory. Mode and CAD menus are hidden on every call, and the
		/// device list is refreshed here, so wndDevList must already exist.
		/// </summary>
		public void MenuUpdate()
		{
            menuMode.Visible = false;
			menuCAD.Visible = false;
			wndDevList.UpdateList();
            if (doc.nSecurityLevel != 3)
            {menuSetupFactory.Visible=false;}
            else
            {menuSetupFactory.Visible = true;}
			if(doc.bPortConnect)
			{
				if(doc.nSecurityLevel>0)
				{
					menuSetupCopy.Visible=true;
					menuSetupLink.Visible=false;
					menuSetupDevice.Visible=false;
					menuSetupDelay.Visible=true;
					menuSetupLockDev.Visible=true;
                    menuSetupOEM.Visible = false;
					if(doc.nSecurityLevel>1)
					{
						menuUpgrade.Visible=true;
						menuSecurity.Visible=true;
					}
					else
					{
						menuUpgrade.Visible=false;
						menuSecurity.Visible=false;
					}
				}
				else
				{
					menuSetupCopy.Visible=false;
					menuSetupLink.Visible=false;
					menuSetupDevice.Visible=false;
					menuSetupDelay.Visible=false;
					menuSecurity.Visible=false;
					menuUpgrade.Visible=false;
				}
			}
			else
			{
				menuSetupCopy.Visible=true;
				menuSetupLink.Visible=false;
				menuSetupDevice.Visible=false;
				menuSetupDelay.Visible=true;
				menuSecurity.Visible=false;
				menuUpgrade.Visible=false;
			}
			this.Text = "DALVITRA Console [Software v9.07] ";
		}
		public void RestartMsgBox()
		{
			DlgMsgBox dlgMsgBox = new DlgMsgBox ("Please close and reopen DALVITRA Console for the feature to take effect" , "Message" , Color.Blue,0) ;
			dlgMsgBox.ShowDialog();
		}
		public void OfflineMsgBox()
		{
			DlgMsgBox dlgMsgBox = new DlgMsgBox ("The Function selected is not available in Offline Mode", "Message" , Color.Blue,0) ;
			dlgMsgBox.ShowDialog();
		}
		/// <summary>
		/// Shows an error and returns false when the device's firmware flag is cleared; otherwise
		/// returns true without a dialog.
		/// </summary>
		public bool FirmwareVersionCheck(int nDev)
		{
			if(!bVersionOK[nDev])
			{
				DlgMsgBox dlgMsgBox = new DlgMsgBox ("The firmware version is older than v9.xx. Please upgrade the firmware to version 9.xx to ensure compatibility", "Error" , Color.Red,0) ;
				dlgMsgBox.ShowDialog();
				return false;
			}
			return true;
		}
		/// <summary>
		/// Checks whether the serial port whose name is "COM" plus sys.NumToStr(nPort+1) is among
		/// the ports the system currently lists; nPort is zero-based.
		/// </summary>
		private bool PortCheck(int nPort)
		{
			string[] ports = SerialPort.GetPortNames();

			foreach(string port in ports)
			{
				if(port == "COM"+sys.NumToStr(nPort+1))
				{
					return true;
				}
			}
			return false;
		}

		private void PortConnect()
		{
			doc.bPortConnect = true;
			autoConnect.TrySerialConnect();  
		}
		/// <summary>
		/// Marks the document as connected before asking the auto-connect helper to try the serial
		/// link, so sends are no longer short-circuited.
		/// </summary>
		public void SerialConnect()
		{
			doc.bPortConnect = true;
			autoConnect.TrySerialConnect();  
		}


		/// <summary>
		/// Sends a preset recall with the program number as data and IO, channel, aux and column
		/// set to -1, so the packet carries no fields for them.
		/// </summary>
		public void ProgRecall(int nDev,int nProg)
		{
			WndStatus(nDev,"Preset Recall in Progress");
			Send(true,"%PR0", nDev, -1, -1, -1, -1, nProg);
		}

		public void ProgName(int nDev,int nAux,int nCharEncode)
		{
			Send(true,"%PN0",nDev,0,0,nAux,0,nCharEncode);
		}
		public void ProgStore(int nDev,int nProg)
		{
			WndStatus(nDev,"Preset Store in Progress");
			Send(true,"%PS0",nDev,0,0,0,0,nProg);
		}


		/// <summary>
		/// Queues one meter command with aux and column 0, then one IO/channel pair per channel:
		/// inputs first as IO 0, then outputs as IO 1. For example, with 2 inputs and 4 outputs, i
		/// = 3 gives IO 1 and channel 1. No data entries are queued, so the packet has no data
		/// fields.
		/// </summary>
		public void ReadMeter(int nDev)
		{
			if(!doc.bPortConnect){return;}
			int			i,nIO,nCh;

			SendClear();

			strPortCmd.Add(datInfo.GetModFromTitle("Int_MTR0"));
			nPortAux.Add(0);
			nPortCol.Add(0);

			for(i=0;i<doc.nDevChInCount[nDev]+doc.nDevChOutCount[nDev];i++)
			{
				if(i<doc.nDevChInCount[nDev])
				{
					nIO = 0;
					nCh = i;
				}
				else
				{
					nIO = 1;
					nCh = i-doc.nDevChInCount[nDev];
				}
				nPortIO.Add(nIO);
				nPortCh.Add(nCh);
			}
			Send(nDev,true);
		}
		/// <summary>
		/// Offline, this only posts an "Offline Mode" status; online, the port syncs from the
		/// device. Either way, an empty master password grants security level 2.
		/// </summary>
		public void UpSync(int nDev,bool bForce)
		{
			if(!doc.bPortConnect)
			{
				WndStatus(nDev,"Offline Mode");
			}
			else
			{
				port[nDev].UpSync(bForce);
			}
			if(doc.strDevMasterPassword =="")
			{
				doc.nSecurityLevel = 2;
			}
		}


		/// <summary>
		/// Writes every parameter of one device, channel by channel, optionally bracketed by
		/// DownSync(true) and DownSync(false) on its port. Single-valued parameters of a channel
		/// are queued first, and only the first carries IO, channel and aux. Multi-valued
		/// parameters follow, each as one command plus one entry per aux index.
		/// </summary>
		public void SendAll(int nDev,bool bDownSync)
		{
			if(!doc.bPortConnect){return;}
			if(bDownSync)
			{
				port[nDev].DownSync(true);
			}
			int				i,j,k,nIO,nCh;
			bool			bWrite;
			string			str;
			int nCmdCount=0;
			for(i=0;i<doc.nDevChInCount[nDev]+doc.nDevChOutCount[nDev];i++)
			{
				if(i<doc.nDevChInCount[nDev])
				{
					nIO = 0;
					nCh = i;
				}
				else
				{
					nIO = 1;
					nCh = i-doc.nDevChInCount[nDev];
				}
				// bWrite here only marks the first single-valued command of a channel; later ones
				// use -1 so the packet omits repeated IO, channel and aux fields.
				bWrite = true;

				for(j=0;j<doc.dat[nDev,nIO,nCh].strParam.Count;j++)
				{
					str = doc.dat[nDev,nIO,nCh].GetParamTitle(j);
					if(doc.dat[nDev,nIO,nCh].GetParamCount(str)==1)
					{
						strPortCmd.Add(datInfo.GetModFromTitle(str));
						if(bWrite) 
						{
							bWrite = false;
							nPortIO.Add(nIO);
							nPortCh.Add(nCh);
							nPortAux.Add(0);
						}
						else
						{
							nPortIO.Add(-1);
							nPortCh.Add(-1);
							nPortAux.Add(-1);
						}
						nPortCol.Add(-1);
						// A data value of -1 makes Send look the value up with doc.DatGet at
						// encoding time instead of sending a queued number.
						nPortDat.Add(-1);
					}
				}				
				for(j=0;j<doc.dat[nDev,nIO,nCh].strParam.Count;j++)
				{
					str = doc.dat[nDev,nIO,nCh].GetParamTitle(j);
					if(doc.dat[nDev,nIO,nCh].GetParamCount(str)>1)
					{
						for(k=0;k<doc.dat[nDev,nIO,nCh].GetParamCount(str);k++)
						{
							if(k==0)
							{
								strPortCmd.Add(datInfo.GetModFromTitle(str));
								nPortIO.Add(nIO);
								nPortCh.Add(nCh);
							}
							else
							{
								// An empty command for aux entries after the first makes Send
								// reuse the last non-empty command both for the packet and for the
								// DatGet lookup.
								strPortCmd.Add("");
								nPortIO.Add(-1);
								nPortCh.Add(-1);
							}
							nPortAux.Add(k);
							nPortCol.Add(-1);
							nPortDat.Add(-1);


						}
						// Flushes the queue after every 8 multi-valued parameters to keep each
						// packet within the 1024-byte transmit buffer; the remainder goes out in
						// the final Send below.
						if(++nCmdCount>=8)
						{
							Send(nDev,true);
							nCmdCount = 0;
						}
					}
				}
			}
			Send(nDev,true);
			if(bDownSync)
			{
				port[nDev].DownSync(false);
			}
		}
		public void SendClear()
		{
			strPortCmd.Clear();
			nPortIO.Clear();
			nPortCh.Clear();
			nPortAux.Clear();
			nPortCol.Clear();
			nPortDat.Clear();	

		}
		/// <summary>
		/// Appends one item to the staging queues; an empty command is not added to the command
		/// list, so that list can be shorter than the others, and Send drains each list
		/// independently from the front.
		/// </summary>
		public void SendAdd(string strCmd,int nIO,int nCh,int nAux,int nCol,int nDat)
		{
			if(!doc.bPortConnect){return;}
			if(strCmd!="")
			{
				strPortCmd.Add(strCmd);
			}
			nPortIO.Add(nIO);
			nPortCh.Add(nCh);
			nPortAux.Add(nAux);
			nPortCol.Add(nCol);
			nPortDat.Add(nDat);
		}

		/// <summary>
		/// Encodes and transmits the shared staging queues, then clears them; the list Send also
		/// consumes entries as it encodes.
		/// </summary>
		public void Send(int nDev,bool bWrite)
		{
			if(!doc.bPortConnect){return;}
			Send(bWrite,strPortCmd,nDev,
				nPortIO,nPortCh,nPortAux,nPortCol,nPortDat);
			SendClear();
		}
		/// <summary>
		/// Sends a single item, replacing whatever was staged.
		/// </summary>
		public  void Send(bool bWrite,string strCmd,
			int nDev,int nIO,int nCh,int nAux,int nCol,int nDat)
		{			
			if(!doc.bPortConnect){return;}
			SendClear();
			// The command mapped from Int_XTP0 is sent as %TP0 with aux set to half the channel,
			// and odd channels are dropped. For example, channel 4 is sent with aux 2, while
			// channel 3 sends nothing.
			if(strCmd == datInfo.GetModFromTitle("Int_XTP0"))
			{
				if(nCh%2!=0){return;}
				strCmd = "%TP0";
				nAux = nCh/2;
			}
			SendAdd(strCmd,nIO,nCh,nAux,nCol,nDat);
			Send(nDev,bWrite);
		}
		/// <summary>
		/// Sends a string as one item per encoded character, each with the same command, aux set to
		/// the character index and data set to the character code minus 1.
		/// </summary>
		public  void Send(bool bWrite,string strCmd,
			int nDev,int nIO,int nCh,int nAux,int nCol,string strDat,int nLen)
		{
			int i;
			string	strEncoded = sys.StrEncode(strDat,nLen);
			if(!doc.bPortConnect){return;}
			SendClear();

			for (i=0;i<strEncoded.Length;i++)
			{
				SendAdd(strCmd,nIO,nCh,i,nCol,(int)(strEncoded[i])-1);
			}
			Send(nDev,bWrite);
		}

		/// <summary>
		/// Builds one packet from parallel queues: a fixed three-byte header, then per item
		/// optional tagged fields, each followed by 0x1F, then a checksum byte and a closing byte
		/// of 2. Fields with negative values are left out, and the device field appears once, with
		/// the first item.
		/// </summary>
		public void Send(bool bWrite,System.Collections.ArrayList strTargetCmd,
			int nDev,
			System.Collections.ArrayList nTargetIO,
			System.Collections.ArrayList nTargetCh,
			System.Collections.ArrayList nTargetAux,
			System.Collections.ArrayList nTargetCol,
			System.Collections.ArrayList nTargetDat)
		{
			if(!doc.bPortConnect){return;}
			int			i;
			byte[]		strTxBuffer = new byte[1024];
			int			nTxByteCount=0;
			int			nVal,nCmd,nIO,nCh,nAux,nCol;
			byte		c;
			bool		bPass;
			string		str="";
			string		strDat;
			nIO = 0;
			nCh = 0;
			nAux = 0;
			nCol = 0;
			bool		bInitial=true;
			// Before encoding, every non-empty command not starting with % or # must be a known
			// module with Int_CommControl of 1 or more; one failing command clears the whole queue
			// and sends nothing.
			for(i=0;i<strTargetCmd.Count;i++)
			{
				bPass = true; 
				if(((string)strTargetCmd[i]) != "")//Command
					if(((string)strTargetCmd[i])[0] != '%')
						if(((string)strTargetCmd[i])[0] != '#')
						{					
							if((nCmd=doc.ModIdx((string)strTargetCmd[i]))<0)
							{
								bPass=false;
							}
							else
							{
								if((string)strTargetCmd[i]=="None"){bPass=false;}
								int nCommControl = doc.mod[nCmd].GetParamInt("Int_CommControl");
								if(nCommControl<1)
								{
									bPass=false;
								}
							}
						}
				if(!bPass)
				{
					SendClear();
					return;
				}
				
			}
			// An empty command list sends nothing, even if other lists hold entries.
			if(strTargetCmd.Count<=0){return;}

			nTxByteCount = 0;
			strTxBuffer[nTxByteCount++] = 1;

			//command write/read
			if(bWrite)
				strTxBuffer[nTxByteCount++] = 87;
			else
				strTxBuffer[nTxByteCount++] = 82;
			strTxBuffer[nTxByteCount++] = 127;

			//command type
				while(strTargetCmd.Count>0 	|| nTargetIO.Count>0 
											|| nTargetCh.Count>0 
											|| nTargetAux.Count>0
											|| nTargetCol.Count>0)
				{
					if(strTargetCmd.Count>0)
					{
						if(((string)strTargetCmd[0])!="")
						{
							str = ((string)strTargetCmd[0]);
							// Only commands of at least four characters are written, as tag 3
							// followed by their first four characters; shorter strings are skipped
							// but still consumed.
							if(str.Length>=4)
							{
								strTxBuffer[nTxByteCount++] = 3;
								for(i=0;i<4;i++)
								{
									strTxBuffer[nTxByteCount++] = (byte)str[i];
								}
							}
						}
						strTargetCmd.RemoveAt(0);
					}

						if(bInitial)
						{
							bInitial = false;
							strTxBuffer[nTxByteCount++] = 8; 
							strTxBuffer[nTxByteCount++] = sys.ConvNumToAsc(nDev,0);
						}

						if(nTargetIO.Count>0)
						{
							if((int)nTargetIO[0]>=0)
							{
								strTxBuffer[nTxByteCount++] = 9; 
								nIO = (int)nTargetIO[0];
								strTxBuffer[nTxByteCount++] = sys.ConvNumToAsc(nIO,0);
							}
							nTargetIO.RemoveAt(0);
						}
						if(nTargetCh.Count>0)
						{
							if((int)nTargetCh[0]>=0)
							{
								strTxBuffer[nTxByteCount++] = 10; 
								nCh = (int)nTargetCh[0];
								strTxBuffer[nTxByteCount++] = sys.ConvNumToAsc(nCh,0);
							}
							nTargetCh.RemoveAt(0);
						}
						if(nTargetAux.Count>0)
						{
							if((int)nTargetAux[0]>=0)
							{
								strTxBuffer[nTxByteCount++] = 11; 
								nAux = (int)nTargetAux[0];
								strTxBuffer[nTxByteCount++] = sys.ConvNumToAsc(nAux,0);
							}
							nTargetAux.RemoveAt(0);							
						}
						if(nTargetCol.Count>0)
						{
							if((int)nTargetCol[0]>=0)
							{
								strTxBuffer[nTxByteCount++] = 12; 
								nCol = (int)nTargetCol[0];
								strTxBuffer[nTxByteCount++] = sys.ConvNumToAsc(nCol,0);
							}
							nTargetCol.RemoveAt(0);
						}
						if(bWrite)
						{
							if(nTargetDat.Count>0)
							{
								// A non-negative data value is sent as text from
								// sys.ConvNumToAscStr behind a length tag of 16 plus length minus
								// 1; for example, a three-character value gets tag 18.
								if((int)nTargetDat[0]>=0)
									{
										strDat = sys.ConvNumToAscStr((int)nTargetDat[0]);
										strTxBuffer[nTxByteCount++] = (byte)(16+strDat.Length-1);
										for(i=0;i<strDat.Length;i++)
										{
											strTxBuffer[nTxByteCount++] = (byte)strDat[i];
										}
									}
								else
									if((nCmd=doc.ModIdx(str))>=0)
									{
										nVal=doc.DatGet(datInfo.GetTitleFromMod(str),nDev,nIO,nCh,nAux);
										if(nVal>=0)
										{
											strDat = sys.ConvNumToAscStr(nVal);
											strTxBuffer[nTxByteCount++] = (byte)(16+strDat.Length-1);
											for(i=0;i<strDat.Length;i++)
											{
												strTxBuffer[nTxByteCount++] = (byte)strDat[i];
											}
										}
									}
								nTargetDat.RemoveAt(0);
							}
						}
						strTxBuffer[nTxByteCount++] = 0x1F;
				}
				i=0;
				c = 0;
				// The checksum is the byte sum of everything written so far, wrapping modulo 256,
				// and is converted with sys.ConvNumToAsc before the closing byte.
				for(i=0;i<nTxByteCount;i++)
				{
					c += strTxBuffer[i];
				}
				strTxBuffer[nTxByteCount++] = sys.ConvNumToAsc(c,0);
				strTxBuffer[nTxByteCount++] = 2;
			port[nDev].TxAdd(strTxBuffer,nTxByteCount);
		}


		/// <summary>
		/// The load order matters: configuration first, with every device's online flag reset to 0,
		/// then modules, per-device data for all 16 devices and the CAD layout. Windows, the device
		/// list and the ports are created next, and MenuUpdate runs last because it uses
		/// wndDevList.
		/// </summary>
		private void OnLoad(object sender, System.EventArgs e)
		{
			menuXPanel.Visible = true;
			try
			{
				// Uses system.ico from the startup folder; if it cannot be loaded, the form falls
				// back to no icon.
				Icon = new Icon(Application.StartupPath+System.IO.Path.DirectorySeparatorChar+"system.ico");
			}
			catch
			{
				this.Icon = null;
			}
			this.menuModeOperation.Checked = true;

			doc.XmlConfigOpen(true);
			for(int i=0;i<16;i++)
			{
				doc.config.SetParamInt("Int_CommOnline",0,i);
			}

			doc.XmlModulesOpen();
			for(int i=0;i<16;i++)
			{
				doc.XmlDatOpen(i,true,"");
			}
			doc.XmlCADOpen(true);


			for(int i=0;i<doc.nWndCount;i++)
			{
				wndUsr[i] = new WndUsr(this,doc,sys,i);
			}

			wndDevList = new WndDevList(this,doc,sys);
			for(int i=0;i<16;i++)
			{
				port[i] = new Port(this,doc,sys,i);
			}

			MenuUpdate();
			Application.EnableVisualStyles();
		}

		private void OnShown(object sender, System.EventArgs e)
		{
			// Restores the saved frame rectangle unless any edge is negative, in which case it
			// falls back to 1000 by 650 at (10,10).
			if(doc.config.GetParamRect("Rect_App").Left<0 
				|| doc.config.GetParamRect("Rect_App").Right<0
				|| doc.config.GetParamRect("Rect_App").Top<0
				|| doc.config.GetParamRect("Rect_App").Bottom<0)
			{
				this.Location = new Point(10,10);
				this.Size = new Size(1000,650);			
			}
			else
			{
				this.Location = doc.config.GetParamRect("Rect_App").Location;
				this.Size = doc.config.GetParamRect("Rect_App").Size;			
			}
			MenuUpdate();
			// Welcome dialogs run modally before and after the serial connection attempt, so the
			// device list is shown only after both close.
			DlgWelcome dlgWelcome;
            dlgWelcome = new DlgWelcome(this,1);
            dlgWelcome.ShowDialog();
            SerialConnect();
            dlgWelcome = new DlgWelcome(this, 4);
            dlgWelcome.ShowDialog();
            if (doc.strDevMasterPassword == "")
            {
                doc.nSecurityLevel = 2;
            }
            MenuUpdate();
			wndDevList.Show();
		}
		private void OnMenuWndShowAll(object sender, System.EventArgs e)
		{
			WndShowAll();
		}
		private void OnSetupMenuCloseAll(object sender, System.EventArgs e)
		{
			WndCloseAll();
		}
		/// <summary>
		/// Pastes a window from the "XConsole" clipboard format: a flat list of groups, each a
		/// control type followed by that control's parameters. A new window is created first, and
		/// each new control's parameter count decides how many entries it consumes; a type with 3
		/// parameters uses 4 entries. An invalid type, or a failing control creation, ends the
		/// parse.
		/// </summary>
		private void OnMenuSetupWndPaste(object sender, System.EventArgs e)
		{
			int i,j;
			IDataObject	itemData = Clipboard.GetDataObject();
			ArrayList array = (ArrayList)itemData.GetData("XConsole");
			doc.WndNew();
			try
			{
				i = 0;
				while(i<array.Count)
				{
					if(ctlInfo.StrTypeValid((string)array[i]))
					{
						if(doc.CtlNew(
							doc.nWndCount-1,
							(string)array[i]))
						{
							for(j=0;j<doc.ctl[doc.CtlCount()-1].strParam.Count;j++)
							{
								doc.ctl[doc.CtlCount()-1].strParam[j] = (string)array[i+j+1];
							}
							i += j+1;
						}
						else
						{
							break;
						}
					}
					else
					{
						DlgMsgBox dlgMsgBox = new DlgMsgBox ("Clipboard Paste Error" , "Error" , Color.Red,1) ;
						dlgMsgBox.ShowDialog();
						break;
					}
				}
				WndShow(doc.nWndCount-1);
			}
			catch(Exception)
			{
				DlgMsgBox dlgMsgBox = new DlgMsgBox ("Clipboard Paste Error!" , "Error" , Color.Red,1) ;
				dlgMsgBox.ShowDialog();
			}
		}
		/// <summary>
		/// After a backup warning, switches to design mode by setting doc.bSetup, closing every
		/// window and disabling the Operation item.
		/// </summary>
		private void OnMenuCAD(object sender, System.EventArgs e)
		{
			DlgMsgBox dlgMsgBox = new DlgMsgBox ("Make sure to backup CAD file before proceeding. Proceed?" , "Warning" , Color.Red,1) ;
			if(dlgMsgBox.ShowDialog() == DialogResult.OK)
			{
				doc.bSetup = true;
				menuModeCAD.Checked = true;
				menuModeOperation.Checked = false;
				menuCAD.Enabled = true;
				WndCloseAll();			
				menuCAD.Enabled = true;
				menuModeOperation.Enabled = false;
				this.Invalidate(true);
			}
		}
		/// <summary>
		/// Returns to operation mode and gives every window a fixed dialog border.
		/// </summary>
		private void OnMenuOperation(object sender, System.EventArgs e)
		{
			doc.bSetup = false;
			menuModeCAD.Checked = false;
			menuModeOperation.Checked = true;
			menuCAD.Enabled = false;
			for(int i=0;i<doc.nWndCount;i++)
			{
				wndUsr[i].FormBorderStyle = FormBorderStyle.FixedDialog;
			}
			menuCAD.Enabled = false;
			this.Invalidate(true);
		}

		private void menuSetupFileNew_Click(object sender, System.EventArgs e)
		{
			DlgMsgBox dlgMsgBox = new DlgMsgBox ("All CAD data will be lost. Please backup file first. Proceed?" , "Warning" , Color.Red,1) ;
			if(dlgMsgBox.ShowDialog() == DialogResult.OK)
			{
				WndCloseAll();
				// Only the window count is reset; the layout entries beyond it are left in the
				// document.
				doc.nWndCount = 0;
			}
		}
		private void menuSetupFileOpen_Click(object sender, System.EventArgs e)
		{
			WndCloseAll();
			doc.XmlCADOpen(false);
		}

		private void menuSetupFileSave_Click(object sender, System.EventArgs e)
		{
			doc.XmlCADSave(false);
		}
		private void OnMenuSetupWndNew(object sender, System.EventArgs e)
		{
            if (doc.WndNew())
            {
                WndShow(doc.nWndCount - 1);
            }
		}
		/// <summary>
		/// The fixed factory password grants level 3, the device master password level 2, and
		/// anything else level 0 with an error. Then each device up to Int_DevMax receives a lock
		/// value: 1 below level 2, 0 otherwise. A cancelled dialog sends nothing and returns false.
		/// </summary>
		public bool MenuLogOn()
		{
			int			i;
			bool bState=false;
			string strPassword="";
			DlgSetupLogon dlgLogon = new DlgSetupLogon();
			if(dlgLogon.ShowDialog() ==DialogResult.OK)
			{
				strPassword = dlgLogon.textBoxPassword.Text;
				if(strPassword=="<FACTORY_PASSWORD>")
				{
					doc.nSecurityLevel=3;
					bState=true;
				}
				else if(strPassword==doc.strDevMasterPassword)
				{
					doc.nSecurityLevel=2;
					bState=true;
				}
				else
				{
					doc.nSecurityLevel = 0;
					DlgMsgBox dlgMsgBox = new DlgMsgBox ("Password entered is different from the device" , "Error" , Color.Red,0) ;
					dlgMsgBox.ShowDialog();
					bState=false;
				}
				int nKeyLockVal=0;
				if(doc.nSecurityLevel<2)
				{
					nKeyLockVal = 1;
				}
				for(i=0;i<doc.config.GetParamInt("Int_DevMax");i++)
				{
					Send(true,"%Lb0",i,-1,-1,-1,-1,nKeyLockVal);
				}
			}
            else
            {
                bState = false;
            }
			MenuUpdate();
			this.Invalidate(true);
			return bState;
		}

		private void OnMenuLogOn(object sender, System.EventArgs e)
		{
			MenuLogOn();
		}
		/// <summary>
		/// Loads the communication settings for 16 devices into the dialog and probes 256 serial
		/// port names for availability. On OK it writes them back to the configuration, which takes
		/// effect only after restart.
		/// </summary>
		private void MenuConnect()
		{
			int i;
			DlgSetupConnect	dlgSetupPortCon			= new DlgSetupConnect();		
			dlgSetupPortCon.nType = doc.config.GetParamInt("Int_CommType",0);
			for(i=0;i<16;i++)
			{
				if(doc.config.GetParamInt("Int_CommOnline",i)==1)
				{
					dlgSetupPortCon.bOnline[i]= true;
				}
				else
				{
					dlgSetupPortCon.bOnline[i] = false;
				}
				dlgSetupPortCon.nPort[i]	= doc.config.GetParamInt("Int_CommPort",i);
				dlgSetupPortCon.nIP[i,0]	= doc.config.GetParamInt("Int_CommIP1",i);
				dlgSetupPortCon.nIP[i,1]	= doc.config.GetParamInt("Int_CommIP2",i);
				dlgSetupPortCon.nIP[i,2]	= doc.config.GetParamInt("Int_CommIP3",i);
				dlgSetupPortCon.nIP[i,3]	= doc.config.GetParamInt("Int_CommIP4",i);
			}
			for(i=0;i<256;i++)
			{
				dlgSetupPortCon.bComPortAvailable[i] = PortCheck(i);
			}
			if(dlgSetupPortCon.ShowDialog() ==DialogResult.OK)
			{
				doc.config.SetParamInt("Int_CommType",0,dlgSetupPortCon.nType);
				for(i=0;i<16;i++)
				{
					if(dlgSetupPortCon.bOnline[i]==true)
					{
						doc.config.SetParamInt("Int_CommOnline",1,i);
					}
					else
					{
						doc.config.SetParamInt("Int_CommOnline",0,i);
					}
					doc.config.SetParamInt("Int_CommPort",dlgSetupPortCon.nPort[i],i);
					doc.config.SetParamInt("Int_CommIP1",dlgSetupPortCon.nIP[i,0],i);
					doc.config.SetParamInt("Int_CommIP2",dlgSetupPortCon.nIP[i,1],i);
					doc.config.SetParamInt("Int_CommIP3",dlgSetupPortCon.nIP[i,2],i);
					doc.config.SetParamInt("Int_CommIP4",dlgSetupPortCon.nIP[i,3],i);
				}
				RestartMsgBox();
			}
		}
		private void OnMenuConnect(object sender, System.EventArgs e)
		{
			MenuConnect();
		}
		private void OnMenuCopy(object sender, System.EventArgs e)
		{
			DlgSetupCopy dlgSetupCopy = new DlgSetupCopy(doc,sys,this);
			dlgSetupCopy.ShowDialog();
		}
		private void OnMenuLink(object sender, System.EventArgs e)
		{
			DlgSetupLink dlgSetupLink = new DlgSetupLink(doc,sys);
			dlgSetupLink.ShowDialog();
		}
		/// <summary>
		/// After confirmation, the new master password is padded or cut to 4 characters by
		/// sys.StrExpand, sent to each device up to Int_DevMax, and each device is force-synced
		/// afterwards.
		/// </summary>
		private void OnMenuSecurity(object sender, System.EventArgs e)
		{
			DlgMsgBox dlgMsgBox = new DlgMsgBox ("Please keep record of the password. Are you sure to proceed?" , "Warning" , Color.Red,1) ;
			if(dlgMsgBox.ShowDialog() == DialogResult.OK)
			{
				DlgSetupSecurity dlgSetupSecurity = new DlgSetupSecurity(doc,sys);
				if(dlgSetupSecurity.ShowDialog()==DialogResult.OK)
				{
					string str = sys.StrExpand(dlgSetupSecurity.textBoxMasterPassword.Text,4);
					for(int i=0;i<doc.config.GetParamInt("Int_DevMax");i++)
					{
						Send(true,"%LP0",i,-1,-1,-1,-1,str,4);
						UpSync(i,true);
					}
				}
			}
		}

		private void OnMenuLockDev(object sender, System.EventArgs e)
		{
			DlgSetupLockDev dlgLockDev = new DlgSetupLockDev(doc,sys,this);
			dlgLockDev.ShowDialog();
		}
		private void OnMenuLockSoft(object sender, System.EventArgs e)
		{
		}
		private void OnMenuTemp(object sender, System.EventArgs e)
		{
			DlgSetupTemp dlgTemp = new DlgSetupTemp(doc,sys);
			if(dlgTemp.ShowDialog() == DialogResult.OK)
			{
				WndDatUpdateAll();
			}
		}
		private void OnMenuAbout(object sender, System.EventArgs e)
		{
			DlgAbout dlgAbout = new DlgAbout(doc,sys);
			dlgAbout.ShowDialog();
		}
		/// <summary>
		/// In design mode, Cancel on the prompt skips saving; otherwise the frame rectangle,
		/// configuration and CAD layout are saved.
		/// </summary>
		private void OnClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
		{
			if (doc.bSetup)
			{
				DlgMsgBox dlgMsgBox = new DlgMsgBox ("Do you want to save the CAD and config files?" , "Confirm" , Color.Blue,1) ;

				if(dlgMsgBox.ShowDialog()==DialogResult.Cancel)
					return;
			}
			
			doc.config.SetParamRect("Rect_App",new Rectangle(this.Location,this.Size));
			doc.XmlConfigSave(true);
			doc.XmlCADSave(true);				
		}
		private void OnMenuDevice(object sender, System.EventArgs e)
		{
			DlgSetupDeviceList dlgListSetup = new DlgSetupDeviceList(doc,sys);
			if(dlgListSetup.ShowDialog() == DialogResult.OK)
			{
				// The combo index is zero-based, so index 0 stores a maximum of 1 device.
				doc.config.SetParamInt("Int_DevMax",dlgListSetup.comboBoxDevMax.SelectedIndex+1);

				RestartMsgBox();
			}
		}
		/// <summary>
		/// Requires the port of the device last opened through WndShow to be connected, then asks
		/// for two confirmations and an .img file before starting the port's upgrade.
		/// </summary>
		private void OnMenuUpgradeFirmware(object sender, System.EventArgs e)
		{
			if(port[nDev].bConnect)
			{
				DlgMsgBox dlgMsgBox = new DlgMsgBox ("Make sure to backup all data before proceeding. Are you sure to Continue?" , "Warning" , Color.Red,1) ;
				DlgMsgBox dlgMsgBox1 = new DlgMsgBox ("Do not turn off device while upgrading. Use RS232 when USB cannot perform the Upgrade. Continue?" , "Warning" , Color.Red,1) ;
				if(dlgMsgBox.ShowDialog() == DialogResult.OK)
				{
					if(dlgMsgBox1.ShowDialog()==DialogResult.OK)
					{
						OpenFileDialog myFileDialog= new OpenFileDialog();
						myFileDialog.Filter = "Firmware upgrade files (*.img)|*.img";
						if(myFileDialog.ShowDialog()==DialogResult.OK)
						{
							port[nDev].Upgrade(myFileDialog.FileName);
						}
					}
				}
			}
			else
			{
				DlgMsgBox dlgMsgBox = new DlgMsgBox ("Function not available in Offline Mode" , "Messsage" , Color.Blue,0) ;
				dlgMsgBox.ShowDialog();
			}
		}

		private void OnMenuFactory(object sender, System.EventArgs e)
		{
			DlgSetupFactory dlgFactory = new DlgSetupFactory(sys);
			dlgFactory.ShowDialog();
		}

		/// <summary>
		/// Opens Help.pdf from the startup folder with the system's default handler; any failure
		/// shows an error dialog.
		/// </summary>
		private void OnMenuHelp(object sender, System.EventArgs e)
		{
            try
            {
                Process myProcess = new Process();
                myProcess.StartInfo.FileName = Application.StartupPath + System.IO.Path.DirectorySeparatorChar + "Help.pdf";
                myProcess.StartInfo.CreateNoWindow = true;
                myProcess.Start();
            }

            catch
            {
                DlgMsgBox dlgMsgBox = new DlgMsgBox("Help file could not be opened", "Error", Color.Red, 0);
                dlgMsgBox.ShowDialog();
            }


		}

		/// <summary>
		/// Force-syncs every device up to Int_DevMax from its port.
		/// </summary>
		private void OnMenuSync(object sender, System.EventArgs e)
		{
			for(int i=0;i<doc.config.GetParamInt("Int_DevMax");i++)
			{
				UpSync(i,true);
			}
		}
		private void OnMenuOEMLock(object sender, System.EventArgs e)
		{
            if (doc.bPortConnect)
            {
                DlgSetupOEM dlgOEM = new DlgSetupOEM(doc, this);
                dlgOEM.ShowDialog();
            }
		}
		private void OnMenuConfigSave(object sender, System.EventArgs e)
		{
			doc.XmlConfigSave(false);
		}

		/// <summary>
		/// Reloading the configuration resets every device's online flag to 0, as OnLoad does.
		/// </summary>
		private void OnMenuConfigOpen(object sender, System.EventArgs e)
		{
			doc.XmlConfigOpen(false);
			for(int i=0;i<16;i++)
			{
				doc.config.SetParamInt("Int_CommOnline",0,i);
			}
		}

		private void OnMenuXPanel(object sender, System.EventArgs e)
		{
			DlgSetupXPanel dlgXPanel = new DlgSetupXPanel(sys, doc);
			dlgXPanel.ShowDialog();
		}
	}
}
