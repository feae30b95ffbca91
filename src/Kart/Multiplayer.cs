/*
 * Connects players through Unity Gaming Services. It signs in anonymously, then either hosts or
 * joins. To host, it reserves a Relay allocation and publishes its join code in a new lobby. To
 * join, it enters an existing lobby and uses that code to reach the host through Relay. In both
 * cases the Relay data is handed to the Netcode transport before starting as host or client. One
 * field holds the current lobby: it drives the heartbeat sent from Update and is read by the join,
 * leave, delete and update calls. A single instance survives scene loads, is reached through
 * Instance, and writes room names into the LobbyUI it finds by tag.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Unity.Netcode.Transports.UTP;
using Unity.Services.Authentication;
using Unity.Services.Core;
using Unity.Services.Lobbies;
using Unity.Services.Lobbies.Models;
using TMPro;
using UnityEngine;
using Unity.Netcode;
using Unity.Services.Relay;
using Unity.Services.Relay.Models;
using Unity.Networking.Transport.Relay;
using UnityEngine.UI;
using Debug=UnityEngine.Debug;

namespace Kart{
    public class Multiplayer : MonoBehaviour
    {
        [SerializeField] private string lobbyName = "Lobby";
        /// <summary>
        /// Lobby capacity. Relay is asked for one connection fewer, because the host takes one of
        /// the slots itself.
        /// </summary>
        [SerializeField] private int maxPlayers = 15;
        /// <summary>
        /// Selects which connection type string is passed to the Relay transport data; see
        /// connectionType.
        /// </summary>
        [SerializeField] private EncryptionType encryption = EncryptionType.DTLS;

        public static Multiplayer Instance {get; private set; }
        public GameObject lobbyObject;
        public Transform lobbyTransform;
        public LobbyUI lobbyui;

        public string PlayerId { get; private set; }
        public string PlayerName { get; private set; }

        /// <summary>
        /// The lobby this client created or joined, or null when there is none. Heartbeats are sent
        /// only while it is set and this player is its host.
        /// </summary>
        private Lobby currentLobby;
        /// <summary>
        /// Lobby data key under which the host stores the Relay join code that joining clients read
        /// back.
        /// </summary>
        private const string k_keyJoinCode = "RelayJoinCode";

        private const string k_dtlsEncryption = "dtls";
        private const string k_wssEncryption = "wss";

        
        private float heartbeatTimer;

        public void Update()
        {
            // Unity's null check is also false for a destroyed component, so after a scene change
            // the LobbyUI is looked up again. This needs an object with this tag and a LobbyUI
            // component in the loaded scene.
            if (!lobbyui)
            {
                lobbyui=GameObject.FindGameObjectWithTag("ForTheLobbyUI").GetComponent<LobbyUI>();
            }
            HandleLobbyHeartbeat();

        }

        /// <summary>
        /// Keeps the lobby alive while this client hosts one. The timer starts at 0, so the first
        /// ping goes out on the first frame after a lobby is set, then one every 15 seconds of
        /// frame time.
        /// </summary>
        private async void HandleLobbyHeartbeat()
        {
            if (currentLobby != null && currentLobby.HostId == AuthenticationService.Instance.PlayerId)
            {
                heartbeatTimer -= Time.deltaTime;
                if (heartbeatTimer < 0f)
                {
                    // The timer is reset before the await, so frames that run while the ping is in
                    // flight do not send another one.
                    heartbeatTimer = 15f;
                    await LobbyService.Instance.SendHeartbeatPingAsync(currentLobby.Id);
                }

            }
        }
                
        

        private async void Start()
        {
            // Instance is assigned only here, so Multiplayer.Instance is null for anything that
            // reads it before this Start has run.
            Instance = this;
            DontDestroyOnLoad(this);

            await Authenticate();
        }

        private async Task Authenticate()
        {
            // The random name becomes the services profile, for example Player417. Random.Range
            // with ints excludes 1000, so the suffix runs from 0 to 999.
            await Authenticate("Player" + Random.Range(0, 1000));
        }

        private async Task Authenticate(string playerName)
        {
            // If services are already initialized, the profile step is skipped, so a second call
            // keeps the first profile.
            if (UnityServices.State == ServicesInitializationState.Uninitialized)
            {
                var options = new InitializationOptions();
                options.SetProfile(playerName);

                await UnityServices.InitializeAsync(options);

                
            }

            AuthenticationService.Instance.SignedIn += () => Debug.Log("Signed in as " + AuthenticationService.Instance.PlayerId);


            // PlayerId and PlayerName are set only on a fresh sign-in. If the player is already
            // signed in, they keep their earlier values.
            if (!AuthenticationService.Instance.IsSignedIn)
            {
                await AuthenticationService.Instance.SignInAnonymouslyAsync();

                PlayerId = AuthenticationService.Instance.PlayerId;
                PlayerName = playerName;

            }
            
            
        }


        public async void ListOfLobbies(){
            try{
                // Old rows are removed first. Destroy takes effect at the end of the frame, so
                // destroying children does not disturb this loop over them.
                foreach(Transform t in lobbyTransform.transform)
                {
                    Debug.Log(t);
                    
                    Destroy(t.gameObject);
                }
                var response= await Lobbies.Instance.QueryLobbiesAsync();
                Debug.Log("Lobbies found"+response.Results.Count);
                foreach(Lobby lobby in response.Results)
                {
                    Debug.Log(lobby.Name+" "+lobby.MaxPlayers);
                    Debug.Log("and lobby code is"+lobby.Id);
                    // Counts the lobby's current players for the row's player-count text; for
                    // example, three entries give 3.
                    int i=0;
                    foreach(Unity.Services.Lobbies.Models.Player joueur in lobby.Players) //obliger de préciser puisque unity network a aussi une classe joueurs 
                    {
                        i+=1;
                    }
                    GameObject oDrop=Instantiate(lobbyObject,lobbyTransform);
                    Debug.Log(lobby.LobbyCode+" est le code");
                    
                    oDrop.GetComponent<lobbyGameObject>().reload(lobby.Id,lobby.Name,i,lobby.MaxPlayers);
                    
                }
            }catch{
                Debug.Log("erreur pas de connexion");
            }


        }



        
        public async Task CreateLobby()
        {
            try{
                // Relay is allocated before the lobby exists because the lobby must carry the join
                // code. A failed allocation returns here without creating a lobby.
                Allocation allocation = await AllocateRelay();
                if (allocation == null)
                {
                    return;
                }
                string relayJoinCode = await GetRelayJoinCode(allocation);

                
                // The name comes from the PlayerPrefs value LobbyUI saves before calling this; for
                // example, Sam gives "Sam's room".
                currentLobby = await LobbyService.Instance.CreateLobbyAsync(PlayerPrefs.GetString("PlayerName")+"'s room", maxPlayers, new CreateLobbyOptions() {IsPrivate=false});
                Debug.Log("Created lobby: " + currentLobby.Name + " with code " + currentLobby.LobbyCode);
                lobbyui.roomName.text=currentLobby.Name;
                // Member visibility means only players inside the lobby can read the code, which
                // is why joiners read it after joining.
                await LobbyService.Instance.UpdateLobbyAsync(currentLobby.Id, new UpdateLobbyOptions
                {
                Data = new Dictionary<string, DataObject>
                {
                    { k_keyJoinCode, new DataObject(DataObject.VisibilityOptions.Member, relayJoinCode) } 
                }
                });

                // The transport gets the Relay data before StartHost so the host connects through
                // this allocation.
                NetworkManager.Singleton.GetComponent<UnityTransport>().SetRelayServerData(new RelayServerData(allocation, connectionType));
                NetworkManager.Singleton.StartHost();
            }catch(LobbyServiceException e){
                Debug.LogError("Failed to create lobby: " + e.Message);
            }
        }



        public async Task QuickJoinLobby()
        {
            try{
                currentLobby = await LobbyService.Instance.QuickJoinLobbyAsync();
                string relayJoinCode = currentLobby.Data[k_keyJoinCode].Value;
                JoinAllocation allocation = await JoinRelay(relayJoinCode);

                NetworkManager.Singleton.GetComponent<UnityTransport>().SetRelayServerData(new RelayServerData(allocation, connectionType));

                NetworkManager.Singleton.StartClient();
            }catch(LobbyServiceException e){
                Debug.LogError("Failed to quick join lobby: " + e.Message);
                // Rethrown so that LobbyUI.JoinGame skips its panel change when no lobby was
                // joined.
                throw;
            }
        }

        public async void deleteLobby(){
            try{
                // currentLobby is cleared only when the delete succeeds.
                await LobbyService.Instance.DeleteLobbyAsync(currentLobby.Id);
                currentLobby = null;
            }catch(LobbyServiceException e){
                Debug.Log(e);
            }
            
        }
        public async void quitLobby(){
            try{
                string playerId = AuthenticationService.Instance.PlayerId;
                await LobbyService.Instance.RemovePlayerAsync(currentLobby.Id, playerId);
            }catch(LobbyServiceException e){
                Debug.Log(e);
            }
            // Cleared whether or not the removal succeeded, which also stops the heartbeat; the
            // Netcode session is then shut down.
            currentLobby = null;
            NetworkManager.Singleton.Shutdown(false);
        }


        public async Task JoinLobbyWithID(string lobbyId)
        {
            try{
                // If the Relay join below yields null, the method returns without starting the
                // client or setting the room name.
                lobbyui.joinGame();
                currentLobby = await LobbyService.Instance.JoinLobbyByIdAsync(lobbyId);
                string relayJoinCode = currentLobby.Data[k_keyJoinCode].Value;
                Debug.Log("je test avec "+relayJoinCode);
                JoinAllocation allocation = await JoinRelay(relayJoinCode);
                if (allocation == null)
                {
                    return;
                }

                NetworkManager.Singleton.GetComponent<UnityTransport>().SetRelayServerData(new RelayServerData(allocation, connectionType));

                NetworkManager.Singleton.StartClient();
                lobbyui.roomName.text=currentLobby.Name;

            }catch(LobbyServiceException e){
                Debug.LogError("Failed to quick join lobby: " + e.Message);
            }
        }

        public async void refreshData()
        {
            try{
                
                UpdatePlayerOptions updateOptions = new UpdatePlayerOptions();

                // Sets this player's data for two keys in the current lobby: one visible only to
                // the player and one public.
                updateOptions.Data = new Dictionary<string, PlayerDataObject>()
                {
                    {
                    "existing data key",new PlayerDataObject(
                        visibility: PlayerDataObject.VisibilityOptions.Private, 
                        value: "updated data value")
                    },
                    {
                    "new data key",new PlayerDataObject(
                        visibility: PlayerDataObject.VisibilityOptions.Public, 
                        value: "new data value")
                    },
                };
                string playerId = AuthenticationService.Instance.PlayerId;

                await LobbyService.Instance.UpdatePlayerAsync(currentLobby.Id,playerId, updateOptions);

            }catch(LobbyServiceException e){
                Debug.Log(e);
            }
        }



        
        /// <summary>
        /// AllocateRelay, GetRelayJoinCode and JoinRelay each log a RelayServiceException and
        /// return null. Callers therefore see failure as a null result, not as an exception.
        /// </summary>
        private async Task<Allocation> AllocateRelay()
        {
            try
            {
                // Counts connections other than the host, so 15 players asks for 14.
                return await RelayService.Instance.CreateAllocationAsync(maxPlayers - 1);
            }
            catch (RelayServiceException e)
            {
                Debug.LogError("Failed to allocate relay: " + e.Message);
                return null;
            }
        }


        private async Task<string> GetRelayJoinCode(Allocation allocation)
        {
            try
            {
                return await RelayService.Instance.GetJoinCodeAsync(allocation.AllocationId);
            }
            catch (RelayServiceException e)
            {
                Debug.LogError("Failed to get relay join code: " + e.Message);
                return null;
            }
        }

        private async Task<JoinAllocation> JoinRelay(string relayJoinCode)
        {
            try
            {
                return await RelayService.Instance.JoinAllocationAsync(relayJoinCode);
            }
            catch (RelayServiceException e)
            {
                Debug.LogError("Failed to join relay: " + e.Message);
                return null;
            }
        }

        /// <summary>
        /// Maps the encryption setting to the connection type string RelayServerData takes: DTLS
        /// gives "dtls", and any other value gives "wss".
        /// </summary>
        private string connectionType
        {
            get
            {
                if (encryption == EncryptionType.DTLS)
                    return k_dtlsEncryption;
                else
                    return k_wssEncryption;
            }
        }

        /// <summary>
        /// Reads currentLobby, so it is meaningful only after a create or join has completed.
        /// </summary>
        public void ReloadName(){
            lobbyui.roomName.text=currentLobby.Name;
        }

    }
}
