// Stand-in for BestHTTP's Socket.IO socket: emits go to the in-process game server stand-in, which acks them at once.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace BestHTTP.SocketIO
{
    public delegate void SocketIOCallback(Socket socket, Packet packet, params object[] args);

    public delegate void SocketIOAckCallback(Socket socket, Packet packet, params object[] args);

    public enum SocketIOEventTypes
    {
        Connect = 0,
        Disconnect = 1,
        Error = 4,
    }

    public enum SocketIOErrors
    {
        Unknown,
        UnknownTransport,
        UnknownSid,
        BadHandshakeMethod,
        BadRequest,
        Internal,
        User,
        Custom,
    }

    public sealed class Packet
    {
        /// <summary>
        /// In this stub a packet carries no event name or payload, unlike BestHTTP's Packet;
        /// handlers get their data only through args.
        /// </summary>
        internal Packet()
        {
        }
    }

    public sealed class Error
    {
        public Error(SocketIOErrors code, string msg)
        {
            Code = code;
            Message = msg;
        }

        public SocketIOErrors Code { get; private set; }

        public string Message { get; private set; }
    }

    public sealed class Socket
    {
        readonly Dictionary<string, List<SocketIOCallback>> m_Handlers = new Dictionary<string, List<SocketIOCallback>>();

        internal Socket(SocketManager manager, string nsp)
        {
            Manager = manager;
            Namespace = nsp;
        }

        internal SocketManager Manager { get; private set; }

        internal string Namespace { get; private set; }

        public string Id { get; private set; }

        public bool IsOpen { get; private set; }

        public void On(string eventName, SocketIOCallback callback)
        {
            List<SocketIOCallback> callbacks;
            if (!m_Handlers.TryGetValue(eventName, out callbacks))
            {
                callbacks = new List<SocketIOCallback>();
                m_Handlers[eventName] = callbacks;
            }
            callbacks.Add(callback);
        }

        public void On(SocketIOEventTypes type, SocketIOCallback callback)
        {
            On(EventName(type), callback);
        }

        public void Emit(string eventName, params object[] args)
        {
            Emit(eventName, null, args);
        }

        public void Emit(string eventName, SocketIOAckCallback callback, params object[] args)
        {
            if (!IsOpen)
            {
                return;
            }
            object[] ack = GameServer.Receive(this, eventName, args ?? new object[0]);
            if (callback != null)
            {
                try
                {
                    callback(this, new Packet(), ack);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        public void Disconnect()
        {
            Close();
            m_Handlers.Clear();
            Manager.Remove(this);
        }

        internal void Connect()
        {
            if (IsOpen)
            {
                return;
            }
            Id = GameServer.Connect(this);
            IsOpen = true;
            Fire(EventName(SocketIOEventTypes.Connect));
        }

        internal void Close()
        {
            if (!IsOpen)
            {
                return;
            }
            IsOpen = false;
            GameServer.Disconnect(this);
            Fire(EventName(SocketIOEventTypes.Disconnect));
        }

        internal void Drop()
        {
            IsOpen = false;
            m_Handlers.Clear();
        }

        internal void Fire(string eventName, params object[] args)
        {
            List<SocketIOCallback> callbacks;
            if (!m_Handlers.TryGetValue(eventName, out callbacks))
            {
                return;
            }
            Packet packet = new Packet();
            foreach (SocketIOCallback callback in callbacks.ToArray())
            {
                try
                {
                    callback(this, packet, args);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        static string EventName(SocketIOEventTypes type)
        {
            switch (type)
            {
                case SocketIOEventTypes.Connect: return "connect";
                case SocketIOEventTypes.Disconnect: return "disconnect";
                default: return "error";
            }
        }
    }
}
