using System.Net.Sockets;
using System.Text;

namespace tcpServer {
    /// <summary>
    /// One client connection of a TcpServer.
    /// </summary>
    public class TcpServerConnection {
        public TcpClient Socket;

        /// <summary>
        /// Writes the string to the client, one byte per character (Latin-1).
        /// </summary>
        public void sendData(string data) {
            byte[] bytes = Encoding.Latin1.GetBytes(data);
            Socket.GetStream().Write(bytes, 0, bytes.Length);
        }
    }
}
