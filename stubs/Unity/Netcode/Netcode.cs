// Stand-in for Netcode for GameObjects and Unity Transport: the types the game names. Their network work comes with the issue "Multiplayer".
using System;
using UnityEngine;
using Unity.Services.Relay.Models;

namespace Unity.Netcode
{
    public enum NetworkVariableReadPermission
    {
        Everyone
    }

    public enum NetworkVariableWritePermission
    {
        Owner,
        Server
    }

    public class NetworkVariable<T>
    {
        public delegate void OnValueChangedDelegate(T previousValue, T newValue);

        public OnValueChangedDelegate OnValueChanged;
        private T current;

        public NetworkVariable(T value, NetworkVariableReadPermission readPerm, NetworkVariableWritePermission writePerm)
        {
            current = value;
        }

        public T Value
        {
            get { return current; }
            set
            {
                T previous = current;
                current = value;
                if (!Equals(previous, value))
                {
                    OnValueChanged?.Invoke(previous, value);
                }
            }
        }
    }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class ServerRpcAttribute : Attribute
    {
        public bool RequireOwnership = true;
    }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class ClientRpcAttribute : Attribute
    {
    }

    public class NetworkBehaviour : MonoBehaviour
    {
        public bool IsOwner
        {
            get { return false; }
        }

        public bool IsHost
        {
            get { return false; }
        }

        public bool IsServer
        {
            get { return false; }
        }

        public NetworkManager NetworkManager
        {
            get { return NetworkManager.Singleton; }
        }

        public virtual void OnNetworkSpawn()
        {
        }
    }

    public class NetworkConfig
    {
        public GameObject PlayerPrefab;
    }

    public class NetworkManager : MonoBehaviour
    {
        public static NetworkManager Singleton { get; private set; }

        public NetworkConfig NetworkConfig = new NetworkConfig();

        public bool IsListening
        {
            get { return false; }
        }

        private void Awake()
        {
            Singleton = this;
        }

        public bool StartHost()
        {
            throw Missing.Issue();
        }

        public bool StartClient()
        {
            throw Missing.Issue();
        }

        public void Shutdown(bool discardMessageQueue = false)
        {
            throw Missing.Issue();
        }
    }

    internal static class Missing
    {
        public static NotSupportedException Issue()
        {
            return new NotSupportedException("Netcode and the Unity Gaming Services come with the issue \"Multiplayer\"");
        }
    }
}

namespace Unity.Netcode.Transports.UTP
{
    using Unity.Networking.Transport.Relay;

    public class UnityTransport : MonoBehaviour
    {
        public void SetRelayServerData(RelayServerData serverData)
        {
            throw Missing.Issue();
        }
    }
}

namespace Unity.Networking.Transport.Relay
{
    using Unity.Netcode;

    public struct RelayServerData
    {
        public RelayServerData(Allocation allocation, string connectionType)
        {
            throw Missing.Issue();
        }

        public RelayServerData(JoinAllocation allocation, string connectionType)
        {
            throw Missing.Issue();
        }
    }
}
