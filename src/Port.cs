/*
 * Keeps one device link, over TCP or a serial port, and mirrors the device in Doc. A background
 * thread cuts the incoming bytes into frames between byte 1 and byte 2, parses them and queues the
 * items. Apply then runs on the UI thread through BeginInvoke and writes each item into Doc.
 * Outgoing frames are built by Tx, TxItem and TxEnd, which share listTx and the last command and
 * fields, so each item carries only what changed. TxWait sends a frame and blocks until the
 * receiver sees the awaited command; UpSync, Upload, Download and Upgrade are built on these, and
 * bBusy holds off meter polling, status clearing and redraws while they run.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Windows.Forms;

namespace XConsole
{
	// The program's link to one DSP device: frames go out through TxAdd; what comes
	// back is parsed on a background thread and applied to Doc on the UI thread
	public class Port
	{
		/// <summary>
		/// The TCP device's address, copied only after Connect succeeds; isMatchDev compares
		/// against it.
		/// </summary>
		public byte[] nIPAdr = new byte[4];
		public string strPortName = "";
		public bool bConnect;
		/// <summary>
		/// Counts 100 ms ticks. Only the value 50, about five seconds, clears the status text.
		/// </summary>
		public int nTimerStatus;

		private WndFrame parent;
		private Doc doc;
		private Sys sys;
		private DatInfo datInfo = new DatInfo();
		private int nDev;
		private TcpClient client;
		private SerialPort portSerial;
		private Stream stream;
		private System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
		/// <summary>
		/// Filled by Rx on the receiver thread and drained by Apply on the UI thread; both lock it.
		/// </summary>
		private Queue<RxItem> queueRx = new Queue<RxItem>();
		/// <summary>
		/// TxWait sets strWait and then waits on this event; Rx sets it when a parsed item carries
		/// that command.
		/// </summary>
		private AutoResetEvent evAnswer = new AutoResetEvent(false);
		private string strWait = "";
		private bool bBusy, bReadOK;
		/// <summary>
		/// The two %FU0 answers: the byte count at aux 0 and the checksum at aux 1. They are stored
		/// by the receiver thread, so Upgrade can compare them after TxWait.
		/// </summary>
		private int[] nUpgrade = new int[2];
		private List<byte> listTx = new List<byte>();
		/// <summary>
		/// Last command and field values written into listTx. TxItem leaves out any that repeat,
		/// and -1 means none yet, so the first item of a frame writes every field it has.
		/// </summary>
		private string strTxCmd;
		private int[] nTxField = new int[5];
		private bool bTxWrite;

		private class RxItem
		{
			public string strCmd = "";
			public int nIO, nCh, nAux, nCol, nDat;
			/// <summary>
			/// A shallow copy with its own nDat, so each item from one frame keeps the command and
			/// fields in force when it ended.
			/// </summary>
			public RxItem Copy(int n)
			{
				RxItem it = (RxItem)MemberwiseClone();
				it.nDat = n;
				return it;
			}
		}

		public Port(WndFrame _parent, Doc _doc, Sys _sys, int _nDev)
		{
			parent = _parent;
			doc = _doc;
			sys = _sys;
			nDev = _nDev;
			timer.Interval = 100;
			timer.Tick += new EventHandler(OnTimer);
			timer.Start();
			// Closing the link when the window is disposed makes the receiver thread's blocking
			// Read fail, and the thread ends.
			parent.Disposed += delegate { timer.Dispose(); Close(); };
		}

		public bool OpenPort(byte[] ip, int nPort)
		{
			// Closing first drops any old link. Its receiver thread then finds stream changed and
			// does not report a loss.
			Close();
			try
			{
				client = new TcpClient();
				client.Connect(new IPAddress(ip), nPort);
				client.NoDelay = true;
				// Reached only when Connect succeeds; on failure the catch closes and bConnect
				// stays false.
				Array.Copy(ip, nIPAdr, 4);
				Start(client.GetStream());
			}
			catch(Exception)
			{
				Close();
			}
			return bConnect;
		}

		public bool OpenPort(string strName, int nBaud)
		{
			Close();
			try
			{
				// Eight data bits, no parity, two stop bits.
				portSerial = new SerialPort(strName, nBaud, Parity.None, 8, StopBits.Two);
				portSerial.Open();
				strPortName = strName;
				Start(portSerial.BaseStream);
			}
			catch(Exception)
			{
				Close();
			}
			return bConnect;
		}

		private void Start(Stream s)
		{
			stream = s;
			bConnect = true;
			// A new link forces the next UpSync to do a full read.
			doc.bUpsyncPass[nDev] = false;
			// The thread gets the stream as an argument rather than reading the field, so it can
			// tell later whether it has been replaced.
			Thread thread = new Thread(delegate() { RxThread(s); });
			thread.IsBackground = true;
			thread.Start();
		}

		public void Close()
		{
			// Takes the same lock as Write, so a write either finishes on the old stream or finds
			// null.
			lock(this)
			{
				stream = null;
				bConnect = false;
			}
			try
			{
				if(client != null) client.Close();
				if(portSerial != null) portSerial.Close();
			}
			catch(Exception) {}
			client = null;
			portSerial = null;
		}

		public bool isConnected()
		{
			return bConnect;
		}

		public bool isPortSerial()
		{
			return portSerial != null;
		}

		public bool isSerialPortOpened(string strName)
		{
			return portSerial != null && portSerial.IsOpen && strPortName == strName;
		}

		// This port holds the device at that address
		public bool isMatchDev(byte[] ip)
		{
			// Serial links never match, whatever nIPAdr still holds.
			return bConnect && portSerial == null && ip[0] == nIPAdr[0] && ip[1] == nIPAdr[1] && ip[2] == nIPAdr[2] && ip[3] == nIPAdr[3];
		}

		// Some port holds the device at that address (under another id)
		public bool isMatchIp(byte[] ip)
		{
			// Every port of the frame is checked, this one included.
			for(int i = 0; i < parent.port.Length; i++)
			{
				if(parent.port[i] != null && parent.port[i].isMatchDev(ip)) return true;
			}
			return false;
		}

		private bool Write(byte[] buf, int nLen)
		{
			lock(this)
			{
				if(stream == null) return false;
				try
				{
					stream.Write(buf, 0, nLen);
					return true;
				}
				catch(Exception)
				{
					return false;
				}
			}
		}

		// Writes a frame that WndFrame.Send built; a recall or a store is read back from the device
		public void TxAdd(byte[] buf, int nLen)
		{
			List<RxItem> list;
			// Only write frames that went out and pass Parse's checks are examined, and none while
			// bBusy is set.
			if(!Write(buf, nLen) || buf[1] != 'W' || bBusy || (list = Parse(buf, nLen)) == null) return;
			foreach(RxItem it in list)
			{
				if(it.strCmd == "%PR0")
				{
					// A recall replaces the parameters, so all of them are read back. Upload tests
					// bReadOK after its recall.
					bReadOK = ReadParams();
					doc.bProgModified[nDev] = false;
					parent.WndStatus(nDev, bReadOK ? "Preset Recalled" : "Device not responding");
				}
				else if(it.strCmd == "%PS0" && it.nDat < 30)
				{
					Tx(false);
					// Aux is the character index and col the preset, so the stored preset's 12
					// name characters are read back.
					for(int i = 0; i < 12; i++) TxItem("%PL0", -1, -1, i, it.nDat, -1);
					bReadOK = ReadEnd();
					doc.bProgModified[nDev] = false;
					parent.WndStatus(nDev, bReadOK ? "Preset Stored" : "Device not responding");
				}
			}
		}

		// The items that carry data, each with the fields it carries over; null where the checksum or end mark is wrong
		private List<RxItem> Parse(byte[] b, int n)
		{
			// A byte sum, wrapping at 256, over everything but the checksum and end bytes.
			byte c = 0;
			for(int i = 0; i < n - 2; i++) c += b[i];
			// Frames that are too short, lack a start or end byte, or carry a wrong checksum give
			// null, and TxAdd and Rx drop them.
			if(n < 5 || b[0] != 1 || b[n - 1] != 2 || b[n - 2] != sys.ConvNumToAsc(c, 0)) return null;
			List<RxItem> list = new List<RxItem>();
			RxItem it = new RxItem();
			// Stays -1 until a data run arrives, so an item that ends without data is not listed.
			long nDat = -1;
			for(int i = 3; i < n - 2;)
			{
				int k = b[i++];
				// Marker k announces a command of k + 1 characters: marker 3 reads four, as in
				// "%PR0". The i + k < n test keeps it inside the frame.
				if(k >= 3 && k <= 7 && i + k < n)
				{
					it.strCmd = Encoding.ASCII.GetString(b, i, k + 1);
					i += k + 1;
				}
				else if(k == 9) it.nIO = b[i++] - 32;
				else if(k == 10) it.nCh = b[i++] - 32;
				else if(k == 11) it.nAux = b[i++] - 32;
				else if(k == 12) it.nCol = b[i++] - 32;
				else if(k == 8) i++;
				else if(k >= 16 && k <= 24)
				{
					// Marker 15 + d is followed by d base-96 digits offset by 32. For example,
					// marker 17 with bytes 34 and 40 gives (34-32)*96 + (40-32) = 200.
					for(nDat = 0; k >= 16 && i < n; k--) nDat = nDat * 96 + b[i++] - 32;
				}
				else if(k == 0x1F)
				{
					// Fields carry over to the next item of the frame; only nDat is reset.
					if(nDat >= 0) list.Add(it.Copy((int)nDat));
					nDat = -1;
				}
			}
			return list;
		}

		private void RxThread(Stream s)
		{
			byte[] buf = new byte[4096];
			List<byte> listRx = new List<byte>();
			int n;
			try
			{
				while((n = s.Read(buf, 0, buf.Length)) > 0)
				{
					for(int i = 0; i < n; i++)
					{
						// A frame split across reads is joined because listRx persists. A new
						// start byte drops any unfinished frame.
						if(buf[i] == 1) listRx.Clear();
						listRx.Add(buf[i]);
						if(buf[i] == 2)
						{
							Rx(listRx.ToArray());
							listRx.Clear();
						}
					}
				}
			}
			catch(Exception) {}
			try
			{
				// Only the thread of the current link reports a loss; after Close or a reopen,
				// stream differs and it stays silent. A BeginInvoke on a window already gone
				// throws, and the catch swallows it.
				if(s == stream) parent.BeginInvoke(new MethodInvoker(Lost));
			}
			catch(Exception) {}
		}

		private void Rx(byte[] b)
		{
			List<RxItem> list = Parse(b, b.Length);
			if(list == null) return;
			bool bWait = false;
			lock(queueRx)
			{
				foreach(RxItem it in list)
				{
					queueRx.Enqueue(it);
					// When both answers come in one frame, both are stored before the event is
					// set.
					if(it.strCmd == "%FU0" && it.nAux < 2) nUpgrade[it.nAux] = it.nDat;
					bWait |= it.strCmd == strWait;
				}
			}
			// The event is set after enqueueing, so TxWait's Apply finds the answer already
			// queued.
			if(bWait) evAnswer.Set();
			// One BeginInvoke per frame. Apply drains everything queued, so a later call may find
			// the queue empty.
			parent.BeginInvoke(new MethodInvoker(Apply));
		}

		private void Lost()
		{
			Close();
			doc.bUpsyncPass[nDev] = false;
			doc.config.SetParamInt("Int_CommOnline", 0, nDev);
			parent.WndStatus(nDev, "Device disconnected");
		}

		// On the UI thread: what the device answered goes into Doc, then the windows show it
		private void Apply()
		{
			bool bDat = false, bMeter = false;
			while(true)
			{
				RxItem it;
				lock(queueRx)
				{
					if(queueRx.Count == 0) break;
					it = queueRx.Dequeue();
				}
				int a = it.nAux, v = it.nDat;
				// A field byte below 32 decodes negative, and the item is dropped.
				if(a < 0 || it.nIO < 0 || it.nCh < 0 || it.nCol < 0) continue;
				switch(it.strCmd)
				{
					case "%PD0":
						// A four-character product name; strProduct is its first two characters.
						doc.strDevProductName[nDev] = Chr(doc.strDevProductName[nDev], 4, a, v);
						doc.strProduct[nDev] = sys.SubString(doc.strDevProductName[nDev], 0, 2);
						break;
					// Capped at 8, as the nCh < 8 check on doc.dat below assumes.
					case "%CI0": doc.nDevChInCount[nDev] = Math.Min(v, 8); break;
					case "%CO0": doc.nDevChOutCount[nDev] = Math.Min(v, 8); break;
					case "%SR0": doc.nDevSampling[nDev] = v; break;
					case "%VR0":
						doc.strDevVer = Chr(doc.strDevVer, 4, a, v);
						// The version counts as accepted when its first character is "9".
						parent.bVersionOK[nDev] = sys.SubString(doc.strDevVer, 0, 1) == "9";
						break;
					case "%CP0": doc.strCompany = Chr(doc.strCompany, 16, a, v); break;
					case "%ME0": doc.bDevMicExist[nDev] = v != 0; break;
					case "%PL0": if(it.nCol < 30) doc.strDevProgName[nDev, it.nCol] = Chr(doc.strDevProgName[nDev, it.nCol], 12, a, v); break;
					case "%PR0":
						doc.bProg[nDev] = v < 30;
						if(v < 30) doc.nProgNum[nDev] = v;
						break;
					case "%ND0": doc.strDevName[nDev] = Chr(doc.strDevName[nDev], 16, a, v); break;
					case "%LP0": doc.strDevMasterPassword = Chr(doc.strDevMasterPassword, 4, a, v); break;
					case "%LK0": if(a < 20) doc.nDevLock[nDev, a] = v; break;
					case "%MP0": if(a < 8) doc.bDevMicEnable[nDev, a] = v != 0; break;
					case "%PH0": if(a < 8) doc.bDevMicPhantom[nDev, a] = v != 0; break;
					case "%EN0":
						// Aux 0-3 is the IP, 4-7 the gateway and 8-11 the subnet; aux 12 and up
						// are ignored.
						if(a < 4) doc.nDevIP[a] = v;
						else if(a < 8) doc.nDevGateway[a - 4] = v;
						else if(a < 12) doc.nDevSubnet[a - 8] = v;
						break;
					case "%nN0": doc.nDevNetworkID = v; break;
					case "%PO0": doc.nDevOemProgNum[nDev] = v; break;
					default:
						// Every other command is a channel parameter titled "Int_" + command. It
						// is stored only where the channel's Dat already has that title, and MTR0
						// updates the meters instead of the data windows.
						string strTitle = datInfo.GetTitleFromMod(it.strCmd);
						if(it.nIO < 2 && it.nCh < 8 && doc.dat[nDev, it.nIO, it.nCh].GetParamIdx(strTitle) >= 0)
						{
							doc.dat[nDev, it.nIO, it.nCh].SetParamInt(strTitle, v, a);
							bMeter |= it.strCmd == "MTR0";
							bDat |= it.strCmd != "MTR0";
						}
						break;
				}
			}
			if(bMeter && !bBusy) parent.UpdateMeters();
			if(bDat && !bBusy) parent.WndDatUpdateAll();
		}

		// A string the device sends one character (aux) at a time
		private string Chr(string str, int nLen, int nAux, int nDat)
		{
			// A character index past the string's length leaves the string unchanged.
			if(nAux >= nLen) return str;
			char[] c = sys.StrExpand(str == null ? "" : str, nLen).ToCharArray();
			c[nAux] = sys.CharDecode(nDat)[0];
			return sys.StrShrink(new string(c));
		}

		// A frame of our own: each item's command and fields only where they change
		private void Tx(bool bWrite)
		{
			listTx.Clear();
			// Byte 1 and 'R' or 'W', then 0x7F in the device byte; Parse reads items from index 3.
			listTx.AddRange(new byte[] { 1, (byte)(bWrite ? 'W' : 'R'), 0x7F });
			strTxCmd = "";
			// Resets the field memory, so the first item of each frame writes its fields again.
			for(int i = 0; i < 5; i++) nTxField[i] = -1;
			bTxWrite = bWrite;
		}

		private void TxItem(string strCmd, int nIO, int nCh, int nAux, int nCol, int nDat)
		{
			// Past 900 bytes the frame is sent and a new one of the same kind begun. The new frame
			// starts with fresh command and field memory, so it stands on its own; ReadFacts' 360
			// %PL0 items span several frames this way.
			if(listTx.Count > 900)
			{
				TxEnd();
				Tx(bTxWrite);
			}
			if(strCmd != strTxCmd)
			{
				listTx.Add(3);
				listTx.AddRange(Encoding.ASCII.GetBytes(strCmd));
				strTxCmd = strCmd;
			}
			// Field i goes out under marker 8 + i: device, io, channel, aux, column. A negative
			// value leaves that field out, and the receiver keeps the previous one.
			int[] n = { nDev, nIO, nCh, nAux, nCol };
			for(int i = 0; i < 5; i++)
			{
				if(n[i] >= 0 && n[i] != nTxField[i])
				{
					listTx.Add((byte)(8 + i));
					listTx.Add(sys.ConvNumToAsc(n[i], 0));
					nTxField[i] = n[i];
				}
			}
			// Read items carry no data, and the device answers them.
			if(nDat >= 0)
			{
				string str = sys.ConvNumToAscStr(nDat);
				// The marker tells the digit count, as Parse reads it back.
				listTx.Add((byte)(15 + str.Length));
				foreach(char c in str) listTx.Add((byte)c);
			}
			listTx.Add(0x1F);
		}

		private bool TxEnd()
		{
			byte c = 0;
			// The sum covers the whole frame, header included, matching Parse's check.
			foreach(byte b in listTx) c += b;
			listTx.Add(sys.ConvNumToAsc(c, 0));
			listTx.Add(2);
			return Write(listTx.ToArray(), listTx.Count);
		}

		// Ends a read with the current preset and waits for its answer, which comes last
		private bool ReadEnd()
		{
			TxItem("%PR0", -1, -1, -1, -1, -1);
			return TxWait("%PR0");
		}

		private bool TxWait(string strCmd)
		{
			// strWait is set and the event reset before sending, so neither a fast answer nor an
			// old signal is misread.
			strWait = strCmd;
			evAnswer.Reset();
			// The wait is skipped if the write fails; otherwise it lasts up to 3000 ms.
			bool bPass = TxEnd() && evAnswer.WaitOne(3000);
			// On a worker thread the queued BeginInvokes apply the answers. On the UI thread they
			// cannot run while it is blocked here, so Apply runs now and the caller sees the
			// results.
			if(parent.InvokeRequired) return bPass;
			Apply();
			return bPass;
		}

		// The facts of the device: product, channels, version, names, locks, network...
		private bool ReadFacts()
		{
			int i, j;
			string[] strCmd = { "%PD0", "%VR0", "%CP0", "%ND0", "%LP0", "%LK0", "%MP0", "%PH0", "%EN0", "%CI0", "%CO0", "%SR0", "%ME0", "%nN0", "%PO0" };
			// How many aux values each command has, in the same order: %CP0 16 characters, %LK0 20
			// locks, %EN0 12 address bytes.
			int[] nLen = { 4, 4, 16, 16, 4, 20, 8, 8, 12, 1, 1, 1, 1, 1, 1 };
			Tx(false);
			for(i = 0; i < strCmd.Length; i++)
			{
				for(j = 0; j < nLen[i]; j++) TxItem(strCmd[i], -1, -1, j, -1, -1);
			}
			// 30 presets of 12 name characters.
			for(i = 0; i < 30; i++)
			{
				for(j = 0; j < 12; j++) TxItem("%PL0", -1, -1, j, i, -1);
			}
			return ReadEnd();
		}

		// Every parameter of every channel that doc.dat holds
		private bool ReadParams()
		{
			Tx(false);
			for(int nIO = 0; nIO < 2; nIO++)
			{
				// The channel counts come from ReadFacts' answers, so ReadFacts must run first.
				for(int nCh = 0; nCh < (nIO == 0 ? doc.nDevChInCount[nDev] : doc.nDevChOutCount[nDev]); nCh++)
				{
					Dat dat = doc.dat[nDev, nIO, nCh];
					for(int i = 0; i < dat.strParam.Count; i++)
					{
						string str = dat.GetParamTitle(i);
						for(int j = 0; j < dat.GetParamCount(str); j++)
						{
							TxItem(datInfo.GetModFromTitle(str), nIO, nCh, j, -1, -1);
						}
					}
				}
			}
			return ReadEnd();
		}

		public void UpSync(bool bForce)
		{
			if(!bConnect || bBusy) return;
			// Once a full sync has passed, an unforced call reads only the facts.
			if(!bForce && doc.bUpsyncPass[nDev]) { ReadFacts(); return; }
			bBusy = true;
			parent.Block(nDev, true);
			parent.WndStatus(nDev, "Synchronizing with the device");
			// ReadParams is skipped when ReadFacts fails.
			doc.bUpsyncPass[nDev] = ReadFacts() && ReadParams();
			bBusy = false;
			parent.Block(nDev, false);
			parent.WndStatus(nDev, doc.bUpsyncPass[nDev] ? "Synchronized" : "Device not responding");
		}

		public void DownSync(bool bOn)
		{
			if(!bConnect) return;
			parent.Block(nDev, bOn);
			parent.WndStatus(nDev, bOn ? "Sending data to the device" : "Data sent to the device");
		}

		private void OnTimer(object sender, EventArgs e)
		{
			// Meters are polled on each tick while linked and not busy.
			if(bConnect && !bBusy) parent.ReadMeter(nDev);
			if(++nTimerStatus == 50 && !bBusy && doc.strStatus[nDev] != "")
			{
				doc.strStatus[nDev] = "";
				parent.WndDatUpdateAll();
			}
		}

		// Each preset in the packed file goes into the device under its name; then preset 1 is recalled
		public void Download(string strFile)
		{
			int i, j, nFound, nCount = 0;
			if(!bConnect || bBusy) return;
			for(i = 0; i < 30; i++)
			{
				// A result of 0 stops the loop, and only 2 sends and stores that slot.
				if((nFound = doc.XmlPackedDataOpen(nDev, strFile, i)) == 0) break;
				if(nFound == 2)
				{
					parent.SendAll(nDev, true);
					// The name is brought to 12 characters and sent one character per ProgName
					// call.
					string str = sys.StrExpand(doc.strDownloadPresetFileName, 12);
					for(j = 0; j < 12; j++) parent.ProgName(nDev, j, sys.CharEncode(str[j]));
					parent.ProgStore(nDev, i);
					nCount++;
				}
			}
			parent.ProgRecall(nDev, 0);
			parent.WndStatus(nDev, "Download complete: " + nCount + " presets");
		}

		// Each preset the device holds (it has a name) is saved beside the packed file, then packed
		public void Upload(string strFile)
		{
			int nCount = 0;
			if(!bConnect || bBusy || !ReadFacts()) return;
			string strFolder = Path.GetDirectoryName(Path.GetFullPath(strFile)) + Path.DirectorySeparatorChar;
			for(int i = 0; i < 30; i++)
			{
				string strName = doc.strDevProgName[nDev, i];
				// Names come from the ReadFacts just done, and an empty name means the slot is
				// skipped.
				if(strName == "") continue;
				bReadOK = false;
				parent.Send(true, "%PR0", nDev, -1, -1, -1, -1, i);
				if(!bReadOK) break;
				doc.XmlDatSave(nDev, strFolder + "Preset" + sys.NumToStr(i + 1, 2, 0) + "_" + strName + ".xdat", true);
				nCount++;
			}
			doc.XmlPackedDataSave(nDev, strFile);
			parent.ProgRecall(nDev, 0);
			parent.WndStatus(nDev, "Upload complete: " + nCount + " presets");
		}

		// The image goes out three bytes an item (%FD0) after its length (%FU0); the device reports what it received
		public void Upgrade(string strFile)
		{
			if(!bConnect || bBusy) return;
			// A read failure throws here, before bBusy is set or the windows are blocked.
			byte[] b = File.ReadAllBytes(strFile);
			bBusy = true;
			parent.Block(nDev, true);
			parent.WndStatus(nDev, "Firmware Upgrade 0%");
			Thread thread = new Thread(delegate()
			{
				uint c = 0;
				Tx(true);
				TxItem("%FU0", -1, -1, 0, -1, b.Length);
				for(int i = 0; i < b.Length; i += 3)
				{
					// Three bytes are packed high byte first, and missing trailing bytes count as
					// zero: 0x12, 0x34 and 0x56 give 0x123456.
					TxItem("%FD0", -1, -1, -1, -1, b[i] << 16 | (i + 1 < b.Length ? b[i + 1] << 8 : 0) | (i + 2 < b.Length ? b[i + 2] : 0));
					// Progress is posted every 10000 items.
					if(i % 30000 == 0) Status("Firmware Upgrade " + (i * 100L / b.Length) + "%", false);
				}
				TxEnd();
				// The same 31-bit checksum, c * 31 + byte, that the device reports at %FU0 aux 1.
				foreach(byte d in b) c = c * 31 + d;
				Tx(false);
				TxItem("%FU0", -1, -1, 0, -1, -1);
				TxItem("%FU0", -1, -1, 1, -1, -1);
				// Set to -1 so a count that never arrives cannot match.
				nUpgrade[0] = -1;
				if(!TxWait("%FU0"))
					Status("Firmware Upgrade failed: the device does not answer", true);
				else if(nUpgrade[0] != b.Length || nUpgrade[1] != (int)(c & 0x7FFFFFFF))
					Status("Firmware Upgrade failed: the device received " + nUpgrade[0] + " of " + b.Length + " bytes, checksum " + (nUpgrade[1] == (int)(c & 0x7FFFFFFF) ? "OK" : "wrong"), true);
				else
					Status("Firmware Upgrade complete: the device received all " + b.Length + " bytes intact", true);
			});
			thread.IsBackground = true;
			thread.Start();
		}

		private void Status(string str, bool bEnd)
		{
			// Runs on the UI thread. The final call clears bBusy and unblocks the windows.
			parent.BeginInvoke(new MethodInvoker(delegate
			{
				if(bEnd)
				{
					bBusy = false;
					parent.Block(nDev, false);
				}
				parent.WndStatus(nDev, str);
			}));
		}
	}
}
