/*
 * These tests start the proxy through Program.Start against Device stubs listening on loopback
 * addresses, send it fixed-width request packets over TCP and check the text replies and the saved
 * settings. Each test first writes its device slots into Settings, because Start reads them from
 * there. Stubs on different loopback addresses can share a device port. Dispose stops the proxy
 * and the stubs so the next test can bind the same addresses again.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using DeviceStub;
using DocMsignProxy_v2.Classes;
using DocMsignProxy_v2.Properties;
using tcpServer;
using Xunit;

namespace DocMsignProxy_v2.Tests {
    /// <summary>
    /// Clients talk to the proxy as Program starts it, with stand-in devices on loopback.
    /// </summary>
    public class ProxyTests : IDisposable {
        /// <summary>
        /// Eleven asterisks, the width of the serial numbers used here. Tests send it where they
        /// name no particular device.
        /// </summary>
        private const string Any = "***********";
        /// <summary>
        /// Matches "00 ", then the 64 hex digits of the stub's SHA-256, then its count. The
        /// trailing 1 makes it fit only a stub's first signature, so later signatures are checked
        /// with StartsWith.
        /// </summary>
        private const string Signature = "^00 [0-9A-F]{64} 1$";
        // A 17-character file name, then the data: 28 bytes.
        private static readonly string Doc = "document.txt".PadRight(17) + "hello world";
        /// <summary>
        /// Every stub a test creates, so Dispose can free its address and port.
        /// </summary>
        private readonly List<Device> stubs = new List<Device>();
        private TcpServer proxy;

        /// <summary>
        /// Runs after each test; the null check covers a test that failed before StartProxy.
        /// </summary>
        public void Dispose() {
            proxy?.Close();
            foreach (Device stub in stubs) stub.Stop();
        }

        private Device Stub(string address, string serial, int limit = 100) {
            Device stub = new Device(address, serial, limit);
            stubs.Add(stub);
            return stub;
        }

        private static Devices Ethernet(string serial, string ip) {
            return new Devices { SerialNO = serial, IsEthernet = true, EthernetIP = ip };
        }

        /// <summary>
        /// Puts the devices into the first slots of the settings, empties the others and starts
        /// the proxy.
        /// </summary>
        private void StartProxy(params Devices[] devices) {
            Util util = new Util();
            // Overwrites all ten slots, so slots left by an earlier test can't reach a device.
            for (int i = 0; i < 10; i++) util.SaveDeviceSettings(i, i < devices.Length ? devices[i] : new Devices());
            proxy = Program.Start(FreePort());
        }

        internal static int FreePort() {
            // Port 0 makes the OS pick a free port; the listener is stopped at once so the proxy
            // can bind that port.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        private static string Header(string serial, string command, string count) {
            // The count is right-aligned in 23 characters. With an 11-character serial the header
            // is 11+1+5+23 = 40 characters; for example, a SIGN of Doc ends in 21 spaces and "28".
            return serial + " " + command.PadRight(5) + count.PadLeft(23);
        }

        private string Request(string serial, string command, string data = "") {
            // Takes the count from the payload length, so every packet built here states its
            // length correctly.
            return Ask(proxy.Port, Header(serial, command, data.Length.ToString()) + data);
        }

        /// <summary>
        /// Sends each packet on one connection and returns the reply, or null when none comes.
        /// </summary>
        internal static string Ask(int port, params string[] packets) {
            using (TcpClient client = new TcpClient("127.0.0.1", port)) {
                // A read that gets no reply fails after 2 seconds with an IOException, which
                // becomes null.
                client.ReceiveTimeout = 2000;
                NetworkStream stream = client.GetStream();
                foreach (string packet in packets) {
                    stream.Write(Encoding.Latin1.GetBytes(packet));
                    // The pause lets each packet reach the proxy as a separate read, so reassembly
                    // is exercised.
                    Thread.Sleep(100);
                }
                byte[] reply = new byte[1000];
                try {
                    return Encoding.Latin1.GetString(reply, 0, stream.Read(reply));
                } catch (IOException) {
                    return null;
                }
            }
        }

        [Fact]
        public void SignOnNamedDeviceThenEdatGoesToThatDeviceAndIsCounted() {
            Stub("127.0.0.2", "ESD00000001");
            Stub("127.0.0.3", "ESD00000002");
            StartProxy(Ethernet("ESD00000001", "127.0.0.2"), Ethernet("ESD00000002", "127.0.0.3"));
            // ESD00000002 is named, so the signature comes from the second stub, and the counts
            // below show slot 1 counted it.
            Assert.Matches(Signature, Request("ESD00000002", "SIGN", Doc));
            // The stub answers EDAT with the payload length: 17 + 11 = 28.
            Assert.Equal("00 28", Request(Any, "EDAT", Doc));
            Assert.Equal(0, Settings.Default.TotSigned0);
            Assert.Equal(1, Settings.Default.TotSigned1);
            Assert.StartsWith("00 ", Request("ESD00000002", "SIGN", Doc));
            // A 5-character payload lacks the file name; the stub refuses it with 28, and the test
            // expects "+3 00/00/00".
            Assert.Equal("+3 00/00/00", Request(Any, "EDAT", "short"));
            Assert.StartsWith("00 ", Request("ESD00000002", "SIGN", Doc));
        }

        [Fact]
        public void SignOnDllDeviceSpeaksS1() {
            Stub("127.0.0.2", "DLL00000001");
            StartProxy(Ethernet("DLL00000001", "127.0.0.2"));
            Assert.Matches(Signature, Request(Any, "SIGN", Doc));
        }

        [Theory]
        [InlineData("SFIL", "^00 28$")]
        [InlineData("STAT", "^00 signed 0 since-Z 0 Z 0$")]
        [InlineData("SNO", "^00 ESD00000001$")]
        [InlineData("TIME", @"^00 \d{8}/\d{6}/$")]
        public void InfoRequestIsAnswered(string command, string reply) {
            Stub("127.0.0.2", "ESD00000001");
            StartProxy(Ethernet("ESD00000001", "127.0.0.2"));
            Assert.Matches(reply, Request("ESD00000001", command, command == "SFIL" ? Doc : ""));
        }

        [Fact]
        public void RequestInSeveralPacketsIsPutTogetherAndBadCountsAreDropped() {
            Stub("127.0.0.2", "ESD00000001");
            StartProxy(Ethernet("ESD00000001", "127.0.0.2"));
            // Header, 10 bytes and 18 bytes arrive as three packets and are answered once, as one
            // 28-byte SFIL.
            Assert.Equal("00 28", Ask(proxy.Port, Header("ESD00000001", "SFIL", "28"), Doc.Substring(0, 10), Doc.Substring(10)));
            Assert.Null(Ask(proxy.Port, Header("ESD00000001", "SFIL", "x28")));
            // The count 27 disagrees with the 28 bytes sent.
            Assert.Null(Ask(proxy.Port, Header("ESD00000001", "SFIL", "27") + Doc));
        }

        [Fact]
        public void DeviceThatIsDownGoesOfflineAndComesBackOnceNoneIsActive() {
            Device stub = Stub("127.0.0.2", "ESD00000001");
            StartProxy(Ethernet("ESD00000001", "127.0.0.2"));
            stub.Stop();
            // The stopped stub can't be reached; the test expects this reply and the slot saved as
            // inactive.
            Assert.Equal("+7 0E/00/00", Request(Any, "SIGN", Doc));
            Assert.False(Settings.Default.IsActive1);
            Stub("127.0.0.2", "ESD00000001");
            // The restarted stub counts from zero again, so its first signature matches Signature.
            Assert.Matches(Signature, Request(Any, "SIGN", Doc));
        }

        [Fact]
        public void DeviceRefusalsArePassedOnAndZFreesTheLimit() {
            Stub("127.0.0.2", "ESD00000001", 1);
            StartProxy(Ethernet("ESD00000001", "127.0.0.2"));
            Assert.Matches(Signature, Request(Any, "SIGN", Doc));
            Assert.Equal("00 28", Request(Any, "EDAT", Doc));
            // With limit 1 the stub refuses the second SIGN with 25, which is passed on as "+1"
            // and the serial.
            Assert.Equal("+1 ESD00000001", Request(Any, "SIGN", Doc));
            Assert.Equal("00 00/00/00", Request("ESD00000001", "Z"));
            // Z reset the stub's count since the last Z, so signing works again.
            Assert.StartsWith("00 ", Request(Any, "SIGN", Doc));
            Assert.Equal("00 28", Request(Any, "EDAT", Doc));
            Assert.Equal("+3 00/00/00", Request(Any, "SIGN", "short"));
        }

        [Fact]
        public void DeviceOnSerialPortSigns() {
            Stub("127.0.0.2", "ESD00000001");
            string tty = Path.Combine(Path.GetTempPath(), "ttyESD" + Environment.ProcessId);
            // socat links a pseudo-terminal at tty to the stub's TCP port, so the proxy's
            // SerialPort reaches the stub.
            using (Process socat = Process.Start("socat", "pty,link=" + tty + ",raw,echo=0 tcp:127.0.0.2:" + Device.EsdPort)) {
                try {
                    // Waits up to 100 × 50 ms for socat to create the link.
                    for (int i = 0; i < 100 && !File.Exists(tty); i++) Thread.Sleep(50);
                    StartProxy(new Devices { SerialNO = "ESD00000001", ComNo = tty });
                    Assert.Matches(Signature, Request(Any, "SIGN", Doc));
                } finally {
                    socat.Kill();
                }
            }
        }

        [Fact]
        public void DeviceSlotOutlivesARestart() {
            Devices saved = new Devices { SerialNO = "ESD00000010", IsEthernet = true, EthernetIP = "127.0.0.10", ComNo = "/dev/ttyS9",
                                          ActivationCode = "A10", GGPSKey = "G10", IsActive = true, TotalSigned = 42 };
            Util util = new Util();
            util.SaveDeviceSettings(9, saved);
            // Reload reads the values again from storage, so the asserts hold only if the save
            // reached storage.
            Settings.Default.Reload();
            Devices read = new Devices();
            util.ReadDeviceSettings(9, read);
            Assert.Equivalent(saved, read);
            Assert.Equal("ESD00000010", Settings.Default.SerialNo10);
            Assert.Equal(42, Settings.Default.TotSigned9);
        }
    }

    /// <summary>
    /// The handler throws on "!" and echoes anything else.
    /// </summary>
    public class TcpServerTests {
        [Fact]
        public void HandlerErrorIsReportedAndClientsAreStillAnswered() {
            TcpServer server = new TcpServer { Port = ProxyTests.FreePort() };
            List<Exception> errors = new List<Exception>();
            server.OnError += (s, e) => errors.Add(e);
            server.OnDataAvailable += connection => {
                byte[] data = new byte[connection.Socket.Available];
                string text = Encoding.Latin1.GetString(data, 0, connection.Socket.GetStream().Read(data));
                if (text == "!") throw new InvalidOperationException("handler failed");
                connection.sendData("got " + text);
            };
            server.Open();
            try {
                // The thrown error must not end the connection: "x", sent next on the same
                // connection, is still answered.
                Assert.Equal("got x", ProxyTests.Ask(server.Port, "!", "x"));
                Assert.Equal("got y", ProxyTests.Ask(server.Port, "y"));
                Assert.IsType<InvalidOperationException>(Assert.Single(errors));
            } finally {
                server.Close();
            }
        }
    }
}
