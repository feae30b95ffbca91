// Stand-in for the Unity Gaming Services (Core, Authentication, Lobby, Relay): the types the game names. Their work comes with the issue "Multiplayer".
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Unity.Netcode;
using Unity.Services.Lobbies.Models;
using Unity.Services.Relay.Models;

namespace Unity.Services.Core
{
    public enum ServicesInitializationState
    {
        Uninitialized,
        Initializing,
        Initialized
    }

    public class InitializationOptions
    {
        public InitializationOptions SetProfile(string profile)
        {
            throw Missing.Issue();
        }
    }

    public static class UnityServices
    {
        public static ServicesInitializationState State
        {
            get { throw Missing.Issue(); }
        }

        public static Task InitializeAsync(InitializationOptions options)
        {
            throw Missing.Issue();
        }
    }
}

namespace Unity.Services.Authentication
{
    public class AuthenticationService
    {
        public static AuthenticationService Instance
        {
            get { throw Missing.Issue(); }
        }

        public event Action SignedIn;

        public bool IsSignedIn
        {
            get { throw Missing.Issue(); }
        }

        public string PlayerId
        {
            get { throw Missing.Issue(); }
        }

        public Task SignInAnonymouslyAsync()
        {
            SignedIn?.Invoke();
            throw Missing.Issue();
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
            Member,
            Private
        }

        public DataObject(VisibilityOptions visibility, string value)
        {
            Visibility = visibility;
            Value = value;
        }

        public VisibilityOptions Visibility;
        public string Value;
    }

    public class PlayerDataObject
    {
        public enum VisibilityOptions
        {
            Public,
            Member,
            Private
        }

        public PlayerDataObject(VisibilityOptions visibility, string value)
        {
            Visibility = visibility;
            Value = value;
        }

        public VisibilityOptions Visibility;
        public string Value;
    }

    public class QueryResponse
    {
        public List<Lobby> Results = new List<Lobby>();
    }
}

namespace Unity.Services.Lobbies
{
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
        public static LobbyService Instance
        {
            get { throw Missing.Issue(); }
        }

        public Task<Lobby> CreateLobbyAsync(string lobbyName, int maxPlayers, CreateLobbyOptions options)
        {
            throw Missing.Issue();
        }

        public Task<Lobby> UpdateLobbyAsync(string lobbyId, UpdateLobbyOptions options)
        {
            throw Missing.Issue();
        }

        public Task<QueryResponse> QueryLobbiesAsync()
        {
            throw Missing.Issue();
        }

        public Task<Lobby> QuickJoinLobbyAsync()
        {
            throw Missing.Issue();
        }

        public Task<Lobby> JoinLobbyByIdAsync(string lobbyId)
        {
            throw Missing.Issue();
        }

        public Task RemovePlayerAsync(string lobbyId, string playerId)
        {
            throw Missing.Issue();
        }

        public Task DeleteLobbyAsync(string lobbyId)
        {
            throw Missing.Issue();
        }

        public Task<Lobby> UpdatePlayerAsync(string lobbyId, string playerId, UpdatePlayerOptions options)
        {
            throw Missing.Issue();
        }

        public Task SendHeartbeatPingAsync(string lobbyId)
        {
            throw Missing.Issue();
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
    }

    public class JoinAllocation
    {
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
        public static RelayService Instance
        {
            get { throw Missing.Issue(); }
        }

        public Task<Allocation> CreateAllocationAsync(int maxConnections)
        {
            throw Missing.Issue();
        }

        public Task<string> GetJoinCodeAsync(Guid allocationId)
        {
            throw Missing.Issue();
        }

        public Task<JoinAllocation> JoinAllocationAsync(string joinCode)
        {
            throw Missing.Issue();
        }
    }
}
