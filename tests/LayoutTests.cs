/*
 * Checks that the XStartup.xcad design loads its windows, every control type and process, and that
 * Buttons pressed from the device window open the channel, EQ, GEQ, gain, mixer and meter windows
 * with the controls their chosen input or output needs. Run gives each fact a fresh frame with
 * device 0's window opened and pumped, and closes it in finally. Windows are found by Str_ID
 * through WndIdx; Shown maps a window's ModCtl children back to their Ctl in doc.ctl, and Press
 * finds a Button by a predicate on its Ctl and sends it Enter, so the window's own logic decides
 * what opens.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace XConsole.Tests
{
	// XStartup.xcad: the device window and the windows its Buttons open, through WndFrame and WndUsr
	public class LayoutTests
	{
		static WndUsr Wnd(WndFrame frame, string strID)
		{
			return frame.wndUsr[frame.doc.WndIdx("Str_ID", strID)];
		}

		// The controls the window shows (ModCtlLoad added them)
		static List<Ctl> Shown(WndFrame frame, string strID)
		{
			// Only ModCtl children count, each mapped back through nCtlID, so controls a window
			// leaves out for its current channel are not counted.
			return Wnd(frame, strID).Controls.OfType<ModCtl>().Select(m => frame.doc.ctl[m.nCtlID]).ToList();
		}

		static int Count(WndFrame frame, string strID, string strType, string strMod)
		{
			return Shown(frame, strID).Count(c => c.strType == strType && c.GetParamStr("Str_Module") == strMod);
		}

		// Presses the window's Button as a user does (ModCtl.KeyEnter -> WndUsr.ModCtlSignal)
		static ModCtl Press(WndFrame frame, string strID, Func<Ctl, bool> fnMatch)
		{
			WndUsr wnd = Wnd(frame, strID);
			// Only the first WndCtlCount entries of wnd.modCtl are searched, and First throws if
			// no Button there matches.
			ModCtl modCtl = wnd.modCtl.Take(frame.doc.WndCtlCount(wnd.nWndID)).First(m => m.StrType() == "Button" && fnMatch(frame.doc.ctl[m.nCtlID]));
			modCtl.KeyEnter();
			Ui.Pump(200);
			return modCtl;
		}

		static Func<Ctl, bool> Channel(int nIO, int nCh)
		{
			// nIO is 0 for inputs and 1 for outputs, as the facts use it, and nCh is the channel
			// within that side.
			return c => c.GetParamStr("Str_Name") == "%V_CH" && c.GetParamInt("Int_TargetIO") == nIO && c.GetParamInt("Int_TargetCh") == nCh;
		}

		static Func<Ctl, bool> Named(string strName)
		{
			return c => c.GetParamStr("Str_Name") == strName;
		}

		static void Run(Action<WndFrame> fnTest)
		{
			WndFrame frame = Ui.Start();
			try
			{
				frame.WndDevOpen(0, true);
				Ui.Pump(200);
				fnTest(frame);
			}
			finally
			{
				frame.Close();
				frame.Dispose();
			}
		}

		[Fact]
		public void LayoutLoadsEveryWindowAndControlType()
		{
			Run(frame =>
			{
				Doc doc = frame.doc;
				foreach(string strID in new[] { "%WndDev", "WndCh", "WndEQ", "WndGEQ", "WndGain", "WndMix", "WndMeter" })
				{
					Assert.True(doc.WndIdx("Str_ID", strID) >= 0, strID);
				}
				List<Ctl> ctls = doc.ctl.Take(doc.CtlCount()).ToList();
				// Every type CtlInfo lists must appear in the design, and each control naming a
				// child window must name one that exists.
				Assert.Empty(new CtlInfo().strType.Except(ctls.Select(c => c.strType)));
				foreach(Ctl c in ctls.Where(c => c.GetParamStr("Str_ChildID") != ""))
				{
					Assert.True(doc.WndIdx("Str_ID", c.GetParamStr("Str_ChildID")) >= 0, c.GetParamStr("Str_ChildID"));
				}
				string[] strProc = { "%P_PEQRESET", "%P_GEQRESET", "%P_CHANGECH", "%P_GRAPHOPTION", "%P_TARGETEQAUX",
					"%P_TARGETXAUX", "%P_RESET", "%P_PRESETS", "%P_FIRSETUP", "%P_MICSETUP", "%P_DEVICE" };
				// Each of the eleven processes must be used by at least one control.
				Assert.Empty(strProc.Except(ctls.Select(c => c.GetParamStr("Str_Process"))));
			});
		}

		[Fact]
		public void DeviceWindowShowsARowAChannel()
		{
			Run(frame =>
			{
				Assert.True(Wnd(frame, "%WndDev").Visible);
				List<Ctl> ctls = Shown(frame, "%WndDev");
				// One row per channel, 12 in all, matching the 4 input and 8 output gain faders
				// counted in the gain fact.
				Assert.Equal(12, ctls.Count(Named("%V_CH")));
				Assert.Equal(12, ctls.Count(c => c.GetParamStr("Str_Module") == "MUT0"));
				Assert.Equal(12, ctls.Count(Named("%V_FILTER")));
				Assert.Equal(12, ctls.Count(Named("%V_DELAY")));
				Assert.Equal(8, ctls.Count(Named("%V_MIXNUM")));
				Assert.Single(ctls.Where(Named("%V_STATUS")));
				Assert.Equal(4, ctls.Count(c => new[] { "%P_PRESETS", "%P_DEVICE", "%P_RESET", "%P_FIRSETUP" }.Contains(c.GetParamStr("Str_Process"))));
				Assert.DoesNotContain(ctls, c => c.GetParamStr("Str_Process") == "%P_MICSETUP");
			});
		}

		[Fact]
		public void ChannelButtonsOpenTheChannelWindowForInputsAndOutputs()
		{
			Run(frame =>
			{
				// The input's button is kept so its nDat can be checked after an output is chosen.
				ModCtl btnIn = Press(frame, "%WndDev", Channel(0, 1));
				WndUsr wnd = Wnd(frame, "WndCh");
				Assert.True(wnd.Visible);
				Assert.Equal(0, wnd.nIO);
				Assert.Equal(1, wnd.nCh);
				foreach(string strMod in new[] { "LVL0", "CMT0" })
				{
					Assert.Equal(1, Count(frame, "WndCh", "Fader", strMod));
				}
				// An input shows LVL0 and CMT0 faders and the GEQ button but no LMT0 fader; the
				// output below reverses this.
				Assert.Equal(0, Count(frame, "WndCh", "Fader", "LMT0"));
				Assert.Single(Shown(frame, "WndCh").Where(Named("GEQ")));

				// the same window for an output: its own controls, the input's button released
				Press(frame, "%WndDev", Channel(1, 2));
				Assert.True(wnd.Visible);
				Assert.Equal(1, wnd.nIO);
				Assert.Equal(2, wnd.nCh);
				Assert.Equal(0, btnIn.nDat);
				Assert.Equal(1, Count(frame, "WndCh", "Fader", "LMT0"));
				Assert.Equal(0, Count(frame, "WndCh", "Fader", "CMT0"));
				Assert.Empty(Shown(frame, "WndCh").Where(Named("GEQ")));
				// An output also shows one DelayFader, Shuttle and Link, and one NCH0 control with
				// a text length for editing its name.
				foreach(string strType in new[] { "DelayFader", "Shuttle", "Link" })
				{
					Assert.Single(Shown(frame, "WndCh"), c => c.strType == strType);
				}
				Assert.Single(Shown(frame, "WndCh"), c => c.GetParamStr("Str_Module") == "NCH0" && c.GetParamInt("Int_TextLength") > 0);
			});
		}

		[Fact]
		public void EQWindowOpensWithItsBandsAndSelectsThem()
		{
			Run(frame =>
			{
				Press(frame, "%WndDev", Channel(1, 0));
				Press(frame, "WndCh", c => c.GetParamStr("Str_ChildID") == "WndEQ");
				WndUsr wnd = Wnd(frame, "WndEQ");
				Assert.True(wnd.Visible);
				Assert.Equal(1, wnd.nIO);
				foreach(string strMod in new[] { "EQL0", "EQF0", "EQB0" })
				{
					// Eight bands, each with EQL0, EQF0 and EQB0 editors and EQT0 and EQb0 labels,
					// plus two of each crossover editor for an output.
					Assert.Equal(8, Count(frame, "WndEQ", "Editer", strMod));
				}
				foreach(string strMod in new[] { "EQT0", "EQb0" })
				{
					Assert.Equal(8, Count(frame, "WndEQ", "Label", strMod));
				}
				foreach(string strMod in new[] { "XRF0", "XRS0", "XFF0" })
				{
					Assert.Equal(2, Count(frame, "WndEQ", "Editer", strMod));
				}
				Assert.Equal(8, Shown(frame, "WndEQ").Count(Named("%V_EQBWQ")));
				ModCtl graph = wnd.Controls.OfType<ModCtl>().Single(m => m.StrType() == "Graph");

				// %P_TARGETEQAUX / %P_TARGETXAUX select the graph's band and crossover side
				Press(frame, "WndEQ", Named("Band 3"));
				Assert.Equal(2, graph.nEQCtlNum);
				Press(frame, "WndEQ", Named("LP"));
				Assert.Equal(1, graph.nXCtlNum);

				// the FIR is an output's; the lit EQ button closes the window, then opens it for the input
				Press(frame, "%WndDev", Channel(0, 0));
				// With input 0 chosen, the first press finds the EQ window still open and closes
				// it; the second reopens it for the input, without the XFF0 editors.
				Press(frame, "WndCh", c => c.GetParamStr("Str_ChildID") == "WndEQ");
				Assert.False(wnd.Visible);
				Press(frame, "WndCh", c => c.GetParamStr("Str_ChildID") == "WndEQ");
				Assert.Equal(0, Wnd(frame, "WndEQ").nIO);
				Assert.Equal(0, Count(frame, "WndEQ", "Editer", "XFF0"));
				Assert.Equal(2, Count(frame, "WndEQ", "Editer", "XRF0"));
			});
		}

		[Fact]
		public void GEQWindowOpensFromAnInput()
		{
			Run(frame =>
			{
				Press(frame, "%WndDev", Channel(0, 3));
				Press(frame, "WndCh", Named("GEQ"));
				Assert.True(Wnd(frame, "WndGEQ").Visible);
				Assert.Equal(3, Wnd(frame, "WndGEQ").nCh);
				// The GEQ window follows input 3 and shows 31 FaderA controls on EQL1.
				Assert.Equal(31, Count(frame, "WndGEQ", "FaderA", "EQL1"));
				Assert.Single(Shown(frame, "WndGEQ"), c => c.strType == "Graph" && c.GetParamStr("Str_Name") == "%V_GEQ");
				Assert.Single(Shown(frame, "WndGEQ").Where(Named("%V_FILTER_GEQ")));
			});
		}

		[Fact]
		public void GainMixerAndMeterWindowsOpenFromTheDeviceWindow()
		{
			Run(frame =>
			{
				// Gain Out goes first so the same WndGain is reused: 8 output faders, then 4 input
				// faders with nIO 0.
				Press(frame, "%WndDev", Named("Gain Out"));
				Assert.Equal(8, Count(frame, "WndGain", "Fader", "LVL0"));
				Press(frame, "%WndDev", Named("Gain In"));
				Assert.True(Wnd(frame, "WndGain").Visible);
				Assert.Equal(0, Wnd(frame, "WndGain").nIO);
				Assert.Equal(4, Count(frame, "WndGain", "Fader", "LVL0"));

				Press(frame, "%WndDev", Named("Mixer"));
				// The mixer has 32 MIX0 buttons and one Mixer control, and the meter window 24
				// MTR0 meters.
				Assert.Equal(32, Count(frame, "WndMix", "Button", "MIX0"));
				Assert.Single(Shown(frame, "WndMix"), c => c.strType == "Mixer");

				Press(frame, "%WndDev", Named("Meters"));
				Assert.True(Wnd(frame, "WndMeter").Visible);
				Assert.Equal(24, Count(frame, "WndMeter", "Meter", "MTR0"));
			});
		}
	}
}
