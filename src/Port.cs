namespace XConsole
{
	public class Port
	{
		public byte[] nIPAdr = new byte[4];
		public string strPortName = "";
		public bool bConnect;
		public int nTimerStatus;
		public Port(WndFrame _parent, Doc _doc, Sys _sys, int _nDev) {}
		public bool OpenPort(byte[] ip, int nPort) { return false; }
		public bool OpenPort(string strName, int nBaud) { return false; }
		public bool isConnected() { return bConnect; }
		public bool isPortSerial() { return false; }
		public bool isSerialPortOpened(string strName) { return false; }
		public bool isMatchDev(byte[] ip) { return false; }
		public bool isMatchIp(byte[] ip) { return false; }
		public void TxAdd(byte[] buf, int nLen) {}
		public void UpSync(bool bForce) {}
		public void DownSync(bool bOn) {}
		public void Download(string strFile) {}
		public void Upload(string strFile) {}
		public void Upgrade(string strFile) {}
	}
}
