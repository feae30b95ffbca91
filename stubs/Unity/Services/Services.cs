// Stand-in for the Unity Gaming Services (Core, Authentication, Lobby, Relay): a plain sign-in and game server, shared by the app processes of this machine through files in UNITY_STANDIN_DIR.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.Json;
using System.Threading.Tasks;
using UnityEngine;
using Unity.Services.Lobbies;
using Unity.Services.Lobbies.Models;
using Unity.Services.Relay;
using Unity.Services.Relay.Models;

namespace Unity.Services.Core
{
    public enum ServicesInitializationState
    {
        Uninitialized,
        Initialized
    }

    public class InitializationOptions
    {
        internal string profile = "default";

        public InitializationOptions SetProfile(string profile)
        {
            this.profile = profile;
            return this;
        }
    }

    public static class UnityServices
    {
        public static ServicesInitializationState State { get; private set; }

        /// <summary>
        /// The options, profile included, are not read; nothing is contacted and the state turns
        /// Initialized at once, unlike the real call.
        /// </summary>
        public static Task InitializeAsync(InitializationOptions options)
        {
            State = ServicesInitializationState.Initialized;
            return Task.CompletedTask;
        }
    }
}

namespace Unity.Services.Authentication
{
    public class AuthenticationService
    {
        public static AuthenticationService Instance { get; } = new AuthenticationService();

        public event Action SignedIn;

        public bool IsSignedIn
        {
            get { return PlayerId != null; }
        }

        public string PlayerId { get; private set; }

        /// <summary>
        /// Each call makes a new random player id. The real service keeps a session token per
        /// profile, so a returning anonymous player normally gets the same id again.
        /// </summary>
        public Task SignInAnonymouslyAsync()
        {
            PlayerId = Guid.NewGuid().ToString("N");
            SignedIn?.Invoke();
            return Task.CompletedTask;
        }
    }
}

namespace Unity.Services.Lobbies.Models
{
    public class Lobby
    {
        public string Id;
        public string Name;
        public string LobbyCode;
        public string HostId;
        public int MaxPlayers;
        public List<Player> Players = new List<Player>();
        public Dictionary<string, DataObject> Data = new Dictionary<string, DataObject>();
    }

    public class Player
    {
        public string Id;
        public Dictionary<string, PlayerDataObject> Data = new Dictionary<string, PlayerDataObject>();
    }

    public class DataObject
    {
        public enum VisibilityOptions
        {
            Public,
            Member
        }

        public DataObject(VisibilityOptions visibility, string value)
        {
            Visibility = visibility;
            Value = value;
        }

        public VisibilityOptions Visibility { get; }
        public string Value { get; }
    }

    public class PlayerDataObject
    {
        public enum VisibilityOptions
        {
            Public,
            Private
        }

        public PlayerDataObject(VisibilityOptions visibility, string value)
        {
            Visibility = visibility;
            Value = value;
        }

        public VisibilityOptions Visibility { get; }
        public string Value { get; }
    }

    public class QueryResponse
    {
        public List<Lobby> Results = new List<Lobby>();
    }
}

namespace Unity.Services.Lobbies
{
    using Unity.Services.Authentication;

    public class CreateLobbyOptions
    {
        public bool IsPrivate;
    }

    public class UpdateLobbyOptions
    {
        public Dictionary<string, DataObject> Data;
    }

    public class UpdatePlayerOptions
    {
        public Dictionary<string, PlayerDataObject> Data;
    }

    public class LobbyServiceException : Exception
    {
        public LobbyServiceException(string message) : base(message)
        {
        }
    }

    public class LobbyService
    {
        /// <summary>A lobby is listed while its last heartbeat or update is younger than this.</summary>
        private static readonly TimeSpan Fresh = TimeSpan.FromSeconds(30);

        public static LobbyService Instance { get; } = new LobbyService();

        private static string Me
        {
            get { return AuthenticationService.Instance.PlayerId; }
        }

        public Task<Lobby> CreateLobbyAsync(string lobbyName, int maxPlayers, CreateLobbyOptions options)
        {
            return Store.Change<Lobby>(lobbies =>
            {
                Stored lobby = new Stored
                {
                    Lobby = new Lobby { Id = Guid.NewGuid().ToString("N"), Name = lobbyName, LobbyCode = StandIn.Code(), HostId = Me, MaxPlayers = maxPlayers },
                    IsPrivate = options?.IsPrivate ?? false,
                    Beat = DateTime.UtcNow
                };
                lobby.Lobby.Players.Add(new Player { Id = Me });
                lobbies.Add(lobby);
                return lobby.Lobby;
            });
        }

        /// <summary>
        /// Any caller may change lobby data in this stub, while the real service allows only the
        /// host.
        /// </summary>
        public Task<Lobby> UpdateLobbyAsync(string lobbyId, UpdateLobbyOptions options)
        {
            return Change(lobbyId, (all, lobby) =>
            {
                foreach (KeyValuePair<string, DataObject> item in options.Data ?? new Dictionary<string, DataObject>())
                {
                    lobby.Lobby.Data[item.Key] = item.Value;
                }
                lobby.Beat = DateTime.UtcNow;
                return lobby.Lobby;
            });
        }

        public Task<QueryResponse> QueryLobbiesAsync()
        {
            return Store.Change(lobbies => new QueryResponse { Results = Open(lobbies).Select(l => Shown(l.Lobby)).ToList() });
        }

        public Task<Lobby> QuickJoinLobbyAsync()
        {
            return Store.Change(lobbies =>
            {
                Stored lobby = Open(lobbies).FirstOrDefault(l => l.Lobby.Players.Count < l.Lobby.MaxPlayers);
                if (lobby == null)
                {
                    throw new LobbyServiceException("No lobby is open to quick join");
                }
                return Join(lobby);
            });
        }

        public Task<Lobby> JoinLobbyByIdAsync(string lobbyId)
        {
            return Change(lobbyId, (all, lobby) =>
            {
                if (lobby.Lobby.Players.Count >= lobby.Lobby.MaxPlayers)
                {
                    throw new LobbyServiceException("Lobby " + lobbyId + " is full");
                }
                return Join(lobby);
            });
        }

        /// <summary>
        /// Nothing checks who removes whom, and HostId stays the same even when the host is
        /// removed. The real service lets a player remove only itself unless it is the host, and it
        /// passes the host role on.
        /// </summary>
        public Task RemovePlayerAsync(string lobbyId, string playerId)
        {
            return Change(lobbyId, (all, lobby) => lobby.Lobby.Players.RemoveAll(p => p.Id == playerId));
        }

        /// <summary>
        /// Any caller may delete the lobby in this stub, while the real service allows only the
        /// host.
        /// </summary>
        public Task DeleteLobbyAsync(string lobbyId)
        {
            return Change(lobbyId, (all, lobby) => all.Remove(lobby));
        }

        public Task<Lobby> UpdatePlayerAsync(string lobbyId, string playerId, UpdatePlayerOptions options)
        {
            return Change(lobbyId, (all, lobby) =>
            {
                Player player = lobby.Lobby.Players.FirstOrDefault(p => p.Id == playerId);
                if (player == null)
                {
                    throw new LobbyServiceException("Player " + playerId + " is not in lobby " + lobbyId);
                }
                foreach (KeyValuePair<string, PlayerDataObject> item in options.Data)
                {
                    player.Data[item.Key] = item.Value;
                }
                lobby.Beat = DateTime.UtcNow;
                return lobby.Lobby;
            });
        }

        public Task SendHeartbeatPingAsync(string lobbyId)
        {
            return Change(lobbyId, (all, lobby) =>
            {
                if (lobby.Lobby.HostId != Me)
                {
                    throw new LobbyServiceException("Only the host of lobby " + lobbyId + " sends its heartbeat");
                }
                return lobby.Beat = DateTime.UtcNow;
            });
        }

        private static Task<T> Change<T>(string lobbyId, Func<List<Stored>, Stored, T> change)
        {
            return Store.Change(lobbies =>
            {
                Stored lobby = lobbies.FirstOrDefault(l => l.Lobby.Id == lobbyId);
                if (lobby == null)
                {
                    throw new LobbyServiceException("Lobby " + lobbyId + " not found");
                }
                return change(lobbies, lobby);
            });
        }

        private static IEnumerable<Stored> Open(List<Stored> lobbies)
        {
            return lobbies.Where(l => !l.IsPrivate && DateTime.UtcNow - l.Beat < Fresh);
        }

        private static Lobby Join(Stored lobby)
        {
            if (!lobby.Lobby.Players.Any(p => p.Id == Me))
            {
                lobby.Lobby.Players.Add(new Player { Id = Me });
            }
            return lobby.Lobby;
        }

        /// <summary>A lobby as one who is not in it sees it: member data and private player data left out.</summary>
        private static Lobby Shown(Lobby lobby)
        {
            return new Lobby
            {
                Id = lobby.Id,
                Name = lobby.Name,
                LobbyCode = lobby.LobbyCode,
                HostId = lobby.HostId,
                MaxPlayers = lobby.MaxPlayers,
                Players = lobby.Players.Select(p => new Player { Id = p.Id, Data = p.Data.Where(d => d.Value.Visibility == PlayerDataObject.VisibilityOptions.Public).ToDictionary(d => d.Key, d => d.Value) }).ToList(),
                Data = lobby.Data.Where(d => d.Value.Visibility == DataObject.VisibilityOptions.Public).ToDictionary(d => d.Key, d => d.Value)
            };
        }

        internal sealed class Stored
        {
            public Lobby Lobby { get; set; }
            public bool IsPrivate { get; set; }
            public DateTime Beat { get; set; }
        }

        /// <summary>The lobbies of every app process of the machine, in one file, changed under a lock file.</summary>
        private static class Store
        {
            private static readonly JsonSerializerOptions Json = new JsonSerializerOptions { IncludeFields = true };

            public static Task<T> Change<T>(Func<List<Stored>, T> change)
            {
                string path = Path.Combine(StandIn.Directory, "lobbies.json");
                try
                {
                    using (StandIn.Lock("lobbies"))
                    {
                        List<Stored> lobbies = File.Exists(path) ? JsonSerializer.Deserialize<List<Stored>>(File.ReadAllText(path), Json) : new List<Stored>();
                        T result = change(lobbies);
                        File.WriteAllText(path, JsonSerializer.Serialize(lobbies, Json));
                        return Task.FromResult(JsonSerializer.Deserialize<T>(JsonSerializer.Serialize(result, Json), Json));
                    }
                }
                catch (LobbyServiceException e)
                {
                    return Task.FromException<T>(e);
                }
            }
        }
    }

    public static class Lobbies
    {
        public static LobbyService Instance
        {
            get { return LobbyService.Instance; }
        }
    }
}

namespace Unity.Services.Relay.Models
{
    public class Allocation
    {
        public Guid AllocationId;
        internal int port;
    }

    public class JoinAllocation
    {
        internal int port;
    }
}

namespace Unity.Services.Relay
{
    public class RelayServiceException : Exception
    {
        public RelayServiceException(string message) : base(message)
        {
        }
    }

    public class RelayService
    {
        public static RelayService Instance { get; } = new RelayService();

        private readonly Dictionary<Guid, int> allocations = new Dictionary<Guid, int>();

        /// <summary>An allocation is a free loopback port, where the host will listen.</summary>
        public Task<Allocation> CreateAllocationAsync(int maxConnections)
        {
            // maxConnections is ignored and no relay server takes part. Unlike a real allocation,
            // this only names a loopback port that is free now, so joiners must be on the same
            // machine.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Allocation allocation = new Allocation { AllocationId = Guid.NewGuid(), port = port };
            allocations[allocation.AllocationId] = port;
            return Task.FromResult(allocation);
        }

        public Task<string> GetJoinCodeAsync(Guid allocationId)
        {
            // Allocations are kept in this process only, so only the process that created the
            // allocation can get a join code for it. The real service looks the allocation up on
            // its servers.
            if (!allocations.TryGetValue(allocationId, out int port))
            {
                return Task.FromException<string>(new RelayServiceException("Allocation " + allocationId + " not found"));
            }
            string code = StandIn.Code();
            Directory.CreateDirectory(Path.Combine(StandIn.Directory, "relay"));
            File.WriteAllText(Path.Combine(StandIn.Directory, "relay", code), port.ToString());
            return Task.FromResult(code);
        }

        public Task<JoinAllocation> JoinAllocationAsync(string joinCode)
        {
            string path = Path.Combine(StandIn.Directory, "relay", joinCode ?? "");
            if (string.IsNullOrEmpty(joinCode) || !File.Exists(path))
            {
                return Task.FromException<JoinAllocation>(new RelayServiceException("Join code " + joinCode + " not found"));
            }
            return Task.FromResult(new JoinAllocation { port = int.Parse(File.ReadAllText(path)) });
        }
    }
}
