/*
 * Drives the device window's processes end to end: Run starts the device and the program, waits
 * for device 1 to be read, opens its window and disposes of everything afterwards. Press locates
 * the Button carrying a process through Window and Find, shows that window for the same device and
 * fires its signal while Ui's dialog timer hands each modal dialog to the test's answer function.
 * Each test then checks the document's data and waits, with Ui.Until, for the device to report the
 * same values.
 */
using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using DeviceStub;
using Xunit;

namespace XConsole.Tests
{
	// The device window's processes (WndUsr.ModCtlSignal), pressed from their Buttons as a click does,
	// with the stand-in device (stubs/DeviceStub) as device 1
	public class ProcessTests
	{
		static WndUsr OpenDev(WndFrame frame, int nDev)
		{
			// Device windows show one device at a time, so opening 0 instead of 1 gives a window
			// for a device that isn't running, as PresetsWithoutTheDeviceOfferOnlyTheFiles relies
			// on.
			frame.WndDevOpen(nDev, true);
			Ui.Pump(100);
			return frame.wndUsr[frame.doc.WndIdx("Str_ID", "%WndDev")];
		}

		// The index of the window's control of a type with a process (XStartup.xcad's), -1 where there is none
		static int Find(Doc doc, int nWnd, string strType, string strProc)
		{
			for(int i = 0; i < doc.WndCtlCount(nWnd); i++)
			{
				Ctl c = doc.ctl[doc.wnd[nWnd].nChildCtlID[i]];
				if(c.strType == strType && c.GetParamStr("Str_Process") == strProc)
				{
					return i;
				}
			}
			return -1;
		}

		// The window whose Button has the process, shown (from the device window) for the device window's device
		static WndUsr Window(WndUsr wnd, Doc doc, string strProc)
		{
			// The first window with a matching Button wins, so a process placed on two windows is
			// always pressed from the lower-numbered one.
			for(int i = 0; i < doc.nWndCount; i++)
			{
				if(Find(doc, i, "Button", strProc) >= 0)
				{
					if(i != wnd.nWndID)
					{
						// Showing the other window with the device window's device, IO, channel
						// and aux makes the process act on the same data; wndUsr is indexed by
						// window number, so the returned object is that window's.
						wnd.parent.WndShow(doc.wnd[i].GetParamStr("Str_ID"), wnd.nDev, wnd.nIO, wnd.nCh, wnd.nAux, true);
					}
					return wnd.parent.wndUsr[i];
				}
			}
			throw new Exception("No Button for " + strProc);
		}

		// Presses the process's Button as a click does; fnAnswer answers its dialogs
		static WndUsr Press(WndUsr wnd, Doc doc, string strProc, Func<Form, DialogResult> fnAnswer)
		{
			// The returned window may differ from the one passed in; callers that read nCh
			// afterwards need this one.
			wnd = Window(wnd, doc, strProc);
			int n = Find(doc, wnd.nWndID, "Button", strProc);
			Ui.fnAnswer = fnAnswer;
			try
			{
				wnd.ModCtlSignal(n, 1);
			}
			finally
			{
				// Restored even when the signal throws, so a test's answer never leaks into later
				// dialogs.
				Ui.fnAnswer = dlg => DialogResult.OK;
			}
			return wnd;
		}

		// Fills the dialog of type T and presses OK; any other dialog (the confirmations) is answered OK
		static Func<Form, DialogResult> Answer<T>(Action<T> fnFill) where T : Form
		{
			return dlg =>
			{
				if(dlg is T)
				{
					fnFill((T)dlg);
				}
				// Confirmations get OK too, so a process that asks before acting always goes
				// ahead.
				return DialogResult.OK;
			};
		}

		static T Find<T>(Form dlg, string strName) where T : Control
		{
			return (T)dlg.Controls.Find(strName, true)[0];
		}

		static object Field(object obj, string strName)
		{
			Type type = obj.GetType();
			// Walks up base classes because the private field may be declared on an ancestor,
			// where GetField on the derived type does not find it.
			while(type.GetField(strName, BindingFlags.Instance | BindingFlags.NonPublic) == null)
			{
				type = type.BaseType;
			}
			return type.GetField(strName, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(obj);
		}

		// Mono's open and save dialogs: types the file name and presses Open or Save
		static DialogResult FileAnswer(Form dlg, string strFile)
		{
			object owner = Field(dlg, "owner");
			((ComboBox)Field(owner, "fileNameComboBox")).Text = strFile;
			((Button)Field(owner, "openSaveButton")).PerformClick();
			// None tells Ui's timer to leave DialogResult alone; the clicked Open or Save button
			// closes the dialog itself.
			return DialogResult.None;
		}

		// Starts the program with the stand-in, id 1, found and read, and opens its window
		static void Run(Action<Device, Doc, WndUsr> test)
		{
			Device dev = new Device(new string[] { "--id", "1" });
			dev.Start();
			WndFrame frame = Ui.Start();
			try
			{
				// Opening the window before device 1 has been read would show no device data, so
				// this waits up to 10 seconds.
				Ui.Until(() => frame.doc.bUpsyncPass[1], 10);
				test(dev, frame.doc, OpenDev(frame, 1));
			}
			finally
			{
				// Cleanup runs even when an assertion fails, so the device and the frame never
				// outlive a test.
				Ui.fnAnswer = dlg => DialogResult.OK;
				frame.Close();
				frame.Dispose();
				dev.Stop();
			}
		}

		static string Temp(string strName)
		{
			string strFolder = Path.Combine(Path.GetTempPath(), "XConsoleProcessTests");
			Directory.CreateDirectory(strFolder);
			// Mono's file dialog hangs on Open or Save when the folder it remembers is gone: let it start afresh
			File.Delete(Path.Combine(Environment.GetEnvironmentVariable("HOME") ?? "", ".mono", "mwf_config"));
			return Path.Combine(strFolder, strName);
		}

		[Fact]
		public void ResetsPutTheBandsAndTheDataBack()
		{
			Run((dev, doc, wnd) =>
			{
				doc.DatSet("Int_EQL0", 1, 0, 0, 3, 150);
				doc.DatSet("Int_EQF0", 1, 0, 0, 3, 100);
				doc.DatSet("Int_EQL1", 1, 0, 0, 5, 140);
				doc.DatSet("Int_EQb1", 1, 0, 0, 0, 1);
				doc.DatSet("Int_LVL0", 1, 1, 2, 0, 50);
				// The device's Get drops the device number: doc (1, 0, 0, 3) is read there as io
				// 0, ch 0, aux 3. Waiting for the set values first means the later wait for 120
				// proves the reset itself reached the device.
				Ui.Until(() => dev.Get("EQL0", 0, 0, 3, 0) == 150 && dev.Get("LVL0", 1, 2, 0, 0) == 50, 3);
				Press(wnd, doc, "%P_PEQRESET", dlg => DialogResult.OK);
				// The PEQ reset puts band 3 back to 120 and 980 but leaves EQL1 at 140; only the
				// GEQ reset below changes it.
				Assert.Equal(120, doc.DatGet("Int_EQL0", 1, 0, 0, 3));
				Assert.Equal(980, doc.DatGet("Int_EQF0", 1, 0, 0, 3));
				Assert.Equal(140, doc.DatGet("Int_EQL1", 1, 0, 0, 5));
				Ui.Until(() => dev.Get("EQL0", 0, 0, 3, 0) == 120, 3);
				Press(wnd, doc, "%P_GEQRESET", dlg => DialogResult.OK);
				Assert.Equal(120, doc.DatGet("Int_EQL1", 1, 0, 0, 5));
				Assert.Equal(0, doc.DatGet("Int_EQb1", 1, 0, 0, 0));
				// Cancelling the confirmation must leave LVL0 at 50; only the OK press that
				// follows resets it to 120.
				Press(wnd, doc, "%P_RESET", dlg => DialogResult.Cancel);
				Assert.Equal(50, doc.DatGet("Int_LVL0", 1, 1, 2, 0));
				Press(wnd, doc, "%P_RESET", dlg => DialogResult.OK);
				Assert.Equal(120, doc.DatGet("Int_LVL0", 1, 1, 2, 0));
				Ui.Until(() => dev.Get("LVL0", 1, 2, 0, 0) == 120, 3);
			});
		}

		[Fact]
		public void ChangeChannelShowsTheChosenChannel()
		{
			Run((dev, doc, wnd) =>
			{
				string strItem = "";
				wnd = Press(wnd, doc, "%P_CHANGECH", Answer<DlgSetupCh>(dlg =>
				{
					ComboBox comboBox = Find<ComboBox>(dlg, "comboBoxCh");
					// Records "count selectedIndex" before choosing index 2, so "4 0" means four
					// channels with the first shown, and nCh then follows the choice.
					strItem = comboBox.Items.Count + " " + comboBox.SelectedIndex;
					comboBox.SelectedIndex = 2;
				}));
				Assert.Equal("4 0", strItem);
				Assert.Equal(2, wnd.nCh);
			});
		}

		[Fact]
		public void GraphOptionsChangeWhatTheGraphPlots()
		{
			Run((dev, doc, wnd) =>
			{
				Press(wnd, doc, "%P_GRAPHOPTION", Answer<DlgSetupSysWnd>(dlg =>
				{
					dlg.checkBoxPEQ.Checked = false;
					dlg.checkBoxPlot3.Checked = true;
				}));
				Assert.False(doc.bGraphPlotPEQ);
				Assert.True(doc.bGraphPlotGEQ);
				Assert.True(doc.bGraphPlotCh[2]);
			});
		}

		[Fact]
		public void PresetsSaveAFileAndOpenItAgain()
		{
			string strFile = Temp("whole.xdat");
			File.Delete(strFile);
			Run((dev, doc, wnd) =>
			{
				doc.DatSet("Int_LVL0", 1, 1, 1, 0, 70);
				Press(wnd, doc, "%P_PRESETS", dlg =>
				{
					if(dlg is DlgSetupProg)
					{
						Find<RadioButton>(dlg, "radioButtonSave").Checked = true;
						return DialogResult.OK;
					}
					// The partial-save dialog is accepted as it opens, so the whole document is
					// saved; every other dialog is the file dialog.
					return dlg is DlgSetupPartialSave ? DialogResult.OK : FileAnswer(dlg, strFile);
				});
				// Changing the level after saving, and waiting for the device to follow, lets the
				// reopen prove it restored 70 both in the document and on the device.
				doc.DatSet("Int_LVL0", 1, 1, 1, 0, 10);
				Ui.Until(() => dev.Get("LVL0", 1, 1, 0, 0) == 10, 3);
				// The second press leaves the options dialog as it opens, and the file it reads
				// back is recorded as device 1's file name.
				Press(wnd, doc, "%P_PRESETS", dlg => dlg is DlgSetupProg ? DialogResult.OK : FileAnswer(dlg, strFile));
				Assert.Equal(70, doc.DatGet("Int_LVL0", 1, 1, 1, 0));
				Assert.Equal("whole.xdat", doc.strFileName[1]);
				Ui.Until(() => dev.Get("LVL0", 1, 1, 0, 0) == 70, 3);
			});
		}

		[Fact]
		public void PartialSaveKeepsOnlyTheChosenModulesAndChannels()
		{
			string strFile = Temp("part.xdat");
			File.Delete(strFile);
			Run((dev, doc, wnd) =>
			{
				Press(wnd, doc, "%P_PRESETS", dlg =>
				{
					if(dlg is DlgSetupProg)
					{
						((DlgSetupProg)dlg).nOption = 2;
						return DialogResult.OK;
					}
					if(dlg is DlgSetupPartialSave)
					{
						((DlgSetupPartialSave)dlg).checkBoxAll.Checked = false;
						Find<CheckBox>(dlg, "checkBoxEQ").Checked = true;
						Find<CheckedListBox>(dlg, "checkedListBoxIn").SetItemChecked(0, true);
						Find<CheckedListBox>(dlg, "checkedListBoxOut").SetItemChecked(1, true);
						// Clicking AcceptButton itself and returning None keeps the timer from
						// setting a result over the dialog's own handling.
						dlg.AcceptButton.PerformClick();
						return DialogResult.None;
					}
					return FileAnswer(dlg, strFile);
				});
			});
			XmlDocument xml = new XmlDocument();
			xml.Load(strFile);
			// Only the checked In index 0 and Out index 1 are kept, named In1 and Out2, each
			// holding the five EQ entries of set 0.
			XmlNodeList ch = xml.SelectNodes("/Root/Audio/*");
			Assert.Equal(2, ch.Count);
			Assert.Equal("In1", ch[0].Name);
			Assert.Equal("Out2", ch[1].Name);
			foreach(XmlNode node in ch)
			{
				Assert.Equal(5, node.ChildNodes.Count);
				foreach(XmlNode title in node.ChildNodes)
				{
					Assert.Contains(title.Name, new[] { "Int_EQT0", "Int_EQL0", "Int_EQF0", "Int_EQB0", "Int_EQb0" });
				}
			}
		}

		[Fact]
		public void PresetsStoreWithANameAndRecall()
		{
			Run((dev, doc, wnd) =>
			{
				doc.DatSet("Int_LVL0", 1, 1, 0, 0, 80);
				Press(wnd, doc, "%P_PRESETS", Answer<DlgSetupProg>(dlg =>
				{
					Find<RadioButton>(dlg, "radioButtonStore").Checked = true;
					dlg.comboBoxNum.SelectedIndex = 4;
					dlg.textBoxName.Text = "Live";
				}));
				// The device pads its program names, hence the Trim; the document keeps its copy
				// for device 1 in slot 4.
				Ui.Until(() => ("" + dev.strProgName[4]).Trim() == "Live" && doc.strDevProgName[1, 4] == "Live", 3);
				doc.DatSet("Int_LVL0", 1, 1, 0, 0, 30);
				string strItem = "";
				Press(wnd, doc, "%P_PRESETS", Answer<DlgSetupProg>(dlg =>
				{
					Find<RadioButton>(dlg, "radioButtonRecall").Checked = true;
					dlg.comboBoxNum.SelectedIndex = 4;
					strItem = dlg.comboBoxNum.Text;
				}));
				// Slot index 4 is listed as its number 5, two spaces and the stored name.
				Assert.Equal("5  Live", strItem);
				Ui.Until(() => doc.DatGet("Int_LVL0", 1, 1, 0, 0) == 80, 3);
				Assert.Equal(80, dev.Get("LVL0", 1, 0, 0, 0));
			});
		}

		[Fact]
		public void PresetsDownloadAndUploadPackedFiles()
		{
			string strIn = Temp("in.xpdt"), strOut = Temp("out.xpdt");
			// One preset section named Alpha with a single level value is enough for Download to
			// set program 0's name on the device.
			File.WriteAllText(strIn, "<Root><Format>XData</Format><Version>9.07</Version>" +
				"<Preset01_Alpha><In1><Int_LVL0>70</Int_LVL0></In1></Preset01_Alpha></Root>");
			File.Delete(strOut);
			Run((dev, doc, wnd) =>
			{
				Press(wnd, doc, "%P_PRESETS", dlg => dlg is DlgSetupProg ? Option(dlg, "Download") : dlg is DlgMsgBox ? DialogResult.OK : FileAnswer(dlg, strIn));
				Ui.Until(() => dev.strProgName[0] == "Alpha", 3);
				Press(wnd, doc, "%P_PRESETS", dlg => dlg is DlgSetupProg ? Option(dlg, "Upload") : dlg is DlgMsgBox ? DialogResult.OK : FileAnswer(dlg, strOut));
				Assert.True(File.Exists(strOut));
				// Reading the uploaded file back confirms it carries the preset name the device
				// returned.
				Assert.Equal(1, doc.XmlPackedDataOpen(1, strOut, 1));
				Assert.Equal("Alpha", doc.strDownloadPresetFileName);
			});
		}

		static DialogResult Option(Form dlg, string strOption)
		{
			Find<RadioButton>(dlg, "radioButton" + strOption).Checked = true;
			return DialogResult.OK;
		}

		[Fact]
		public void PresetsWithoutTheDeviceOfferOnlyTheFiles()
		{
			Run((dev, doc, wnd) =>
			{
				string strEnabled = "";
				// A window for device 0, which is not running, is enough to show which options
				// need a device.
				Press(OpenDev(wnd.parent, 0), doc, "%P_PRESETS", dlg =>
				{
					foreach(string str in new[] { "Open", "Download", "Save", "Upload", "Recall", "Store" })
					{
						strEnabled += Find<RadioButton>(dlg, "radioButton" + str).Enabled ? "1" : "0";
					}
					return DialogResult.Cancel;
				});
				// Each character follows the array's order, so only Open and Save stay enabled.
				Assert.Equal("101000", strEnabled);
			});
		}

		[Fact]
		public void FirSetupWritesTheChosenOutputsFir()
		{
			Run((dev, doc, wnd) =>
			{
				Press(wnd, doc, "%P_FIRSETUP", Answer<DlgSetupFIR>(dlg =>
				{
					Find<ComboBox>(dlg, "comboBoxCh").SelectedIndex = 1;
					Find<CheckBox>(dlg, "checkBoxHP").Checked = true;
					Find<NumericUpDown>(dlg, "numericUpDownHP").Value = 100;
					Find<ComboBox>(dlg, "comboBoxSteep").SelectedIndex = 2;
				}));
				// Output index 1 chosen in the dialog is written to ch 1, aux 0 and aux 1 of XFE0
				// and XFF0.
				Assert.Equal(1, doc.DatGet("Int_XFE0", 1, 1, 1, 0));
				Assert.Equal(0, doc.DatGet("Int_XFE0", 1, 1, 1, 1));
				Assert.Equal(80, doc.DatGet("Int_XFF0", 1, 1, 1, 0));
				Assert.Equal(19980, doc.DatGet("Int_XFF0", 1, 1, 1, 1));
				// One steepness for each pair of outputs
				Assert.Equal(2, doc.DatGet("Int_XTP0", 1, 1, 0, 0));
				Assert.Equal(2, doc.DatGet("Int_XTP0", 1, 1, 1, 0));
				Assert.Equal(0, doc.DatGet("Int_XTP0", 1, 1, 2, 0));
				Ui.Until(() => dev.Get("XFE0", 1, 1, 0, 0) == 1 && dev.Get("XFF0", 1, 1, 0, 0) == 80 && dev.Get("%TP0", 0, 0, 0, 0) == 2, 3);

				// without the steepness module the dialog still opens, with no steepness chosen
				doc.mod[doc.ModIdx("XTP0")].SetParamStr("Str_Module", "");
				// Starting at -2 shows that the -1 really came from the dialog.
				int nSteep = -2;
				Press(wnd, doc, "%P_FIRSETUP", Answer<DlgSetupFIR>(dlg => nSteep = Find<ComboBox>(dlg, "comboBoxSteep").SelectedIndex));
				Assert.Equal(-1, nSteep);
			});
		}

		[Fact]
		public void MicSetupWritesTypePhantomAndGain()
		{
			Run((dev, doc, wnd) =>
			{
				doc.bDevMicEnable[1, 2] = true;
				doc.DatSet("Int_MIC0", 1, 0, 2, 0, 4);
				Press(wnd, doc, "%P_MICSETUP", Answer<DlgSetupMic>(dlg =>
				{
					// Controls ending in 2 belong to channel index 1, so channel 2's values set
					// beforehand must stay as they were.
					dlg.comboBoxType2.SelectedIndex = 1;
					dlg.checkBoxPhantom2.Checked = true;
					dlg.comboBoxGain2.SelectedIndex = 3;
				}));
				Assert.False(doc.bDevMicEnable[1, 0]);
				Assert.True(doc.bDevMicEnable[1, 1]);
				Assert.True(doc.bDevMicPhantom[1, 1]);
				Assert.Equal(3, doc.DatGet("Int_MIC0", 1, 0, 1, 0));
				// what the dialog showed stays
				Assert.True(doc.bDevMicEnable[1, 2]);
				Assert.Equal(4, doc.DatGet("Int_MIC0", 1, 0, 2, 0));
				Ui.Until(() => dev.Get("%MP0", 0, 0, 1, 0) == 1 && dev.Get("%MP0", 0, 0, 2, 0) == 1 && dev.Get("%PH0", 0, 0, 1, 0) == 1
					&& dev.Get("MIC0", 0, 1, 0, 0) == 3, 3);
			});
		}

		[Fact]
		public void DeviceSetupWritesNameAndAddresses()
		{
			Run((dev, doc, wnd) =>
			{
				Press(wnd, doc, "%P_DEVICE", Answer<DlgSetupDevice>(dlg =>
				{
					dlg.textBoxName.Text = "Stage Right";
					dlg.textBoxIP1.Text = "10";
					dlg.textBoxIP4.Text = "5";
					dlg.textBoxNetworkID.Text = "7";
				}));
				Assert.Equal("Stage Right", doc.strDevName[1]);
				// Only IP1 and IP4 were typed, so the middle parts stay 0.
				Assert.Equal(new[] { 10, 0, 0, 5 }, doc.nDevIP);
				Assert.Equal(255, doc.nDevSubnet[0]);
				Assert.Equal(7, doc.nDevNetworkID);
				Ui.Until(() => dev.strName.Trim() == "Stage Right" && dev.Get("%EN0", 0, 0, 0, 0) == 10 && dev.Get("%EN0", 0, 0, 8, 0) == 255
					&& dev.Get("%nN0", 0, 0, 0, 0) == 7, 3);
			});
		}

		[Fact]
		public void CadDialogsEditTheControlAndTheWindow()
		{
			Run((dev, doc, wnd) =>
			{
				int n = Find(doc, wnd.nWndID, "Button", "%P_RESET");
				Ctl c = doc.ctl[doc.wnd[wnd.nWndID].nChildCtlID[n]];
				Ui.fnAnswer = Answer<DlgSetupControl>(dlg =>
				{
					dlg.textBox1.Text = "Reset";
					dlg.buttonColor2.BackColor = Color.Red;
				});
				// The control's CAD menu opens DlgSetupControl: its name and colour change while
				// its process stays.
				wnd.MenuCtlClick("Button", n, 0);
				Assert.Equal("Reset", c.GetParamStr("Str_Name"));
				Assert.Equal("%P_RESET", c.GetParamStr("Str_Process"));
				Assert.Equal(Color.Red.ToArgb(), c.GetParamColor("Color_On").ToArgb());

				// bSetup is set before the window's menu handler is called through reflection; the
				// rename must keep its ID and rectangle.
				doc.bSetup = true;
				string strRect = doc.wnd[wnd.nWndID].GetParamRaw("Rect_Window");
				Ui.fnAnswer = Answer<DlgSetupUsrWnd>(dlg => dlg.textBoxName.Text = "Device");
				Ui.Call(wnd, "menuItem0_Click", null, EventArgs.Empty);
				Assert.Equal("Device", doc.wnd[wnd.nWndID].GetParamStr("Str_Name"));
				Assert.Equal("%WndDev", doc.wnd[wnd.nWndID].GetParamStr("Str_ID"));
				Assert.Equal(strRect, doc.wnd[wnd.nWndID].GetParamRaw("Rect_Window"));
			});
		}
	}
}
