/*
 * Discovers devices and assigns each to one of 16 port slots on the parent window, either by
 * probing each free serial port or by listening for UDP datagrams. TrySerialConnect sends a
 * request frame to each unused COM port, parses the reply into an IP address and an ID, and
 * configures the slot matching that ID; it then starts a background thread that does the same for
 * framed datagrams from network devices. Both paths share lockObject, the writeId buffer and the
 * doc config, and when a reported ID's slot is already taken they offer to rewrite the device's ID
 * to the first free slot. Frames are checked by start byte, end byte and checksum, and numeric
 * fields use base-96 digits offset by 32.
 */
using System;
using System.Linq;
using System.Text;
using System.IO.Ports;
using System.Windows.Forms;
using System.Threading;
using System.Net.Sockets;
using System.Net;
using System.Drawing;

namespace XConsole
{
    public class AutoConnect
    {
        /// <summary>
        /// Request frames sent to devices; each begins with 0x01 and ends with 0x02, the framing
        /// that checkPack verifies on replies.
        /// </summary>
        private byte[] readDevId = { 0x01, 0x52, 0x7F, 0x03, 0x25, 0x6E, 0x44, 0x30, 0x08, 0x22, 0x1F, 0x45, 0x02 };
        private byte[] readDevIp = { 0x01, 0x52, 0x7F, 0x03, 0x25, 0x45, 0x4E, 0x30, 0x08, 0xFF, 0x1F, 0x43, 0x02 };
        /// <summary>
        /// Before each send, byte 11 is overwritten with the new ID plus 32 and the second-to-last
        /// byte is recomputed with checkSum, so this buffer is shared, mutable state between the
        /// serial scan and the UDP thread.
        /// </summary>
        private byte[] writeId = { 0x01, 0x57, 0x7F, 0x03, 0x25, 0x6E, 0x44, 0x30, 0x08, 0x20, 0x10, 0x23, 0x1F, 0x7D, 0x02 };
        private byte[] writeDevId = { };
        /// <summary>
        /// Receive buffer reused by every serial probe; one Read fills it with whatever bytes
        /// arrived, up to 1024.
        /// </summary>
        private byte[] rxData = new byte[1024];
        private DatInfo datInfo = new DatInfo();

        private Sys sys;
        private Doc doc;
        private WndFrame parent;
        private SerialPort portSerial;
        private UdpClient server;
        /// <summary>
        /// UDP port the listener binds to; device datagrams must be sent here to be seen.
        /// </summary>
        private static int udpPort = 10011;

        private Thread thread;
        /// <summary>
        /// Serializes slot assignment and ID rewriting between the UI-driven serial scan and the
        /// UDP listener thread, so both never claim the same slot at once.
        /// </summary>
        private object lockObject = new object();
        public AutoConnect(WndFrame _parent, Doc _doc, Sys _sys)
        {
            sys = _sys;
            doc = _doc;
            parent = _parent;
            portSerial = new SerialPort();
            // The UDP socket is bound here at construction, so the port is claimed as soon as the
            // object exists, even before the listener thread runs.
            server = new UdpClient(udpPort);
        }

        /// <summary>
        /// Stops the listener thread and closes the UDP socket; thread is left non-null, so a later
        /// TrySerialConnect will not start a new listener.
        /// </summary>
        public void StopServer()
        {
            if (thread != null)
                thread.Abort();
            if (server != null)
                server.Close();
        }

        /// <summary>
        /// For each OS serial port not already held by a slot, probes for a device and, if the
        /// reply gives an ID in 0..15, opens that slot at 115200 baud and syncs it. Runs under
        /// lockObject so the UDP thread cannot assign the same slot meanwhile.
        /// </summary>
        public void TrySerialConnect()
        {
            string[] SerialPortName;
            int i, j, k, nPort;
            byte[] info = new byte[5];

            SerialPortName = SerialPort.GetPortNames();
            for (i = 0; i < SerialPortName.Length; i++)
            {
                // j reaches 16 only when no slot reports this port name as opened; only then is
                // the port probed.
                for (j = 0; j < 16; j++)
                    if (parent.port[j].isSerialPortOpened(SerialPortName[i]))
                        break;
                lock (lockObject)
                {
                    if (j >= 16)
                    {
                        info = TestSerialConnect(SerialPortName[i]);
                        // TestSerialConnect returns 255 here when nothing valid answered, which
                        // falls outside 0..15 and skips the port.
                        k = info[4];
                        if (k >= 0 && k < 16)
                        {
                            if (parent.port[k].isConnected())
                            {
                                // A conflict exists when the taken slot is serial, or is networked
                                // with a different IP; a networked slot with the same four octets
                                // is the same device and the port is skipped.
                                if (parent.port[k].isPortSerial() || info[0] != parent.port[k].nIPAdr[0] || info[1] != parent.port[k].nIPAdr[1] ||
                                    info[2] != parent.port[k].nIPAdr[2] || info[3] != parent.port[k].nIPAdr[3])
                                {
                                    DlgMsgBox dlg = new DlgMsgBox("Detected devices with the same ID, do you need to automatically personalize the device ID for you?", "Message", Color.Blue, 1);
                                    if (dlg.ShowDialog() == DialogResult.OK)
                                    {
                                        // On OK, the device is given the lowest free slot index,
                                        // and the rest of this pass registers it under that new
                                        // ID.
                                        k = findAvailableDevId();
                                        if (k < 0 || k >= 16)
                                        {
                                            DlgMsgBox dlg1 = new DlgMsgBox("Failed to allocate ID, please manually modify the device unique ID.", "Error", Color.Red, 0);
                                            dlg1.ShowDialog();
                                            continue;
                                        }
                                        // Example: new ID 3 is stored as 35, the same +32 offset
                                        // that getDevId subtracts.
                                        writeId[11] = (byte)(k + 32);
                                        writeId[writeId.Length - 2] = checkSum(writeId, writeId.Length);
                                        if (OpenPort(SerialPortName[i]) == true)
                                        {
                                            portSerial.Write(writeId, 0, writeId.Length);
                                            Thread.Sleep(100);
                                            if (portSerial.IsOpen)
                                                portSerial.Close();
                                        }
                                    }
                                    else
                                        continue;
                                }
                                else
                                    continue;
                            }
                            if (parent.port[k].isPortSerial())
                            {
                                parent.port[k].nIPAdr[0] = info[0];
                                parent.port[k].nIPAdr[1] = info[1];
                                parent.port[k].nIPAdr[2] = info[2];
                                parent.port[k].nIPAdr[3] = info[3];
                            }                            
                            // Takes the digits after the first three characters of the port name,
                            // e.g. "COM5" gives 5, stored as the zero-based 4.
                            nPort = int.Parse(SerialPortName[i].Substring(3));
                            doc.config.SetParamInt("Int_CommType", 0, k);
                            doc.config.SetParamInt("Int_CommOnline", 0x01, k);
                            doc.config.SetParamInt("Int_CommPort", nPort - 1, k);
                            parent.port[k].OpenPort(SerialPortName[i], 115200);
                            parent.UpSync(k, true);
                        }
                    }
                }
            }
            // The listener is started once, after the first scan finishes; later calls reuse the
            // existing thread.
            if (thread == null)
            {
                thread = new Thread(new ThreadStart(UdpServerThread));
                thread.Start();
            }

        }

        /// <summary>
        /// Sends the read request, waits 500 ms, and parses one read of the reply. Returns four IP
        /// octets followed by the ID; the default {0,0,0,0,255} is returned when the port cannot be
        /// opened, nothing arrives, or the frame fails checkPack.
        /// </summary>
        private byte[] TestSerialConnect(string strPortName)
        {
            int count;
            byte[] ipAdr, info = { 0, 0, 0, 0, 255 };

            if (OpenPort(strPortName) == true)
            {
                portSerial.Write(readDevIp, 0, readDevIp.Length);
                    Thread.Sleep(500);
                if (portSerial.BytesToRead > 0)
                {
                    count = portSerial.Read(rxData, 0, portSerial.BytesToRead);
                    if (!checkPack(rxData, count))
                    {
                        portSerial.Close();
                        return info;
                    }
                    ipAdr = getDeviceIP(rxData, count);
                    Array.Copy(ipAdr, info, ipAdr.Length);
                    info[4] = (byte)getDevId(rxData, count);
                }
            }
            if (portSerial.IsOpen)
                portSerial.Close();
            return info;
        }

        /// <summary>
        /// If the port is already open it is reused as is, without applying these settings;
        /// otherwise it is set to 115200 baud, 8 data bits, no parity, two stop bits. Returns false
        /// when Open throws.
        /// </summary>
        private bool OpenPort(string strPort)
        {
            if (portSerial.IsOpen)
                return true;
            portSerial.PortName = strPort;
            portSerial.BaudRate = 115200;
            portSerial.DataBits = 8;
            portSerial.Parity = Parity.None;
            portSerial.StopBits = StopBits.Two;
            portSerial.Handshake = Handshake.None;
            portSerial.ReadBufferSize = 4096;
            try
            {
                portSerial.Open();
                return true;
            }
            catch (Exception)
            {
                if (portSerial.IsOpen)
                    portSerial.Close();
                return false;

            }
        }

        /// <summary>
        /// Returns the lowest slot index whose port is not connected, or -1 when all 16 are
        /// connected.
        /// </summary>
        private int findAvailableDevId()
        {
            for (int i = 0; i < 16; i++)
            {
                if (parent.port[i].isConnected() == false)
                    return i;
            }
            return -1;
        }

        /// <summary>
        /// Valid frames are at least 2 bytes, start with 0x01, end with 0x02, and carry in the
        /// second-to-last byte the checksum of all bytes before it. The length check keeps the
        /// indexing below inside the buffer.
        /// </summary>
        private bool checkPack(byte[] buff, int len)
        {
            if (buff == null || len < 2 || len > buff.Length)
            {
                return false;
            }
            if (buff[0] != 0x01 || buff[len - 1] != 0x02)
            {
                return false;
            }
            if (buff[len - 2] != checkSum(buff, len))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Sums every byte except the last two, letting the byte wrap at 256, then maps it into
        /// 32..127. Example: a sum of 300 wraps to 44, 44 % 96 is 44, plus 32 gives 76.
        /// </summary>
        private byte checkSum(byte[] buff, int len)
        {
            byte result = 0;
            len -= 2;
            for (int i = 0; i < len; i++)
            {
                result += buff[i];
            }
            result %= 96;
            result += 32;
            return result;
        }

        /// <summary>
        /// The ID is the third byte minus 32, e.g. a byte of 34 gives ID 2; a byte below 32 yields
        /// a negative ID that callers reject.
        /// </summary>
        private int getDevId(byte[] buff, int len)
        {
            return buff[2] - 32;
        }

        /// <summary>
        /// Walks the tokens from offset 3 up to the checksum. A byte of 3..7 is followed by a
        /// command string, 8, 9, 10 and 12 skip one byte, 11 sets which octet comes next (next byte
        /// minus 32), and 16..24 introduce a value of b-15 base-96 digits. A value is stored only
        /// while the last command is "%EN0" and the octet index is 0..3; octets never set stay 0.
        /// </summary>
        private byte[] getDeviceIP(byte[] rx, int len)
        {
            int index, type;
            byte[] ipAdr = new byte[4];
            byte b;
            string strCmd;

            index = -1;
            strCmd = "";
            len -= 2;
            for (int i = 3; i < len; )
            {
                b = rx[i++];
                if (b >= 3 && b <= 7)
                {
                    if (i + b + 1 > rx.Length)
                        break;
                    strCmd = Encoding.UTF8.GetString(rx, i, b + 1);
                    i += b;
                }
                else if (b == 8)
                {
                    type = rx[i++];
                }
                else if (b == 9)
                {
                    type = rx[i++];
                }
                else if (b == 10)
                {
                    type = rx[i++];
                }
                else if (b == 11)
                {
                    index = rx[i++] - 32;
                }
                else if (b == 12)
                {
                    type = rx[i++];
                }
                else if (b >= 16 && b <= 24 && strCmd == "%EN0")
                {
                    // A value token near the end of the buffer stops the parse instead of reading
                    // past it.
                    if (i + (b - 15) > rx.Length)
                        break;
                    if (index >= 0 && index < ipAdr.Length)
                    {
                        ipAdr[index] = (byte)getValue(rx, i, b - 15);
                    }
                    i += (b - 15);
                }
            }
            return ipAdr;
        }

        /// <summary>
        /// Reads count base-96 digits, most significant first, each stored as digit plus 32.
        /// Example: bytes 33 and 64 give (1 × 96) + 32 = 128.
        /// </summary>
        private int getValue(byte[] rx, int index, int count)
        {
            int result = 0;
            for (int i = 0; i < count; i++)
            {
                result += (rx[index + i] - 32) * ((int)Math.Pow(96, (count - i - 1)));
            }
            return result;
        }

        /// <summary>
        /// Blocks on each datagram, validates it, and acts only when the sender matches neither the
        /// device nor the IP already in the reported slot. A free slot is configured for network
        /// use and opened on port 10001; a taken slot prompts to rewrite the device's ID over TCP.
        /// UI work goes through parent.Invoke, and any exception is swallowed so the loop keeps
        /// listening.
        /// </summary>
        private void UdpServerThread()
        {
            IPEndPoint remoteIpEndPoint = new IPEndPoint(IPAddress.Any, udpPort);
            byte[] rxBuff;
            byte[] ip = new byte[4];
            TcpClient client = null;
            NetworkStream stream = null;
            while (thread.ThreadState != ThreadState.Aborted)
            {
                // Reset to any address and port 0 so Receive accepts a datagram from any sender
                // and fills in its endpoint.
                remoteIpEndPoint = new IPEndPoint(IPAddress.Any, 0);
                rxBuff = server.Receive(ref remoteIpEndPoint);
                if (rxBuff.Length > 0)
                {
                    if (checkPack(rxBuff, rxBuff.Length))
                    {
                        var devId = getDevId(rxBuff, rxBuff.Length);
                        ip = getDeviceIP(rxBuff, rxBuff.Length);
                        if (devId >= 0 && devId < 16)
                        {
                            if (parent.port[devId].isMatchDev(ip) == false && parent.port[devId].isMatchIp(ip) == false)
                            {
                                // lockObject stays held through the TCP exchange and its waits, so
                                // a serial scan started meanwhile blocks until they finish.
                                lock(lockObject)
                                {
                                    try
                                    {
                                        if (parent.port[devId].isConnected())
                                        {
                                            DialogResult result = DialogResult.Abort;
                                            DlgMsgBox dlg = new DlgMsgBox("Detected devices with the same ID, do you need to automatically personalize the device ID for you?", "Message", Color.Blue, 1);
                                            // Invoke runs the dialog on the UI thread and waits
                                            // for it, so result is set before it is tested below.
                                            parent.Invoke(new EventHandler(delegate
                                            {
                                                result = dlg.ShowDialog(parent);
                                            }));
                                            if (result == DialogResult.OK)
                                            {
                                                devId = findAvailableDevId();
                                                if (devId < 0 || devId >= 16)
                                                {
                                                    DlgMsgBox dlg1 = new DlgMsgBox("Failed to allocate ID, please manually modify the device unique ID.", "Error", Color.Red, 0);
                                                    parent.Invoke(new EventHandler(delegate
                                                    {
                                                        dlg1.ShowDialog(parent);
                                                    }));
                                                    // continue leaves the lock and the try and returns
                                                    // to Receive without changing any slot.
                                                    continue;
                                                }
                                                client = new TcpClient();
                                                client.Connect(new IPAddress(ip), 10001);
                                                writeId[11] = (byte)(devId + 32);
                                                writeId[writeId.Length - 2] = checkSum(writeId, writeId.Length);
                                                if(client.Connected)
                                                {
                                                    stream = client.GetStream();
                                                    stream.Write(writeId, 0, writeId.Length);
                                                    // After sending the new ID, waits 2 s and then drops
                                                    // queued datagrams, so reports still carrying the
                                                    // old ID are not handled as new conflicts.
                                                    Thread.Sleep(2000);
                                                    while (server.Available > 0)
                                                        server.Receive(ref remoteIpEndPoint);
                                                    if(client.Connected)
                                                    {
                                                        client.Close();
                                                        // The 10 s pause gives the device time to come back
                                                        // announcing its new ID before more datagrams are
                                                        // read.
                                                        Thread.Sleep(10000);
                                                    }
                                                }
                                                if(client.Connected)
                                                {
                                                    client.Close();
                                                    Thread.Sleep(500);
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // Type 1 marks the slot as networked, unlike the 0
                                            // written by the serial path, and the four IP octets
                                            // are stored per slot.
                                            doc.config.SetParamInt("Int_CommType", 0x01, devId);
                                            doc.config.SetParamInt("Int_CommOnline", 0x01, devId);
                                            doc.config.SetParamInt("Int_CommIP1", ip[0], devId);
                                            doc.config.SetParamInt("Int_CommIP2", ip[1], devId);
                                            doc.config.SetParamInt("Int_CommIP3", ip[2], devId);
                                            doc.config.SetParamInt("Int_CommIP4", ip[3], devId);
                                            parent.Invoke(new EventHandler(delegate
                                            {
                                                parent.port[devId].OpenPort(ip, 10001);
                                            }));
                                            // Leaves 100 ms between opening the port and syncing
                                            // the slot.
                                            Thread.Sleep(100);
                                            parent.Invoke(new EventHandler(delegate
                                            {
                                                parent.UpSync(devId, true);
                                            }));
                                        }
                                    }
                                    catch (Exception)
                                    {

                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
