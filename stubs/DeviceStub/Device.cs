// Stand-in for a signature device, not a real one: it listens on an address at its protocol's
// device port (S1 framing when the serial number starts with DLL, ESD framing otherwise) and
// answers each request from what it is sent and its own counters.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;

namespace DeviceStub {
    public class Device {
        // The proxy's ESDPROT.DevicePort and S1PROT.DevicePort.
        public const int EsdPort = 7011, S1Port = 7012;
        private const char STX = '\u0002', ETX = '\u0003', FS = '\u001C';
        private readonly string serial;
        private readonly int limit;
        private readonly bool s1;
        private readonly TcpListener listener;
        private int signed, sinceZ, zno;

        /// <summary>
        /// Usage: DeviceStub ADDRESS SERIAL LIMIT, for instance 127.0.0.2 ESD00000001 100.
        /// </summary>
        public static void Main(string[] args) {
            Device device = new Device(args[0], args[1], int.Parse(args[2]));
            Console.WriteLine("device " + args[1] + " listening on " + device.listener.LocalEndpoint);
            Thread.Sleep(Timeout.Infinite);
        }

        public Device(string address, string serial, int limit) {
            this.serial = serial;
            this.limit = limit;
            s1 = serial.StartsWith("DLL");
            listener = new TcpListener(IPAddress.Parse(address), s1 ? S1Port : EsdPort);
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public void Stop() {
            listener.Stop();
        }

        /// <summary>
        /// Serves one connection after another, each request after another until the peer closes.
        /// </summary>
        private void Serve() {
            while (true) {
                TcpClient client;
                try {
                    client = listener.AcceptTcpClient();
                } catch (SocketException) {
                    return;
                }
                using (client) {
                    Stream link = client.GetStream();
                    try {
                        while (s1 ? AnswerS1(link) : AnswerEsd(link)) { }
                    } catch (IOException) {
                    }
                }
            }
        }

        // "COMMAND LENGTH\n" and LENGTH bytes in, "CODE TEXT\n" out.
        private bool AnswerEsd(Stream link) {
            string head = ReadUntil(link, '\n');
            if (head == null) return false;
            string[] parts = head.Split(' ');
            byte[] data = new byte[int.Parse(parts[1])];
            int got = 0;
            while (got < data.Length) {
                int n = link.Read(data, got, data.Length - got);
                if (n == 0) return false;
                got += n;
            }
            string text;
            int code = Run(parts[0], Encoding.Latin1.GetString(data), out text);
            Write(link, code + " " + text + "\n");
            return true;
        }

        // STX COMMAND FS payload ETX in, STX CODE FS TEXT ETX out.
        private bool AnswerS1(Stream link) {
            string request = ReadUntil(link, ETX);
            if (request == null) return false;
            int fs = request.IndexOf(FS);
            string text;
            int code = Run(request.Substring(1, fs - 1), request.Substring(fs + 1), out text);
            Write(link, STX + code.ToString() + FS + text + ETX);
            return true;
        }

        /// <summary>
        /// 0 done; 25 the signatures since the last Z reached the limit; 28 a payload without its
        /// 17-character file name, or an unknown command.
        /// </summary>
        private int Run(string command, string data, out string text) {
            text = "";
            switch (command) {
                case "SIGN":
                    if (data.Length < 17) return 28;
                    if (sinceZ >= limit) return 25;
                    signed++;
                    sinceZ++;
                    text = Convert.ToHexString(SHA256.HashData(Encoding.Latin1.GetBytes(data))) + " " + signed;
                    return 0;
                case "EDAT":
                case "SFIL":
                    if (data.Length < 17) return 28;
                    text = data.Length.ToString();
                    return 0;
                case "ZREP":
                    zno++;
                    sinceZ = 0;
                    text = zno.ToString();
                    return 0;
                case "STAT":
                    text = String.Format("signed {0} since-Z {1} Z {2}", signed, sinceZ, zno);
                    return 0;
                case "SNO":
                    text = serial;
                    return 0;
            }
            return 28;
        }

        private static string ReadUntil(Stream link, char end) {
            StringBuilder sb = new StringBuilder();
            int c;
            while ((c = link.ReadByte()) != end) {
                if (c < 0) return null;
                sb.Append((char)c);
            }
            return sb.ToString();
        }

        private static void Write(Stream link, string text) {
            byte[] bytes = Encoding.Latin1.GetBytes(text);
            link.Write(bytes, 0, bytes.Length);
        }
    }
}
