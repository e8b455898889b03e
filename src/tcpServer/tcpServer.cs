/*
 * Accepts TCP clients and polls them from one background thread that Open starts. Each pass
 * accepts all pending clients, raises OnDataAvailable for connections with unread bytes, closes
 * those the peer has shut and then sleeps 10 ms. Errors go to OnError and the loop carries on.
 * Close clears the flag the loop tests and waits for the loop to exit.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace tcpServer {
    public delegate void tcpServerConnectionChanged(TcpServerConnection connection);
    public delegate void tcpServerError(TcpServer server, Exception e);

    /// <summary>
    /// Listens on all addresses at Port. One background thread accepts clients and services every
    /// connection, so handlers never run at the same time.
    /// </summary>
    public class TcpServer {
        public int Port;
        public event tcpServerConnectionChanged OnDataAvailable;
        public event tcpServerError OnError;
        private TcpListener listener;
        private Thread worker;
        /// <summary>
        /// volatile so the worker thread sees the write from Close without locking.
        /// </summary>
        private volatile bool open;

        public void Open() {
            listener = new TcpListener(IPAddress.Any, Port);
            listener.Start();
            open = true;
            worker = new Thread(Run) { IsBackground = true };
            worker.Start();
        }

        /// <summary>
        /// Stops listening and closes the connections.
        /// </summary>
        public void Close() {
            open = false;
            worker.Join();
        }

        private void Run() {
            List<TcpServerConnection> connections = new List<TcpServerConnection>();
            while (open) {
                try {
                    while (listener.Pending()) connections.Add(new TcpServerConnection { Socket = listener.AcceptTcpClient() });
                } catch (Exception e) {
                    OnError?.Invoke(this, e);
                }
                // Iterates over a copy, because closed connections are removed from the list
                // inside the loop.
                foreach (TcpServerConnection c in connections.ToArray()) {
                    try {
                        // A handler that reads nothing is raised again on the next pass, every 10
                        // ms, until the bytes are consumed.
                        if (c.Socket.Available > 0) {
                            OnDataAvailable?.Invoke(c);
                        } else if (c.Socket.Client.Poll(0, SelectMode.SelectRead)) {
                            // Readable with nothing to read: the client closed the connection.
                            c.Socket.Close();
                            connections.Remove(c);
                        }
                    } catch (Exception e) {
                        OnError?.Invoke(this, e);
                    }
                }
                Thread.Sleep(10);
            }
            listener.Stop();
            foreach (TcpServerConnection c in connections) c.Socket.Close();
        }
    }
}
