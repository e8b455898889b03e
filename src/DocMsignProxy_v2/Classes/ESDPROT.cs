using System;
using System.IO;
using System.IO.Ports;
using System.Net.Sockets;
using System.Text;

namespace DocMsignProxy_v2.Classes {
    /// <summary>
    /// ESD devices: request "COMMAND LENGTH\n" and LENGTH bytes of payload, reply one line
    /// "CODE TEXT\n". Result codes: 0, 25 and 28 come from the device; 3 the link can't be opened;
    /// 13 no reply in time.
    /// </summary>
    internal class ESDPROT {
        public const int DevicePort = 7011;
        public const int Timeout = 3000;
        public string RetErr = "";
        public string currentpath = "";

        /// <summary>
        /// Opens the device's link: TCP to EthernetIP at port when IsEthernet, else the serial port
        /// named by ComNo. Returns null, with the reason in err, when it can't be opened.
        /// </summary>
        public static Stream OpenLink(Devices CDev, int port, ref string err) {
            try {
                Stream link;
                if (CDev.IsEthernet) {
                    TcpClient tc = new TcpClient();
                    if (!tc.ConnectAsync(CDev.EthernetIP, port).Wait(Timeout)) throw new TimeoutException("no answer from " + CDev.EthernetIP);
                    link = tc.GetStream();
                } else {
                    SerialPort sp = new SerialPort(CDev.ComNo);
                    sp.Open();
                    link = sp.BaseStream;
                }
                link.ReadTimeout = Timeout;
                return link;
            } catch (Exception e) {
                err = e.GetBaseException().Message;
                return null;
            }
        }

        /// <summary>
        /// Sends one request on a new link and reads the reply up to its end character.
        /// </summary>
        protected static int Transfer(Devices CDev, int port, string request, char end, ref string reply, ref string err) {
            Stream link = OpenLink(CDev, port, ref err);
            if (link == null) return 3;
            using (link) {
                try {
                    byte[] bytes = Encoding.Latin1.GetBytes(request);
                    link.Write(bytes, 0, bytes.Length);
                    StringBuilder sb = new StringBuilder();
                    int c;
                    while ((c = link.ReadByte()) != end) {
                        if (c < 0) throw new IOException("link closed");
                        sb.Append((char)c);
                    }
                    reply = sb.ToString();
                    return 0;
                } catch (Exception e) {
                    err = e.GetBaseException().Message;
                    return 13;
                }
            }
        }

        public int IsDevON(Devices CDev) {
            Stream link = OpenLink(CDev, CDev.SerialNO.StartsWith("DLL") ? S1PROT.DevicePort : DevicePort, ref RetErr);
            if (link == null) return 3;
            link.Dispose();
            return 0;
        }

        public int SignDocument(Devices CDev, string data, ref string sign) {
            return Send(CDev, "SIGN", data, ref sign);
        }

        public int Sign_E_DATA(Devices CDev, string data, ref string msg) {
            return Send(CDev, "EDAT", data, ref msg);
        }

        public int Upload_S_DATA(Devices CDev, string data, ref string msg) {
            return Send(CDev, "SFIL", data, ref msg);
        }

        public int IssueZreport(Devices CDev) {
            string msg = "";
            return Send(CDev, "ZREP", "", ref msg);
        }

        public int ReadDevStat(Devices CDev, ref string msg) {
            return Send(CDev, "STAT", "", ref msg);
        }

        public int ReadDeviceID(Devices CDev, ref string msg) {
            return Send(CDev, "SNO", "", ref msg);
        }

        /// <summary>
        /// Keeps a copy of the payload in currentpath under its 17-character file name, then
        /// sends it.
        /// </summary>
        protected virtual int Send(Devices CDev, string command, string data, ref string text) {
            string name = data.Substring(0, Math.Min(17, data.Length)).Trim();
            if (name != "") File.WriteAllText(Path.Combine(currentpath, name), data, Encoding.Latin1);
            string reply = "";
            int r = Transfer(CDev, DevicePort, command + " " + data.Length + "\n" + data, '\n', ref reply, ref RetErr);
            if (r != 0) return r;
            int sp = reply.IndexOf(' ');
            text = reply.Substring(sp + 1);
            return int.Parse(reply.Substring(0, sp));
        }
    }
}
