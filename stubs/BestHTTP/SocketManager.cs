// Stand-in for BestHTTP's Socket.IO manager: Open connects its sockets at once to the in-process game server stand-in.
using System;
using System.Collections.Generic;
using System.Linq;

namespace BestHTTP.SocketIO
{
    public enum SupportedSocketIOVersions
    {
        Unknown,
        v2,
        v3,
    }

    public sealed class SocketOptions
    {
        public bool Reconnection { get; set; } = true;

        public TimeSpan Timeout { get; set; } = TimeSpan.FromSeconds(20);

        public SupportedSocketIOVersions ServerVersion { get; set; }
    }

    public sealed class SocketManager
    {
        readonly Dictionary<string, Socket> m_Sockets = new Dictionary<string, Socket>();
        bool m_Open;

        public SocketManager(Uri uri)
        {
            Options = new SocketOptions();
        }

        public SocketOptions Options { get; private set; }

        public Socket GetSocket(string nsp)
        {
            Socket socket;
            if (!m_Sockets.TryGetValue(nsp, out socket))
            {
                socket = new Socket(this, nsp);
                m_Sockets[nsp] = socket;
            }
            return socket;
        }

        public void Open()
        {
            if (m_Open)
            {
                return;
            }
            m_Open = true;
            // Only sockets that GetSocket has already made are connected; one asked for after Open
            // stays closed here, since GetSocket never connects it.
            foreach (Socket socket in m_Sockets.Values.ToList())
            {
                socket.Connect();
            }
        }

        public void Close()
        {
            if (!m_Open)
            {
                return;
            }
            m_Open = false;
            foreach (Socket socket in m_Sockets.Values.ToList())
            {
                socket.Close();
            }
            m_Sockets.Clear();
        }

        internal void Remove(Socket socket)
        {
            Socket registered;
            if (m_Sockets.TryGetValue(socket.Namespace, out registered) && registered == socket)
            {
                m_Sockets.Remove(socket.Namespace);
            }
        }

        internal void Drop()
        {
            m_Open = false;
            foreach (Socket socket in m_Sockets.Values)
            {
                socket.Drop();
            }
            m_Sockets.Clear();
        }
    }
}
