/*
 * Draws one console control and handles its input; StrType() picks the kind at run time: button,
 * group link, three fader variants, shuttle, level meter, label, up/down value editor, mixer
 * routing view or EQ/crossover response graph. Init resolves the target device, I/O, channel and
 * aux from doc and attaches the child text boxes, combo box and timers. SetDat and SetText push
 * values in, and OnPaint lays out and draws from shared rectangle fields. The mouse handlers
 * hit-test those same rectangles, so a click is read correctly only after a paint. Mouse, key and
 * timer handlers report changes through parent.ModCtlSignal, doc.DatSet or parent.TextClicked.
 */
using System;
using System.Collections;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace XConsole
{
	public class ModCtl : XConsole.ModCtlBase
	{
		/// <summary>
		/// Orientation switch read by FaderPos, every fader and editor layout, the knob hit-test
		/// and drag arithmetic, and the meter segment placement.
		/// </summary>
		public bool		bVertical	= true;

		/// <summary>
		/// Panel and text colours for the inactive state; Button and Link switch to the "On" pair
		/// when nDat is nonzero or the button is held down.
		/// </summary>
		public Color	colorOff	= Color.DarkGray;
		/// <summary>
		/// Active fill colour, also used for fader knobs, arrow buttons, scale ticks and
		/// highlighted labels.
		/// </summary>
		public Color	colorOn		= Color.Red;
		public Color	colorTextOff= Color.White;
		public Color	colorTextOn	= Color.White;

		/// <summary>
		/// Pixel sizes for fader layout: a horizontal fader reserves nFaderTextWidth at its left
		/// for the caption, the arrow buttons are nFaderArrowHeight deep along the track, and the
		/// max, min and null dots are nFaderDotSize square.
		/// </summary>
		private const int	nFaderTextWidth		=  80;
		private const int	nFaderArrowHeight	=  16;
		private const int	nFaderDotSize		=  10;

		/// <summary>
		/// Read from Str_Name only for Graph controls; the value "%V_GEQ" hides the parametric
		/// bands and the crossover from the plot, its markers and its mouse handling.
		/// </summary>
		private string		strCtlName;

		/// <summary>
		/// Target address resolved by Init and passed to every doc.DatGet/DatSet call; each is
		/// clamped to zero or above there.
		/// </summary>
		public int		nDev;
		public int		nIO;
		public int		nCh;
		public int		nAux;

		/// <summary>
		/// Inner drawing rectangle; recomputed by OnSizeChanged for Fader, Label and Editer and by
		/// OnPaint for the other kinds, so its value depends on which ran last.
		/// </summary>
		private Rectangle		rectWnd;	// Original Rectangle
		/// <summary>
		/// In-place editor for Fader, Label and Editer; the Ms, M and Ft boxes belong only to
		/// DelayFader and show the delay value and its converted distances.
		/// </summary>
		public TextBox			textBox;
		public TextBox			textBoxMs;
		public TextBox			textBoxM;
		public TextBox			textBoxFt;
		public ComboBox			comboBox;
		private IContainer		components;

		/// <summary>
		/// Current value, kept in 0..nDatMax by SetDat, the drag and arrow code. nDatOld starts at
		/// -1 so the first SetDat always applies, even when nNum equals the initial nDat of 0.
		/// </summary>
		public int		nDat;
		public int		nDatOld		= -1;
		public int		nDatMax		= 1;
		public bool		bHighlight;
		public bool		bTextModified;
		public bool		bTextClicked;
		public int		nTextLength;
		/// <summary>
		/// strNameOld starts as "-" so it differs from strName, which forces the first SetText call
		/// to apply, even for an empty string.
		/// </summary>
		public string	strName		= "";
		public string	strNameOld	= "-";
		/// <summary>
		/// Set to true by OnTextChanged and to false by SetText, so it reads true only while the
		/// user's own typing is in the box.
		/// </summary>
		public bool		bTextEntry	= true;
		/// <summary>
		/// Caption area; OnSizeChanged sets it and textBox follows it, and OnMouseDown hit-tests it
		/// to start text entry.
		/// </summary>
		private Rectangle	rectText	= new Rectangle(1,1,1,1);
		private int			nTextHeight	= 20;

		private Rectangle	rectTextStr	= new Rectangle(1,1,1,1);

		/// <summary>
		/// nTimerCtr counts timer0 ticks to speed up auto-repeat. nCount is the number of shuttle
		/// buttons or meter segments drawn.
		/// </summary>
		public  int			nTimerCtr;
		public  int			nCount		= 1;
		/// <summary>
		/// timer0 auto-repeats arrow and shuttle presses and, for Graph, sets bTimeOut every 50 ms
		/// to throttle drag updates; timer1 resends the dragged fader value every 10 ms.
		/// </summary>
		private Timer		timer0;
		private Timer		timer1;
		private bool		bKeyShift;
		private bool		bKeyCtl;

		/// <summary>
		/// bBtnExpand is set by Init when a Button has a non-empty Str_ChildID. bBtnPressed draws
		/// the button sunken between mouse down and release.
		/// </summary>
		public bool		bBtnExpand;
		public bool		bBtnPressed;

		/// <summary>
		/// Fader geometry recomputed on each paint; the mouse handlers hit-test these rectangles,
		/// and Editer reuses the two arrow rectangles for its up/down buttons.
		/// </summary>
		private Rectangle	rectFader			= new Rectangle(1,1,1,1);
		private Rectangle	rectFaderUpArrow	= new Rectangle(1,1,1,1);
		private Rectangle	rectFaderDownArrow	= new Rectangle(1,1,1,1);
		private Rectangle	rectFaderMax		= new Rectangle(1,1,1,1);
		/// <summary>
		/// Value a click on the null dot jumps to, taken from doc.ModDatDefault in Init; the dot is
		/// drawn only when it is above zero.
		/// </summary>
		public	int			nFaderDatNull;
		private Rectangle	rectFaderNull		= new Rectangle(1,1,1,1);
		private Rectangle	rectFaderMin		= new Rectangle(1,1,1,1);
		/// <summary>
		/// Knob size along the track, set in OnPaint (32, or the full track width for FaderA);
		/// FaderPos uses it, so fader positions are wrong until the first paint.
		/// </summary>
		private int			nFaderKnobLength;
		/// <summary>
		/// Capture flags set by OnMouseDown, read by OnMouseMove, the timers and OnPaint, and
		/// cleared together by OnMouseUp.
		/// </summary>
		public bool			bFaderKnobCapture;
		public bool			bFaderUpCapture;
		public bool			bFaderDownCapture;
		public bool			bFaderMaxCapture;
		public bool			bFaderMinCapture;
		public bool			bFaderNullCapture;

		private Rectangle	rectGroup	= new Rectangle(1,1,1,1);
		/// <summary>
		/// Width of one shuttle column, recomputed as rectWnd.Width / nCount on each paint and used
		/// by OnMouseDown to turn a click x into a button number.
		/// </summary>
		private int			nShuttleBtnWidth = 10;
		private bool		bShuttleCapture;

		private Rectangle	rectMeter	= new Rectangle(1,1,1,1);

		public int			nFocusID;
		public int			nFocusLeft;
		public int			nFocusRight;
		public int			nFocusUp;
		public int			nFocusDown;

		/// <summary>
		/// True when Init filled the combo box with a Label's module selections; nComboxCount is
		/// then the item count and the upper bound OnEnter checks before selecting a value.
		/// </summary>
		private bool		bTypeSelection;
		private int			nComboxCount;

		/// <summary>
		/// Parameter cache for the graph, indexed [channel 0..7, band]. Bands 0..7 are the
		/// parametric EQ and 8..38 the graphic EQ. The crossover arrays hold two entries, and
		/// GraphGetEQPlot treats entry 0 as high-pass and entry 1 as low-pass.
		/// </summary>
		private int		[,]	nEQType		= new int		[ 8, 39];
		private double	[,]	nEQLevel	= new double	[ 8, 39];
		private double	[,]	nEQFreq		= new double	[ 8, 39];
		private double	[,]	nEQBand		= new double	[ 8, 39];
		private int		[,]	nEQBypass	= new int		[ 8, 39];
		private int		[,]	nXType		= new int		[ 8,  2];
		private double	[,]	nXFreq		= new double	[ 8,  2];
		private int		[,]	nXSlope		= new int		[ 8,  2];
		private int		[,]	nXFIRType	= new int		[ 8,  2];
		private double	[,]	nXFIRFreq	= new double	[ 8,  2];
		/// <summary>
		/// Snapshot from the previous GraphGetParam call, used only to detect changes. These start
		/// at zero, so the first read of any nonzero value counts as a change.
		/// </summary>
		private int		[,]	nEQTypeOld	= new int		[ 8, 39];
		private double	[,]	nEQLevelOld	= new double	[ 8, 39];
		private double	[,]	nEQFreqOld	= new double	[ 8, 39];
		private double	[,]	nEQBandOld	= new double	[ 8, 39];
		private int		[,]	nEQBypassOld= new int		[ 8, 39];
		private int		[,]	nXTypeOld	= new int		[ 8,  2];
		private double	[,]	nXFreqOld	= new double	[ 8,  2];
		private int		[,]	nXSlopeOld	= new int		[ 8,  2];
		private int		[,]	nXFIRTypeOld= new int		[ 8,  2];
		private double	[,]	nXFIRFreqOld= new double	[ 8,  2];

		/// <summary>
		/// Graph drag state: bEQCtl and bXCtl select a marker, the Freq flags drag its position,
		/// and the Band and Slope flags drag its width handles. OnMouseMove reads these flags and
		/// OnMouseUp clears the drag flags.
		/// </summary>
		private bool		bEQCtl;
		private bool		bEQCtlFreq;
		private bool		bEQCtlBand;
		private bool		bXCtl;
		private bool		bXCtlFreq;
		private bool		bXCtlSlope;
		/// <summary>
		/// Selected EQ band (0..38) and crossover side (0 or 1); OnPaint draws width handles only
		/// around the selected marker.
		/// </summary>
		public  int			nEQCtlNum;
		public  int			nXCtlNum;

		public	int			nPlotCount = 2;

		/// <summary>
		/// Marker rectangles placed by OnPaint and hit-tested by OnMouseDown; entries beyond
		/// nEQCount keep their default empty rectangle.
		/// </summary>
		public	Rectangle[]	rectEQCtl	= new Rectangle[39];
		public	Rectangle[]	rectXCtl	= new Rectangle[2];

		/// <summary>
		/// Plot area inside the graph margins; its width sets how many frequency points
		/// GraphGetEQPlot computes.
		/// </summary>
		private	Rectangle	rectPlot;
		private int			nEQCount;

		/// <summary>
		/// Pixels per factor of ten in frequency, so x = log10(f/20) * nWidthOct; at x = nWidthOct
		/// the frequency is 200.
		/// </summary>
		private int			nWidthOct;

		/// <summary>
		/// Y pixel of the 0 dB line, used as the reference when a drag turns the mouse height back
		/// into an EQ level.
		/// </summary>
		private int			nNullY;

		/// <summary>
		/// One value per plot column: summed magnitude in dB and phase in radians, rebuilt by each
		/// GraphGetEQPlot call.
		/// </summary>
		ArrayList			nPlotMag	= new ArrayList();
		ArrayList			nPlotPhase	= new ArrayList();

		/// <summary>
		/// Set by each timer0 tick on a Graph and cleared by OnMouseMove, so drag updates reach doc
		/// at most once per tick.
		/// </summary>
		private bool		bTimeOut;

		/// <summary>
		/// Offset between the click and the marker centre, subtracted while dragging so the marker
		/// does not jump to the cursor.
		/// </summary>
		private Point		ptMouseDiff;

		/// <summary>
		/// Maps a module name to the parameter title used by the combo box in
		/// comboBox_SelectedIndexChanged and OnEnter.
		/// </summary>
		DatInfo				datInfo		= new DatInfo();

		//=========================================
		//== Constructor, Destructor, Parameters ==
		//=========================================
		#region Initialization
		public ModCtl
			(WndUsr _parent,Doc _doc,Sys _sys,int _nID)
			:base(_parent,_doc,_sys,_nID)
		{
			// Double buffering with all painting in OnPaint avoids flicker, since every paint
			// redraws the whole control.
			InitializeComponent();
			this.SetStyle(((ControlStyles.AllPaintingInWmPaint | 
				ControlStyles.UserPaint) | ControlStyles.DoubleBuffer), true);
		}

		/// <summary>
		/// The components container owns both timers, so disposing it stops and releases them.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.textBox = new System.Windows.Forms.TextBox();
			this.textBoxMs = new System.Windows.Forms.TextBox();
			this.textBoxM = new System.Windows.Forms.TextBox();
			this.textBoxFt = new System.Windows.Forms.TextBox();
			this.comboBox = new System.Windows.Forms.ComboBox();
			this.timer0 = new System.Windows.Forms.Timer(this.components);
			this.timer1 = new System.Windows.Forms.Timer(this.components);
			this.SuspendLayout();
			// 
			// textBox
			// 
			this.textBox.AcceptsReturn = true;
			this.textBox.Location = new System.Drawing.Point(0, 0);
			this.textBox.Name = "textBox";
			this.textBox.Size = new System.Drawing.Size(100, 20);
			this.textBox.TabIndex = 0;
			this.textBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this.textBox.Visible = false;
			this.textBox.TextChanged += new System.EventHandler(this.OnTextChanged);
			this.textBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnTextKeyDown);
			// 
			// textBoxMs
			// 
			this.textBoxMs.AcceptsReturn = true;
			this.textBoxMs.Location = new System.Drawing.Point(0, 0);
			this.textBoxMs.Name = "textBoxMs";
			this.textBoxMs.Size = new System.Drawing.Size(100, 20);
			this.textBoxMs.TabIndex = 10;
			this.textBoxMs.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this.textBoxMs.Visible = true;
			this.textBoxMs.TextChanged += new System.EventHandler(this.OnTextChanged);
			this.textBoxMs.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnTextKeyDown);
			this.textBoxMs.Enter += new System.EventHandler(this.textBoxDelay_Enter);
			// 
			// textBoxM
			// 
			this.textBoxM.AcceptsReturn = true;
			this.textBoxM.Location = new System.Drawing.Point(0, 0);
			this.textBoxM.Name = "textBoxM";
			this.textBoxM.Size = new System.Drawing.Size(100, 20);
			this.textBoxM.TabIndex = 11;
			this.textBoxM.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this.textBoxM.Visible = true;
			this.textBoxM.TextChanged += new System.EventHandler(this.OnTextChanged);
			this.textBoxM.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnTextKeyDown);
			this.textBoxM.Enter += new System.EventHandler(this.textBoxDelay_Enter);
			// 
			// textBoxFt
			// 
			this.textBoxFt.AcceptsReturn = true;
			this.textBoxFt.Location = new System.Drawing.Point(0, 0);
			this.textBoxFt.Name = "textBoxFt";
			this.textBoxFt.Size = new System.Drawing.Size(100, 20);
			this.textBoxFt.TabIndex = 12;
			this.textBoxFt.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this.textBoxFt.Visible = true;
			this.textBoxFt.TextChanged += new System.EventHandler(this.OnTextChanged);
			this.textBoxFt.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnTextKeyDown);
			this.textBoxFt.Enter += new System.EventHandler(this.textBoxDelay_Enter);
			// 
			// comboBox
			// 
			this.comboBox.FormattingEnabled = true;
			this.comboBox.Location = new System.Drawing.Point(0, 0);
			this.comboBox.Size = new System.Drawing.Size(100, 20);
			this.comboBox.TabIndex = 1;
			this.comboBox.Visible = false;
			this.comboBox.Font = new System.Drawing.Font("", 9.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((Byte)(134)));
			this.comboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			// 
			// timer0
			// 
			this.timer0.Tick += new System.EventHandler(this.OnTimer0);
			// 
			// timer1
			// 
			this.timer1.Tick += new System.EventHandler(this.OnTimer1);
			// 
			// ModCtl
			// 
			this.Cursor = System.Windows.Forms.Cursors.Default;
			this.BackColor = System.Drawing.Color.Transparent;
			this.Name = "ModCtl";
			this.Size = new System.Drawing.Size(112, 30);
			this.Load += new System.EventHandler(this.OnLoad);
			this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.OnMouseDown);
			this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.OnMouseMove);
			this.Paint += new System.Windows.Forms.PaintEventHandler(this.OnPaint);
			this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.OnMouseUp);
			this.SizeChanged += new System.EventHandler(this.OnSizeChanged);
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnKeyDown);
			this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.OnKeyUp);
			this.ResumeLayout(false);
			this.Enter += new EventHandler(this.OnEnter);
			this.Leave += new EventHandler(this.OnLeave);
		}
		#endregion

		/// <summary>
		/// Entering any of the three delay boxes selects this control in the parent, the same way a
		/// click on a caption does.
		/// </summary>
		private void textBoxDelay_Enter(object sender, EventArgs e)
		{	parent.TextClicked(nID);	}

		/// <summary>
		/// Reporting arrow keys as input keys keeps WinForms from using them to move focus, so
		/// OnKeyDown gets them and passes them to parent.ModCtlTab.
		/// </summary>
		protected override bool IsInputKey(Keys keyData)
		{
			switch(keyData)
			{
			case Keys.Left:	case Keys.Right:
			case Keys.Up:	case Keys.Down: return true;
			}

			return false;
		}

		public void Init(int _nCtlID,int _nDev,int _nIO,int _nCh,int _nAux)
		{
			// Configured target values take precedence. A negative value means unset, so the
			// caller's value is tried next and zero is the last fallback; for example -1 with _nCh
			// = 3 gives 3, and -1 with -1 gives 0.
			nCtlID	= _nCtlID;

			nDev	= doc.ctl[nCtlID].GetParamInt("Int_TargetDev");
			nIO		= doc.ctl[nCtlID].GetParamInt("Int_TargetIO");
			nCh		= doc.ctl[nCtlID].GetParamInt("Int_TargetCh");
			nAux	= doc.ctl[nCtlID].GetParamInt("Int_TargetAux");

			if(nDev < 0)	nDev = _nDev;
			if(nIO  < 0)	nIO  = _nIO ;
			if(nCh  < 0)	nCh  = _nCh ;
			if(nAux < 0)	nAux = _nAux;

			if(nDev < 0)	nDev = 0;
			if(nIO  < 0)	nIO  = 0;
			if(nCh  < 0)	nCh  = 0;
			if(nAux < 0)	nAux = 0;

			// A button with a child ID only marks itself expandable here.
			if(StrType()=="Button")	if(doc.ctl[nCtlID].GetParamStr("Str_ChildID") != "") bBtnExpand = true;
			if(StrType()=="Fader" || StrType()=="DelayFader")
			{
				// Faders start with the module's default as the null-dot value; timer1 runs at 10
				// ms so dragging sends values smoothly.
				nFaderDatNull		= doc.ModDatDefault(
										nDev,
										doc.ctl[nCtlID].GetParamStr("Str_Module"));
				timer1.Interval	= 10;
			}

			if(StrType()=="Graph")
			{
				strCtlName = doc.ctl[nCtlID].GetParamStr("Str_Name");
				// A 39-band cache (8 parametric plus 31 graphic) is used only for input-side
				// controls named "%V_GEQ" on the XD or XP products; all others plot 8 bands.
				if(
					(doc.strProduct[nDev] == "XD" || doc.strProduct[nDev] == "XP") &&
					nIO == 0 && strCtlName == "%V_GEQ")
				{
					nEQCount = 39;
				}
				else
				{
					nEQCount = 8;
				}

				// Marks this channel for plotting and starts a 50 ms timer0 that throttles drag
				// handling in OnMouseMove.
				doc.bGraphPlotCh[nCh]	= true;
				timer0.Enabled			= true;
				timer0.Interval			= 50;
				timer0.Start();
			}

			// Only the text-bearing kinds keep textBox as a child; removing it elsewhere keeps it
			// from taking focus or drawing.
			if(StrType()=="Fader" || StrType()=="Label" || StrType()=="Editer")
			{	this.Controls.Add(textBox);	}
			else
			{	this.Controls.Remove(textBox);	}

			if(StrType()=="DelayFader")
			{
				this.Controls.Add(textBoxMs);
				this.Controls.Add(textBoxM);
				this.Controls.Add(textBoxFt);
			}
			else
			{
				this.Controls.Remove(textBoxMs);
				this.Controls.Remove(textBoxM);
				this.Controls.Remove(textBoxFt);
			}

			if(StrType()=="Link")
			{
				int		i;
				int		nIdx = 0;
				string	t;
				string	strModule = parent.ModGetCtlStr(nID,"Str_Module");

				// The combo box is filled only once: index 0 is "None" and 1..8 are "Group
				// 1".."Group 8", matching the stored link index.
				if(comboBox.Items.Count <= 0)
				{
					comboBox.Items.Add("None");
					for(i=0;i<8;i++)
						comboBox.Items.Add("Group "+Convert.ToString(i+1));

					comboBox.SelectedIndex = 0;
				}

				// Config key pattern: device 0, input side, LVL0 reads "Int_Link_Dev0_In_Gain" for
				// channel nCh.
				if(nIO == 0)	t = "_In_";
				else			t = "_Out_";
				if(strModule.Equals("LVL0"))
					nIdx = doc.config.GetParamInt("Int_Link_Dev"+nDev.ToString()+t+"Gain",nCh);
				else if(strModule.Equals("MUT0"))
					nIdx = doc.config.GetParamInt("Int_Link_Dev"+nDev.ToString()+t+"Mute",nCh);
				else if(strModule.Equals("POL0"))
					nIdx = doc.config.GetParamInt("Int_Link_Dev"+nDev.ToString()+t+"Pol",nCh);
				else if(strModule.Equals("DLY3"))
					nIdx = doc.config.GetParamInt("Int_Link_Dev"+nDev.ToString()+t+"Delay",nCh);
				else if(strModule.Equals("EQL0"))
					nIdx = doc.config.GetParamInt("Int_Link_Dev"+nDev.ToString()+t+"EQ",nCh);
				else if(strModule.Equals("EQL1"))
					nIdx = doc.config.GetParamInt("Int_Link_Dev"+nDev.ToString()+t+"GEQ",nCh);
				else if(strModule.Equals("XRT0"))
					nIdx = doc.config.GetParamInt("Int_Link_Dev"+nDev.ToString()+t+"XOver",nCh);
				else if(strModule.Equals("CMT0"))
					nIdx = doc.config.GetParamInt("Int_Link_Dev"+nDev.ToString()+t+"Comp",nCh);
				else if(strModule.Equals("LMT0"))
					nIdx = doc.config.GetParamInt("Int_Link_Dev"+nDev.ToString()+t+"Limit",nCh);
				else if(strModule.Equals("MIX0"))
					nIdx = doc.config.GetParamInt("Int_Link_Dev"+nDev.ToString()+t+"Mix",nCh);
				// Only 0..8 are valid group indexes; any other stored value leaves the current
				// selection (initially "None").
				if(nIdx >= 0 && nIdx <= 8) comboBox.SelectedIndex = nIdx;

				this.Controls.Add(comboBox);
				// The combo box is shown only outside setup mode.
				if(!doc.bSetup)	comboBox.Visible = true;
				// This handler runs on each Init call for a Link control.
				comboBox.SelectedIndexChanged += new EventHandler(comboBox_SelectedIndexChanged);
			}

			else if(StrType()=="Label")
			{
				int		i,nSelectionCount;
				string	t0	= "";
				string	t1	= "";
				string	strModule = parent.ModGetCtlStr(nID,"Str_Module");
				
				// Built once, and only for modules other than NCH0 that report more than one
				// selection; each item is an optional "1:" prefix (CMX0 only), the selection text
				// and the module's Str_Unit.
				if(comboBox.Items.Count <= 0 && strModule != "NCH0")
				{
					int nIdx = doc.ModIdx(strModule);
					if(nIdx >= 0)
					{
					nSelectionCount = doc.mod[nIdx].SelectionCount();
					if(nSelectionCount > 1)
					{
						bTypeSelection = true;
						nComboxCount = nSelectionCount;

						if(strModule == "CMX0")
						{t0 = "1:";}

						t1 = doc.mod[nIdx].GetParamStr("Str_Unit");

						for(i=0;i<nSelectionCount;i++)
							comboBox.Items.Add(
								t0+
								doc.mod[nIdx].GetSelectionStr(i)+
								t1);

						this.Controls.Add(comboBox);
						// A smaller font than the 9.5 pt set in InitializeComponent.
						comboBox.Font = new System.Drawing.Font("", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((Byte)(134)));
					} } }
			}
			else	this.Controls.Remove(comboBox);
		}

		public void SetDat(int nNum)
		{
			// Runs when the value changed or the last one was never accepted. An out-of-range nNum
			// is ignored without a change: with nDatMax = 100, 101 and -1 both leave nDat as it
			// was.
			if(nNum != nDat || nDat != nDatOld)
			{
				if(nNum >= 0 && nNum <= nDatMax)
				{
					nDat	= nNum;
					nDatOld	= nDat;
					this.Invalidate();
					// A Button repaints at once instead of waiting for the next paint.
					if(StrType()=="Button")	this.Update();

					if(StrType()=="DelayFader")
					{
						// Speed from Int_DelayTemp: at 20 this is sqrt(400.4 * 293.15), about
						// 342.6. With nDat = 960 the distance is 960 * 342.6 / 96000, about 3.43
						// m; times 100 / 2.54 / 12 that is about 11.24 ft.
						double speedOfSound =
							Math.Pow(400.4d*(273.15d+(double)doc.config.GetParamInt("Int_DelayTemp")), 1d/2d);
						
						textBoxM.Text =
							sys.NumToStr(nDat*speedOfSound/96000d, 2)+" m";
						textBoxFt.Text =
							sys.NumToStr((nDat*speedOfSound/96000d)*(100d/2.54d/12d), 2)+" ft";
					}
				}
			}
		}

		public void SetText(string str)
		{
			// A null string is ignored.
			if(str == null) return;

			// Applies only when the text changed or the last one was never applied.
			if(str != strName || strName != strNameOld)
			{
				strName		= str;
				strNameOld	= strName;
				if(StrType()=="Fader" || StrType()=="Label" || StrType()=="Editer")
				{
					bTextEntry = false;

					// Shows only the text after the first colon: "Gain:-3.0" shows "-3.0". With no
					// colon, IndexOf gives -1 and the whole string is kept; a trailing colon also
					// keeps the whole string, since nothing follows it.
					int nColonPos = str.IndexOf(':');
					if(nColonPos+1 < str.Length)
					{	textBox.Text = str.Substring(nColonPos + 1);	}
					else
					{	textBox.Text = str;	}
				}
				else if(StrType()=="DelayFader")
				{
					bTextEntry = false;

					int nColonPos = str.IndexOf(':');
					if(nColonPos+1 < str.Length)
					{	textBoxMs.Text = str.Substring(nColonPos + 1);	}
					else
					{	textBoxMs.Text = str;	}
				}

				this.Invalidate();
			}
			// Always closes the editor and clears the modified flag, even when the text did not
			// change, so a pushed value ends any pending edit.
			textBox.Visible	= false;
			bTextModified	= false;
		}

		public void SetDelayMText(string str)
		{	textBoxM.Text = str;	}

		public void SetDelayFtText(string str)
		{	textBoxFt.Text = str;	}

		public void TextClicked()
		{
			// A zero nTextLength means the control is not editable, so no editor opens.
			if(nTextLength != 0)
			{
				textBox.MaxLength	= nTextLength;
				textBox.Visible		= true;
				textBox.Focus();
				textBox.SelectAll();
			}
		}

		public void BtnRelease()
		{
			// Paints the raised state at once, so the release shows even if a long operation
			// follows.
			bBtnPressed = false;
			this.Invalidate();
			this.Update();
		}
		#endregion
		
		//=============
		//== Methods ==
		//=============
		#region Methods
		private int FaderPos(double _nDat)
		{
			// A zero or negative maximum is replaced by 1 in the field itself, so later divisions
			// by nDatMax are safe. Vertical: track 200 high, knob 32, max 100, top 50, value 25
			// gives (168 * 75 / 100 + 1) + 16 + 50 = 193; higher values sit higher. Horizontal
			// grows rightward from the left edge plus half a knob.
			if(nDatMax <= 0) nDatMax = 1;

			if(bVertical)
				return	(int)(
						(
						((double)rectFader.Height-(double)nFaderKnobLength)*
						(nDatMax-_nDat)/(double)nDatMax
						) + 1d ) + nFaderKnobLength/2 + rectFader.Top;
			else
				return	(int)(
						(
						((double)rectFader.Width -(double)nFaderKnobLength)*
						_nDat/(double)nDatMax
						) ) + nFaderKnobLength/2 + rectFader.Left;
		}

		private bool GraphGetParam(int _nCh)
		{
			// Reads every band and both crossover sides for one channel into the cache. It returns
			// true when any value differs from the previous snapshot and updates that snapshot as
			// it goes.
			int		i;
			bool	b = false;
			for(i=0;i<39;i++)
			{
				// Parametric bands come from the EQT0/EQL0/EQF0/EQB0/EQb0 arrays at band index i.
				if(i < 8)
				{
					nEQType[_nCh,i]		= doc.DatGet(	"Int_EQT0",nDev,nIO,_nCh,i);
					nEQLevel[_nCh,i]	= doc.DatGetUsr(
											"Int_EQL0",nDev,nIO,_nCh,i);
					nEQFreq[_nCh,i]		= doc.DatGetUsr(
											"Int_EQF0",nDev,nIO,_nCh,i);
					nEQBand[_nCh,i]		= doc.DatGetUsr(
											"Int_EQB0",nDev,nIO,_nCh,i);
					nEQBypass[_nCh,i]	= doc.DatGet(
											"Int_EQb0",nDev,nIO,_nCh,i);
				}
				else
				{
					// Graphic bands use type 0, a fixed 0.33 bandwidth and frequencies from
					// sys.nGEQFreq. Every graphic band shares the one bypass flag at index 0 of
					// Int_EQb1.
					nEQType[_nCh,i]		= 0;
					nEQLevel[_nCh,i]	= doc.DatGetUsr(
											"Int_EQL1",nDev,nIO,_nCh,i-8);
					nEQFreq[_nCh,i]		= sys.nGEQFreq[i-8];
					nEQBand[_nCh,i]		= 0.33d;
					nEQBypass[_nCh,i]	= doc.DatGet(
											"Int_EQb1",nDev,nIO,_nCh,0);
				}

				// Any difference sets the result to true but does not stop the loop, so the whole
				// snapshot is always brought up to date.
				if(nEQTypeOld[_nCh,i] != nEQType[_nCh,i])
				{
					nEQTypeOld[_nCh,i] = nEQType[_nCh,i];
					b = true;
				}
				if(nEQFreqOld[_nCh,i] != nEQFreq[_nCh,i])
				{
					nEQFreqOld[_nCh,i] = nEQFreq[_nCh,i];
					b = true;
				}
				if(nEQLevelOld[_nCh,i] != nEQLevel[_nCh,i])
				{
					nEQLevelOld[_nCh,i] = nEQLevel[_nCh,i];
					b = true;
				}
				if(nEQBandOld[_nCh,i] != nEQBand[_nCh,i])
				{	
					nEQBandOld[_nCh,i] = nEQBand[_nCh,i];
					b = true;
				}
				if(nEQBypassOld[_nCh,i] != nEQBypass[_nCh,i])
				{	
					nEQBypassOld[_nCh,i] = nEQBypass[_nCh,i];
					b = true;
				}
			}
			for(i=0;i<2;i++)
			{
				nXType[_nCh,i]		= doc.DatGet(	"Int_XRT0",nDev,nIO,_nCh,i);
				nXFreq[_nCh,i]		= doc.DatGetUsr(
										"Int_XRF0",nDev,nIO,_nCh,i);
				nXSlope[_nCh,i]		= doc.DatGet(
										"Int_XRS0",nDev,nIO,_nCh,i);
				nXFIRType[_nCh,i]	= doc.DatGet(
										"Int_XFE0",nDev,nIO,_nCh,i);
				nXFIRFreq[_nCh,i]	= doc.DatGetUsr(
										"Int_XFF0",nDev,nIO,_nCh,i);
				if(nXTypeOld[_nCh,i] != nXType[_nCh,i])
				{
					nXTypeOld[_nCh,i] = nXType[_nCh,i];
					b = true;
				}
				if(nXFreqOld[_nCh,i] != nXFreq[_nCh,i])
				{	
					nXFreqOld[_nCh,i] = nXFreq[_nCh,i];
					b = true;
				}
				if(nXSlopeOld[_nCh,i] != nXSlope[_nCh,i])
				{	
					nXSlopeOld[_nCh,i] = nXSlope[_nCh,i];
					b = true;
				}
				if(nXFIRTypeOld[_nCh,i] != nXFIRType[_nCh,i])
				{	
					nXFIRTypeOld[_nCh,i] = nXFIRType[_nCh,i];
					b = true;
				}
				if(nXFIRFreqOld[_nCh,i] != nXFIRFreq[_nCh,i])
				{	
					nXFIRFreqOld[_nCh,i] = nXFIRFreq[_nCh,i];
					b = true;
				}
			}
			return b;
		}

		public void ScreenRedraw()
		{
			// Polled refresh: repaints only when the device parameters changed since the last
			// read.
			if(GraphGetParam(nCh))	this.Invalidate();
		}

		private void GraphGetEQPlot(int _nCh)
		{
			// Builds the channel's whole response curve. It turns each EQ band into normalised
			// biquad coefficients, builds the crossover sections, then evaluates everything at one
			// frequency per plot column, adding dB and phase across all sections.
			int		i,j;

			double	G,O,Q,cO,sO,_cO,_sO,A;
			double	b0,b1,a0,a1;
			double	a,Alpha,B,norm;
			double	nScale,nRadius;
			
			// Sized by nEQCount, so the 8-band case never touches the graphic-band entries.
			double	[]nEQb0		= new double[nEQCount];
			double	[]nEQb1		= new double[nEQCount];
			double	[]nEQb2		= new double[nEQCount];
			double	[]nEQa0		= new double[nEQCount];
			double	[]nEQa1		= new double[nEQCount];
			double	[]nEQa2		= new double[nEQCount];

			// Refreshes the cache first, so the curve uses current device values whether or not
			// they changed.
			GraphGetParam(_nCh);

			for(i=0;i<nEQCount;i++)
			{
				// G is 10^(dB/40), the square root of the linear gain: a 6 dB level gives about
				// 1.413.
				G	= Math.Pow(10d,nEQLevel[_nCh,i]/40d);
				// The band frequency as an angle, with 6.2832 as 2π. nDevSampling 0 gives a 48000
				// divisor and 1 gives 96000; 1000 Hz at 48000 is about 0.131 rad.
				O	= 6.2832d * nEQFreq[_nCh,i] /
					(doc.nDevSampling[nDev] * 48000 + 48000);
				sO	= Math.Sin(O);
				cO	= Math.Cos(O);
				// Converts bandwidth in octaves to Q: 1 octave gives sqrt(2) / (2 - 1) = 1.414,
				// and 0.33 octave gives about 4.36.
				Q	= Math.Pow(2d,nEQBand[_nCh,i]/2d);
				Q	/= (Math.Pow(2d,nEQBand[_nCh,i]) - 1d);
				A	= Math.Sqrt(G)/Q;


				// For a bell, boost and cut are mirror images. When a = G² ≥ 1 (level ≥ 0 dB) a
				// widens the numerator; for a cut its reciprocal widens the denominator instead,
				// so a +6 dB and a -6 dB bell have inverse responses.
				if(nEQType[_nCh,i] == 0)	// Bell
				{
					a = G*G;
					Alpha = Math.Tan(O/2);
					B = Alpha*Alpha;
					if(a >= 1)
					{
						norm =
							1d/
							(1 +1d/Q*Alpha
							   +B);
						nEQb0[i] =
							(1 +a/Q*Alpha
							   +B)*norm;
						nEQb1[i] =
							 2d*(B -1)*norm;
						nEQb2[i] =
							(1 -a/Q*Alpha
							   +B)*norm;
						nEQa2[i] =
							(1 -1d/Q*Alpha
							 +B)*norm;
					}
					else
					{
						a = 1/a;
						norm =
							1d/
							(1 +a/Q*Alpha
							   +B);
						nEQb0[i] =
							(1 +1d/Q*Alpha
							   +B)*norm;
						nEQb1[i] =
							 2d*(B -1)*norm;
						nEQb2[i] =
							(1 -1d/Q*Alpha
							   +B)*norm;
						nEQa2[i] =
							(1 -a/Q*Alpha
							 +B)*norm;
					}
					// The bell's linear terms are equal top and bottom, and a0 is already 1.
					nEQa1[i] = nEQb1[i];
					nEQa0[i] = 1d;
				}
				else if(nEQType[_nCh,i] == 1)	// Shelving 12db
				{	
					// Shelving types 1 and 2 use the same terms and differ only in the sign of the
					// cosine parts, which mirrors the shelf to the other end of the spectrum.
					_cO = G+1;	_sO = G-1;
					nEQb0[i] = G*(_cO - _sO*cO + A*sO);
					nEQb1[i] = 2*G*(_sO - _cO*cO);
					nEQb2[i] = G*(_cO - _sO*cO - A*sO);
					nEQa0[i] = _cO + _sO*cO + A*sO;
					nEQa1[i] = -2*(_sO + _cO*cO);
					nEQa2[i] = _cO + _sO*cO - A*sO;
				}

				else if(nEQType[_nCh,i] == 2)	// Shelving 12db
				{	
					_cO = G+1;	_sO = G-1;
					nEQb0[i] = G*(_cO + _sO*cO + A*sO);
					nEQb1[i] = -2*G*(_sO + _cO*cO);
					nEQb2[i] = G*(_cO + _sO*cO - A*sO);
					nEQa0[i] = _cO - _sO*cO + A*sO;
					nEQa1[i] = 2*(_sO - _cO*cO);
					nEQa2[i] = _cO - _sO*cO - A*sO;
				}

				else if(nEQType[_nCh,i] == 3)
				{
					// First-order section whose numerator is its denominator reversed: unit
					// magnitude at every frequency, so it changes only phase.
					Alpha = Math.Tan( (1.5708d+O)/2d );
					nEQa0[i] = 1;
					nEQa1[i] = -(cO-(sO/Alpha));
					nEQa2[i] = 0;
					nEQb0[i] = nEQa1[i];
					nEQb1[i] = 1;
					nEQb2[i] = 0;
				}
				else if(nEQType[_nCh,i] == 4)	// GEQ
				{	
					// The pole radius grows with Q and is scaled by frequency, then clamped
					// between 1 - nScale and just below 1 so the filter stays stable. The
					// numerator mirrors the denominator, so this section also has unit magnitude.
					nScale	= nEQFreq[_nCh,i]/32000d*0.6d+0.001d;
					nRadius	= Math.Log10(Q+0.5d)/1.86d*nScale+(1-nScale);
					if(nRadius < 1-nScale)	nRadius = 1-nScale;
					if(nRadius > 0.999999)	nRadius = 0.999999d;

					nEQa0[i] = 1;
					nEQa1[i] = -2*nRadius*Math.Cos(O);
					nEQa2[i] = nRadius*nRadius;
					nEQb0[i] = nEQa2[i];
					nEQb1[i] = nEQa1[i];
					nEQb2[i] = 1;
				}
				// Divides through by a0 so the leading denominator coefficient is 1; the frequency
				// sweep below relies on this and never reads nEQa0 again.
				nEQb0[i] /= nEQa0[i];
				nEQb1[i] /= nEQa0[i];
				nEQb2[i] /= nEQa0[i];
				nEQa1[i] /= nEQa0[i];
				nEQa2[i] /= nEQa0[i];
			}

			// Reference coefficient tables indexed by slope: each row is 16 values, four per
			// section for up to four sections, with a matching start gain per row in the
			// one-dimensional table. Rows of zeros are slopes with no second-order sections at
			// that position.
			double[] nXReg0LPF1 = {		0d, 0d, 0d, 1d,
										0d, 0d, 0d, 0d,
										0d, 0d, 0d, 0d,
										0d, 0d, 0d, 0d,
									   -0.17157287525381d, 0d, 1d, 2d,
										0d, 0d, 0d, 0d,
										0d, 0d, 0d, 0d,
										0d, 0d, 0d, 0d,
										0d, 0d, 0d, 0.99999355358615d, -0.33333333333333d, 0d, 1.00000644645541d, 2.00000644641385d,
										0d, 0d, 0d, 0d,
										0d, 0d, 0d, 0d,
									   -0.03956612989658d, 0d, 1.00022093312721d, 2.0002209087228d, -0.44646269217169d, 0d, 0.99977911567345d, 1.9997790912772d,
										0d, 0d, 0d, 0d,
										0d, 0d, 0d, 0d,
										0d, 0d, 0d, 0.99909115029337d, -0.10557280900008d, 0d, 1.00147283669477d, 2.001472008539d,
										-0.52786404500042d, 0d, 0.99943766799426d, 1.99943684116763d, 0d, 0d, 0d, 0d,
										-0.017332380121d, 0d, 1.00547998758214d, 2.0054699997854d, -0.17157287525381d, 0d, 0.99999448865228d, 1.99998454322776d,
										-0.58879070648086d, 0d, 0.9945553603536d, 1.99454545698684d, 0d, 0d, 0d, 0d,
										0d, 0d, 0d, 1.0073742906477d, -0.05209508360169d, 0d, 1.00918143375029d, 2.00912727891265d,
										-0.23191411347962d, 0d, 0.99671821350378d, 1.99666455600004d, -0.63596380597559d, 0d, 0.98688714181414d, 1.98683387443961d,
										-0.00970055653526d, 0d, 1.00014639027911d, 2.00026829614123d, -0.09201921045557d, 0d, 1.01573592035324d, 2.01561191281211d,
										-0.28570215445541d, 0d, 0.99985362335448d, 1.99973173916826d, -0.67351367771599d, 0d, 0.98450787035941d, 1.98438805187841d};

			double[] nXReg0LPF0 = {0.5d, 0.29289321881345d, 0.16666666666667d, 0.09398085143379d,
			0.05278640450004d, 0.02958822363866d, 0.01656529381997d, 0.00926728558409d};

			double[] nXReg0HPF1 = {		0d, 0d, 0d, 1d,
										0d, 0d, 0d, 0d,
										0d, 0d, 0d,	0d, 
										0d, 0d, 0d, 0d,
									   -0.07179676972449d, 0d, 1d, 2d,
										0d, 0d, 0d, 0d,
										0d, 0d, 0d, 0d,
										0d, 0d, 0d, 0d,
										0d, 0.03007827187305d, 0d, 1.00000387857164d, -0.16062275450442d, -0.03490952675204d, 0.9999961214434d, 1.99999612142836d,
										0d, 0d, 0d, 0d,
										0d, 0d, 0d, 0d,
										-0.0222795566903d, 0.05836254016518d, 0.99999998669674d, 2.0000000077272d, -0.23480373352421d, -0.07049567021299d, 1.00000001330326d, 1.99999999227281d,
										0d, 0d, 0d, 0d,
										0d, 0d, 0d, 0d,
										0d, 0.03818330354992d, 0d, 0.99932690480944d, -0.06016006273788d, 0.04351669452695d, 1.00108953360396d, 2.00108908055799d,
										-0.29545636012909d, -0.10247915491313d, 0.99958446768532d, 1.99958401463258d, 0d, 0d, 0d, 0d,
										-0.01160061056321d, 0.07528031736186d, 1.00000634204414d, 2.00001695033541d, -0.1001958707308d, 0.02504569644997d, 1.00325914082033d, 2.00324850500353d,
										-0.3456200289754d, -0.13054861015659d, 0.99674512527084d, 1.99673454466106d, 0d, 0d, 0d, 0d,
										0d, 0.04194497687261d, 0d, 0.99362893173158d, -0.03240015043829d, 0.0671414669925d, 1.01164767940731d, 2.01160608144291d,
										-0.13854757195486d, 0.00588148495324d, 1.00282009654651d, 2.00277886316429d, -0.38776582275944d, -0.15514175112202d, 0.99202691028051d, 1.99198612366122d,
										-0.00766516845325d, 0.08319248506883d, 1.00021142677972d, 2.00033343603152d, -0.05695654049672d, 0.05600881542157d, 1.01574443759679d, 2.01561979262407d,
										-0.17416444795019d, -0.01287740938279d, 0.99978869164355d, 1.99966667404518d, -0.42370748844835d, -0.17679082911154d, 0.98449953476383d, 1.98438009729923d};

			double[] nXReg0HPF0 = {0.5d, 0.26794919243112d, 0.14494659203348d, 0.07863751918265d, 
			0.04271674025391d, 0.02321932371665d, 0.01262600649202d, 0.00686731185442d};

			// nXRef holds the selected reference row and nXReg the coefficients IIR_CalCoef
			// computes from it. nXReg1 keeps five values per section for each side (room for
			// eight), in the layout the sweep reads.
			int		bc,cc,cnt0,cnt1,j4,ccf;
			double	dV0;
			bool	bHP;
			double[] nXReg		= new double[16];
			double[] nXRef		= new double[16];
			double[,] nXReg1	= new double[2,40];

			for(i=0;i<2;i++)
			{	
				// Type 0 means that side is off, so its sections are never built or plotted.
				if(nXType[_nCh,i] > 0)
				{
					j4 = nXSlope[_nCh,i];
					// Side 0 is computed as high-pass and side 1 as low-pass.
					if(i == 0)	bHP = true;
					else		bHP = false;

					if(nXType[_nCh,i] == 2)	// FIR
					{
						// The FIR type halves the slope index, then builds the same section chain
						// twice into consecutive slots. cnt1 restarts each pass, so both passes
						// read the same reference sections.
						j4 >>= 1;
						for(j=0;j<16;j++)	nXRef[j] = nXReg0LPF1[j4*16 + j];
						cnt0 = 0;

						for(cc=0;cc<2;cc++)
						{	
							cnt1 = 0;
							dV0 = nXReg0LPF0[j4];
							ccf = 0;
							// Second-order sections per pass: one for halved slopes 1 and 2, two
							// for 3, none otherwise, plus a first-order section whenever the
							// halved slope is even.
							if(j4 == 1 ||
								j4 == 2)	ccf = 1;
							else if(j4 == 3)ccf = 2;

							if(j4 % 2 == 0)
							{
								// Only the first section of a pass gets the table's start gain;
								// dV0 is reset to 1 after it, so later sections carry only their
								// own gain.
								dV0 *= IIR_CalCoef(nXReg,nXRef,cnt1,
									nXFreq[_nCh,i],bHP,true);
								XRegCopy(nXReg1,i,	cnt0,	dV0,nXReg,cnt1);
								cnt1 += 4;
								cnt0 += 5;
								dV0 = 1;
							}

							while(ccf-- > 0)
							{
								dV0 *= IIR_CalCoef(nXReg,nXRef,cnt1,nXFreq[_nCh,i],bHP,false);
								XRegCopy(nXReg1,i,	cnt0,	dV0,nXReg,cnt1);
								cnt1 += 4;
								cnt0 += 5;
								dV0 = 1;
							}
						}
					}
					else						// IIR Cascade
					{
						// Crossover type 1 reads the first table set and other types the second.
						if(nXType[_nCh,i] == 1)
						{
							for(j=0;j<16;j++)	nXRef[j] = nXReg0LPF1[j4*16 + j];
							dV0 = nXReg0LPF0[j4];
						}
						else
						{
							for(j=0;j<16;j++)	nXRef[j] = nXReg0HPF1[j4*16 + j];
							dV0 = nXReg0HPF0[j4];
						}
						cnt0 = 0;
						cnt1 = 0;
						// Slope 4: bc = 3; being even, one first-order section comes first and bc
						// drops to 2. That gives three sections, matching nC = (4 >> 1) + 1 in the
						// sweep.
						bc = (j4 >> 1)+1;

						if(j4 % 2 == 0)
						{
							dV0 *= IIR_CalCoef(nXReg,nXRef,cnt1,nXFreq[_nCh,i],bHP,true);
							XRegCopy(nXReg1,i,	cnt0,	dV0,nXReg,cnt1);
							cnt1 += 4;
							cnt0 += 5;
							bc--;
							dV0 = 1;
						}

						while(bc-- > 0)
						{
							dV0 *= IIR_CalCoef(nXReg,nXRef,cnt1,nXFreq[_nCh,i],bHP,false);
							XRegCopy(nXReg1,i,	cnt0,	dV0,nXReg,cnt1);
							cnt1 += 4;
							cnt0 += 5;
							dV0 = 1;
						}
					}
				}
			}

			// Rebuilt from scratch each time, so each list holds one entry per plot column.
			nPlotMag.Clear();
			nPlotPhase.Clear();

			// マグニチュートとフェーズの描画
			for(i=0;i<rectPlot.Width;i++)
			{
				// Frequency for column i: 20 Hz at column 0 and ten times higher every nWidthOct
				// columns.
				double	w2				= 20d*Math.Pow(10d,(double)i/(double)nWidthOct);
				double	G0				= 0;
				double	P0				= 0;

				for(j=0;j<nEQCount;j++)
				{
					if(j < 8)
					{
						// Parametric bands are skipped one by one when hidden, bypassed, locked or
						// on a "%V_GEQ" graph.
						if(!doc.bGraphPlotPEQ ||
							nEQBypass[_nCh,j] == 1 ||
							parent.ModLocked("EQL0",nIO,nAux) ||
							strCtlName == "%V_GEQ")
							continue;
					}
					else if(!doc.bGraphPlotGEQ ||
						nEQBypass[_nCh,j] == 1 ||
						parent.ModLocked("EQL1",nIO,nAux))
						break;

					O	= 6.2832d * w2 /
						(doc.nDevSampling[nDev] * 48000 + 48000);
					cO	= Math.Cos(O);
					_cO	= cO*cO;
					sO	= Math.Sin(O);

					_sO = sO*sO;
					// Evaluates each quadratic at angle O using cos²-sin² = cos 2O and 2·sin·cos =
					// sin 2O; b0/b1 and a0/a1 are the real and imaginary parts of numerator and
					// denominator.
					b0 = nEQb0[j]*(_cO-_sO)	+	nEQb1[j]*cO	+	nEQb2[j];
					b1 = (-2)*nEQb0[j]*cO*sO	-	nEQb1[j]*sO;
					a0 = _cO-_sO+	nEQa1[j]*cO	+	nEQa2[j];
					a1 = (-2)*cO*sO				-	nEQa1[j]*sO;

					// Sections in series multiply, so their dB and phase add. The phase term is
					// the numerator angle minus the denominator angle in one Atan2 call.
					if(doc.bGraphPlotMag)
					G0 += 20d*Math.Log10( Math.Sqrt(
						(b0*b0+b1*b1)/
						(a0*a0+a1*a1)) );

					if(doc.bGraphPlotPhase)
					P0 += Math.Atan2(
						-b0*a1+b1*a0,
						 b0*a0+b1*a1);
				}
				// Crossovers are plotted only when the device has Int_XRT0 for this channel, the
				// module is not locked and the graph is not "%V_GEQ".
				if(
					doc.IsDatExist("Int_XRT0",nDev,nIO,_nCh) &&
					!parent.ModLocked("XRT0",nIO,nAux) &&
					!(strCtlName == "%V_GEQ"))
				for(j=0;j<2;j++)
				{
					int nC = nXSlope[_nCh,j];
					// Sections to evaluate: (slope >> 1) + 1 for IIR types, and (slope >> 2) * 2 +
					// 2 for type 2, matching how many were built above.
					if(nXType[_nCh,j] != 2)		nC = (nC>>1)+1;
					else						nC = (nC>>2)*2+2;
					// When Int_XFE0 is set, a closed-form roll-off is drawn instead of the
					// sections. At w2 = XFF0 + 20 the term inside is 1 + 1, giving 10·log10(0.5),
					// about -3 dB; the exponent is XTP0 * 10 + 10.
					if(doc.DatGet("Int_XFE0",nDev,nIO,_nCh,j) > 0)
					{
						if(j == 0)
						G0 += 10d*Math.Log10(1/
						(1+Math.Pow((doc.DatGet("Int_XFF0",nDev,nIO,_nCh,0)+20)/w2,
							doc.DatGet("Int_XTP0",nDev,nIO,_nCh,0)*10+10)));
						else
						G0 += 10d*Math.Log10(1/
						(1+Math.Pow(w2/(doc.DatGet("Int_XFF0",nDev,nIO,_nCh,1)+20),
							doc.DatGet("Int_XTP0",nDev,nIO,_nCh,0)*10+10)));
					}
					else if(nXType[_nCh,j] > 0)
					{
						O	= 6.2832d * w2 /
						(doc.nDevSampling[nDev] * 48000 + 48000);
						cO	= Math.Cos(O);
						_cO	= cO*cO;
						sO	= Math.Sin(O);
						_sO	= sO*sO;

						int		cc0 = 0;
						while(nC-- > 0)
						{
							b0 = nXReg1[j,cc0+0]*(_cO-_sO) + nXReg1[j,cc0+1]*cO + nXReg1[j,cc0+2];
							b1 = (-2)*nXReg1[j,cc0+0]*cO*sO - nXReg1[j,cc0+1]*sO;
							a0 = _cO-_sO + nXReg1[j,cc0+3]*cO + nXReg1[j,cc0+4];
							a1 = (-2)*cO*sO - nXReg1[j,cc0+3]*sO;
						if(doc.bGraphPlotMag)
						G0 += 20d*Math.Log10( Math.Sqrt(
							(b0*b0+b1*b1)/
							(a0*a0+a1*a1)) );

						if(doc.bGraphPlotPhase)
						P0 += Math.Atan2(
							-b0*a1+b1*a0,
							b0*a0+b1*a1);
						// Five stored values per section: three numerator terms, then two
						// denominator terms.
						cc0 += 5;
						}
					}
				}
				if(doc.bGraphPlotMag)
					nPlotMag.Add(G0);
				if(doc.bGraphPlotPhase)
				{
					while(P0 >  3.1416d)P0 -= 6.2832d;
					while(P0 < -3.1416d)P0 += 6.2832d;
					nPlotPhase.Add(P0);
				}
			}
		}

		// <summary> calculator of coefficient </summary>		
		public double IIR_CalCoef(double[] nCoef,double[] nRefCoef,int nIdx,
			double nFreq,bool bHP,bool b0)
		{	
			// Builds one section from a reference row, tuned to nFreq. It writes four coefficients
			// at nCoef[nIdx..nIdx+3] and returns the gain that section needs. A high-pass mirrors
			// the frequency to 48000 - nFreq and flips the sign of the odd-numbered coefficients
			// at the end.
			double nTan,nOrg,LPFgain;

			if(bHP)	nOrg = ((double)48000 - nFreq)*3.1416d/(double)96000;
			else	nOrg = nFreq*3.1416d/(double)96000;
			// With 0.7854 as π/4, nTan is 1 when nOrg is 0 and falls as the frequency rises.
			nTan = Math.Sin(0.7854d - nOrg)/Math.Sin(0.7854d + nOrg);

			// First-order case: only the reference entry at +3 is used. The section keeps the
			// tuned value at +3 and nTan at +1, and the two quadratic slots are zeroed.
			if(b0)
			{
				double a1;
				a1 = nRefCoef[3 + nIdx];
				LPFgain = 1 - a1*nTan;
				a1 = (a1 - nTan)/LPFgain;
				nCoef[3 + nIdx] = a1;
				nCoef[1 + nIdx] = nTan;
				nCoef[0 + nIdx] = 0;
				nCoef[2 + nIdx] = 0;
			}
			else
			{
				double a1,a2,b1,b2,divisor,divident;
				a1 = nRefCoef[3 + nIdx];
				a2 = nRefCoef[2 + nIdx];
				b1 = nRefCoef[1 + nIdx];
				b2 = nRefCoef[	 nIdx];
				// Second-order case: divident and divisor are the two sides of the reference
				// quadratic at nTan; their ratio is the gain and each new coefficient is divided
				// by its own side.
				divisor = 1 + b1*nTan - b2*nTan*nTan;
				divident = 1 - a1*nTan + a2*nTan*nTan;
				LPFgain = divident/divisor;
				nCoef[3 + nIdx] = (-2*nTan + a1 + a1*nTan*nTan - 2*a2*nTan)/divident;
				nCoef[2 + nIdx] = (nTan*nTan - a1*nTan + a2)/divident;
				nCoef[1 + nIdx] = (2*nTan + b1 + b1*nTan*nTan - 2*b2*nTan)/divisor;
				nCoef[0 + nIdx] = (-nTan*nTan - b1*nTan + b2)/divisor;
			}

			if(bHP)
			{
				nCoef[1 + nIdx] *= -1;
				nCoef[3 + nIdx] *= -1;
			}

			return LPFgain;
		}
		
		// <summary> Sets IIR filter coefficient for 3D reg </summary>
		public void XRegCopy(double[,] nXReg,int nCh,int nRegIdx,double nGain,double[] nCoef,int nCoefIdx)
		{
			// Turns one section into the five-value layout the sweep reads: gain, the +3 and +2
			// coefficients times gain, then the +1 and +0 coefficients negated.
			nXReg[nCh,nRegIdx + 0] = nGain;
			nXReg[nCh,nRegIdx + 1] = nCoef[nCoefIdx + 3]*nGain;
			nXReg[nCh,nRegIdx + 2] = nCoef[nCoefIdx + 2]*nGain;
			nXReg[nCh,nRegIdx + 3] =-nCoef[nCoefIdx + 1];
			nXReg[nCh,nRegIdx + 4] =-nCoef[nCoefIdx + 0];
		}

		private void BtnDatChange()
		{
			// Draws the pressed state at once, then toggles the value between 0 and 1 (any nonzero
			// value becomes 0) and reports it. OnMouseUp or BtnRelease clears the pressed look.
			bBtnPressed	= true;
			this.Invalidate();
			this.Update();
			
			if(nDat==0)	nDat=1;
			else		nDat=0;

			parent.ModCtlSignal(nID,nDat);
		}
		#endregion

		//====================
		//== Event Handling ==
		//====================
		#region Event Handling
		
		public void KeyEnter()
		{
			// Enter acts like a click: it toggles a Button and opens text entry on a Label or
			// Editer.
			if(StrType()=="Button")	BtnDatChange();
			if(StrType()=="Label" || StrType()=="Editer")
				parent.TextClicked(nID);
		}
		#region Event(OnLoad,OnSizeChanged,OnPaint)
		private void OnLoad(object sender,EventArgs e)
		{
		}

		private void OnSizeChanged(object sender,System.EventArgs e)
		{
			// Lays out the caption box inside a 2-pixel border. Vertical puts it at the top;
			// horizontal centres it vertically and leaves 4 pixels at the right. The text box is
			// moved to match so it covers the drawn caption when opened.
			if(StrType() == "Fader" || StrType() == "Label")
			{
				rectWnd = new Rectangle(
					new Point(2,2),
					new Size(this.Size.Width-4,this.Size.Height-4));
				
				if(bVertical)
					rectText = sys.Rect(new Rectangle(
					rectWnd.Location,
					new Size(rectWnd.Width,nTextHeight)));
				else
					rectText = sys.Rect(new Rectangle(
					rectWnd.Location + new Size(0,(rectWnd.Height-nTextHeight)/2),
					new Size(rectWnd.Width-4,nTextHeight)));
				textBox.Location	= rectText.Location;
				textBox.Size		= rectText.Size;
			}
			else if(StrType() == "Editer")
			{
				rectWnd = new Rectangle(
					new Point(2,2),
					new Size(this.Size.Width-4,this.Size.Height-4));
				
				if(bVertical)
				{
					// Vertical editors get a 20-pixel column of up and down buttons, each half the
					// height, with the text to their right.
					rectFaderUpArrow = new Rectangle(
						rectWnd.X,
						rectWnd.Y,
						20,
						rectWnd.Height/2);
					rectFaderDownArrow = new Rectangle(
						rectWnd.X,
						rectFaderUpArrow.Bottom,
						rectFaderUpArrow.Width,
						rectFaderUpArrow.Height);
					rectText = sys.Rect(new Rectangle(
						new Point(
							rectWnd.X+rectFaderUpArrow.Width,
							rectWnd.Y),
						new Size(
							rectWnd.Width-rectFaderUpArrow.Width,
							nTextHeight)));
				}
				else
					rectText = sys.Rect(new Rectangle(
					rectWnd.Location + new Size(0,(rectWnd.Height-nTextHeight)/2),
					new Size(rectWnd.Width-4,nTextHeight)));
				textBox.Location	= rectText.Location;
				textBox.Size		= rectText.Size;
			}
			else if(StrType() == "DelayFader")
			{
				// Three equal delay boxes with 10-pixel gaps along the bottom edge: a 320-wide
				// control gives (320 - 20) / 3 = 100 each.
				Size textBoxSize = new Size(new Point((this.Size.Width-20)/3, 25));
				
				textBoxMs.Left = 0;
				textBoxMs.Top = this.Size.Height-textBoxSize.Height-2;
				textBoxMs.Size = textBoxSize;
				
				textBoxM.Left = textBoxMs.Right+10;
				textBoxM.Top = textBoxMs.Location.Y;
				textBoxM.Size = textBoxSize;
				
				textBoxFt.Left = textBoxM.Right+10;
				textBoxFt.Top = textBoxM.Location.Y;
				textBoxFt.Size = textBoxSize;
			}
			else if(StrType()=="Button")
			{
				
				// Small group badge in the top-right corner, drawn by OnPaint when getGroupStr
				// returns text.
				rectGroup = new Rectangle(this.Size.Width-15-1,2,15,12);
			}
			// The combo box always covers the whole control.
			comboBox.Size = this.Size;
		}
		
		private void OnPaint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			int			i,j,m,n,u,w;
			string		strText;
			int			cnt;
			// A control removed from its parent may still get an invalidate; painting is skipped
			// then because Parent is needed for colours.
			if(Parent == null)	return;	// hidden by ModCtlLoad, yet invalidated
			
			StringFormat stringFormatTitle	= new StringFormat();
			stringFormatTitle.Alignment		= StringAlignment.Center;
			stringFormatTitle.LineAlignment	= StringAlignment.Center;

			Rectangle	rectWinRDef			= DisplayRectangle;
			Border3DStyle	ctlStyle;
			Color		colorText,colorPanel;

			if(StrType()=="Button")
			{
				// Off colours only when the value is 0 and the button is not held; holding it
				// shows On even before the toggle is reported.
				if(nDat==0 && !bBtnPressed)
				{
					colorText	= colorTextOff;
					colorPanel	= colorOff;
				}
				else
				{
					colorText	= colorTextOn;
					colorPanel	= colorOn;
				}

				if(bBtnPressed)	ctlStyle = Border3DStyle.Sunken;
				else			ctlStyle = Border3DStyle.Etched;

				sys.FillGradientRectangle(e.Graphics,rectWinRDef,
					doc.colorBack,colorPanel,ctlStyle);
				
				e.Graphics.DrawString(
					strName,
					new Font("Arial",8,FontStyle.Bold),
					new SolidBrush(colorText),
					rectWinRDef,
					stringFormatTitle);

				// Shows the group badge (for example "G3") only when this module is linked to a
				// group.
				strText = getGroupStr();
				if(strText != "")
				{
					e.Graphics.FillRectangle(
						Brushes.CornflowerBlue,
						rectGroup);

					e.Graphics.DrawString(
					strText,
					new Font("Arial",6.5F,FontStyle.Bold),
					new SolidBrush(colorText),
					rectGroup,
					stringFormatTitle);
				}

				if(bHighlight)
				{
					e.Graphics.DrawRectangle(
					new Pen(Color.Red),
					sys.RectScale(rectWinRDef,-2,-2));
				}
			}
			else if(StrType() == "Fader")
			{
				// Fader layout is rebuilt on every paint. The track is a quarter of the control's
				// width (or height), with arrow buttons at both ends and the caption above or to
				// the left. FaderPos is called only after rectFader and the knob length are set,
				// because it depends on both.
				nFaderKnobLength	= 32;
				rectWnd					= sys.Rect(new Rectangle(	
				new Point(0,0),
				new Size(this.Size.Width,this.Size.Height)));
				if(bVertical)
				{
					m = sys.Rect(rectWnd).Width/4;
					rectFader = sys.Rect(new Rectangle(	
					new Point(rectWnd.Left + (rectWnd.Width-m)/2,
					rectWnd.Top + nTextHeight + nFaderArrowHeight + 2),
					new Size(m,
					rectWnd.Height - nTextHeight - nFaderArrowHeight*2 - 4)));

					rectFaderUpArrow = sys.Rect(new Rectangle(	
					new Point(rectFader.Left,rectWnd.Top+nTextHeight+2),
					new Size(rectFader.Width,nFaderArrowHeight)));

					rectFaderDownArrow = sys.Rect(new Rectangle(	
					new Point(rectFader.Left,rectWnd.Bottom-nFaderArrowHeight-2),
					new Size(rectFader.Width,nFaderArrowHeight)));

					// The null, min and max dots sit one eighth of the way across and mark the
					// default, lowest and highest positions; clicking them jumps there.
					rectFaderNull = sys.Rect(new Rectangle(
					rectWnd.Left + rectWnd.Width/8,
					FaderPos(nFaderDatNull)-nFaderDotSize/2,
					nFaderDotSize,nFaderDotSize));

					rectFaderMin = sys.Rect(new Rectangle(
					rectWnd.Left + rectWnd.Width/8,
					rectFader.Bottom - nFaderDotSize,
					nFaderDotSize,nFaderDotSize));

					rectFaderMax = sys.Rect(new Rectangle(
					rectWnd.Left + rectWnd.Width/8,
					rectFader.Top,
					nFaderDotSize,nFaderDotSize));

					rectMeter = sys.Rect(new Rectangle(
					new Point(rectFader.X,FaderPos(nDat)-nFaderKnobLength/2),
					new Size(rectFader.Width,nFaderKnobLength)));
				}
				else
				{
					m = sys.Rect(rectWnd).Height/4;
					rectFader = sys.Rect(new Rectangle(	
					new Point(rectWnd.Left + nFaderTextWidth + nFaderArrowHeight + 2,
					rectWnd.Top + (rectWnd.Height-m)/2),
					new Size(rectWnd.Width - nFaderArrowHeight*2 - nFaderTextWidth - 4,m)));

					rectFaderUpArrow = sys.Rect(new Rectangle(	
					new Point(rectWnd.Right-nFaderArrowHeight-2,rectFader.Top),
					new Size(nFaderArrowHeight,rectFader.Height)));

					rectFaderDownArrow = sys.Rect(new Rectangle(	
					new Point(rectWnd.Left+nFaderTextWidth+2,rectFader.Top),
					new Size(nFaderArrowHeight,rectFader.Height)));

					rectFaderNull = sys.Rect(new Rectangle(
					FaderPos(nFaderDatNull)-nFaderDotSize/2,
					rectWnd.Top + rectWnd.Height/8,
					nFaderDotSize,nFaderDotSize));

					rectFaderMin = sys.Rect(new Rectangle(
					FaderPos(0)-nFaderDotSize/2,
					rectWnd.Top + rectWnd.Height/8,
					nFaderDotSize,nFaderDotSize));

					rectFaderMax = sys.Rect(new Rectangle(
					FaderPos(nDatMax)-nFaderDotSize/2,
					rectWnd.Top + rectWnd.Height/8,
					nFaderDotSize,nFaderDotSize));

					rectMeter = sys.Rect(new Rectangle(
					new Point(FaderPos(nDat)-nFaderKnobLength/2,rectFader.Y+1),
					new Size(nFaderKnobLength,rectFader.Height-1)));
				}
				
				sys.FillGradientRectangle(e.Graphics,rectWnd,colorOff,colorOff,
					Border3DStyle.Etched);

				sys.DrawBorder3D(e.Graphics,rectFader,Border3DStyle.Etched);
				if(bVertical)
					ControlPaint.DrawBorder3D(e.Graphics,
					new Rectangle(
					new Point(rectFader.Left+rectFader.Width/2-2,rectFader.Top+nFaderKnobLength/2),
					new Size(4,rectFader.Height-nFaderKnobLength+1)),
					Border3DStyle.Sunken);
				else
					ControlPaint.DrawBorder3D(e.Graphics,
					new Rectangle(
					new Point(rectFader.Left+nFaderKnobLength/2,rectFader.Top+rectFader.Height/2-2),
					new Size(rectFader.Width-nFaderKnobLength+1,4)),
					Border3DStyle.Sunken);

				sys.FillGradientRectangle(e.Graphics,rectMeter,Parent.BackColor,colorOn,
					Border3DStyle.Etched);
				if(bVertical)
				{
					e.Graphics.DrawLine(new Pen(new SolidBrush(Color.White)),
					new Point(rectMeter.Left+1,rectMeter.Top+nFaderKnobLength/2),
					new Point(rectMeter.Right-1,rectMeter.Top+nFaderKnobLength/2));
				}
				else
					ControlPaint.DrawBorder3D(e.Graphics,
					new Rectangle(
					new Point(rectMeter.Left+nFaderKnobLength/2-2,rectMeter.Top+2),
					new Size(4,rectMeter.Height-6)),
					Border3DStyle.Sunken);

				if(bFaderUpCapture)	ctlStyle = Border3DStyle.Sunken;
				else				ctlStyle = Border3DStyle.Etched;
				sys.FillGradientRectangle(e.Graphics,rectFaderUpArrow,Parent.BackColor,colorOn,
					ctlStyle);
				if(bFaderDownCapture)	ctlStyle = Border3DStyle.Sunken;
				else					ctlStyle = Border3DStyle.Etched;
				sys.FillGradientRectangle(e.Graphics,rectFaderDownArrow,Parent.BackColor,colorOn,
					ctlStyle);

				sys.DrawBorder3D(e.Graphics,rectText,Border3DStyle.Etched);
				e.Graphics.DrawString(
					strName,
					new Font("Arial",8,FontStyle.Regular),
					new SolidBrush(colorTextOff),
					rectText,
					stringFormatTitle);
				if(bHighlight) e.Graphics.DrawRectangle(
					new Pen(Color.Red),
					sys.RectScale(rectText,-2,-2));

				// Scale ticks every 4 pixels from the zero position to the maximum, drawn on both
				// sides of the track. The copy on the far side mirrors the dot column about the
				// control's centre.
				u = Math.Abs(FaderPos(nDatMax)-FaderPos(0))/4;
				n = FaderPos(0);
				for(i=0;i<u+1;i++)
				{
					if(bVertical)
					{
						if(i <= u)
						e.Graphics.DrawLine(
							new Pen(new SolidBrush(colorOn),1f),
							new Point(rectFaderMax.Left+1,n),
							new Point(rectFaderMax.Right-2,n));
						e.Graphics.DrawLine(
							new Pen(new SolidBrush(colorOn),1f),
							new Point(rectWnd.Right-rectFaderMax.Right+1,n),
							new Point(rectWnd.Right-rectFaderMax.Left-2,n));
						n -= 4;
					}
					else
					{
						if(i <= u)
						e.Graphics.DrawLine(
							new Pen(new SolidBrush(colorOn),1f),
							new Point(n,rectFaderMax.Top+1),
							new Point(n,rectFaderMax.Bottom-2));
						e.Graphics.DrawLine(
							new Pen(new SolidBrush(colorOn),1f),
							new Point(n,rectWnd.Bottom-rectFaderMax.Bottom+1),
							new Point(n,rectWnd.Bottom-rectFaderMax.Top-2));
						n += 4;
					}
				}
				if(bFaderMaxCapture)	ctlStyle = Border3DStyle.Sunken;
				else					ctlStyle = Border3DStyle.Etched;
				sys.FillGradientRectangle(e.Graphics,rectFaderMax,doc.colorBack,colorOn,
					ctlStyle);
				if(bFaderMinCapture)	ctlStyle = Border3DStyle.Sunken;
				else					ctlStyle = Border3DStyle.Etched;
				sys.FillGradientRectangle(e.Graphics,rectFaderMin,doc.colorBack,colorOn,
					ctlStyle);
				if(bFaderNullCapture)	ctlStyle = Border3DStyle.Sunken;
				else					ctlStyle = Border3DStyle.Etched;
				// The null dot appears only for a positive default, since a default of 0 already
				// sits on the min dot.
				if(nFaderDatNull > 0)	
				sys.FillGradientRectangle(e.Graphics,rectFaderNull,doc.colorBack,colorOn,
					ctlStyle);
			}
			else if(StrType() == "FaderA")
			{
				nFaderKnobLength	= 32;
				rectWnd					= sys.Rect(new Rectangle(	
				new Point(0,0),
				new Size(this.Size.Width,this.Size.Height)));
				if(bVertical)
				{
					// FaderA has no caption box or dots; its knob fills the track across, and its
					// name is drawn above it.
					u			= sys.Rect(rectWnd).Width;
					nFaderKnobLength = u; // Fill
					rectTextStr	= sys.Rect(new Rectangle(	
					new Point(rectWnd.Left,rectWnd.Top),
					new Size(u,nTextHeight)));

					rectFader = sys.Rect(new Rectangle(	
					new Point(rectWnd.Left + (rectWnd.Width-u)/2,
					rectWnd.Top + rectTextStr.Height + nFaderArrowHeight + 2),
					new Size(u,
					rectWnd.Height - nFaderArrowHeight*2 -rectTextStr.Height)));

					rectFaderUpArrow = sys.Rect(new Rectangle(	
					new Point(rectFader.Left,rectWnd.Top+rectTextStr.Height+2),
					new Size(rectFader.Width,nFaderArrowHeight)));

					rectFaderDownArrow = sys.Rect(new Rectangle(	
					new Point(rectFader.Left,rectWnd.Bottom-nFaderArrowHeight-2),
					new Size(rectFader.Width,nFaderArrowHeight)));

					rectMeter = sys.Rect(new Rectangle(
					new Point(rectFader.X,FaderPos(nDat)-nFaderKnobLength/2),
					new Size(rectFader.Width,nFaderKnobLength)));
				}
				else
				{
					u			= sys.Rect(rectWnd).Height;
					nFaderKnobLength = u;	// Fill
					rectFader = sys.Rect(new Rectangle(	
					new Point(rectWnd.Left + nFaderArrowHeight + 2,
					rectWnd.Top + (rectWnd.Height-u)/2),
					new Size(rectWnd.Width - nFaderArrowHeight*2,u)));

					rectFaderUpArrow = sys.Rect(new Rectangle(	
					new Point(rectWnd.Right-nFaderArrowHeight-2,rectFader.Top),
					new Size(nFaderArrowHeight,rectFader.Height)));

					rectFaderDownArrow = sys.Rect(new Rectangle(	
					new Point(rectWnd.Left+nFaderTextWidth+2,rectFader.Top),
					new Size(nFaderArrowHeight,rectFader.Height)));

					rectMeter = sys.Rect(new Rectangle(
					new Point(FaderPos(nDat)-nFaderKnobLength/2,rectFader.Y+1),
					new Size(nFaderKnobLength,rectFader.Height-1)));
				}
				sys.DrawBorder3D(e.Graphics,rectFader,Border3DStyle.Etched);
				if(bVertical)
					ControlPaint.DrawBorder3D(e.Graphics,
					new Rectangle(
					new Point(rectFader.Left+rectFader.Width/2-2,rectFader.Top+nFaderKnobLength/2),
					new Size(4,rectFader.Height-nFaderKnobLength+1)),
					Border3DStyle.Sunken);
				else
					ControlPaint.DrawBorder3D(e.Graphics,
					new Rectangle(
					new Point(rectFader.Left+nFaderKnobLength/2,rectFader.Top+rectFader.Height/2-2),
					new Size(rectFader.Width-nFaderKnobLength+1,4)),
					Border3DStyle.Sunken);

				sys.FillGradientRectangle(e.Graphics,rectMeter,Parent.BackColor,colorOn,
					Border3DStyle.Etched);
				if(bVertical)
				{
					e.Graphics.DrawLine(new Pen(new SolidBrush(Color.White)),
					new Point(rectMeter.Left+1,rectMeter.Top+nFaderKnobLength/2),
					new Point(rectMeter.Right-1,rectMeter.Top+nFaderKnobLength/2));
				}
				else
					ControlPaint.DrawBorder3D(e.Graphics,
					new Rectangle(
					new Point(rectMeter.Left+nFaderKnobLength/2-2,rectMeter.Top+2),
					new Size(4,rectMeter.Height-6)),
					Border3DStyle.Sunken);

				if(bFaderUpCapture)	ctlStyle = Border3DStyle.Sunken;
				else				ctlStyle = Border3DStyle.Etched;
				sys.FillGradientRectangle(e.Graphics,rectFaderUpArrow,Parent.BackColor,colorOn,
					ctlStyle);
				if(bFaderDownCapture)	ctlStyle = Border3DStyle.Sunken;
				else					ctlStyle = Border3DStyle.Etched;
				sys.FillGradientRectangle(e.Graphics,rectFaderDownArrow,Parent.BackColor,colorOn,
					ctlStyle);

				e.Graphics.DrawString(
					strName,
					new Font("Arial",8,FontStyle.Regular),
					new SolidBrush(Color.Black),
					rectTextStr,
					stringFormatTitle);
			}
			else if(StrType() == "DelayFader")
			{
				nFaderKnobLength = 32;
				rectWnd = sys.Rect(
					new Rectangle(
						new Point(0,0),
						new Size(this.Size.Width,this.Size.Height)));
				
				// DelayFader always lays out horizontally, as a 25-pixel-high track at the top
				// with arrow buttons at both ends; the three text boxes sit below it.
				cnt = 25;
				
				rectFader = sys.Rect(
					new Rectangle(
						new Point(rectWnd.Left + nFaderArrowHeight + 2,
						rectWnd.Top + 2),
						new Size(rectWnd.Width - nFaderArrowHeight*2 - 4, cnt)));
				
				rectFaderUpArrow = sys.Rect(
					new Rectangle(	
					new Point(rectWnd.Right-nFaderArrowHeight-2, rectFader.Top),
					new Size(nFaderArrowHeight, rectFader.Height)));

				rectFaderDownArrow = sys.Rect(
					new Rectangle(	
					new Point(rectWnd.Left+2, rectFader.Top),
					new Size(nFaderArrowHeight, rectFader.Height)));

				rectMeter = sys.Rect(
					new Rectangle(
						new Point(FaderPos(nDat)-nFaderKnobLength/2, rectFader.Y+2),
						new Size(nFaderKnobLength, rectFader.Height-4)));

				sys.DrawBorder3D(e.Graphics, rectFader, Border3DStyle.Etched);
				if(bVertical)
					ControlPaint.DrawBorder3D(
						e.Graphics,
						new Rectangle(
							new Point(
								rectFader.Left + rectFader.Width / 2 - 2,
								rectFader.Top + nFaderKnobLength / 2),
							new Size(4, rectFader.Height - nFaderKnobLength + 1)),
						Border3DStyle.Sunken);
				else
					ControlPaint.DrawBorder3D(
						e.Graphics,
						new Rectangle(
							new Point(
								rectFader.Left + nFaderKnobLength / 2,
								rectFader.Top + rectFader.Height / 2 - 2),
							new Size(rectFader.Width - nFaderKnobLength + 1, 4)),
						Border3DStyle.Sunken);

				sys.FillGradientRectangle(
					e.Graphics,
					rectMeter,
					Parent.BackColor,
					colorOn,
					Border3DStyle.Etched);
				if(bVertical)
				{
					e.Graphics.DrawLine(
						new Pen(new SolidBrush(Color.White)),
						new Point(rectMeter.Left + 1, rectMeter.Top + nFaderKnobLength / 2),
						new Point(rectMeter.Right - 1, rectMeter.Top + nFaderKnobLength/2));
				}
				else
					ControlPaint.DrawBorder3D(e.Graphics,
						new Rectangle(
							new Point(
								rectMeter.Left + nFaderKnobLength / 2 - 2,
								rectMeter.Top + 4),
							new Size(4,rectMeter.Height - 8)),
						Border3DStyle.Sunken);

				if(bFaderUpCapture)	ctlStyle = Border3DStyle.Sunken;
				else				ctlStyle = Border3DStyle.Etched;
				sys.FillGradientRectangle(e.Graphics,rectFaderUpArrow,Parent.BackColor,colorOn,
					ctlStyle);
				if(bFaderDownCapture)	ctlStyle = Border3DStyle.Sunken;
				else					ctlStyle = Border3DStyle.Etched;
				sys.FillGradientRectangle(e.Graphics,rectFaderDownArrow,Parent.BackColor,colorOn,
					ctlStyle);
			}
			else if(StrType() == "Shuttle")
			{
				rectWnd = new Rectangle(
					new Point(1,1),
					new Size(this.Size.Width-2,this.Size.Height-1));
				// One column per shuttle step. The top half runs forward and the bottom half
				// backward, and each triangle grows by one pixel per column so further columns
				// read as faster.
				nShuttleBtnWidth = rectWnd.Width/nCount;

				sys.FillGradientRectangle(e.Graphics,this.DisplayRectangle,Parent.BackColor,
					colorOff,
					Border3DStyle.Etched);

				for(i=0;i<nCount;i++)
				{
					rectTextStr = new Rectangle(rectWnd.Left + i*nShuttleBtnWidth,
												0,
												nShuttleBtnWidth,
												rectWnd.Height/2);

					rectFaderUpArrow = new Rectangle(
												rectWnd.Left + i*nShuttleBtnWidth,
												rectTextStr.Bottom,
												nShuttleBtnWidth,
												rectWnd.Height/2);
					// Only the column being held is drawn pressed: positive nDat marks a top
					// button and negative a bottom one, at column |nDat| - 1.
					if(bShuttleCapture && nDat > 0 &&
						i == System.Math.Abs(nDat)-1)
					{
						colorPanel	= colorOn;
						colorText	= colorTextOn;
						ctlStyle	= Border3DStyle.Sunken;
						// m shifts the pressed triangle one pixel right and down so it looks
						// pushed in.
						m			= 1;
					}
					else
					{
						colorPanel	= colorOff;
						colorText	= colorTextOff;
						ctlStyle	= Border3DStyle.Etched;
						m			= 0;
					}

					sys.FillGradientRectangle(e.Graphics,rectTextStr,doc.colorBack,colorPanel,
						ctlStyle);
					e.Graphics.FillPolygon(
						new SolidBrush(colorText),
								new Point[3]{
			new Point(rectTextStr.Left+nShuttleBtnWidth/2-(i+3)+m,
						rectTextStr.Top+rectTextStr.Height/2+(i+3)+m),
			new Point(rectTextStr.Left+nShuttleBtnWidth/2+m,
						rectTextStr.Top+rectTextStr.Height/2-(i+3)+m),
			new Point(rectTextStr.Left+nShuttleBtnWidth/2+(i+3)+m,
						rectTextStr.Top+rectTextStr.Height/2+(i+3)+m)
									});

					if(bShuttleCapture && nDat < 0 &&
						i == System.Math.Abs(nDat)-1)
					{
						colorPanel	= colorOn;
						colorText	= colorTextOn;
						ctlStyle	= Border3DStyle.Sunken;
						m			= 1;
					}
					else
					{
						colorPanel	= colorOff;
						colorText	= colorTextOff;
						ctlStyle	= Border3DStyle.Raised;
						m			= 0;
					}

					sys.FillGradientRectangle(e.Graphics,rectFaderUpArrow,doc.colorBack,colorPanel,
						ctlStyle);
					e.Graphics.FillPolygon(
						new SolidBrush(colorText),
								new Point[3]{
			new Point(rectFaderUpArrow.Left+nShuttleBtnWidth/2-(i+3)+m,
			rectFaderUpArrow.Top+rectFaderUpArrow.Height/2-(i+3)+m),
			new Point(rectFaderUpArrow.Left+nShuttleBtnWidth/2+m,
			rectFaderUpArrow.Top+rectFaderUpArrow.Height/2+(i+3)+m),
			new Point(rectFaderUpArrow.Left+nShuttleBtnWidth/2+(i+3)+m,
			rectFaderUpArrow.Top+rectFaderUpArrow.Height/2-(i+3)+m)
									});
				}
			}
			else if(StrType() == "Meter")
			{
				SolidBrush	brush;
				Rectangle	rect;
				float		fLevel;

				rectWnd = new Rectangle(
					new Point(2,2),
					new Size(this.Size.Width-4,this.Size.Height-4));

				sys.FillGradientRectangle(e.Graphics,this.DisplayRectangle,Parent.BackColor,
					colorOff,
					Border3DStyle.Etched);

				if(bVertical)
					rectMeter = new Rectangle(
						new Point(rectWnd.Left+1, rectWnd.Top+1),
						new Size(rectWnd.Width-2, rectWnd.Height-2));
				else
					rectMeter = new Rectangle(
						new Point(rectWnd.Left, rectWnd.Top),
						new Size(rectWnd.Width, rectWnd.Height));

				for(j=0;j<nCount;j++)
				{
					// Level scaling by aux: aux 0 with 20 or fewer segments uses offset 77 and 12
					// per segment. Then nDat = 113 gives (113 + 1 - 77) / 12 = 3.08, so segments
					// 0..3 light. Aux 1 uses 8 per segment from zero, and other aux values use
					// 100.
					cnt = 0;
					u = 100;
					w = 3;
					if(nAux==0)
					{
						if(nCount > 20)		// 80chs display
						{
							cnt = 77;
							u   = 4;
						}
						else
						{
							cnt = 77;
							u   = 12;
							w   = 1;
						}
					} else if(nAux==1){
						cnt = 0;
						u   = 8;	// DSP OUT METER
					}

					if(nDat > 0)	fLevel = (nDat+1f-cnt)/u;
					else			fLevel = 0f;
					if(fLevel<0f)	fLevel = 0f;
					// The top w segments are red, the w below them yellow and the rest green; w is
					// 3 except in the 20-or-fewer layout for aux 0, where it is 1.
					if(j < nCount-w*2)
					{
						if(fLevel > 0f && fLevel > j)
							brush	= new SolidBrush(Color.FromArgb(255,0,255,0));	// green
						else
							brush	= new SolidBrush(Color.DarkGreen);
					}
					else if(j < nCount-w)
					{
						if(fLevel > j)
							brush	= new SolidBrush(Color.FromArgb(255,255,255,0));	// yellow
						else
							brush	= new SolidBrush(Color.FromArgb(255,128,128,0));
					}
					else
					{
						if(fLevel > j)
							brush	= new SolidBrush(Color.FromArgb(255,255, 0, 0));	// red
						else
							brush	= new SolidBrush(Color.DarkRed);
					}
					// Vertical meters fill upward from segment 0 at the bottom; horizontal meters
					// fill rightward.
					if(bVertical)
					{
						rect	= new Rectangle(
									new Point(
										rectMeter.Left,
										rectMeter.Top + rectMeter.Height*(nCount-1-j)/nCount + 2),
									new Size(rectMeter.Width,rectMeter.Height/nCount));
					}
					else
					{
						rect	= new Rectangle(
									new Point(
										rectMeter.Left + rectMeter.Width*j/nCount,
										rectWnd.Top),
									new Size(rectMeter.Width/nCount,rectMeter.Height)
									);
					}
					e.Graphics.FillRectangle(brush,rect);

					ControlPaint.DrawBorder3D(e.Graphics,rect,Border3DStyle.SunkenInner);
				}

				Cursor = Cursors.Default;
			}
			else if(StrType() == "Label")
			{
				rectWnd = new Rectangle(
					new Point(2,2),
					new Size(this.Size.Width-4,this.Size.Height-4));

				sys.DrawBorder3D(e.Graphics,rectWnd,Border3DStyle.Flat);

				// A highlighted label fills with the On colour and On text colour to show it is
				// selected.
				if(bHighlight)
				{
					sys.FillGradientRectangle(e.Graphics,this.DisplayRectangle,
					colorOn,colorOn,Border3DStyle.Sunken);
				
					e.Graphics.DrawString(
						strName,
						new Font(
							"Arial",
							8,
							FontStyle.Regular),
						new SolidBrush(colorTextOn),
						rectWnd,
						stringFormatTitle);
				}
				else
				{
					sys.FillGradientRectangle(e.Graphics,this.DisplayRectangle,
						colorOff,colorOff,Border3DStyle.Sunken);
				
					e.Graphics.DrawString(
						strName,
						new Font(
							"Arial",
							8,
							FontStyle.Regular),
						new SolidBrush(colorTextOff),
						rectWnd,
						stringFormatTitle);
				}
			}
			else if(StrType() == "Editer")
			{
				Point[] ptTriangle	= new Point[3];
				int arrowHeight		= 10;

				// Editor text is right-aligned inside the rectText set by OnSizeChanged.
				stringFormatTitle.Alignment = StringAlignment.Far;

				sys.DrawBorder3D(e.Graphics,rectWnd,Border3DStyle.Flat);

				if(bHighlight)
				{
					sys.FillGradientRectangle(e.Graphics,this.DisplayRectangle,
					colorOn,colorOn,Border3DStyle.Sunken);
				
					e.Graphics.DrawString(
						strName,
						new Font(
							"Arial",
							8,
							FontStyle.Regular),
						new SolidBrush(colorTextOn),
						rectText,
						stringFormatTitle);
				}
				else
				{
					sys.FillGradientRectangle(e.Graphics,this.DisplayRectangle,
						colorOff,colorOff,Border3DStyle.Sunken);
				
					e.Graphics.DrawString(
						strName,
						new Font(
							"Arial",
							8,
							FontStyle.Regular),
						new SolidBrush(colorTextOff),
						rectText,
						stringFormatTitle);
				}

				if(bFaderUpCapture)		ctlStyle = Border3DStyle.Sunken;
				else					ctlStyle = Border3DStyle.Etched;
				sys.FillGradientRectangle2(e.Graphics,rectFaderUpArrow,Parent.BackColor,colorOff,
					ctlStyle);
				// Each arrow is a 10-pixel triangle centred in its button: the up one points to
				// the top edge and the down one to the bottom edge.
				ptTriangle[0]	= new Point(
									rectFaderUpArrow.Left + (rectFaderUpArrow.Width-arrowHeight)/2,
									rectFaderUpArrow.Bottom-2);
				ptTriangle[1]	= new Point(
									ptTriangle[0].X + arrowHeight/2,
									rectFaderUpArrow.Top + 1);
				ptTriangle[2]	= new Point(
									ptTriangle[0].X + arrowHeight,
									ptTriangle[0].Y);
				e.Graphics.FillPolygon(new SolidBrush(colorTextOff),ptTriangle);

				if(bFaderDownCapture)	ctlStyle = Border3DStyle.Sunken;
				else					ctlStyle = Border3DStyle.Etched;
				sys.FillGradientRectangle2(e.Graphics,rectFaderDownArrow,Parent.BackColor,colorOff,
					ctlStyle);
				ptTriangle[0]	= new Point(
									rectFaderDownArrow.Left + (rectFaderDownArrow.Width-arrowHeight)/2,
									rectFaderDownArrow.Top + 3);
				ptTriangle[1]	= new Point(
									ptTriangle[0].X + arrowHeight/2,
									rectFaderDownArrow.Bottom-1);
				ptTriangle[2]	= new Point(
									ptTriangle[0].X + arrowHeight,
									ptTriangle[0].Y);
				e.Graphics.FillPolygon(new SolidBrush(colorTextOff),ptTriangle);
			}
			else if(StrType() == "Graph")
			{
				StringFormat stringFormatHorz	= new StringFormat();
				stringFormatHorz.Alignment		= StringAlignment.Near;
				stringFormatHorz.LineAlignment	= StringAlignment.Center;
				StringFormat stringFormatCenter	= new StringFormat();
				stringFormatCenter.Alignment	= StringAlignment.Center;
				stringFormatCenter.LineAlignment= StringAlignment.Center;
				StringFormat stringFormatRight	= new StringFormat();
				stringFormatRight.Alignment		= StringAlignment.Far;
				stringFormatRight.LineAlignment	= StringAlignment.Center;

				string		strFront		= "EQ Graph - Dev:"+sys.NumToStr(nDev+1);
				if(nIO==0)	strFront += " In_";
				else		strFront += " Out_";
				strFront	+= "Ch:"+sys.NumToStr(nCh+1);

				this.Text	= strFront;

				// Levels come from the config range with a grid line every 5 dB: max 20 and min
				// -30 give lim = 10. With a 300-pixel plot, nNullY is 4 * 300 / 10 = 120 pixels
				// below the top.
				int	max		= doc.config.GetParamInt("Int_GraphPlotMax");
				int	min		= doc.config.GetParamInt("Int_GraphPlotMin");
				int	lim		= ((max-min)/5);

				int wL		= 40;
				int wR		= 10;
				int wT		= 10;
				int wB		= 10+20;
				Rectangle	rectGraph	= new Rectangle(0,0,
					this.ClientRectangle.Width,
					this.ClientRectangle.Height);
				rectPlot = new Rectangle(wL,wT,
					this.ClientRectangle.Width-wL-wR,
					this.ClientRectangle.Height-wT-wB);

				nNullY	= (int)(rectPlot.Top+(max/5d)*rectPlot.Height/lim);

				// 描画開始
				sys.FillRectangle(e.Graphics,rectGraph,Color.Black,Border3DStyle.Etched);
				e.Graphics.DrawRectangle(new Pen(Color.LightGray),rectPlot);

				// 横軸線とレベル数値
				for(i=0;i<=lim;i++)
				{
					cnt				= rectPlot.Top+rectPlot.Height*i/lim;
					if(i>0 && i<lim)
					e.Graphics.DrawLine(new Pen(Color.LightGray),new Point(
						rectPlot.Left,	cnt),
						new Point(rectPlot.Right,cnt));
					// The labels at 20 and -20 are rewritten so they also mark the phase scale,
					// since phase is drawn with π at max.
					strText			= sys.NumToStr(max-(max-min)*i/lim);

					if(strText == "0")		strText += "dB";
					if(strText == "20")		strText = "+P/20";
					if(strText == "-20")	strText = "-P/-20";

					e.Graphics.DrawString(
						strText,
						new Font("Arial",8,FontStyle.Bold),
						new SolidBrush(Color.LightGray),
						new Rectangle(
						4,cnt - 10,
						36,20),
						stringFormatRight);
				}

				// The plot spans three decades from 20 Hz plus the step from 20 kHz to 30 kHz
				// (log10 1.5), so pixels per decade = width / 3.176.
				nWidthOct = (int)(rectPlot.Width / (3d + Math.Log10(3.0d) - Math.Log10(2.0d)));

				// 縦線
				for(j=0;j<3;j++)
				{
					for(i=2;i<11;i++)
					{
						// Grid lines at 2..10 times each decade's base: column 0 is 20 Hz, and i =
						// 10 lands on the 100 Hz, 1 kHz and 10 kHz labels.
						cnt =
							rectPlot.Left+
							nWidthOct*j+
							(int)((Math.Log10(i)-Math.Log10(2.0d))*nWidthOct);

						e.Graphics.DrawLine(new Pen(Color.LightGray),new Point(
							cnt,rectPlot.Top),new Point(
							cnt,rectPlot.Top+rectPlot.Height));

						if(j==0 && i==2)
						e.Graphics.DrawString("20",
							new Font("Arial",8,FontStyle.Bold),
							new SolidBrush(Color.LightGray),
							new Rectangle(cnt-18,rectPlot.Bottom,40,16),
							stringFormatCenter);

						if(j==0 && i==10)
						e.Graphics.DrawString("100",
							new Font("Arial",8,FontStyle.Bold),
							new SolidBrush(Color.LightGray),
							new Rectangle(cnt-20,rectPlot.Bottom,40,16),
							stringFormatCenter);

						if(j==1 && i==10)
						e.Graphics.DrawString("1k",
							new Font("Arial",8,FontStyle.Bold),
							new SolidBrush(Color.LightGray),
							new Rectangle(cnt-20,rectPlot.Bottom,40,16),
							stringFormatCenter);

						if(j==2 && i==10)
						e.Graphics.DrawString("10k",
							new Font("Arial",8,FontStyle.Bold),
							new SolidBrush(Color.LightGray),
							new Rectangle(cnt-20,rectPlot.Bottom,40,16),
							stringFormatCenter);
					}

				}
				e.Graphics.DrawLine(
					new Pen(Color.LightGray),
					new Point(
						rectPlot.Left + nWidthOct*3,
						rectPlot.Top),
					new Point(
						rectPlot.Left + nWidthOct*3,
						rectPlot.Top + rectPlot.Height));
				e.Graphics.DrawString("30k",
					new Font("Arial",8,FontStyle.Bold),
					new SolidBrush(Color.LightGray),
					new Rectangle(
						rectPlot.Right - 22,
						rectPlot.Bottom,40,16),
					stringFormatCenter);

				cnt = 0;
				int		cnt2 = 0,
						cntx = 0,	
						cntx2 = 0;
				Color	pen1,pen2;

				// Only the control's own channel is drawn, with that channel's configured
				// magnitude and phase colours.
				for(j=0;j<8;j++)
				{
					if(j == nCh)
					{
						if(j == 0)
						{
							pen1 = doc.config.GetParamColor("Color_GraphMag1");
							pen2 = doc.config.GetParamColor("Color_GraphPhase1");
						}
						else if(j == 1)
						{
							pen1 = doc.config.GetParamColor("Color_GraphMag2");
							pen2 = doc.config.GetParamColor("Color_GraphPhase2");
						}
						else if(j == 2)
						{
							pen1 = doc.config.GetParamColor("Color_GraphMag3");
							pen2 = doc.config.GetParamColor("Color_GraphPhase3");
						}
						else if(j == 3)
						{
							pen1 = doc.config.GetParamColor("Color_GraphMag4");
							pen2 = doc.config.GetParamColor("Color_GraphPhase4");
						}
						else if(j == 4)
						{
							pen1 = doc.config.GetParamColor("Color_GraphMag5");
							pen2 = doc.config.GetParamColor("Color_GraphPhase5");
						}
						else if(j == 5)
						{
							pen1 = doc.config.GetParamColor("Color_GraphMag6");
							pen2 = doc.config.GetParamColor("Color_GraphPhase6");
						}
						else if(j == 6)
						{
							pen1 = doc.config.GetParamColor("Color_GraphMag7");
							pen2 = doc.config.GetParamColor("Color_GraphPhase7");
						}
						else
						{
							pen1 = doc.config.GetParamColor("Color_GraphMag8");
							pen2 = doc.config.GetParamColor("Color_GraphPhase8");
						}

						if(doc.bGraphPlotCh[j])
						{
							GraphGetEQPlot(j);
							Pen penMag = new Pen(pen1), penPhase = new Pen(pen2);

							for(i=0;i<rectPlot.Width-1;i++)
							{
								double retVal;
								if(doc.bGraphPlotMag)
								{
									// Magnitude is clamped to the configured range, then mapped
									// linearly: max at the top edge, min at the bottom.
									retVal = (double)nPlotMag[i];
									if(retVal > max) retVal = max;
									if(retVal < min) retVal = min;
									cnt = rectPlot.Top +
										(int)((max-retVal) *
										      rectPlot.Height / (max-min));
									if(doc.bGraphPlotMag && i>0)
										e.Graphics.DrawLine(
											penMag,
											new Point(rectPlot.Left+i-1,cntx),
											new Point(rectPlot.Left+i,cnt));
									cntx = cnt;
								}

								if(doc.bGraphPlotPhase)
								{
									// Phase in radians is scaled so ±π reaches ±max, then clamped
									// to the visible range.
									retVal = (double)nPlotPhase[i]/3.1416d*max;
									if(retVal > max) retVal = max;
									if(retVal < -max) retVal = -max;
									if(retVal < min) retVal = min;
									cnt2 = rectPlot.Top +
										(int)((max-retVal) *
										      rectPlot.Height / (max-min));
									if(i>0)
										e.Graphics.DrawLine(penPhase,new Point(
											rectPlot.Left+i-1,cntx2),new Point(
											rectPlot.Left+i  ,cnt2));
									cntx2 = cnt2;
								}
							}
							penMag.Dispose();
							penPhase.Dispose();
						}

						if(j == nCh)
						{	// plot on cur. EQ point
						// Markers are drawn from the last band down. When graphic bands are hidden
						// or locked, the first pass jumps from 38 to 8, and the loop's i-- then
						// lands on band 7. Hidden or locked parametric bands end the loop at band
						// 7.
						for(i=nEQCount-1;i>=0;i--)
						{
							if((!doc.bGraphPlotPEQ ||
								parent.ModLocked("EQL0",nIO,i)) && i == 7)
								break;

							if((!doc.bGraphPlotGEQ ||
								parent.ModLocked("EQL1",nIO,i)) && i == nEQCount-1)
							{	i -= 30;	continue;	}

							Color pen;
							int nNum;
							if(i < 8)
							{
								if(strCtlName == "%V_GEQ") break;
								nNum = i;
								pen = Color.Orange;
							}
							else
							{
								nNum = i-8;
								pen = Color.Orange;
							}

							// Each marker is an 8-pixel square at its band's frequency and level,
							// using the same log mapping as the curve.
							rectEQCtl[i] = new Rectangle(
								rectPlot.Left+
									(int)(Math.Log10(nEQFreq[j,i]/20d)*nWidthOct)-4,
								rectPlot.Top+
									(int)((max-nEQLevel[j,i])*rectPlot.Height/(max-min))-4,
								8,8);
							Rectangle rectC	= rectEQCtl[i];
							// Widened to 16 pixels and shifted left so the band number centres on
							// the marker.
							rectC.Offset(-(10-4)/2,0);
							rectC.Width		= 16;

							e.Graphics.DrawString(
								sys.NumToStr(nNum+1),
								new Font("Arial",8,FontStyle.Bold),
								new SolidBrush(pen),
								rectC,
								stringFormatCenter);

							if(i == nEQCtlNum)
							{
								// The selected band gets width handles m = bandwidth * nWidthOct /
								// 2 pixels either side (at least 10). Handles and the dotted lines
								// joining them are clipped at the plot edges.
								m = (int)(nEQBand[j,i]*nWidthOct/2);
								if(m < 10) m = 10;
								if(i<8 && ((nEQType[j,i] >= 0 && nEQType[j,i] <= 2) ||
									nEQType[j,i] == 4))
								{
									Rectangle	rectL	= rectEQCtl[i];
									Rectangle	rectR	= rectEQCtl[i];
									rectL.Offset	(-m,0);
									rectR.Offset	(m,0);

									if(rectL.Left >= rectPlot.Left)
							e.Graphics.DrawEllipse(new Pen(pen),rectL);
									if(rectR.Right <= rectPlot.Right)
							e.Graphics.DrawEllipse(new Pen(pen),rectR);
									for(u=0;u< (m-6)/4;u++)
									{
										if(rectEQCtl[i].Left - u*4 >= rectPlot.Left)
							e.Graphics.DrawLine(new Pen        (pen),
														new Point(rectEQCtl[i].Left - u*4 - 1,rectEQCtl[i].Top+4),
														new Point(rectEQCtl[i].Left - u*4 + 1,
															rectEQCtl[i].Top+4));
										if(rectEQCtl[i].Right + u*4 <= rectPlot.Right)
							e.Graphics.DrawLine(new Pen        (pen),
														new Point(rectEQCtl[i].Right + u*4 - 1,rectEQCtl[i].Top+4),
														new Point(rectEQCtl[i].Right + u*4 + 1,
															rectEQCtl[i].Top+4));
									}
								}
							}
						}
						if(doc.IsDatExist("Int_XRT0",nDev,nIO,nCh) && !parent.ModLocked("XRT0",nIO,0)&&
							!(strCtlName == "%V_GEQ"))
						{
							for(i=0;i<2;i++)
							{
								// Crossover markers sit in a row 16 pixels below the plot: side 0
								// is drawn rising to the right and side 1 falling.
								rectXCtl[i] = new Rectangle(
									rectPlot.Left+
										(int)(Math.Log10(nXFreq[j,i]/20d)*nWidthOct)-4,
									rectPlot.Bottom+16,
									8,8);
								Point p0,p1,p2;
								if(i==0)
								{
									p0	= new Point(rectXCtl[i].Left-2,rectXCtl[i].Bottom);
									p1	= new Point(rectXCtl[i].Left+4,rectXCtl[i].Top);
									p2	= new Point(rectXCtl[i].Right+2,rectXCtl[i].Top);
								}
								else
								{
									p0	= new Point(rectXCtl[i].Left-2,rectXCtl[i].Top);
									p1	= new Point(rectXCtl[i].Left+4,rectXCtl[i].Top);
									p2	= new Point(rectXCtl[i].Right+2,rectXCtl[i].Bottom);
								}
								e.Graphics.DrawLine(new Pen(Color.White),p0,p1);
								e.Graphics.DrawLine(new Pen(Color.White),p1,p2);

								if(bXCtl && i == nXCtlNum)
								{
									// Handle spacing shrinks as the slope value rises: m = (max -
									// slope) * 10 + 10, matching the inverse mapping in
									// OnMouseMove.
									m = (doc.DatMax(nDev,"Int_XRS0")-
										doc.DatGet("Int_XRS0",nDev,nIO,j,i))*10+10;
									Rectangle	rectL	= rectXCtl[i];
									Rectangle	rectR	= rectXCtl[i];
									rectL.Offset	(-m,0);
									rectR.Offset	(m,0);
									if(rectXCtl[i].Left - m >= rectPlot.Left)
										e.Graphics.DrawEllipse(new Pen(Color.White),rectL);
									if(rectXCtl[i].Left + m <= rectPlot.Right)
										e.Graphics.DrawEllipse(new Pen(Color.White),rectR);
									for(u=0;u< (m-6)/4;u++)
									{
										if(rectXCtl[i].Left - u*4 >= rectPlot.Left)
							e.Graphics.DrawLine(new Pen        (Color.White),
														new Point(rectXCtl[i].Left - u*4 - 1,rectXCtl[i].Top+4),
														new Point(rectXCtl[i].Left - u*4 + 1,
															rectXCtl[i].Top+4));
										if(rectXCtl[i].Right + u*4 <= rectPlot.Right)
							e.Graphics.DrawLine(new Pen        (Color.White),
														new Point(rectXCtl[i].Right + u*4 - 1,rectXCtl[i].Top+4),
														new Point(rectXCtl[i].Right + u*4 + 1,
															rectXCtl[i].Top+4));
									}
								}
							}
						} }
					}
				}
				Cursor = Cursors.Default;
			}
			else if(StrType() == "Mixer")
			{
				if(!doc.bSetup)
				{
				// Draws a line from input j on the left edge to output i on the right edge for
				// each nonzero Int_MIX0 entry; eight points per side are spaced height / 7 apart.
				// In setup mode the area is only filled.
				int nCntIn	= doc.nDevChInCount [nDev];
				int nCntOut	= doc.nDevChOutCount[nDev];

				int nDis	= rectWinRDef.Height/7;
				ArrayList pointInlet	= new ArrayList();
				ArrayList pointOutlet	= new ArrayList();
				
				for(i=0;i<8;i++)
				{
					Point pt	= new Point();
					pt.X		= 0;
					pt.Y		= i*nDis;
					pointInlet.Add(pt);
				}
				for(i=0;i<8;i++)
				{
					Point pt	= new Point();
					pt.X		= rectWinRDef.Right;
					pt.Y		= i*nDis;
					pointOutlet.Add(pt);
				}
				
				e.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;

				for(i=0;i<nCntOut;i++)
				{
					for(j=0;j<nCntIn;j++)
					{
						parent.ModGetCtlStr(nID,"Str_Module");
						int nMix0	= doc.DatGet("Int_MIX0",nDev,nIO,i,j);

						if(nMix0 > 0)
						e.Graphics.DrawLine(new Pen(Color.FromArgb(255, 100, 100, 20), 1.8f),
							(Point)pointInlet [j],
							(Point)pointOutlet[i]);
					}
				}
				}
				else	e.Graphics.FillRectangle(new SolidBrush(colorOn),rectWinRDef);
			}
			else if(StrType() == "Link")
			{
				// Link uses the same on/off colouring as Button.
				if(nDat==0 && !bBtnPressed)
				{
					colorText	= colorTextOff;
					colorPanel	= colorOff;
				}
				else
				{
					colorText	= colorTextOn;
					colorPanel	= colorOn;
				}

				if(bBtnPressed)	ctlStyle = Border3DStyle.Sunken;
				else			ctlStyle = Border3DStyle.Etched;
				
				sys.FillGradientRectangle(e.Graphics,DisplayRectangle,
					doc.colorBack,colorPanel,ctlStyle);

				e.Graphics.DrawString(
					strName,
					new Font("Arial",8,FontStyle.Bold),
					new SolidBrush(colorText),
					DisplayRectangle,
					stringFormatTitle);

				if(bHighlight)
				{
					e.Graphics.DrawRectangle(
					new Pen(Color.Red),
					sys.RectScale(DisplayRectangle,-2,-2));
				}
			}
		}
		#endregion
		#region Mouse Event
		private void OnMouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// Acts only while this control holds mouse capture, outside setup mode, and when
			// bBlock is not set; only the left button gets past the next check.
			if(!bBlock && Capture && !doc.bSetup)
			{
				if(e.Button == System.Windows.Forms.MouseButtons.Left)
				{
				if(StrType()=="Button")
				{
					parent.ModCtlTabShow(nID);
					BtnDatChange();
				}
				else if(StrType() == "Fader" || StrType() == "DelayFader" ||
					StrType()=="FaderA")
				{
					// On a highlighted fader a caption click opens text entry. Otherwise the dots
					// are checked before the track, so a dot overlapping the track wins.
					if( rectText.Contains(e.Location) && bHighlight)
					{	parent.TextClicked(nID);	}
					else if( rectFaderNull.Contains(
						new Rectangle(new Point(e.X,e.Y),new Size(1,1)) ) )
					{
						nDat		= nFaderDatNull;
						bFaderNullCapture	= true;
						this.Invalidate();
						parent.ModCtlSignal(nID,nDat);
					}
					else if( rectFaderMin.Contains(
						new Rectangle(new Point(e.X,e.Y),new Size(1,1)) ) )
					{
						nDat		= 0;
						bFaderMinCapture	= true;
						this.Invalidate();
						parent.ModCtlSignal(nID,nDat);
					}
					else if( rectFaderMax.Contains(
						new Rectangle(new Point(e.X,e.Y),new Size(1,1)) ) )
					{
						nDat		= nDatMax;
						bFaderMaxCapture	= true;
						this.Invalidate();
						parent.ModCtlSignal(nID,nDat);
					}
					else if(bVertical)
					{
						if(e.X > rectFader.Left && e.X < rectFader.Right)
						{
							// A press inside the knob starts a drag. A press on an arrow sets its
							// capture and starts timer0 at 10 ms for an almost immediate first
							// step, which OnTimer0 then slows and speeds up.
							if(FaderPos(nDat)-nFaderKnobLength/2 < e.Y &&
								e.Y < FaderPos(nDat)+nFaderKnobLength/2)
								bFaderKnobCapture	= true;
							else
							{
								if(e.Y > rectFaderUpArrow.Top &&
									e.Y < rectFaderUpArrow.Bottom)
									bFaderUpCapture = true;
								if(e.Y > rectFaderDownArrow.Top &&
									e.Y < rectFaderDownArrow.Bottom)
									bFaderDownCapture = true;
							}
							if(bFaderUpCapture || bFaderDownCapture)
							{
								timer0.Interval = 10;
								nTimerCtr		= 0;
								timer0.Start();
							}
						}
					}
					else
					{
						if(e.Y > rectFader.Top && e.Y < rectFader.Bottom)
						{
							if(FaderPos(nDat)-nFaderKnobLength/2 < e.X &&
								e.X < FaderPos(nDat)+nFaderKnobLength/2)
								bFaderKnobCapture	= true;
							else
							{
								if(e.X > rectFaderUpArrow.Left &&
									e.X < rectFaderUpArrow.Right)
									bFaderUpCapture = true;
								if(e.X > rectFaderDownArrow.Left &&
									e.X < rectFaderDownArrow.Right)
									bFaderDownCapture = true;
							}
							if(bFaderUpCapture || bFaderDownCapture)
							{
								timer0.Interval = 10;
								nTimerCtr		= 0;
								timer0.Start();
							}
						}
					}
					// A press that hit nothing keeps timer0 from running.
					if(!bFaderKnobCapture && !bFaderUpCapture && !bFaderDownCapture) timer0.Stop();

					// Clicking a fader that is not selected yet selects it in the parent.
					if(!bHighlight) parent.ModCtlTabShow(nID);
				}
				else if(StrType()=="Shuttle")
				{
					// Column from x and sign from the half: with 50-pixel columns, x = 120 in the
					// bottom half gives -(120 / 50 + 1) = -3. The value is sent at once, then
					// repeated by timer0 after 500 ms.
					nDat = e.X/nShuttleBtnWidth+1;
					if(e.Y > rectWnd.Height/2)	nDat *= -1;

					bShuttleCapture = true;
					this.Invalidate();
					timer0.Interval = 500;
					nTimerCtr		= 0;
					timer0.Start();
					parent.ModCtlSignal(nID,nDat);
				}
				else if(StrType()=="Label")
				{
					parent.TextClicked(nID);
					return;
				}
				else if(StrType()=="Editer")
				{
					if( rectText.Contains(e.Location) )
						parent.TextClicked(nID);
					else
					{
						if(!bHighlight)
							parent.TextClicked(nID);
						if( rectFaderUpArrow.Contains(e.Location) )
							bFaderUpCapture = true;
						else if( rectFaderDownArrow.Contains(e.Location) )
							bFaderDownCapture = true;
						if(bFaderUpCapture || bFaderDownCapture)
						{
							timer0.Interval = 10;
							nTimerCtr		= 0;
							timer0.Start();
							return;
						}
					}
				}
				else if(StrType()=="Graph")
				{
					int i = 0;
					int m;
					while(true)
					{
						if(i >= nEQCount)	break;

						// A hit on a band marker starts a frequency and level drag; only the left
						// button also marks the band selected, so the handles draw. Otherwise a
						// hit on the handles of the selected parametric band starts a bandwidth
						// drag.
						if(rectEQCtl[i].Contains(new Point(e.X,e.Y)))
						{
							if(e.Button == MouseButtons.Left)
								bEQCtl		= true;
							bEQCtlFreq		= true;
							nEQCtlNum		= i;
							bEQCtlBand		= false;
							ptMouseDiff		= new Point(
								e.X-rectEQCtl[i].Left-rectEQCtl[i].Width/2-1,
								e.Y-rectEQCtl[i].Top-rectEQCtl[i].Height/2+1);
							this.Invalidate();
							break;
						}
						else if(i < 8 && i == nEQCtlNum)
						{
							m = (int)(nEQBand[nCh,i]*nWidthOct/2);
							if(m < 10) m = 10;
							Rectangle	rectL	= rectEQCtl[i];
							Rectangle	rectR	= rectEQCtl[i];
							rectL.Offset	(-m,0);
							rectR.Offset	(m,0);
							if(rectL.Contains(new Point(e.X,e.Y)) ||
							   rectR.Contains(new Point(e.X,e.Y)))
							{
								bEQCtlBand	= true;
								break;
							}
						}
						i++;
					}

					// A click away from every marker clears the EQ drag state.
					if(i>=nEQCount)
					{
						bEQCtl		= false;
						bEQCtlFreq	= false;
						bEQCtlBand	= false;
						this.Invalidate();
					}
					else	// Command Message to Editer
					{
						// After a marker hit, opens the matching Editer in the same window: the
						// EQB0 editor for bandwidth drags and EQL0 for level drags, matched by
						// band index in nAux. Graphic bands match EQL1 at index nEQCtlNum - 8.
						for(i=0;i<doc.WndCtlCount(parent.nWndID);i++)
						{
							if(parent.modCtl[i].StrType()=="Editer")
							{
								String strModule	= parent.ModGetCtlStr(parent.modCtl[i].nID,"Str_Module");
								if(parent.modCtl[i].nAux == nEQCtlNum && ((
									bEQCtlBand && strModule=="EQB0") ||
									(!bEQCtlBand && strModule=="EQL0")
								)|| parent.modCtl[i].nAux == nEQCtlNum-8 && strModule=="EQL1")
								{
									parent.TextClicked(parent.modCtl[i].nID);
									break;
								}
							}
						}
					}

					if(doc.IsDatExist("Int_XRT0",nDev,nIO,nCh))
					{
						i = 0;
						while(true)
						{
							if(i >= 2)	break;

							// The crossover markers and handles are checked the same way; handles
							// respond only once a side has been selected with the left button.
							if(rectXCtl[i].Contains(new Point(e.X,e.Y)))
							{
								if(e.Button == MouseButtons.Left)
									bXCtl		= true;
								bXCtlFreq		= true;
								nXCtlNum		= i;
								bXCtlSlope		= false;
								ptMouseDiff		= new Point(
									e.X-rectXCtl[i].Left-rectXCtl[i].Width/2-1,
									e.Y-rectXCtl[i].Top-rectXCtl[i].Height/2-1);
								this.Invalidate();
								break;
							}
							else if(bXCtl && i == nXCtlNum)
							{
								m = (doc.DatMax(nDev,"Int_XRS0")-
									doc.DatGet("Int_XRS0",nDev,nIO,nCh,i))*10+10;
								if(m < 10) m = 10;
								Rectangle	rectL	= rectXCtl[i];
								Rectangle	rectR	= rectXCtl[i];
								rectL.Offset	(-m,0);
								rectR.Offset	(m,0);
								if(rectL.Contains(new Point(e.X,e.Y)) ||
								   rectR.Contains(new Point(e.X,e.Y)))
								{
									bXCtlSlope	= true;
									break;
								}
							}
							i++;
						}
						// A click away from both crossover markers clears the crossover drag state
						// and returns.
						if(i>=2)
						{
							bXCtl			= false;
							bXCtlFreq		= false;
							bXCtlSlope		= false;
							return;
						}
						else	// Command Message to Editer
						{
							for(i=0;i<doc.WndCtlCount(parent.nWndID);i++)
							{
								if(parent.modCtl[i].StrType()=="Editer")
								{
									String strModule	= parent.ModGetCtlStr(parent.modCtl[i].nID,"Str_Module");
									// A crossover hit opens the XRS0 editor for slope drags or
									// XRF0 for frequency drags on the same side.
									if(parent.modCtl[i].nAux == nXCtlNum &&
										((bXCtlSlope && strModule=="XRS0") ||
										 (!bXCtlSlope && strModule=="XRF0"))
										)
									{
										parent.TextClicked(parent.modCtl[i].nID);
										return;
									}
								}
							}
						}
					}
				}
				}
			}
		}

		private void OnMouseMove(object sender,MouseEventArgs e)
		{
			if(StrType() == "Fader" || StrType() == "DelayFader" ||
				StrType() == "FaderA")
			{
				if(bFaderKnobCapture)
				{
					int	cnt;
					// Moves the value by the pixel distance from the knob centre, scaled to the
					// track: track 200, knob 32, max 100, moved up 5 pixels gives 5 * 100 / 168 =
					// 2. Integer division drops moves under about 1.7 pixels until the cursor gets
					// further away.
					if(bVertical)
						cnt = (FaderPos(nDat) - e.Y)*nDatMax/
							(rectFader.Height - nFaderKnobLength);
					else
						cnt = (e.X - FaderPos(nDat))*nDatMax/
							(rectFader.Width - nFaderKnobLength);
					if(cnt != 0)
					{
						nDat += cnt;
						if(nDat > nDatMax) nDat = nDatMax;
						if(nDat < 0)	   nDat = 0;
						// The new value is sent by timer1 rather than on every move event.
						timer1.Start();
					}
				}
			}
			if(StrType() == "Graph")
			{
			// Handles at most one drag step per 50 ms timer tick; moves between ticks are dropped.
			if(bTimeOut)
			{
				bTimeOut = false;
				int nFreq,nBand,nSlope,max;
				if(bEQCtlFreq)
				{
					nFreq	= 20;
					if(nEQCtlNum < 8)
					{
						// Inverse of the marker placement: x minus the grab offset, over
						// nWidthOct, as a power of ten times 20 Hz. The code subtracts 20 before
						// storing; graphic bands keep their fixed frequency.
						nFreq	= ((int)(20d*Math.Pow(10,((double)e.X-(double)ptMouseDiff.X-(double)rectPlot.Left)/
							nWidthOct)))-20;
						doc.DatSet("Int_EQF0",nDev,nIO,nCh,nEQCtlNum,nFreq,true,true);
					}

					// Height above the 0 dB line, in dB, clamped to -30..15 and stored as dat * 4
					// + 120: +6 dB stores 144 and -30 dB stores 0.
					double	dat	=
					(nNullY-(double)e.Y+(double)ptMouseDiff.Y)/
					(double)rectPlot.Height*
					(doc.config.GetParamInt("Int_GraphPlotMax")-
					doc.config.GetParamInt("Int_GraphPlotMin"));

					if(dat < -30)	dat = -30;
					if(dat >  15)	dat =  15;

					if(nEQCtlNum < 8)
					doc.DatSet("Int_EQL0",nDev,nIO,nCh,nEQCtlNum,
						(int)(dat*4+120),true,true);
					else
					doc.DatSet("Int_EQL1",nDev,nIO,nCh,nEQCtlNum-8,
						(int)(dat*4+120),true,true);

					Invalidate();
				}
				if(bEQCtlBand)
				{
					// Bandwidth from the horizontal distance to the marker, either side: nBand =
					// |x - left - 4| * 199 / nWidthOct, capped at the module maximum.
					nBand	=(int)
						((e.X-(double)rectEQCtl[nEQCtlNum].Left-4)*199/nWidthOct);

					if(nBand < 0)	nBand *= -1;
					max		= doc.DatMax(nDev,"Int_EQB0");
					if(nBand > max)	nBand = max;

					doc.DatSet("Int_EQB0",nDev,nIO,nCh,nEQCtlNum,nBand,true,true);

					Invalidate();
				}
				if(bXCtlFreq)
				{
					nFreq	= ((int)(20d*Math.Pow(10,((double)e.X-(double)ptMouseDiff.X-(double)rectPlot.Left)/
						nWidthOct)))-20;

					doc.DatSet("Int_XRF0",nDev,nIO,nCh,nXCtlNum,nFreq,true,true);
					Invalidate();
				}
				if(bXCtlSlope)
				{
					// Slope steps are 10 pixels from the marker. Farther drags store a lower value
					// (max - steps), which widens the drawn handles to follow the cursor.
					nSlope	=(int)
						((e.X-(double)rectXCtl[nXCtlNum].Left)/10);

					if(nSlope < 0)  nSlope *= -1;
					max		= doc.DatMax(nDev,"Int_XRS0");
					if(nSlope > max)	nSlope = max;

					doc.DatSet("Int_XRS0",nDev,nIO,nCh,nXCtlNum,
						doc.DatMax(nDev,"Int_XRS0")-nSlope,true,true);
					Invalidate();
				}
			}
			}
		}

		private void OnMouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// Releasing the mouse ends every press or drag. Timers stop and the window set is
			// refreshed; for Fader, FaderA and Editer this is skipped while the text editor is
			// open, so the refresh does not disturb it.
			if(StrType()=="Button")
			{
				bBtnPressed		= false;
				this.Invalidate();
				this.Update();
			}
			if(StrType() == "Fader" || StrType()=="FaderA")
			{
				bFaderKnobCapture	= false;
				bFaderUpCapture		= false;
				bFaderDownCapture	= false;
				bFaderMaxCapture	= false;
				bFaderMinCapture	= false;
				bFaderNullCapture	= false;
				timer0.Stop();
				timer1.Stop();
				if(!textBox.Visible)
				{	this.Invalidate(); parent.parent.WndDatUpdateAll();	}
			}
			if(StrType()=="Editer")
			{
				bFaderUpCapture		= false;
				bFaderDownCapture	= false;
				timer0.Stop();
				timer1.Stop();
				if(!textBox.Visible)
				{	this.Invalidate(); parent.parent.WndDatUpdateAll();	}
			}
			if(StrType() == "DelayFader")
			{
				bFaderKnobCapture	= false;
				bFaderUpCapture		= false;
				bFaderDownCapture	= false;
				bFaderMaxCapture	= false;
				bFaderMinCapture	= false;
				bFaderNullCapture	= false;
				timer0.Stop();
				timer1.Stop();
				this.Invalidate();
				parent.parent.WndDatUpdateAll();
			}
			if(StrType()=="Shuttle")
			{
				bShuttleCapture	= false;
				timer0.Stop();
				this.Invalidate();
				parent.parent.WndDatUpdateAll();
			}
			if(StrType()=="Graph")
			{
				// Clears only the graph drag flags; the selected marker stays selected so its
				// handles remain.
				bEQCtlFreq	= false;
				bEQCtlBand	= false;
				bXCtlFreq	= false;
				bXCtlSlope	= false;
				parent.parent.WndDatUpdateAll();
			}
		}
		#endregion

		private void OnTextChanged(object sender, EventArgs e)
		{
			// Any change to one of the text boxes, typed or set by code, marks the text as
			// user-entered and modified; SetText then clears the flag after its own assignment.
			if(StrType()=="Fader" || StrType()=="Label" ||
				StrType()=="DelayFader" || StrType()=="Editer")
			{
				bTextEntry = true;
				bTextModified = true;
			}
		}
		private void OnTextKeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// Return commits the edit through the parent, refreshes the windows and moves focus
			// back to the control. SuppressKeyPress keeps the key from reaching the text box.
			if((StrType()=="Fader" || StrType()=="Label" || StrType()=="Editer") &&
				e.KeyCode == Keys.Return && textBox.Focused)
			{
				parent.TextUpdate();
				parent.parent.WndDatUpdateAll();
				e.SuppressKeyPress = true;
				this.Focus();
			}
			else if(StrType()=="DelayFader" && e.KeyCode == Keys.Return)
			{
				parent.TextDelayUpdate();
				parent.parent.WndDatUpdateAll();
				e.SuppressKeyPress = true;
				this.Focus();
			}
		}

		private void OnKeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// Shift and Ctrl are tracked here and in OnKeyUp, because KeyDown for Page keys is
			// read against this saved state.
			if(e.KeyCode == Keys.ShiftKey)	bKeyShift = true;
			if(e.KeyCode == Keys.ControlKey)bKeyCtl   = true;

			// Page Up and Page Down shuttle by 1, 2 (Shift), 3 (Ctrl) or 4 (both), positive for Up
			// and negative for Down.
			if(e.KeyCode == Keys.Prior)		// Page Up
			{
				if(bKeyShift && bKeyCtl)
				parent.ModShuttle(4);
				else if(bKeyCtl)
				parent.ModShuttle(3);
				else if(bKeyShift)
				parent.ModShuttle(2);
				else
				parent.ModShuttle(1);
			}
			if(e.KeyCode == Keys.Next)		// Page Down
			{
				if(bKeyShift && bKeyCtl)
				parent.ModShuttle(-4);
				else if(bKeyCtl)
				parent.ModShuttle(-3);
				else if(bKeyShift)
				parent.ModShuttle(-2);
				else
				parent.ModShuttle(-1);
			}

			// Arrow keys move selection between controls through the parent; IsInputKey lets them
			// arrive here.
			if(e.KeyCode == Keys.Up || e.KeyCode == Keys.Down ||
				e.KeyCode == Keys.Left || e.KeyCode == Keys.Right)
				parent.ModCtlTab(nID,e.KeyCode);
		}
		private void OnKeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// Clears the modifier state so later Page keys use the plain step.
			if(e.KeyCode == Keys.ShiftKey) bKeyShift = false;
			if(e.KeyCode == Keys.ControlKey) bKeyCtl = false;
		}

		#region Timer Event
		private void OnTimer0(object sender, EventArgs e)
		{
			if(StrType() == "Fader" || StrType() == "DelayFader" ||
				StrType()=="FaderA" || StrType()=="Editer")
			{
				// The counter stops at 100. The second tick comes 500 ms after the first, ticks
				// 3..19 are 100 ms apart and from tick 20 on they repeat every 10 ms. Each tick
				// moves one step, stopping at 0 or nDatMax.
				if(nTimerCtr < 100) nTimerCtr++;

				if(nTimerCtr == 1)	timer0.Interval = 500;
				if(nTimerCtr == 3)	timer0.Interval = 100;
				if(nTimerCtr == 20)	timer0.Interval = 10;

				if(bFaderUpCapture)
				{
					if(nDat < nDatMax)
					{
						nDat++;
						parent.ModCtlSignal(nID,nDat);
					}
					Invalidate();
				}
				if(bFaderDownCapture)
				{
					if(nDat > 0)
					{
						nDat--;
						parent.ModCtlSignal(nID,nDat);
					}
					Invalidate();
				}
			}
			if(StrType()=="Shuttle")
			{
				// Shuttle repeats every 500 ms until tick 2, then every 100 ms, resending the same
				// value while held.
				if(nTimerCtr < 100) nTimerCtr++;
				if(nTimerCtr == 2)	timer0.Interval = 100;
				if(bShuttleCapture)
				{
					parent.ModCtlSignal(nID,nDat);
				}
			}
			// For a Graph, the tick only re-arms OnMouseMove.
			if(StrType()=="Graph")	bTimeOut = true;
		}

		private void OnTimer1(object sender, EventArgs e)
		{
			// Sends the dragged value every 10 ms while the knob is held.
			if(bFaderKnobCapture)
			parent.ModCtlSignal(nID,nDat);
		}
		#endregion
		#endregion

		private void comboBox_SelectedIndexChanged(object sender, EventArgs e)
		{
			// LVL0, MUT0 and POL0 share one group setting, and EQL0 also sets the crossover group;
			// each key follows the pattern read in Init and getGroupStr.
			if(StrType()=="Link")
			{
				string strModule	= parent.ModGetCtlStr(nID,"Str_Module");
				string t;

				if(nIO == 0)	t = "_In_";
				else			t = "_Out_";
				if(strModule.Equals("LVL0") ||
					strModule.Equals("MUT0") ||
					strModule.Equals("POL0"))
				{	doc.config.SetParamInt(
						"Int_Link_Dev"+nDev.ToString()+t+"Gain",comboBox.SelectedIndex,nCh);
					doc.config.SetParamInt(
						"Int_Link_Dev"+nDev.ToString()+t+"Mute",comboBox.SelectedIndex,nCh);
					doc.config.SetParamInt(
						"Int_Link_Dev"+nDev.ToString()+t+"Pol",comboBox.SelectedIndex,nCh);
				}
				else if(strModule.Equals("DLY3"))	doc.config.SetParamInt(
					"Int_Link_Dev"+nDev.ToString()+t+"Delay",comboBox.SelectedIndex,nCh);
				else if(strModule.Equals("EQL0"))
					{	doc.config.SetParamInt(
							"Int_Link_Dev"+nDev.ToString()+t+"EQ",comboBox.SelectedIndex,nCh);
						doc.config.SetParamInt(
							"Int_Link_Dev"+nDev.ToString()+t+"XOver",comboBox.SelectedIndex,nCh);	}
				else if(strModule.Equals("EQL1"))	doc.config.SetParamInt(
					"Int_Link_Dev"+nDev.ToString()+t+"GEQ",comboBox.SelectedIndex,nCh);
				else if(strModule.Equals("XRT0"))	doc.config.SetParamInt(
					"Int_Link_Dev"+nDev.ToString()+t+"XOver",comboBox.SelectedIndex,nCh);
				else if(strModule.Equals("CMT0"))	doc.config.SetParamInt(
					"Int_Link_Dev"+nDev.ToString()+t+"Comp",comboBox.SelectedIndex,nCh);
				else if(strModule.Equals("LMT0"))	doc.config.SetParamInt(
					"Int_Link_Dev"+nDev.ToString()+t+"Limit",comboBox.SelectedIndex,nCh);
				else if(strModule.Equals("MIX0"))	doc.config.SetParamInt(
					"Int_Link_Dev"+nDev.ToString()+t+"Mix",comboBox.SelectedIndex,nCh);

				parent.parent.WndDatUpdateAll();
			}
			else
			{
				// For Label selections, the chosen index is written straight to the module's
				// parameter.
				doc.DatSet(
					datInfo.GetTitleFromMod(parent.ModGetCtlStr(nID,"Str_Module")),
					nDev,nIO,nCh,nAux,comboBox.SelectedIndex,true,true);
				parent.parent.WndDatUpdateAll();
			}
		}

		private void OnEnter(object sender, EventArgs e)
		{
			// On focus, selects the current device value in the combo box without firing the
			// change handler. The handler is detached and reattached around the assignment, so
			// nothing is written back.
			if(!doc.bSetup && bTypeSelection)
			{
				int nDatNum = doc.DatGet(datInfo.GetTitleFromMod(
					parent.ModGetCtlStr(nID,"Str_Module")),nDev,nIO,nCh,nAux);
				if(nDatNum >= 0 && nDatNum < nComboxCount)
				{
					comboBox.SelectedIndexChanged -=
						new EventHandler(comboBox_SelectedIndexChanged);
					comboBox.SelectedIndex = nDatNum;
					comboBox.SelectedIndexChanged +=
						new EventHandler(comboBox_SelectedIndexChanged);

					comboBox.Visible = true;
				}
			}
		}
		private void OnLeave(object sender, EventArgs e)
		{
			// Hides the selection box again when focus leaves.
			if(!doc.bSetup && bTypeSelection && nComboxCount > 0)
			{	comboBox.Visible = false;	}
		}

		private string getGroupStr()
		{
			// Returns "G" and the group number this control's module is linked to (index 3 gives
			// "G3"), or an empty string for no group or an unknown module.
			int nIdx = 0;
				string t;
				string	strModule	= parent.ModGetCtlStr(nID,"Str_Module");

				if(nIO == 0)	t = "_In_";
				else			t = "_Out_";
				if(strModule.Equals("LVL0"))
					nIdx = doc.config.GetParamInt("Int_Link_Dev"+nDev.ToString()+t+"Gain",nCh);
				else if(strModule.Equals("MUT0"))
					nIdx = doc.config.GetParamInt("Int_Link_Dev"+nDev.ToString()+t+"Mute",nCh);
				else if(strModule.Equals("POL0"))
					nIdx = doc.config.GetParamInt("Int_Link_Dev"+nDev.ToString()+t+"Pol",nCh);
				else if(strModule.Equals("DLY3"))
					nIdx = doc.config.GetParamInt("Int_Link_Dev"+nDev.ToString()+t+"Delay",nCh);
				else if(strModule.Equals("EQL0"))
					nIdx = doc.config.GetParamInt("Int_Link_Dev"+nDev.ToString()+t+"EQ",nCh);
				else if(strModule.Equals("EQL1"))
					nIdx = doc.config.GetParamInt("Int_Link_Dev"+nDev.ToString()+t+"GEQ",nCh);
				else if(strModule.Equals("XRT0"))
					nIdx = doc.config.GetParamInt("Int_Link_Dev"+nDev.ToString()+t+"XOver",nCh);
				else if(strModule.Equals("CMT0"))
					nIdx = doc.config.GetParamInt("Int_Link_Dev"+nDev.ToString()+t+"Comp",nCh);
				else if(strModule.Equals("LMT0"))
					nIdx = doc.config.GetParamInt("Int_Link_Dev"+nDev.ToString()+t+"Limit",nCh);
				else if(strModule.Equals("MIX0"))
					nIdx = doc.config.GetParamInt("Int_Link_Dev"+nDev.ToString()+t+"Mix",nCh);

				if(nIdx == 0)
					return "";
				else
					return "G"+nIdx;
		}
	}
}
