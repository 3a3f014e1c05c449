/*
 * Starts the program without a device and checks the title, the module count, a startup value, the
 * device window's index and that the startup configuration file exists afterwards.
 */
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace XConsole.Tests
{
	public class StartTests
	{
		[Fact]
		public void StartReadsTheStartupFiles()
		{
			WndFrame frame = Ui.Start();
			try
			{
				Assert.StartsWith("DALVITRA Console [Software v9.07]", frame.Text);
				Assert.True(frame.doc.nModCount >= 24);
				Assert.Equal(120, frame.doc.DatGet("Int_LVL0", 0, 1, 7, 0));
				Assert.Equal(0, frame.doc.WndIdx("Str_ID", "%WndDev"));
			}
			finally
			{
				frame.Close();
				frame.Dispose();
			}
			Assert.True(File.Exists(Path.Combine(Application.StartupPath, "XStartup.xcfg")));
		}
	}
}
