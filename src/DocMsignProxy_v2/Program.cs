using System;
using System.Net;
using System.Text;
using System.Threading;
using DocMsignProxy_v2.Classes;

namespace DocMsignProxy_v2 {
    internal static class Program {
        /// <summary>
        /// Starts the proxy on the port given as first argument, 7000 when absent, and runs until
        /// it is stopped.
        /// </summary>
        static void Main(string[] args) {
            tcpServer.TcpServer server = Start(args.Length > 0 ? int.Parse(args[0]) : 7000);
            Console.WriteLine("DocMsignProxy_v2 listening on port " + server.Port);
            Thread.Sleep(Timeout.Infinite);
        }

        /// <summary>
        /// Reads the ten device slots from the settings, brings reachable devices online and
        /// listens for clients on port. After each packet the device slot that
        /// ProcessRequestPacket returns is saved.
        /// </summary>
        public static tcpServer.TcpServer Start(int port) {
            Util util = new Util();
            Devices[] devs = new Devices[10];
            PcSockets[] pcs = new PcSockets[10];
            for (int i = 0; i < 10; i++) {
                devs[i] = new Devices();
                util.ReadDeviceSettings(i, devs[i]);
                pcs[i] = new PcSockets();
            }
            util.FindForReactivation(devs);
            tcpServer.TcpServer server = new tcpServer.TcpServer { Port = port };
            server.OnDataAvailable += connection => {
                byte[] buffer = new byte[connection.Socket.Available];
                int len = connection.Socket.GetStream().Read(buffer, 0, buffer.Length);
                string remoteip = ((IPEndPoint)connection.Socket.Client.RemoteEndPoint).Address.ToString();
                int t = util.ProcessRequestPacket(Encoding.Latin1.GetString(buffer, 0, len), len, devs, pcs, connection, remoteip,
                                                  Environment.CurrentDirectory);
                util.SaveDeviceSettings(t, devs[t]);
            };
            server.OnError += (s, e) => Console.WriteLine("Error: " + e.Message);
            server.Open();
            return server;
        }
    }
}
