/*
 * Runs WndFrame and Doc against a DeviceStub Device on loopback: discovery and up-sync, writes
 * reaching the device, meters, presets, packed preset transfer, firmware upgrade, frame checksums
 * and id conflicts. The constructor starts the Device before Ui.Start so the frame finds it while
 * starting, then waits on bUpsyncPass[1] before any fact runs. Dispose closes the frame before
 * stopping the Device, and facts that start a second Device stop it in finally so a failing assert
 * does not leave it running.
 */
using System;
using System.IO;
using System.Windows.Forms;
using DeviceStub;
using Xunit;

namespace XConsole.Tests
{
	// The device link through WndFrame and Doc, with the stand-in device (stubs/DeviceStub) on loopback
	public class DeviceLinkTests : IDisposable
	{
		WndFrame frame;
		Doc doc;
		Device dev;
		Sys sys = new Sys();
		string strTemp = Path.Combine(Path.GetTempPath(), "XConsoleDeviceLinkTests");

		// A stand-in with id 1 whose gains start at -10 dB; the program finds it as it starts
		public DeviceLinkTests()
		{
			// Emptied first so files from an earlier run, such as Preset03_Beta.xdat, cannot
			// satisfy this run's File.Exists check.
			if(Directory.Exists(strTemp)) Directory.Delete(strTemp, true);
			Directory.CreateDirectory(strTemp);
			string strXdat = Path.Combine(strTemp, "stub.xdat");
			// Every Int_LVL0 element whose text is exactly 120 becomes 100 in the Device's copy,
			// so device gains start 20 steps below the program's own 120.
			File.WriteAllText(strXdat, File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "XStartup.xdat"))
				.Replace("<Int_LVL0>120<", "<Int_LVL0>100<"));
			dev = new Device(new string[] { "--id", "1", "--product", "XP", "--in", "2", "--out", "4", "--sampling", "0",
				"--name", "Stage Left", "--mic", "1", "--xdat", strXdat });
			dev.Start();
			frame = Ui.Start();
			doc = frame.doc;
			Ui.Until(() => doc.bUpsyncPass[1], 10);
		}

		public void Dispose()
		{
			Ui.fnAnswer = dlg => DialogResult.OK;
			frame.Close();
			frame.Dispose();
			dev.Stop();
		}

		[Fact]
		public void DiscoveryConnectsAndUpSyncFillsDoc()
		{
			// Everything below came from the device during discovery and up-sync; slot 0 keeps the
			// program's 120 gain, and nDevIP and nDevSubnet are read by first octet.
			Assert.Equal(new byte[] { 127, 0, 0, 1 }, frame.port[1].nIPAdr);
			Assert.Equal(1, doc.config.GetParamInt("Int_CommOnline", 1));
			Assert.Equal("Stage Left", doc.strDevName[1]);
			Assert.Equal("XP", doc.strProduct[1]);
			Assert.Equal(2, doc.nDevChInCount[1]);
			Assert.Equal(4, doc.nDevChOutCount[1]);
			Assert.Equal(0, doc.nDevSampling[1]);
			Assert.Equal("9.07", doc.strDevVer);
			Assert.True(frame.bVersionOK[1]);
			Assert.Equal("DALVITRA", doc.strCompany);
			Assert.True(doc.bDevMicExist[1]);
			Assert.Equal("", doc.strDevMasterPassword);
			Assert.Equal(2, doc.nSecurityLevel);
			Assert.Equal(127, doc.nDevIP[0]);
			Assert.Equal(255, doc.nDevSubnet[0]);
			Assert.Equal(100, doc.DatGet("Int_LVL0", 1, 1, 3, 0));
			Assert.Equal(120, doc.DatGet("Int_LVL0", 0, 1, 3, 0));
			Assert.False(doc.bProg[1]);
		}

		[Fact]
		public void DatSetReachesTheDevice()
		{
			// The Device's Get takes the module name without the Int_ prefix, and the value must
			// arrive at output 3, band 5.
			doc.DatSet("Int_EQF0", 1, 1, 3, 5, 1234);
			Ui.Until(() => dev.Get("EQF0", 1, 3, 5, 0) == 1234, 3);
		}

		// The stand-in's -20 dBFS test signal through the channel's gain (0.5 dB a step) and mute
		[Fact]
		public void MeterFollowsGainAndMute()
		{
			// From gain 100 the meter reads 132; raising gain 20 steps to 120 lifts it 20 to 152,
			// and muting drops it to 0.
			Ui.Until(() => doc.DatGet("Int_MTR0", 1, 0, 1, 0) == 132, 3);
			doc.DatSet("Int_LVL0", 1, 0, 1, 0, 120);
			Ui.Until(() => doc.DatGet("Int_MTR0", 1, 0, 1, 0) == 152, 3);
			doc.DatSet("Int_MUT0", 1, 0, 1, 0, 1);
			Ui.Until(() => doc.DatGet("Int_MTR0", 1, 0, 1, 0) == 0, 3);
		}

		[Fact]
		public void PresetStoreWithNameAndRecall()
		{
			doc.DatSet("Int_LVL0", 1, 1, 0, 0, 80);
			for(int i = 0; i < 12; i++)
			{
				// StrExpand gives 12 characters for Live, sent one encoded character per ProgName
				// call before the store to preset 4 makes it current.
				frame.ProgName(1, i, sys.CharEncode(sys.StrExpand("Live", 12)[i]));
			}
			frame.ProgStore(1, 4);
			Assert.Equal("Live", doc.strDevProgName[1, 4]);
			Assert.True(doc.bProg[1]);
			Assert.Equal(4, doc.nProgNum[1]);

			// Gain is changed to 30 after the store, so only the recall can bring 80 back in Doc
			// and on the device.
			doc.DatSet("Int_LVL0", 1, 1, 0, 0, 30);
			frame.ProgRecall(1, 4);
			Assert.Equal(80, doc.DatGet("Int_LVL0", 1, 1, 0, 0));
			Assert.Equal(80, dev.Get("LVL0", 1, 0, 0, 0));
			Assert.Equal("Preset Recalled", doc.strStatus[1]);
		}

		[Fact]
		public void DownloadThenUploadRoundTrip()
		{
			string strIn = Path.Combine(strTemp, "in.xpdt"), strOut = Path.Combine(strTemp, "out.xpdt");
			File.WriteAllText(strIn, "<Root><Format>XData</Format><Version>9.07</Version>" +
				"<Preset01_Alpha><In1><Int_LVL0>70</Int_LVL0></In1></Preset01_Alpha>" +
				"<Preset03_Beta><Out2><Int_MUT0>1</Int_MUT0></Out2></Preset03_Beta></Root>");
			// Preset 2 is absent from the file and must end with an empty name; afterwards Doc
			// holds preset 1's values, input gain 70 and output 2 unmuted.
			frame.port[1].Download(strIn);
			Assert.Equal("Alpha", dev.strProgName[0]);
			Assert.Equal("", dev.strProgName[1]);
			Assert.Equal("Beta", dev.strProgName[2]);
			Assert.Equal(0, doc.nProgNum[1]);
			Assert.Equal(70, doc.DatGet("Int_LVL0", 1, 0, 0, 0));
			Assert.Equal(0, doc.DatGet("Int_MUT0", 1, 1, 1, 0));

			frame.port[1].Upload(strOut);
			Assert.True(File.Exists(Path.Combine(strTemp, "Preset03_Beta.xdat")));
			Assert.Equal(0, doc.nProgNum[1]);
			// Opening entries 1 and 2 of the uploaded file returns those numbers; entry 2 is Beta,
			// whose output 2 mute is applied while input gain stays 70.
			Assert.Equal(1, doc.XmlPackedDataOpen(1, strOut, 1));
			Assert.Equal(2, doc.XmlPackedDataOpen(1, strOut, 2));
			Assert.Equal("Beta", doc.strDownloadPresetFileName);
			Assert.Equal(1, doc.DatGet("Int_MUT0", 1, 1, 1, 0));
			Assert.Equal(70, doc.DatGet("Int_LVL0", 1, 0, 0, 0));
		}

		[Fact]
		public void FirmwareImageArrivesIntact()
		{
			// Random(7) gives the same 40000 bytes each run, and the Device's image must match
			// them byte for byte.
			byte[] b = new byte[40000];
			new Random(7).NextBytes(b);
			string strImg = Path.Combine(strTemp, "fw.img");
			File.WriteAllBytes(strImg, b);
			frame.port[1].Upgrade(strImg);
			Ui.Until(() => ("" + doc.strStatus[1]).StartsWith("Firmware Upgrade complete"), 10);
			Assert.Equal(b, dev.nImage);
		}

		// LVL0 of input 1 = 10, from the device: dropped with a wrong checksum, applied with the right one
		[Fact]
		public void FrameWithBadChecksumChangesNothing()
		{
			byte[] b = { 1, (byte)'W', 33, 3, (byte)'L', (byte)'V', (byte)'L', (byte)'0', 9, 32, 10, 32, 11, 32, 16, 42, 0x1F, 0, 2 };
			byte c = 0;
			// The checksum adds every byte but the last two in a wrapping byte and stores c % 96 +
			// 33 in the second to last.
			for(int i = 0; i < b.Length - 2; i++) c += b[i];
			b[b.Length - 2] = (byte)(c % 96 + 33);
			// The program is expected to drop this frame, leaving 100; the value one lower is the
			// checksum it accepts, and LVL0 then becomes 10.
			dev.Send(b);
			Ui.Pump(500);
			Assert.Equal(100, doc.DatGet("Int_LVL0", 1, 0, 0, 0));
			b[b.Length - 2]--;
			dev.Send(b);
			Ui.Until(() => doc.DatGet("Int_LVL0", 1, 0, 0, 0) == 10, 3);
		}

		// The second stand-in is given a free id ("%nD0") and then found under it
		[Fact]
		public void TwoDevicesWithOneIdEndWithTwoIds()
		{
			Device dev2 = new Device(new string[] { "--id", "1", "--ip", "127.0.0.2" });
			dev2.Start();
			try
			{
				Ui.Until(() => frame.port[0].isConnected() && doc.bUpsyncPass[0], 25);
				Assert.Equal(0, dev2.nId);
				Assert.Equal(new byte[] { 127, 0, 0, 2 }, frame.port[0].nIPAdr);
				Assert.True(frame.port[1].isMatchDev(new byte[] { 127, 0, 0, 1 }));
			}
			finally
			{
				dev2.Stop();
			}
		}

		// Opening a device window reads that device's facts again, not those of the device read last
		[Fact]
		public void OpeningADeviceReadsItsOwnFacts()
		{
			// Device 5 reports 8.50, so strDevVer holds that after its up-sync; opening device 1
			// must bring back 9.07.
			Device dev2 = new Device(new string[] { "--id", "5", "--ip", "127.0.0.3", "--version", "8.50" });
			dev2.Start();
			try
			{
				Ui.Until(() => doc.bUpsyncPass[5], 25);
				Assert.Equal("8.50", doc.strDevVer);
				frame.WndDevOpen(1, false);
				Assert.Equal("9.07", doc.strDevVer);
			}
			finally
			{
				dev2.Stop();
			}
		}
	}
}
