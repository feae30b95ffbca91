// Stand-in for Netcode for GameObjects and Unity Transport: each player's app is a peer, and the peers talk over TCP on 127.0.0.1 as the real ones do over the relay.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text.Json;
using System.Threading;
using Unity.Collections;
using Unity.Netcode.Transports.UTP;
using UnityEngine;
using Unity.Services.Relay.Models;

namespace Unity.Netcode
{
    /// <summary>
    /// Netcode also offers an Owner read permission; this stub has only Everyone and never checks
    /// reads.
    /// </summary>
    public enum NetworkVariableReadPermission
    {
        Everyone
    }

    public enum NetworkVariableWritePermission
    {
        Owner,
        Server
    }

    internal interface INetworkVariable
    {
        void Bind(NetworkBehaviour behaviour, int index);
        string Write();
        void Load(string text);
        void Receive(string text);
    }

    public class NetworkVariable<T> : INetworkVariable
    {
        public delegate void OnValueChangedDelegate(T previousValue, T newValue);

        public OnValueChangedDelegate OnValueChanged;
        private readonly NetworkVariableWritePermission writePermission;
        private T current;
        private NetworkBehaviour behaviour;
        private int index;

        /// <summary>
        /// readPerm is ignored here. Netcode gives both permissions default values, but this stub
        /// requires all three arguments.
        /// </summary>
        public NetworkVariable(T value, NetworkVariableReadPermission readPerm, NetworkVariableWritePermission writePerm)
        {
            current = value;
            writePermission = writePerm;
        }

        public T Value
        {
            get { return current; }
            set
            {
                if (behaviour != null && behaviour.spawned)
                {
                    bool allowed = writePermission == NetworkVariableWritePermission.Owner ? behaviour.IsOwner : behaviour.IsServer;
                    if (!allowed)
                    {
                        Debug.LogError("Client " + behaviour.NetworkManager.LocalClientId + " is not allowed to write to " + behaviour.GetType().Name + "'s network variable " + index + " (" + writePermission + " writes it)");
                        return;
                    }
                }
                if (Set(value) && behaviour != null && behaviour.spawned)
                {
                    behaviour.manager.MarkDirty(behaviour, index);
                }
            }
        }

        private bool Set(T value)
        {
            if (EqualityComparer<T>.Default.Equals(current, value))
            {
                return false;
            }
            T previous = current;
            current = value;
            OnValueChanged?.Invoke(previous, value);
            return true;
        }

        void INetworkVariable.Bind(NetworkBehaviour owner, int position)
        {
            behaviour = owner;
            index = position;
        }

        /// <summary>
        /// Values travel as text from ToString and are read back through Convert.ChangeType or
        /// FixedString128Bytes, whereas Netcode serializes them in binary.
        /// </summary>
        public string Write()
        {
            return current.ToString();
        }

        void INetworkVariable.Load(string text)
        {
            current = Parse(text);
        }

        void INetworkVariable.Receive(string text)
        {
            Set(Parse(text));
        }

        private static T Parse(string text)
        {
            if (typeof(T) == typeof(FixedString128Bytes))
            {
                return (T)(object)new FixedString128Bytes(text);
            }
            return (T)Convert.ChangeType(text, typeof(T), System.Globalization.CultureInfo.InvariantCulture);
        }
    }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class ServerRpcAttribute : Attribute
    {
        /// <summary>
        /// Never read in this stub: a ServerRpc sent by a client that does not own the object still
        /// runs, whereas Netcode refuses it when RequireOwnership is true.
        /// </summary>
        public bool RequireOwnership = true;
    }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class ClientRpcAttribute : Attribute
    {
    }

    public class NetworkBehaviour : MonoBehaviour
    {
        private const BindingFlags Members = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;
        private static NetworkBehaviour receiving;
        private static string receivingMethod;

        internal NetworkManager manager;
        internal bool spawned;
        internal ulong ownerClientId;
        internal int objectId;
        internal int index;

        public bool IsOwner
        {
            get { return spawned && manager.IsListening && ownerClientId == manager.LocalClientId; }
        }

        public bool IsHost
        {
            get { return NetworkManager != null && NetworkManager.IsHost; }
        }

        public bool IsServer
        {
            get { return NetworkManager != null && NetworkManager.IsServer; }
        }

        public NetworkManager NetworkManager
        {
            get { return manager ?? NetworkManager.Singleton; }
        }

        public virtual void OnNetworkSpawn()
        {
        }

        /// <summary>The network variables of this behaviour, in the order every peer sees them.</summary>
        internal List<INetworkVariable> Variables()
        {
            List<INetworkVariable> variables = new List<INetworkVariable>();
            for (Type t = GetType(); t != typeof(NetworkBehaviour); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(Members | BindingFlags.DeclaredOnly))
                {
                    if (f.GetValue(this) is INetworkVariable v)
                    {
                        variables.Add(v);
                    }
                }
            }
            return variables;
        }

        /// <summary>
        /// Called first thing by each [ServerRpc] and [ClientRpc] method, as stubs/Weaver rewrites them. True: the call
        /// was handed to the network (or refused) and the body does not run here; false: the body runs here.
        /// </summary>
        public static bool HandOffRpc(NetworkBehaviour behaviour, string method, object[] args)
        {
            if (ReferenceEquals(receiving, behaviour) && receivingMethod == method)
            {
                receiving = null;
                return false;
            }
            NetworkManager manager = behaviour.NetworkManager;
            if (!behaviour.spawned || manager == null || !manager.IsListening)
            {
                Debug.LogError("Rpc " + method + " called on " + behaviour.name + ", which is not spawned");
                return true;
            }
            Message message = new Message { Kind = "rpc", Object = behaviour.objectId, Behaviour = behaviour.index, Method = method, Values = args.Select(a => JsonSerializer.Serialize(a)).ToArray() };
            if (behaviour.GetType().GetMethod(method, Members).IsDefined(typeof(ServerRpcAttribute)))
            {
                if (manager.IsServer)
                {
                    return false;
                }
                manager.Send(message, null);
                return true;
            }
            if (!manager.IsServer)
            {
                Debug.Log("ClientRpc " + method + " called on a client: only the server sends it");
                return true;
            }
            manager.Send(message, null);
            return false;
        }

        /// <summary>Runs an rpc that came over the network: its body runs here.</summary>
        internal void Receive(Message message)
        {
            MethodInfo method = GetType().GetMethod(message.Method, Members);
            ParameterInfo[] parameters = method.GetParameters();
            object[] args = parameters.Select((p, i) => JsonSerializer.Deserialize(message.Values[i], p.ParameterType)).ToArray();
            receiving = this;
            receivingMethod = message.Method;
            try
            {
                method.Invoke(this, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException);
            }
            finally
            {
                receiving = null;
            }
        }
    }

    public class NetworkConfig
    {
        public GameObject PlayerPrefab;
    }

    /// <summary>One line of the peers' protocol, as JSON.</summary>
    internal sealed class Message
    {
        public string Kind { get; set; }
        public ulong Client { get; set; }
        public int Object { get; set; }
        public int Behaviour { get; set; }
        public int Variable { get; set; }
        public string Method { get; set; }
        public string[] Values { get; set; }
    }

    public class NetworkManager : MonoBehaviour
    {
        private readonly ConcurrentQueue<(Peer peer, Message message)> inbox = new ConcurrentQueue<(Peer, Message)>();
        private readonly List<Peer> peers = new List<Peer>();
        private readonly SortedDictionary<int, GameObject> objects = new SortedDictionary<int, GameObject>();
        private readonly List<(NetworkBehaviour behaviour, int index)> dirty = new List<(NetworkBehaviour, int)>();
        private TcpListener listener;
        private int nextObjectId;
        private ulong nextClientId;

        static NetworkManager()
        {
            Engine.BeforeFrame += () =>
            {
                if (Singleton)
                {
                    Singleton.Pump();
                }
            };
            Engine.AfterFrame += () =>
            {
                if (Singleton)
                {
                    Singleton.SendDirty();
                }
            };
        }

        public static NetworkManager Singleton { get; private set; }

        public NetworkConfig NetworkConfig = new NetworkConfig();

        public bool IsListening { get; private set; }
        public bool IsHost { get; private set; }
        public bool IsServer { get; private set; }
        public bool IsClient { get; private set; }
        public ulong LocalClientId { get; private set; }

        private void Awake()
        {
            if (!Singleton)
            {
                Singleton = this;
                DontDestroyOnLoad(this);
            }
        }

        public bool StartHost()
        {
            try
            {
                listener = new TcpListener(IPAddress.Loopback, GetComponent<UnityTransport>().port);
                listener.Start();
            }
            catch (SocketException e)
            {
                Debug.LogError("Server failed to bind: " + e.Message);
                return false;
            }
            IsListening = IsHost = IsServer = IsClient = true;
            LocalClientId = 0;
            nextClientId = 1;
            nextObjectId = 1;
            TcpListener accepting = listener;
            new Thread(() =>
            {
                try
                {
                    while (true)
                    {
                        inbox.Enqueue((new Peer(accepting.AcceptTcpClient()), new Message { Kind = "connected" }));
                    }
                }
                catch (Exception)
                {
                    // The listener was stopped.
                }
            }) { IsBackground = true }.Start();
            SpawnPlayer(0);
            return true;
        }

        public bool StartClient()
        {
            TcpClient client = new TcpClient();
            try
            {
                client.Connect(IPAddress.Loopback, GetComponent<UnityTransport>().port);
            }
            catch (SocketException e)
            {
                Debug.LogError("Failed to connect to the server: " + e.Message);
                return false;
            }
            IsListening = IsClient = true;
            IsHost = IsServer = false;
            Peer host = new Peer(client);
            peers.Add(host);
            Listen(host);
            return true;
        }

        /// <summary>
        /// discardMessageQueue is ignored here; Netcode uses it to drop queued outgoing messages
        /// instead of sending them.
        /// </summary>
        public void Shutdown(bool discardMessageQueue = false)
        {
            if (!IsListening)
            {
                return;
            }
            IsListening = IsHost = IsServer = IsClient = false;
            listener?.Stop();
            listener = null;
            foreach (Peer peer in peers)
            {
                peer.Client.Close();
            }
            peers.Clear();
            foreach (GameObject go in objects.Values)
            {
                Destroy(go);
            }
            objects.Clear();
        }

        /// <summary>A changed variable goes out at the end of the frame, after the rpcs of the frame, as Netcode's tick sends it.</summary>
        internal void MarkDirty(NetworkBehaviour behaviour, int index)
        {
            if (!dirty.Contains((behaviour, index)))
            {
                dirty.Add((behaviour, index));
            }
        }

        private void SendDirty()
        {
            foreach ((NetworkBehaviour behaviour, int index) in dirty)
            {
                if (IsListening && behaviour)
                {
                    string value = behaviour.Variables()[index].Write();
                    Send(new Message { Kind = "var", Object = behaviour.objectId, Behaviour = behaviour.index, Variable = index, Values = new[] { value } }, null);
                }
            }
            dirty.Clear();
        }

        /// <summary>The host sends to every client but <paramref name="except"/>; a client sends to the host.</summary>
        internal void Send(Message message, Peer except)
        {
            string line = JsonSerializer.Serialize(message);
            foreach (Peer peer in peers)
            {
                if (peer != except)
                {
                    peer.Send(line);
                }
            }
        }

        private void Listen(Peer peer)
        {
            new Thread(() =>
            {
                try
                {
                    StreamReader reader = new StreamReader(peer.Client.GetStream());
                    string line;
                    while ((line = reader.ReadLine()) != null)
                    {
                        inbox.Enqueue((peer, JsonSerializer.Deserialize<Message>(line)));
                    }
                }
                catch (Exception)
                {
                    // The connection is gone.
                }
                inbox.Enqueue((peer, new Message { Kind = "disconnected" }));
            }) { IsBackground = true }.Start();
        }

        /// <summary>Handles on the main thread, at the start of a frame, what the peers sent.</summary>
        private void Pump()
        {
            while (inbox.TryDequeue(out (Peer peer, Message message) item))
            {
                if (IsListening && (item.message.Kind == "connected" || peers.Contains(item.peer)))
                {
                    Handle(item.peer, item.message);
                }
            }
        }

        private void Handle(Peer peer, Message message)
        {
            switch (message.Kind)
            {
                case "connected":
                    peer.Id = nextClientId++;
                    peers.Add(peer);
                    peer.Send(JsonSerializer.Serialize(new Message { Kind = "welcome", Client = peer.Id }));
                    foreach (KeyValuePair<int, GameObject> spawned in objects)
                    {
                        peer.Send(JsonSerializer.Serialize(SpawnMessage(spawned.Key, spawned.Value)));
                    }
                    Listen(peer);
                    SpawnPlayer(peer.Id);
                    break;
                case "disconnected":
                    if (!IsServer)
                    {
                        Shutdown();
                        break;
                    }
                    peers.Remove(peer);
                    foreach (KeyValuePair<int, GameObject> spawned in objects.ToArray())
                    {
                        if (Behaviours(spawned.Value)[0].ownerClientId == peer.Id)
                        {
                            Despawn(spawned.Key);
                            Send(new Message { Kind = "despawn", Object = spawned.Key }, null);
                        }
                    }
                    break;
                case "welcome":
                    LocalClientId = message.Client;
                    break;
                case "spawn":
                    Spawn(message.Object, message.Client, message.Values);
                    break;
                case "despawn":
                    Despawn(message.Object);
                    break;
                case "var":
                    Behaviours(objects[message.Object])[message.Behaviour].Variables()[message.Variable].Receive(message.Values[0]);
                    if (IsServer)
                    {
                        Send(message, peer);
                    }
                    break;
                case "rpc":
                    Behaviours(objects[message.Object])[message.Behaviour].Receive(message);
                    break;
            }
        }

        private void SpawnPlayer(ulong owner)
        {
            int id = nextObjectId++;
            GameObject go = Spawn(id, owner, null);
            Send(SpawnMessage(id, go), null);
        }

        private Message SpawnMessage(int id, GameObject go)
        {
            NetworkBehaviour[] behaviours = Behaviours(go);
            return new Message
            {
                Kind = "spawn",
                Object = id,
                Client = behaviours[0].ownerClientId,
                Values = behaviours.SelectMany(b => b.Variables()).Select(v => v.Write()).ToArray()
            };
        }

        /// <summary>A player object on this peer: instantiated, its variables given their values, then OnNetworkSpawn.</summary>
        private GameObject Spawn(int id, ulong owner, string[] values)
        {
            // Every spawn in this stub instantiates the player prefab, whereas Netcode spawns
            // whichever registered prefab the object was made from.
            GameObject go = Instantiate(NetworkConfig.PlayerPrefab);
            objects[id] = go;
            NetworkBehaviour[] behaviours = Behaviours(go);
            int value = 0;
            for (int b = 0; b < behaviours.Length; b++)
            {
                NetworkBehaviour behaviour = behaviours[b];
                behaviour.manager = this;
                behaviour.objectId = id;
                behaviour.ownerClientId = owner;
                behaviour.index = b;
                behaviour.spawned = true;
                List<INetworkVariable> variables = behaviour.Variables();
                for (int v = 0; v < variables.Count; v++)
                {
                    variables[v].Bind(behaviour, v);
                    if (values != null)
                    {
                        variables[v].Load(values[value++]);
                    }
                }
            }
            foreach (NetworkBehaviour behaviour in behaviours)
            {
                try
                {
                    behaviour.OnNetworkSpawn();
                }
                catch (Exception e)
                {
                    Debug.LogError(e);
                }
            }
            return go;
        }

        private void Despawn(int id)
        {
            if (objects.Remove(id, out GameObject go))
            {
                Destroy(go);
            }
        }

        private static NetworkBehaviour[] Behaviours(GameObject go)
        {
            return go.components.OfType<NetworkBehaviour>().ToArray();
        }

        internal sealed class Peer
        {
            private readonly StreamWriter writer;

            public Peer(TcpClient client)
            {
                Client = client;
                writer = new StreamWriter(client.GetStream()) { AutoFlush = true };
            }

            public TcpClient Client { get; }
            public ulong Id { get; set; }

            public void Send(string line)
            {
                try
                {
                    writer.WriteLine(line);
                }
                catch (Exception)
                {
                    // The peer is gone; its reader reports it.
                }
            }
        }
    }
}

namespace Unity.Netcode.Transports.UTP
{
    using Unity.Networking.Transport.Relay;

    public class UnityTransport : MonoBehaviour
    {
        internal int port;

        public void SetRelayServerData(RelayServerData serverData)
        {
            // Only the port is kept; the relay's address and keys, which Unity Transport uses, go
            // unused.
            port = serverData.port;
        }
    }
}

namespace Unity.Networking.Transport.Relay
{
    /// <summary>The relay's endpoint: here, the loopback port that the host listens on.</summary>
    public struct RelayServerData
    {
        internal readonly int port;

        /// <summary>
        /// connectionType is ignored here, whereas the library uses it to choose the protocol, such
        /// as DTLS or WSS.
        /// </summary>
        public RelayServerData(Allocation allocation, string connectionType)
        {
            port = allocation.port;
        }

        public RelayServerData(JoinAllocation allocation, string connectionType)
        {
            port = allocation.port;
        }
    }
}
