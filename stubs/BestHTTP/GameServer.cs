// Stand-in for the game's Socket.IO server: in this process, it keeps what clients emit, acks without error unless the
// host gave the next ack of that event a text, sends what the host asks, and sends the room's data the host gave to the
// next client it lets join, just before the ack.
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

namespace BestHTTP.SocketIO
{
    public static class GameServer
    {
        static readonly List<Socket> s_Sockets = new List<Socket>();
        static readonly List<(string Event, object[] Args)> s_Emitted = new List<(string Event, object[] Args)>();
        static readonly Dictionary<string, object> s_Acks = new Dictionary<string, object>();
        static (string Event, object[] Args)? s_JoinData;
        static int s_LastId;

        static GameServer()
        {
            EngineHost.Resetting += Reset;
        }

        public static IReadOnlyList<(string Event, object[] Args)> Emitted
        {
            get { return s_Emitted; }
        }

        public static int Send(string eventName, string json)
        {
            object[] args = Args(eventName, json);
            Socket[] sockets = s_Sockets.ToArray();
            foreach (Socket socket in sockets)
            {
                socket.Fire(eventName, args);
            }
            return sockets.Length;
        }

        public static void Join(string eventName, string json)
        {
            s_JoinData = (eventName, Args(eventName, json));
        }

        public static void Ack(string eventName, string json)
        {
            s_Acks[eventName] = string.IsNullOrWhiteSpace(json) ? null : Parse(json);
        }

        public static void Reset()
        {
            foreach (Socket socket in s_Sockets.ToArray())
            {
                socket.Manager.Drop();
            }
            s_Sockets.Clear();
            s_Emitted.Clear();
            s_Acks.Clear();
            s_JoinData = null;
            s_LastId = 0;
        }

        internal static string Connect(Socket socket)
        {
            s_Sockets.Add(socket);
            s_LastId++;
            return "socket" + s_LastId;
        }

        internal static void Disconnect(Socket socket)
        {
            s_Sockets.Remove(socket);
        }

        internal static object[] Receive(Socket socket, string eventName, object[] args)
        {
            s_Emitted.Add((eventName, (object[])args.Clone()));
            object ack;
            s_Acks.Remove(eventName, out ack);
            Debug.Log("[GameServer] " + eventName + " " + string.Join(" ", args) + (ack == null ? "" : " acked with " + ack));
            if (eventName == "joinOrCreateRoom" && ack == null && s_JoinData != null)
            {
                (string Event, object[] Args) data = s_JoinData.Value;
                s_JoinData = null;
                socket.Fire(data.Event, data.Args);
            }
            return new object[] { ack };
        }

        static object[] Args(string eventName, string json)
        {
            if (string.IsNullOrWhiteSpace(json))
            {
                return new object[0];
            }
            object value = Parse(json);
            return new object[] { eventName == "error" ? ToError(value, json) : value };
        }

        static object Parse(string json)
        {
            using (JsonDocument document = JsonDocument.Parse(json))
            {
                return Decode(document.RootElement);
            }
        }

        static object Decode(JsonElement element)
        {
            switch (element.ValueKind)
            {
                case JsonValueKind.Object:
                    Dictionary<string, object> obj = new Dictionary<string, object>();
                    foreach (JsonProperty property in element.EnumerateObject())
                    {
                        obj[property.Name] = Decode(property.Value);
                    }
                    return obj;
                case JsonValueKind.Array:
                    List<object> list = new List<object>();
                    foreach (JsonElement item in element.EnumerateArray())
                    {
                        list.Add(Decode(item));
                    }
                    return list;
                case JsonValueKind.String: return element.GetString();
                case JsonValueKind.Number: return element.GetDouble();
                case JsonValueKind.True: return true;
                case JsonValueKind.False: return false;
                default: return null;
            }
        }

        static Error ToError(object value, string json)
        {
            Dictionary<string, object> obj = value as Dictionary<string, object>;
            if (obj == null)
            {
                return new Error(SocketIOErrors.Custom, value as string ?? json);
            }
            object code;
            object message;
            obj.TryGetValue("code", out code);
            obj.TryGetValue("message", out message);
            return new Error(code is double ? (SocketIOErrors)(int)(double)code : SocketIOErrors.Custom, message as string);
        }
    }
}
