/*
 * Drives WndFrame's main window: the device list, the start-up device search and the setup menus
 * for log-on, delay, security, company, wall panel, device count and link groups. Each fact runs
 * in a fresh frame from Run, or from RunWithDevice, which also starts a DeviceStub Device at id 1
 * and waits for its up-sync first. Dialogs are answered through Ui.fnAnswer: Answer fills one
 * dialog type and clicks its accept button, returning None, while other dialogs get OK. Private
 * menu fields and OnShown are reached by reflection, other handlers through Ui.Call, and Run
 * resets fnAnswer to OK before closing.
 */
using System;
using System.Reflection;
using DeviceStub;
using System.Windows.Forms;
using Xunit;

namespace XConsole.Tests
{
	// The main window's device list and menu dialogs, each opened as WndFrame opens it
	public class MainWindowTests
	{
		static T Find<T>(Form form, string strName) where T : Control
		{
			// Nested controls are searched too; with no match the empty array makes [0] throw
			// IndexOutOfRangeException.
			return (T)form.Controls.Find(strName, true)[0];
		}

		static MenuItem Menu(WndFrame frame, string strName)
		{
			// Menu items are private fields, so a wrong name gives a null FieldInfo and a
			// NullReferenceException.
			return (MenuItem)typeof(WndFrame).GetField(strName, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(frame);
		}

		// Dialogs of type T: fnSet fills them, then their OK button is clicked as a user would; others get OK
		static void Answer<T>(Action<T> fnSet) where T : Form
		{
			Ui.fnAnswer = dlg =>
			{
				// Dialogs of other types, such as message boxes raised along the way, get OK
				// unchanged.
				if(!(dlg is T)) return DialogResult.OK;
				fnSet((T)dlg);
				// The click comes after fnSet, so the dialog's OK handler sees the values fnSet
				// wrote.
				dlg.AcceptButton.PerformClick();
				return DialogResult.None;
			};
		}

		static void Run(Action<WndFrame> fnTest)
		{
			WndFrame frame = Ui.Start();
			try
			{
				fnTest(frame);
			}
			finally
			{
				Ui.fnAnswer = dlg => DialogResult.OK;
				frame.Close();
				frame.Dispose();
			}
		}

		// The same with a stand-in device, id 1 (the second slot), found and read before fnTest
		static void RunWithDevice(Action<WndFrame, Device> fnTest)
		{
			// Id 1 is index 1 in the device arrays, which the device list and the search show as
			// device 2.
			Device dev = new Device(new string[] { "--id", "1", "--product", "XP", "--name", "Stage Left" });
			dev.Start();
			try
			{
				Run(frame =>
				{
					Ui.Until(() => frame.doc.bUpsyncPass[1], 10);
					fnTest(frame, dev);
				});
			}
			finally
			{
				dev.Stop();
			}
		}

		// OnShown again, as at the start: welcome, search, device list; returns the search's last words
		static string Search(WndFrame frame)
		{
			string strText = "";
			Ui.fnAnswer = dlg =>
			{
				// Only the Device Search dialog is read: None while its label starts with
				// Searching, OK on the first other text, and the last text seen is returned.
				if(dlg.Text != "Device Search") return DialogResult.OK;
				strText = Find<Label>(dlg, "labelText").Text;
				return strText.StartsWith("Searching") ? DialogResult.None : DialogResult.OK;
			};
			// The parameter types pin the (object, EventArgs) overload of the private OnShown.
			typeof(WndFrame).GetMethod("OnShown", BindingFlags.Instance | BindingFlags.NonPublic, null,
				new Type[] { typeof(object), typeof(EventArgs) }, null).Invoke(frame, new object[] { null, EventArgs.Empty });
			return strText;
		}

		[Fact]
		public void DeviceListOpensADeviceWindow()
		{
			Run(frame =>
			{
				ListView list = Find<ListView>(frame.wndDevList, "listViewDev");
				Assert.True(frame.wndDevList.Visible);
				// One row per device slot up to Int_DevMax; with no device running, row 1 shows 2
				// and Offline.
				Assert.Equal(frame.doc.config.GetParamInt("Int_DevMax"), list.Items.Count);
				Assert.Equal("2", list.Items[1].Text);
				Assert.Equal("Offline", list.Items[1].SubItems[3].Text);
				list.Items[1].Selected = true;
				Ui.Call(frame.wndDevList, "OnOpen", null, EventArgs.Empty);
				WndUsr wnd = frame.wndUsr[frame.doc.WndIdx("Str_ID", "%WndDev")];
				Assert.True(wnd.Visible);
				Assert.Equal(1, wnd.nDev);
			});
		}

		[Fact]
		public void DeviceSearchWaitsThenSaysNoneFound()
		{
			Run(frame =>
			{
				DateTime start = DateTime.Now;
				Assert.Equal("No device found", Search(frame));
				Assert.True((DateTime.Now - start).TotalSeconds > 2.5);
			});
		}

		[Fact]
		public void DeviceSearchAndListShowTheStandIn()
		{
			RunWithDevice((frame, dev) =>
			{
				Assert.Equal("Devices found:\n\nDevice 2: Stage Left\n", Search(frame));
				ListView list = Find<ListView>(frame.wndDevList, "listViewDev");
				Assert.Equal("Stage Left", list.Items[1].SubItems[1].Text);
				Assert.Equal("XP", list.Items[1].SubItems[2].Text);
				Assert.Equal("Online", list.Items[1].SubItems[3].Text);
				Assert.Equal("Offline", list.Items[0].SubItems[3].Text);
			});
		}

		[Fact]
		public void LogOnSetsTheLevelTheMenusFollow()
		{
			Run(frame =>
			{
				// Doc's password is set directly, so a matching entry gives level 2 and shows
				// menuSecurity, and a wrong one drops to 0 and hides both menus.
				frame.doc.strDevMasterPassword = "1234";
				Answer<DlgSetupLogon>(dlg => dlg.textBoxPassword.Text = "1234");
				Assert.True(frame.MenuLogOn());
				Assert.Equal(2, frame.doc.nSecurityLevel);
				Assert.True(Menu(frame, "menuSecurity").Visible);

				Answer<DlgSetupLogon>(dlg => dlg.textBoxPassword.Text = "4321");
				Assert.False(frame.MenuLogOn());
				Assert.Equal(0, frame.doc.nSecurityLevel);
				Assert.False(Menu(frame, "menuSecurity").Visible);
				Assert.False(Menu(frame, "menuSetupDelay").Visible);
			});
		}

		[Fact]
		public void DelaySetupWritesTemperatureAndUnit()
		{
			Run(frame =>
			{
				Answer<DlgSetupTemp>(dlg =>
				{
					Assert.Equal(20m, Find<NumericUpDown>(dlg, "numericUpDownTemp").Value);
					Assert.Equal("ms", Find<ComboBox>(dlg, "comboBoxUnit").Text);
					Find<NumericUpDown>(dlg, "numericUpDownTemp").Value = 30;
					Find<ComboBox>(dlg, "comboBoxUnit").SelectedItem = "ft";
				});
				Ui.Call(frame, "OnMenuTemp", null, EventArgs.Empty);
				Assert.Equal(30, frame.doc.config.GetParamInt("Int_DelayTemp"));
				Assert.Equal("ft", frame.doc.config.GetParamStr("Str_DelayUnit"));
			});
		}

		[Fact]
		public void NewPasswordReachesTheDeviceAndLogsOn()
		{
			RunWithDevice((frame, dev) =>
			{
				bool bMismatchOK = true;
				Answer<DlgSetupSecurity>(dlg =>
				{
					dlg.textBoxMasterPassword.Text = "4321";
					// OK must be disabled while the confirmation differs; its state is taken
					// before the matching text goes in.
					Find<TextBox>(dlg, "textBoxConfirm").Text = "4312";
					bMismatchOK = ((Button)dlg.AcceptButton).Enabled;
					Find<TextBox>(dlg, "textBoxConfirm").Text = "4321";
				});
				Ui.Call(frame, "OnMenuSecurity", null, EventArgs.Empty);
				Assert.False(bMismatchOK);
				// The new password must reach both the device and Doc; then an empty entry fails
				// at level 0 and 4321 logs on at level 2.
				Ui.Until(() => dev.strPassword == "4321" && frame.doc.strDevMasterPassword == "4321", 5);

				Answer<DlgSetupLogon>(dlg => dlg.textBoxPassword.Text = "");
				Assert.False(frame.MenuLogOn());
				Assert.Equal(0, frame.doc.nSecurityLevel);
				Answer<DlgSetupLogon>(dlg => dlg.textBoxPassword.Text = "4321");
				Assert.True(frame.MenuLogOn());
				Assert.Equal(2, frame.doc.nSecurityLevel);
			});
		}

		[Fact]
		public void CompanyOtherThanDalvitraRestrictsTheDeviceWindow()
		{
			RunWithDevice((frame, dev) =>
			{
				Answer<DlgSetupOEM>(dlg =>
				{
					Assert.Equal("DALVITRA", Find<TextBox>(dlg, "textBoxCompany").Text);
					Find<TextBox>(dlg, "textBoxCompany").Text = "ACME";
				});
				Ui.Call(frame, "OnMenuOEMLock", null, EventArgs.Empty);
				Ui.Until(() => dev.strCompany == "ACME", 5);

				string strMsg = "";
				// Each message box's label is gathered with a trailing semicolon, so the assert
				// allows exactly one restriction message.
				Ui.fnAnswer = dlg =>
				{
					if(dlg is DlgMsgBox) strMsg += Find<Label>(dlg, "labelText").Text + ";";
					return DialogResult.OK;
				};
				// Opening device 1 again reads the changed company, which must bring the message
				// and leave %WndDev hidden.
				frame.WndDevOpen(1, false);
				Assert.Equal("ACME", frame.doc.strCompany);
				Assert.Equal("Access restricted by Manufacturer;", strMsg);
				Assert.False(frame.wndUsr[frame.doc.WndIdx("Str_ID", "%WndDev")].Visible);
			});
		}

		[Fact]
		public void WallPanelSetupWritesTheAddress()
		{
			Run(frame =>
			{
				Answer<DlgSetupXPanel>(dlg =>
				{
					Assert.Equal("192", Find<TextBox>(dlg, "textBoxIP1").Text);
					Find<TextBox>(dlg, "textBoxIP1").Text = "10";
					// Only the first and last fields are changed; the middle two keep the values
					// the dialog opened with.
					Find<TextBox>(dlg, "textBoxIP4").Text = "7";
				});
				Ui.Call(frame, "OnMenuXPanel", null, EventArgs.Empty);
				Assert.Equal(new int[] { 10, 168, 1, 7 }, frame.doc.nXPanelIP);
			});
		}

		[Fact]
		public void DeviceCountSetupWritesDevMax()
		{
			Run(frame =>
			{
				Answer<DlgSetupDeviceList>(dlg =>
				{
					Assert.Equal("16", dlg.comboBoxDevMax.Text);
					// The combo opens at 16, and entry 7 must give Int_DevMax 8.
					dlg.comboBoxDevMax.SelectedIndex = 7;
				});
				Ui.Call(frame, "OnMenuDevice", null, EventArgs.Empty);
				Assert.Equal(8, frame.doc.config.GetParamInt("Int_DevMax"));
			});
		}

		[Fact]
		public void LinkSetupWritesTheGroupsOnOKOnly()
		{
			Run(frame =>
			{
				Answer<DlgSetupLink>(dlg =>
				{
					Find<TextBox>(dlg, "textBoxName").Text = "Front";
					Find<ComboBox>(dlg, "comboBoxIO").SelectedIndex = 1;
					Find<TextBox>(dlg, "textBoxDev").Text = "1,2";
					Find<TextBox>(dlg, "textBoxCh").Text = "3,4";
					// comboBoxLink switches to group 1 before Rear is typed, so names are kept per
					// group; nLinkDev and nLinkCh are indexed by group, then member.
					Find<ComboBox>(dlg, "comboBoxLink").SelectedIndex = 1;
					Find<TextBox>(dlg, "textBoxName").Text = "Rear";
				});
				Ui.Call(frame, "OnMenuLink", null, EventArgs.Empty);
				Assert.Equal("Front", frame.doc.strLinkName[0]);
				Assert.Equal("Rear", frame.doc.strLinkName[1]);
				Assert.Equal(1, frame.doc.nLinkIO[0]);
				Assert.Equal(1, frame.doc.nLinkDev[0, 1]);
				Assert.Equal(3, frame.doc.nLinkCh[0, 1]);

				// Cancel must discard the changed name, so group 0 keeps Front.
				Ui.fnAnswer = dlg =>
				{
					if(dlg is DlgSetupLink) Find<TextBox>(dlg, "textBoxName").Text = "Other";
					return DialogResult.Cancel;
				};
				Ui.Call(frame, "OnMenuLink", null, EventArgs.Empty);
				Assert.Equal("Front", frame.doc.strLinkName[0]);
			});
		}
	}
}
