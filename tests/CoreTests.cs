/*
 * Runs Doc, the model behind WndFrame, through its configuration, data and CAD file round trips,
 * module ranges, value conversion, link groups and refused malformed files. xUnit builds a new
 * instance for each fact, so the constructor gives every fact a fresh frame from Ui.Start and
 * Dispose closes it. Facts write into doc directly, read back with DatGet and GetParam after the
 * Xml open methods, and put their files in one folder under the system temp path.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using Xunit;

namespace XConsole.Tests
{
	// The core classes through Doc, as WndFrame joins them at start
	public class CoreTests : IDisposable
	{
		WndFrame frame;
		Doc doc;
		string strTemp = Path.Combine(Path.GetTempPath(), "XConsoleCoreTests");

		public CoreTests()
		{
			frame = Ui.Start();
			doc = frame.doc;
			Directory.CreateDirectory(strTemp);
		}

		public void Dispose()
		{
			// Resets the dialog answer to OK before closing, so a fact that set Cancel, as the CAD
			// fact does, does not carry it into the close.
			Ui.fnAnswer = dlg => DialogResult.OK;
			frame.Close();
			frame.Dispose();
		}

		[Fact]
		public void ConfigRoundTrips()
		{
			doc.config.SetParamStr("Str_DelayUnit", "ft");
			doc.config.SetParamInt("Int_Link_Dev2_In_EQ", 3, 5);
			doc.XmlConfigSave(true);
			// Init comes between save and open so the values checked below must come from the
			// reopened file, including the untouched index 4 reading 0.
			doc.config.Init();
			Assert.True(doc.XmlConfigOpen(true));
			Assert.Equal("ft", doc.config.GetParamStr("Str_DelayUnit"));
			Assert.Equal(3, doc.config.GetParamInt("Int_Link_Dev2_In_EQ", 5));
			Assert.Equal(0, doc.config.GetParamInt("Int_Link_Dev2_In_EQ", 4));
		}

		[Fact]
		public void DataRoundTrips()
		{
			string strFile = Path.Combine(strTemp, "round.xdat");
			doc.DatSet("Int_EQF0", 3, 1, 7, 6, 1234);
			doc.DatSet("Int_MIX0", 3, 1, 7, 2, 1);
			doc.XmlDatSave(3, strFile, true);
			// Opening with the first flag true and no file name is expected to give the default
			// 3980, not the 1234 just set; only round.xdat holds 1234, and strFileName keeps just
			// its name.
			doc.XmlDatOpen(3, true, "");
			Assert.Equal(3980, doc.DatGet("Int_EQF0", 3, 1, 7, 6));
			Assert.True(doc.XmlDatOpen(3, false, strFile));
			Assert.Equal(1234, doc.DatGet("Int_EQF0", 3, 1, 7, 6));
			Assert.Equal(1, doc.DatGet("Int_MIX0", 3, 1, 7, 2));
			Assert.Equal("round.xdat", doc.strFileName[3]);
		}

		[Fact]
		public void ModulesAreReadWithTheirRanges()
		{
			Assert.True(doc.ModIdx("MTR0") >= 0);
			// EQL0 spans 181 values and MUT0 two on product slot 0; DLY3 is read after that slot's
			// product becomes XM, so 8641 is the XM range.
			Assert.Equal(181, doc.ModDatMax(0, "EQL0"));
			Assert.Equal(2, doc.ModDatMax(0, "MUT0"));
			doc.strProduct[0] = "XM";
			Assert.Equal(8641, doc.ModDatMax(0, "DLY3"));
		}

		[Fact]
		public void CadRoundTripsAndRenumbersControls()
		{
			int nWnd = doc.nWndCount;
			int nCtl = doc.CtlCount();
			Assert.True(doc.WndNew());
			Assert.True(doc.WndNew());
			doc.CtlNew(nWnd, "Button");
			doc.CtlNew(nWnd + 1, "Fader");
			// Controls take ids in creation order: nCtl (Button) and nCtl+2 (Meter) go to the
			// first new window, nCtl+1 (Fader) to the second.
			doc.CtlNew(nWnd, "Meter");
			doc.ctl[nCtl + 1].SetParamStr("Str_Module", "LVL0");
			Assert.Equal(new[] { nCtl, nCtl + 2 }, doc.wnd[nWnd].nChildCtlID.ToArray());
			// Deleting nCtl shifts later ids down by one, so the Fader becomes nCtl with its LVL0
			// module and the second window's child list is renumbered to match.
			doc.CtlDelete(nWnd, nCtl);
			Assert.Equal(new[] { nCtl }, doc.wnd[nWnd + 1].nChildCtlID.ToArray());
			Assert.Equal("LVL0", doc.ctl[nCtl].GetParamStr("Str_Module"));
			Assert.Equal("Fader", doc.ctl[nCtl].strType);
			doc.wnd[nWnd + 1].SetParamStr("Str_ID", "WndTest");

			doc.XmlCADSave(true);
			Assert.True(doc.XmlCADOpen(true));
			Assert.Equal(nWnd + 2, doc.nWndCount);
			Assert.Equal(nWnd + 1, doc.WndIdx("Str_ID", "WndTest"));
			Assert.Equal("LVL0", doc.ctl[doc.wnd[nWnd + 1].nChildCtlID[0]].GetParamStr("Str_Module"));

			// The second new window moves down to nWnd; its Fader at nCtl sits below the deleted
			// window's Meter, so its id does not change.
			doc.WndDelete(nWnd);
			Assert.Equal(nWnd, doc.WndIdx("Str_ID", "WndTest"));
			Assert.Equal(new[] { nCtl }, doc.wnd[nWnd].nChildCtlID.ToArray());

			// a cancelled open keeps the design
			Ui.fnAnswer = dlg => DialogResult.Cancel;
			Assert.False(doc.XmlCADOpen(false));
			Assert.Equal(nWnd + 1, doc.nWndCount);

			// a new window without controls takes keys (Control.OnKeyDown raises its KeyDown), and Escape closes it
			Ui.Call(frame, "OnMenuSetupWndNew", null, EventArgs.Empty);
			WndUsr wnd = frame.wndUsr[doc.nWndCount - 1];
			foreach(Keys key in new[] { Keys.Down, Keys.Return, Keys.Escape })
			{
				// OnKeyDown is not public, so it is called through reflection; the keys go in
				// order and the window must be hidden only once Escape has been sent.
				typeof(Control).GetMethod("OnKeyDown", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(wnd, new object[] { new KeyEventArgs(key) });
			}
			Assert.False(wnd.Visible);
		}

		[Fact]
		public void PartialSaveWritesOnlyTheChosenModulesAndChannels()
		{
			string strFile = Path.Combine(strTemp, "partial.xdat");
			// Only mute, EQ and output index 1 are chosen, so Audio must hold just Out2 with MUT0
			// and the five EQ elements, six in all.
			doc.bSaveMute = true;
			doc.bSaveEQ = true;
			doc.bSaveOut[1] = true;
			doc.XmlDatSave(0, strFile, false);
			XmlDocument xml = new XmlDocument();
			xml.Load(strFile);
			XmlNode audio = xml.DocumentElement["Audio"];
			Assert.Single(audio.ChildNodes);
			Assert.Equal("Out2", audio.FirstChild.Name);
			foreach(XmlNode node in audio.FirstChild.ChildNodes)
			{
				Assert.Contains(node.Name, new[] { "Int_MUT0", "Int_EQT0", "Int_EQL0", "Int_EQF0", "Int_EQB0", "Int_EQb0" });
			}
			Assert.Equal(6, audio.FirstChild.ChildNodes.Count);
		}

		[Fact]
		public void ValuesConvertBothWays()
		{
			doc.DatSet("Int_LVL0", 0, 0, 1, 0, "-6.5dB");
			Assert.Equal(107, doc.DatGet("Int_LVL0", 0, 0, 1, 0));
			Assert.Equal(-6.5, doc.DatGetUsr("Int_LVL0", 0, 0, 1, 0));
			Assert.Equal("-6.5dB", doc.DatGetStr("Int_LVL0", 0, 0, 1, 0, true));
			// DatSet returns the value it stored: 1000 clamps to 144 and -3 to 0, while the text
			// -6.5dB above is stored as 107.
			Assert.Equal(144, doc.DatSet("Int_LVL0", 0, 0, 1, 0, 1000));
			Assert.Equal(0, doc.DatSet("Int_LVL0", 0, 0, 1, 0, -3));

			doc.DatSet("Int_POL0", 0, 0, 1, 0, 1);
			Assert.Equal("Invert", doc.DatGetStr("Int_POL0", 0, 0, 1, 0, true));

			// EQB0 shows octaves until the band's EQT0 type becomes 3; then the same stored value
			// reads as Q.
			doc.DatSet("Int_EQB0", 0, 0, 1, 2, "1");
			Assert.Equal("1.00oct", doc.DatGetStr("Int_EQB0", 0, 0, 1, 2, true));
			doc.DatSet("Int_EQT0", 0, 0, 1, 2, 3);
			Assert.Equal("9.90Q", doc.DatGetStr("Int_EQB0", 0, 0, 1, 2, true));

			Assert.Equal(-10000, doc.DatGet("Int_LMT0", 0, 0, 1, 0));
			Assert.Equal(-10000, doc.DatGet("Int_EQL0", 0, 0, 1, 8));
		}

		[Fact]
		public void LinkGroupCopiesAChange()
		{
			// Output channels 0 and 5 of device 1 join gain group 2, so setting channel 0 to 100
			// copies to channel 5, while output channel 1 and input channel 0 keep 120.
			doc.config.SetParamInt("Int_Link_Dev1_Out_Gain", 2, 0);
			doc.config.SetParamInt("Int_Link_Dev1_Out_Gain", 2, 5);
			doc.DatSet("Int_LVL0", 1, 1, 0, 0, 100);
			Assert.Equal(100, doc.DatGet("Int_LVL0", 1, 1, 5, 0));
			Assert.Equal(120, doc.DatGet("Int_LVL0", 1, 1, 1, 0));
			Assert.Equal(120, doc.DatGet("Int_LVL0", 1, 0, 0, 0));

			// an older file's bandwidths are converted once each: the conversion does not copy through the link
			doc.config.SetParamInt("Int_Link_Dev1_Out_EQ", 1, 0);
			doc.config.SetParamInt("Int_Link_Dev1_Out_EQ", 1, 1);
			string strFile = Path.Combine(strTemp, "old.xdat");
			File.WriteAllText(strFile, "<Root><Format>XData</Format><Version>8.50</Version><Audio>" +
				"<Out1><Int_EQB0>31,31,31,31,31,31,31,31</Int_EQB0></Out1><Out2><Int_EQB0>31,31,31,31,31,31,31,31</Int_EQB0></Out2></Audio></Root>");
			// Each linked output's band 0 goes from the file's 31 to 82, and neither is converted
			// a second time.
			Assert.True(doc.XmlDatOpen(1, false, strFile));
			Assert.Equal(82, doc.DatGet("Int_EQB0", 1, 1, 0, 0));
			Assert.Equal(82, doc.DatGet("Int_EQB0", 1, 1, 1, 0));
		}

		[Fact]
		public void ChannelNameEncodesAndDecodes()
		{
			// The raw value read at index 0 is the first character's offset from space, and the
			// shorter name Top replaces Sub L in full.
			doc.DatSet("Int_NCH0", 0, 1, 3, 0, "Sub L");
			Assert.Equal("Sub L", doc.DatGetStr("Int_NCH0", 0, 1, 3, 0, true));
			Assert.Equal('S' - ' ', doc.DatGet("Int_NCH0", 0, 1, 3, 0));
			doc.DatSet("Int_NCH0", 0, 1, 3, 0, "Top");
			Assert.Equal("Top", doc.DatGetStr("Int_NCH0", 0, 1, 3, 0, true));
		}

		[Fact]
		public void MalformedFilesAreRefused()
		{
			string strShown = "";
			Ui.fnAnswer = dlg => { strShown += dlg.Controls[0].Text; return DialogResult.OK; };
			// XStartup.xcfg in the startup folder is overwritten with an unclosed document; the
			// gathered dialog texts must show the configuration error and then the data error for
			// the XCAD-format file.
			File.WriteAllText(Path.Combine(Application.StartupPath, "XStartup.xcfg"), "<Root><Format>XConfig</Format><System>");
			Assert.False(doc.XmlConfigOpen(true));
			string strFile = Path.Combine(strTemp, "wrong.xdat");
			File.WriteAllText(strFile, "<Root><Format>XCAD</Format></Root>");
			Assert.False(doc.XmlDatOpen(0, false, strFile));
			Assert.Equal("Configuration File ErrorData File Error", strShown);
		}
	}
}
