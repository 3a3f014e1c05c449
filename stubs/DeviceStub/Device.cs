// A STAND-IN for the DSP device, which is a host that can't be had here. It speaks XConsole's device link
// (src/Port.cs) on loopback so that XConsole can find it, connect to it and edit it; it is not the
// device's firmware. Options, commands and meters: README.md beside this file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Xml;

namespace DeviceStub
{
	public class Device
	{
		// Settings
		public int nId = 1, nChIn = 4, nChOut = 8, nSampling = 1, nMic = 1;
		public string strIp = "127.0.0.1", strClient = "127.0.0.1", strXdat = "", strProduct = "XD",
			strVer = "9.07", strCompany = "DALVITRA", strName = "DeviceStub", strPassword = "";
		public bool bLog;
		// What the device holds
		public byte[] nImage = new byte[0];
		public int nImageLen, nProg = 30;
		public string[] strProgName = new string[30];
		private string strProgPending = "";
		private Dictionary<string, int> dictVal = new Dictionary<string, int>();
		private Dictionary<string, int> dictSys = new Dictionary<string, int>();
		private Dictionary<string, int>[] dictProg = new Dictionary<string, int>[30];

		private TcpListener listener;
		private UdpClient udp;
		private Timer timer;
		private List<Stream> listStream = new List<Stream>();

		public Device(string[] args)
		{
			for(int i = 0; i + 1 < args.Length; i += 2)
			{
				string s = args[i + 1];
				switch(args[i])
				{
					case "--id": nId = int.Parse(s); break;
					case "--ip": strIp = s; break;
					case "--client": strClient = s; break;
					case "--xdat": strXdat = s; break;
					case "--product": strProduct = s; break;
					case "--in": nChIn = int.Parse(s); break;
					case "--out": nChOut = int.Parse(s); break;
					case "--sampling": nSampling = int.Parse(s); break;
					case "--version": strVer = s; break;
					case "--company": strCompany = s; break;
					case "--name": strName = s; break;
					case "--password": strPassword = s; break;
					case "--mic": nMic = int.Parse(s); break;
					default: throw new ArgumentException("Unknown option " + args[i]);
				}
			}
		}

		public static void Main(string[] args)
		{
			Device dev = new Device(args);
			dev.bLog = true;
			dev.Start();
			Console.WriteLine("DeviceStub (a stand-in device): id " + dev.nId + ", " + dev.strIp + ":10001, announcing to "
				+ dev.strClient + ":10011. Ctrl+C ends it.");
			Thread.Sleep(Timeout.Infinite);
		}

		public void Start()
		{
			int i;
			if(strXdat == "")
			{
				strXdat = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "XStartup.xdat");
				if(!File.Exists(strXdat))
				{
					strXdat = Path.Combine("src", "XStartup.xdat");
				}
			}
			XmlDocument xml = new XmlDocument();
			xml.Load(strXdat);
			foreach(XmlNode nodeCh in xml.SelectNodes("/Root/Audio/*"))
			{
				int nIO = nodeCh.Name.StartsWith("In") ? 0 : 1;
				int nCh = int.Parse(nodeCh.Name.Substring(nIO == 0 ? 2 : 3)) - 1;
				foreach(XmlNode node in nodeCh.ChildNodes)
				{
					string[] str = node.InnerText.Split(',');
					for(i = 0; i < str.Length; i++)
					{
						dictVal[Key(node.Name.Substring(4), nIO, nCh, i)] = int.Parse(str[i]);
					}
				}
			}
			string[] strAdr = strIp.Split('.');
			int[] nNet = { 0, 0, 0, 0, 127, 0, 0, 1, 255, 0, 0, 0 };
			for(i = 0; i < 12; i++)
			{
				dictSys[Key("%EN0", 0, 0, i)] = i < 4 ? int.Parse(strAdr[i]) : nNet[i];
			}
			for(i = 0; i < 30; i++)
			{
				dictProg[i] = new Dictionary<string, int>(dictVal);
				strProgName[i] = "";
			}

			listener = new TcpListener(IPAddress.Parse(strIp), 10001);
			listener.Server.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
			listener.Start();
			udp = new UdpClient(new IPEndPoint(IPAddress.Parse(strIp), 0));
			Run(Accept);
			timer = new Timer(delegate { Announce(); }, null, 0, 1000);
		}

		public void Stop()
		{
			timer.Dispose();
			listener.Stop();
			udp.Close();
			lock(listStream)
			{
				foreach(Stream s in listStream)
				{
					s.Close();
				}
			}
		}

		// Writes raw bytes to every client connected (as if the device sent them)
		public void Send(byte[] b)
		{
			lock(listStream)
			{
				foreach(Stream s in listStream)
				{
					lock(s) s.Write(b, 0, b.Length);
				}
			}
		}

		private static void Run(ThreadStart fn)
		{
			Thread thread = new Thread(fn);
			thread.IsBackground = true;
			thread.Start();
		}

		private void Announce()
		{
			Tx tx = new Tx(nId);
			string[] strAdr = strIp.Split('.');
			for(int i = 0; i < 4; i++)
			{
				tx.Item("%EN0", new int[] { 0, -1, -1, i, -1 }, int.Parse(strAdr[i]));
			}
			byte[] b = tx.End();
			try
			{
				udp.Send(b, b.Length, strClient, 10011);
			}
			catch(Exception) {}
		}

		private void Accept()
		{
			try
			{
				while(true)
				{
					TcpClient client = listener.AcceptTcpClient();
					client.NoDelay = true;
					Stream s = client.GetStream();
					lock(listStream) listStream.Add(s);
					Run(delegate { Serve(s); });
				}
			}
			catch(Exception) {}
		}

		private void Serve(Stream s)
		{
			byte[] buf = new byte[4096];
			List<byte> list = new List<byte>();
			int n;
			try
			{
				while((n = s.Read(buf, 0, buf.Length)) > 0)
				{
					for(int i = 0; i < n; i++)
					{
						if(buf[i] == 1) list.Clear();
						list.Add(buf[i]);
						if(buf[i] == 2)
						{
							byte[] b = Frame(list.ToArray());
							list.Clear();
							if(b != null)
							{
								lock(s) s.Write(b, 0, b.Length);
							}
						}
					}
				}
			}
			catch(Exception) {}
			lock(listStream) listStream.Remove(s);
			s.Close();
		}

		// One frame from the client: writes are kept, reads (items without data) answered in one frame
		private byte[] Frame(byte[] b)
		{
			int n = b.Length;
			if(n < 5 || b[0] != 1 || b[n - 2] != Tx.Sum(b, n - 2))
			{
				return null;
			}
			string strCmd = "";
			int[] nField = new int[5];
			long nDat = -1;
			Tx tx = new Tx(nId);
			bool bAnswer = false;
			lock(this)
			{
				for(int i = 3; i < n - 2;)
				{
					int k = b[i++];
					if(k >= 3 && k <= 7 && i + k < n)
					{
						strCmd = Encoding.ASCII.GetString(b, i, k + 1);
						i += k + 1;
					}
					else if(k >= 8 && k <= 12)
					{
						nField[k - 8] = b[i++] - 32;
					}
					else if(k >= 16 && k <= 24)
					{
						for(nDat = 0; k >= 16 && i < n; k--)
						{
							nDat = nDat * 96 + b[i++] - 32;
						}
					}
					else if(k == 0x1F)
					{
						if(nDat >= 0 && b[1] == 'W')
						{
							Set(strCmd, nField[1], nField[2], nField[3], nField[4], (int)nDat);
						}
						else
						{
							int nVal = Get(strCmd, nField[1], nField[2], nField[3], nField[4]);
							if(nVal >= 0)
							{
								tx.Item(strCmd, nField, nVal);
								bAnswer = true;
							}
						}
						nDat = -1;
					}
				}
			}
			return bAnswer ? tx.End() : null;
		}

		private static string Key(string strCmd, int nIO, int nCh, int nAux)
		{
			return strCmd[0] == '%' ? strCmd + " " + nAux : strCmd + " " + nIO + " " + nCh + " " + nAux;
		}

		private static string Chr(string str, int nLen, int nAux, int nDat)
		{
			char[] c = str.PadRight(nLen).Substring(0, nLen).ToCharArray();
			if(nAux < nLen) c[nAux] = (char)(nDat + 32);
			return new string(c).TrimEnd(' ');
		}

		private static int Code(string str, int nAux)
		{
			return nAux < str.Length ? str[nAux] - 32 : 0;
		}

		private void Set(string strCmd, int nIO, int nCh, int nAux, int nCol, int nDat)
		{
			if(bLog && strCmd != "MTR0" && strCmd != "%FD0")
			{
				Console.WriteLine(strCmd + " io " + nIO + " ch " + nCh + " aux " + nAux + " col " + nCol + " = " + nDat);
			}
			switch(strCmd)
			{
				case "%ND0": strName = Chr(strName, 16, nAux, nDat); break;
				case "%LP0": strPassword = Chr(strPassword, 4, nAux, nDat); break;
				case "%CP0": strCompany = Chr(strCompany, 16, nAux, nDat); break;
				case "%PN0": strProgPending = Chr(strProgPending, 12, nAux, nDat); break;
				case "%PS0":
					if(nDat < 30)
					{
						dictProg[nDat] = new Dictionary<string, int>(dictVal);
						strProgName[nDat] = strProgPending;
						nProg = nDat;
					}
					break;
				case "%PR0":
					if(nDat < 30)
					{
						dictVal = new Dictionary<string, int>(dictProg[nDat]);
						nProg = nDat;
					}
					break;
				case "%nD0": nId = nDat; Run(Announce); break;
				case "%FU0": nImage = new byte[nDat]; nImageLen = 0; break;
				case "%FD0":
					for(int i = 16; i >= 0; i -= 8)
					{
						if(nImageLen < nImage.Length) nImage[nImageLen++] = (byte)(nDat >> i);
					}
					break;
				case "MTR0": break;
				default:
					(strCmd[0] == '%' ? dictSys : dictVal)[Key(strCmd, nIO, nCh, nAux)] = nDat;
					break;
			}
		}

		// The value held, -1 where there is none
		public int Get(string strCmd, int nIO, int nCh, int nAux, int nCol)
		{
			int nVal;
			lock(this)
			{
				switch(strCmd)
				{
					case "%PD0": return Code(strProduct, nAux);
					case "%VR0": return Code(strVer, nAux);
					case "%CP0": return Code(strCompany, nAux);
					case "%ND0": return Code(strName, nAux);
					case "%LP0": return Code(strPassword, nAux);
					case "%PL0": return nCol < 30 ? Code(strProgName[nCol], nAux) : -1;
					case "%CI0": return nChIn;
					case "%CO0": return nChOut;
					case "%SR0": return nSampling;
					case "%ME0": return nMic;
					case "%PR0": return nProg;
					case "%nD0": return nId;
					case "%FU0": return nAux == 0 ? nImageLen : Check(nImage, nImageLen);
					case "MTR0": return Meter(nIO, nCh, nAux);
				}
				if(strCmd[0] == '%')
				{
					return dictSys.TryGetValue(Key(strCmd, nIO, nCh, nAux), out nVal) ? nVal : 0;
				}
				return dictVal.TryGetValue(Key(strCmd, nIO, nCh, nAux), out nVal) ? nVal : -1;
			}
		}

		// A fixed test signal of -20 dBFS through the channel's mute and gain; MTR0 is 0.5 dB a step from -96 dB
		private int Meter(int nIO, int nCh, int nAux)
		{
			if(nAux != 0 || Get("MUT0", nIO, nCh, 0, 0) == 1)
			{
				return 0;
			}
			double dbl = -20 + (Get("LVL0", nIO, nCh, 0, 0) - 120) / 2.0;
			return Math.Max(0, Math.Min(192, (int)Math.Round((dbl + 96) * 2)));
		}

		// The image's checksum: c = c * 31 + byte over every byte, kept to 31 bits
		public static int Check(byte[] b, int n)
		{
			uint c = 0;
			for(int i = 0; i < n; i++)
			{
				c = c * 31 + b[i];
			}
			return (int)(c & 0x7FFFFFFF);
		}

		// A frame from the device: each item's command and fields only where they change
		private class Tx
		{
			private List<byte> list = new List<byte>();
			private string strCmd = "";
			private int[] nField = { -1, -1, -1, -1, -1 };

			public Tx(int nId)
			{
				list.AddRange(new byte[] { 1, (byte)'W', (byte)(nId + 32) });
			}

			public void Item(string strItem, int[] n, int nDat)
			{
				if(strItem != strCmd)
				{
					list.Add(3);
					list.AddRange(Encoding.ASCII.GetBytes(strItem));
					strCmd = strItem;
				}
				for(int i = 1; i < 5; i++)
				{
					if(n[i] >= 0 && n[i] != nField[i])
					{
						list.Add((byte)(8 + i));
						list.Add((byte)(n[i] + 32));
						nField[i] = n[i];
					}
				}
				List<byte> listDat = new List<byte>();
				do
				{
					listDat.Insert(0, (byte)(nDat % 96 + 32));
					nDat /= 96;
				} while(nDat > 0);
				list.Add((byte)(15 + listDat.Count));
				list.AddRange(listDat);
				list.Add(0x1F);
			}

			public byte[] End()
			{
				list.Add(Sum(list, list.Count));
				list.Add(2);
				return list.ToArray();
			}

			public static byte Sum(IList<byte> b, int n)
			{
				byte c = 0;
				for(int i = 0; i < n; i++)
				{
					c += b[i];
				}
				return (byte)(c % 96 + 32);
			}
		}
	}
}
