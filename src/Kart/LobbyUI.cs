/*
 * Runs the online menu screens. Button clicks switch which of four panels is visible (online main
 * menu, lobby list, room, score), and they call into the Multiplayer singleton to create, join,
 * list or leave lobbies. Before each create or join, the player name typed here is saved to
 * PlayerPrefs, and Multiplayer reads it back to name a new lobby. The room title reads "Loading"
 * until Multiplayer replaces it with the lobby name.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.SceneManagement;


namespace Kart{
    public class LobbyUI : MonoBehaviour
    {
        [SerializeField] private Button createLobbyButton;
        [SerializeField] private Button quitRoom;
        [SerializeField] private Button quitLobby;
        [SerializeField] private Button reloadLobbyButton;
        [SerializeField] private Button quickJoinGame;

        public GameObject OnlineMainMenu;
        public GameObject Lobby;
        public GameObject roomMenu;
        public GameObject ScoreMenu;

        
        public TMP_Text roomName;
        public TMP_InputField name;

        /// <summary>
        /// Loads the name field from PlayerPrefs so the last name used shows again on the next run.
        /// </summary>
        private void Awake()
        {
            // Attacher une fonction à l'événement de clic du bouton
            createLobbyButton.onClick.AddListener(CreateGame);
            quickJoinGame.onClick.AddListener(JoinGame);
            reloadLobbyButton.onClick.AddListener(Reload);
            quitRoom.onClick.AddListener(iquitlobby);
            quitLobby.onClick.AddListener(returnmenu);
            name.text=PlayerPrefs.GetString("PlayerName");
            
        }

        
        /// <summary>
        /// The room panel is shown before the await, so the player sees it while the relay and
        /// lobby are set up. CreateLobby logs its own lobby errors without rethrowing, so the crown
        /// count is reset even when creation fails.
        /// </summary>
        private async void CreateGame()
        {
            PlayerPrefs.SetString("PlayerName",name.text);
            PlayerPrefs.SetInt("ready",0);
            roomName.text="Loading";
            OnlineMainMenu.SetActive(false);
            Lobby.SetActive(false);
            roomMenu.SetActive(true);
            await Multiplayer.Instance.CreateLobby();
            PlayerPrefs.SetInt("Crowns",0);
            
        }

        private async void iquitlobby()
        {
            Multiplayer.Instance.quitLobby();
            OnlineMainMenu.SetActive(true);
            Lobby.SetActive(false);
            roomMenu.SetActive(false);
            ScoreMenu.SetActive(false);
           
        }


        /// <summary>
        /// Unlike CreateGame, the panels switch only after QuickJoinLobby returns. QuickJoinLobby
        /// rethrows lobby errors, and the catch below then leaves the player on the current screen.
        /// ReloadName must run after the await because it reads the lobby just joined.
        /// </summary>
        private async void JoinGame()
        {
            try{
            PlayerPrefs.SetString("PlayerName",name.text);
            PlayerPrefs.SetInt("ready",0);
            PlayerPrefs.SetInt("Crowns",0);
            await Multiplayer.Instance.QuickJoinLobby();
            roomName.text="Loading";
            OnlineMainMenu.SetActive(false);
            Lobby.SetActive(false);
            roomMenu.SetActive(true);
            Multiplayer.Instance.ReloadName();
            }catch{
                Debug.Log("no lobby found");
            }
        }


        public async void joinLobbyById()
        {
            PlayerPrefs.SetString("PlayerName",name.text);
            PlayerPrefs.SetInt("ready",0);
            Multiplayer.Instance.ListOfLobbies();
            
        }

        /// <summary>
        /// Shows the lobby list panel, then rebuilds its rows from a fresh query.
        /// </summary>
        public async void Reload()
        {

            lobby();
            Debug.Log("irelaoded");
            Multiplayer.Instance.ListOfLobbies();
            
        }

        public void iquit(){
            iquitlobby();
        }
        public void MmainMenu()
        {
             SceneManager.LoadScene("Menu");
        }

        public void lobby()
        {
            
        OnlineMainMenu.SetActive(false);
        Lobby.SetActive(true);
        roomMenu.SetActive(false);
        ScoreMenu.SetActive(false);
        }

        public void returnmenu()
        {
        OnlineMainMenu.SetActive(true);
        Lobby.SetActive(false);
        roomMenu.SetActive(false);
        ScoreMenu.SetActive(false);
        }
        /// <summary>
        /// Multiplayer.JoinLobbyWithID calls this before it sends the join request, so the room
        /// panel is already visible when the request goes out.
        /// </summary>
        public void joinGame()
        {
            PlayerPrefs.SetString("PlayerName",name.text);
            PlayerPrefs.SetInt("ready",0);
            PlayerPrefs.SetInt("Crowns",0);
            OnlineMainMenu.SetActive(false);
            Lobby.SetActive(false);
            roomMenu.SetActive(true);
        }
        
    }



    
}
