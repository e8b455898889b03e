using System;
using System.Net.Sockets;

namespace tcpServer {
    /// <summary>
    /// Raised when a connection changes state.
    /// </summary>
    public delegate void tcpServerConnectionChanged(TcpServerConnection connection);
    /// <summary>
    /// Reports an exception raised by the server.
    /// </summary>
    public delegate void tcpServerError(TcpServer server, Exception e);

}
