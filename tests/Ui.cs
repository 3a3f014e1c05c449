using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using XConsole;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace XConsole.Tests
{
	// Runs the program's own window as WndFrame.Main does, and answers its modal dialogs
	public static class Ui
	{
		// Called for each modal dialog that opens; the default presses OK
		public static Func<Form, DialogResult> fnAnswer = dlg => DialogResult.OK;
		/// <summary>
		/// One timer serves all tests. It, fnAnswer and the program's folder are shared, so test
		/// parallelization is off.
		/// </summary>
		private static Timer timer;

		public static void AnswerDialogs()
		{
			if(timer != null) return;
			timer = new Timer();
			timer.Interval = 50;
			timer.Tick += delegate
			{
				foreach(Form form in Application.OpenForms)
				{
					// Only one modal form is answered per tick; a dialog it opens is answered on a
					// later tick.
					if(form.Modal && form.Visible)
					{
						DialogResult result = fnAnswer(form);
						// None leaves the dialog open for the answer function to close it.
						if(result != DialogResult.None) form.DialogResult = result;
						break;
					}
				}
			};
			timer.Start();
		}

		// Under the test host, the program's folder is the host's: give it a fresh copy of the startup files
		public static void ResetStartupFiles()
		{
			string strSrc = AppDomain.CurrentDomain.BaseDirectory;
			foreach(string strFile in Directory.GetFiles(strSrc, "XStartup.*"))
			{
				File.Copy(strFile, Path.Combine(Application.StartupPath, Path.GetFileName(strFile)), true);
			}
		}

		// Starts the program: OnLoad, then OnShown with its welcome dialogs
		public static WndFrame Start()
		{
			ResetStartupFiles();
			AnswerDialogs();
			// Reset so the welcome dialogs get OK whatever the previous test left.
			fnAnswer = dlg => DialogResult.OK;
			WndFrame frame = new WndFrame();
			frame.Show();
			Pump(300);
			return frame;
		}

		public static void Pump(int nMs)
		{
			DateTime end = DateTime.Now.AddMilliseconds(nMs);
			while(DateTime.Now < end)
			{
				// The timer ticks in this loop and in a modal dialog's own loop, so dialogs are
				// answered while the program waits on them.
				Application.DoEvents();
				System.Threading.Thread.Sleep(10);
			}
		}

		// Pumps the program's messages until fn holds, at most nSeconds
		public static void Until(Func<bool> fn, int nSeconds)
		{
			DateTime end = DateTime.Now.AddSeconds(nSeconds);
			while(!fn() && DateTime.Now < end)
			{
				Pump(20);
			}
			// Asserted once more, so a timeout fails the test.
			Assert.True(fn());
		}

		public static object Call(object obj, string strMethod, params object[] args)
		{
			// Finds non-public methods too; a missing name throws a NullReferenceException.
			return obj.GetType().GetMethod(strMethod, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(obj, args);
		}
	}
}
