using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using Xunit;

namespace XConsole.Tests
{
	// The device window's processes (WndUsr.ModCtlSignal), pressed from their Buttons as a click does
	public class ProcessTests
	{
		static WndUsr OpenDev(WndFrame frame)
		{
			frame.WndDevOpen(0, true);
			Ui.Pump(100);
			return frame.wndUsr[frame.doc.WndIdx("Str_ID", "%WndDev")];
		}

		// The window's control of a type with a process; added with the program's CAD function where the layout has none
		static int Ctl(WndUsr wnd, Doc doc, string strType, string strProc)
		{
			int n = doc.WndCtlCount(wnd.nWndID);
			for(int i = 0; i < n; i++)
			{
				Ctl c = doc.ctl[doc.wnd[wnd.nWndID].nChildCtlID[i]];
				if(c.strType == strType && c.GetParamStr("Str_Process") == strProc)
				{
					return i;
				}
			}
			wnd.ModCtlNew(strType);
			doc.ctl[doc.wnd[wnd.nWndID].nChildCtlID[n]].SetParamStr("Str_Process", strProc);
			wnd.ModCtlLoad();
			return n;
		}

		static void Press(WndUsr wnd, Doc doc, string strProc, Func<Form, DialogResult> fnAnswer)
		{
			int n = Ctl(wnd, doc, "Button", strProc);
			Ui.fnAnswer = fnAnswer;
			try
			{
				wnd.ModCtlSignal(n, 1);
			}
			finally
			{
				Ui.fnAnswer = dlg => DialogResult.OK;
			}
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
			return DialogResult.None;
		}

		static void Run(Action<WndFrame, Doc, WndUsr> test)
		{
			WndFrame frame = Ui.Start();
			try
			{
				test(frame, frame.doc, OpenDev(frame));
			}
			finally
			{
				frame.Close();
				frame.Dispose();
			}
		}

		[Fact]
		public void ResetsPutTheBandsAndTheDataBack()
		{
			Run((frame, doc, wnd) =>
			{
				doc.DatSet("Int_EQL0", 0, 0, 0, 3, 150);
				doc.DatSet("Int_EQF0", 0, 0, 0, 3, 100);
				doc.DatSet("Int_EQL1", 0, 0, 0, 5, 140);
				doc.DatSet("Int_EQb1", 0, 0, 0, 0, 1);
				doc.DatSet("Int_LVL0", 0, 1, 2, 0, 50);
				Press(wnd, doc, "%P_PEQRESET", dlg => DialogResult.OK);
				Assert.Equal(120, doc.DatGet("Int_EQL0", 0, 0, 0, 3));
				Assert.Equal(980, doc.DatGet("Int_EQF0", 0, 0, 0, 3));
				Assert.Equal(140, doc.DatGet("Int_EQL1", 0, 0, 0, 5));
				Press(wnd, doc, "%P_GEQRESET", dlg => DialogResult.OK);
				Assert.Equal(120, doc.DatGet("Int_EQL1", 0, 0, 0, 5));
				Assert.Equal(0, doc.DatGet("Int_EQb1", 0, 0, 0, 0));
				Press(wnd, doc, "%P_RESET", dlg => DialogResult.Cancel);
				Assert.Equal(50, doc.DatGet("Int_LVL0", 0, 1, 2, 0));
				Press(wnd, doc, "%P_RESET", dlg => DialogResult.OK);
				Assert.Equal(120, doc.DatGet("Int_LVL0", 0, 1, 2, 0));
			});
		}

		[Fact]
		public void ChangeChannelShowsTheChosenChannel()
		{
			Run((frame, doc, wnd) =>
			{
				string strItem = "";
				Press(wnd, doc, "%P_CHANGECH", Answer<DlgSetupCh>(dlg =>
				{
					ComboBox comboBox = Find<ComboBox>(dlg, "comboBoxCh");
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
			Run((frame, doc, wnd) =>
			{
				Ctl(wnd, doc, "Graph", "");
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
			string strFile = Path.Combine(Path.GetTempPath(), "xconsole-whole-" + Guid.NewGuid().ToString("N") + ".xdat");
			Run((frame, doc, wnd) =>
			{
				doc.DatSet("Int_LVL0", 0, 1, 1, 0, 70);
				Press(wnd, doc, "%P_PRESETS", dlg =>
				{
					if(dlg is DlgSetupProg)
					{
						Find<RadioButton>(dlg, "radioButtonSave").Checked = true;
						return DialogResult.OK;
					}
					return dlg is DlgSetupPartialSave ? DialogResult.OK : FileAnswer(dlg, strFile);
				});
				doc.DatSet("Int_LVL0", 0, 1, 1, 0, 10);
				Press(wnd, doc, "%P_PRESETS", dlg => dlg is DlgSetupProg ? DialogResult.OK : FileAnswer(dlg, strFile));
				Assert.Equal(70, doc.DatGet("Int_LVL0", 0, 1, 1, 0));
				Assert.Equal(Path.GetFileName(strFile), doc.strFileName[0]);
			});
			File.Delete(strFile);
		}

		[Fact]
		public void PartialSaveKeepsOnlyTheChosenModulesAndChannels()
		{
			string strFile = Path.Combine(Path.GetTempPath(), "xconsole-part-" + Guid.NewGuid().ToString("N") + ".xdat");
			Run((frame, doc, wnd) =>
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
						((Button)dlg.AcceptButton).PerformClick();
						return DialogResult.None;
					}
					return FileAnswer(dlg, strFile);
				});
			});
			XmlDocument xml = new XmlDocument();
			xml.Load(strFile);
			File.Delete(strFile);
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
		public void PresetsWithoutTheDeviceOfferOnlyTheFiles()
		{
			Run((frame, doc, wnd) =>
			{
				string strEnabled = "";
				Press(wnd, doc, "%P_PRESETS", dlg =>
				{
					foreach(string str in new[] { "Open", "Download", "Save", "Upload", "Recall", "Store" })
					{
						strEnabled += Find<RadioButton>(dlg, "radioButton" + str).Enabled ? "1" : "0";
					}
					return DialogResult.Cancel;
				});
				Assert.Equal("101000", strEnabled);
			});
		}

		[Fact]
		public void FirSetupWritesTheChosenOutputsFir()
		{
			Run((frame, doc, wnd) =>
			{
				Press(wnd, doc, "%P_FIRSETUP", Answer<DlgSetupFIR>(dlg =>
				{
					Find<ComboBox>(dlg, "comboBoxCh").SelectedIndex = 1;
					Find<CheckBox>(dlg, "checkBoxHP").Checked = true;
					Find<NumericUpDown>(dlg, "numericUpDownHP").Value = 100;
					Find<ComboBox>(dlg, "comboBoxSteep").SelectedIndex = 2;
				}));
				Assert.Equal(1, doc.DatGet("Int_XFE0", 0, 1, 1, 0));
				Assert.Equal(0, doc.DatGet("Int_XFE0", 0, 1, 1, 1));
				Assert.Equal(80, doc.DatGet("Int_XFF0", 0, 1, 1, 0));
				Assert.Equal(19980, doc.DatGet("Int_XFF0", 0, 1, 1, 1));
				// One steepness for each pair of outputs
				Assert.Equal(2, doc.DatGet("Int_XTP0", 0, 1, 0, 0));
				Assert.Equal(2, doc.DatGet("Int_XTP0", 0, 1, 1, 0));
				Assert.Equal(0, doc.DatGet("Int_XTP0", 0, 1, 2, 0));
			});
		}

		[Fact]
		public void MicSetupWritesTypePhantomAndGain()
		{
			Run((frame, doc, wnd) =>
			{
				doc.bDevMicEnable[0, 2] = true;
				doc.DatSet("Int_MIC0", 0, 0, 2, 0, 4);
				Press(wnd, doc, "%P_MICSETUP", Answer<DlgSetupMic>(dlg =>
				{
					dlg.comboBoxType2.SelectedIndex = 1;
					dlg.checkBoxPhantom2.Checked = true;
					dlg.comboBoxGain2.SelectedIndex = 3;
				}));
				Assert.False(doc.bDevMicEnable[0, 0]);
				Assert.True(doc.bDevMicEnable[0, 1]);
				Assert.True(doc.bDevMicPhantom[0, 1]);
				Assert.Equal(3, doc.DatGet("Int_MIC0", 0, 0, 1, 0));
				// what the dialog showed stays
				Assert.True(doc.bDevMicEnable[0, 2]);
				Assert.Equal(4, doc.DatGet("Int_MIC0", 0, 0, 2, 0));
			});
		}

		[Fact]
		public void DeviceSetupWritesNameAndAddresses()
		{
			Run((frame, doc, wnd) =>
			{
				doc.nDevSubnet[2] = 255;
				Press(wnd, doc, "%P_DEVICE", Answer<DlgSetupDevice>(dlg =>
				{
					dlg.textBoxName.Text = "Stage Left";
					dlg.textBoxIP1.Text = "10";
					dlg.textBoxIP4.Text = "5";
					dlg.textBoxNetworkID.Text = "7";
				}));
				Assert.Equal("Stage Left", doc.strDevName[0]);
				Assert.Equal(new[] { 10, 0, 0, 5 }, doc.nDevIP);
				Assert.Equal(255, doc.nDevSubnet[2]);
				Assert.Equal(7, doc.nDevNetworkID);
			});
		}

		[Fact]
		public void CadDialogsEditTheControlAndTheWindow()
		{
			Run((frame, doc, wnd) =>
			{
				int n = Ctl(wnd, doc, "Button", "%P_RESET");
				Ctl c = doc.ctl[doc.wnd[wnd.nWndID].nChildCtlID[n]];
				Ui.fnAnswer = Answer<DlgSetupControl>(dlg =>
				{
					dlg.textBox1.Text = "Reset";
					dlg.buttonColor2.BackColor = Color.Red;
				});
				wnd.MenuCtlClick("Button", n, 0);
				Assert.Equal("Reset", c.GetParamStr("Str_Name"));
				Assert.Equal("%P_RESET", c.GetParamStr("Str_Process"));
				Assert.Equal(Color.Red.ToArgb(), c.GetParamColor("Color_On").ToArgb());

				doc.bSetup = true;
				Ui.fnAnswer = Answer<DlgSetupUsrWnd>(dlg => dlg.textBoxName.Text = "Device");
				Ui.Call(wnd, "menuItem0_Click", null, EventArgs.Empty);
				Ui.fnAnswer = dlg => DialogResult.OK;
				Assert.Equal("Device", doc.wnd[wnd.nWndID].GetParamStr("Str_Name"));
				Assert.Equal("%WndDev", doc.wnd[wnd.nWndID].GetParamStr("Str_ID"));
				Assert.Equal("20,40,600,200", doc.wnd[wnd.nWndID].GetParamRaw("Rect_Window"));
			});
		}
	}
}
