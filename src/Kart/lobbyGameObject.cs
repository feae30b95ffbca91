/*
 * Represents one row of the lobby list. Multiplayer.ListOfLobbies fills its texts and lobby id
 * through reload, and clicking its button joins that lobby by id through the Multiplayer
 * singleton.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

namespace Kart{
    public class lobbyGameObject : MonoBehaviour
    {
        public TMP_Text RoomName;
        public TMP_Text playercount;
        public TMP_Text playermax;
        public string idRoom;

        [SerializeField] private Button joinLobbyButton;

    private void Awake()
    {
        // Attacher une fonction à l'événement de clic du bouton
        joinLobbyButton.onClick.AddListener(joinLobbyById);
    }


        public void reload(string id, string name, int playerCount, int PlayerMax)
        {
            RoomName.text = name;
            playercount.text = playerCount.ToString();
            playermax.text = PlayerMax.ToString();
            idRoom=id;
        }

        public void joinLobbyById()
        {
            Debug.Log("je veux rentrer avec ce code: "+idRoom);
            // The returned task is not awaited, so the click handler returns at once.
            Multiplayer.Instance.JoinLobbyWithID(idRoom);
           
        }

    }
}
