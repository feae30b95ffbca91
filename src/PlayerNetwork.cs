/*
 * Holds per-player networked state. The owning client writes its name, logo, dice and other values
 * into owner-writable network variables, and every peer reads them each frame to refresh this
 * player's labels and sprite. The owner also copies GM.CurrentActivity into State; each change
 * goes to the server, which relays it to all clients so each one shows the matching
 * CurrentActivity panel. The vote-reset and dice-view calls follow the same
 * client-to-server-to-all-clients relay. OnNetworkSpawn looks up GM, which the owner's Update then
 * reads.
 */
using System;
using UnityEngine;
using Unity.Netcode;
using UnityEngine.UI;
using TMPro;
using Unity.Collections;
using Unity.Services.Authentication;
using Unity.Services.Lobbies.Models;
using Unity.Services.Lobbies;

public class PlayerNetwork : NetworkBehaviour
{
    /// <summary>
    /// These use owner-write, everyone-read permissions: only the owning client may assign a value,
    /// and other peers only observe it.
    /// </summary>
    public NetworkVariable<FixedString128Bytes> PlayerName = new NetworkVariable<FixedString128Bytes>(new FixedString128Bytes(""), NetworkVariableReadPermission.Everyone, NetworkVariableWritePermission.Owner);
    public NetworkVariable<int> Logo = new NetworkVariable<int>(0, NetworkVariableReadPermission.Everyone, NetworkVariableWritePermission.Owner);
    public NetworkVariable<int> Wins = new NetworkVariable<int>(0, NetworkVariableReadPermission.Everyone, NetworkVariableWritePermission.Owner);
    public NetworkVariable<int> Sate = new NetworkVariable<int>(0, NetworkVariableReadPermission.Everyone, NetworkVariableWritePermission.Owner);
    public NetworkVariable<int> NewDice = new NetworkVariable<int>(0, NetworkVariableReadPermission.Everyone, NetworkVariableWritePermission.Owner);

    public NetworkVariable<int> NumberOfDice = new NetworkVariable<int>(0, NetworkVariableReadPermission.Everyone, NetworkVariableWritePermission.Owner);
    public NetworkVariable<int> MyDiceValue = new NetworkVariable<int>(0, NetworkVariableReadPermission.Everyone, NetworkVariableWritePermission.Owner);
    public NetworkVariable<int> Gold = new NetworkVariable<int>(0, NetworkVariableReadPermission.Everyone, NetworkVariableWritePermission.Owner);

    public NetworkVariable<int> MyVotedRule = new NetworkVariable<int>(0, NetworkVariableReadPermission.Everyone, NetworkVariableWritePermission.Owner);

    public TMP_Text NameTXT;
    public TMP_Text crownsCount;
    public TMP_Text PositiveAddDiceTXT;
    public TMP_Text NegativeLoseDiceTXT;
    public Image SpriteRend;
    public Sprite[] BoiteALogo;
    public TMP_Text NumberOfDiceTXT;
    public NetworkVariable<int> State = new NetworkVariable<int>(0, NetworkVariableReadPermission.Everyone, NetworkVariableWritePermission.Owner);

    public GameObject[] CurrentActivity;

    public CardInteraction CI;
    GameManager GM;
    private void Awake()
    {
    }


    public override void OnNetworkSpawn()
    {
        base.OnNetworkSpawn();
        Wins.OnValueChanged += (prev, next) => { Debug.Log("New value is " + next); };
        Sate.OnValueChanged += (prev, next) => { Debug.Log("New value is " + next); };

        GM = GameObject.FindGameObjectWithTag("GameManager").GetComponent<GameManager>();
        // Only the owner initialises these values, because the write permission is Owner.
        if (!IsOwner) return;
        PlayerName.Value = PlayerPrefs.GetString("PlayerName");
        // The int overload excludes the upper bound, so the index falls in 0 to
        // BoiteALogo.Length-1.
        Logo.Value = UnityEngine.Random.RandomRange(0, BoiteALogo.Length);
        NewDice.Value = 5;
    }
    void Start()
    {
        if (!IsOwner) return;

        SpriteRend.sprite = BoiteALogo[PlayerPrefs.GetInt("logo")];
        GameObject.FindGameObjectWithTag("LaunchGameBtn").transform.GetChild(0).gameObject.SetActive(true);
        GameObject.FindGameObjectWithTag("LaunchGameBtn").transform.GetChild(0).gameObject.SetActive(false);
    }

    void Update()
    {
        PositiveAddDiceTXT.text = "+" + NewDice.Value;
        NegativeLoseDiceTXT.text = NewDice.Value.ToString();
        NameTXT.text = PlayerName.Value.ToString();
        int logoIndex = Logo.Value;
        // The bounds check keeps a replicated logo value outside the array from throwing on any
        // peer.
        if (logoIndex >= 0 && logoIndex < BoiteALogo.Length)
        {
            SpriteRend.sprite = BoiteALogo[logoIndex];
        }
        NumberOfDiceTXT.text = NumberOfDice.Value.ToString();

        // Slot 6 is re-enabled every frame while Wins is positive, so it comes back on the next
        // frame after changeMyStateClientRPC hides every slot.
        if (Wins.Value > 0)
        {
            CurrentActivity[6].SetActive(true);

        }
        if (!IsOwner) return;
        
        if (Input.GetKeyDown(KeyCode.Space))
        {
            // It redraws until the result differs from the current logo, so each Space press
            // changes it.
            int newLogo = UnityEngine.Random.RandomRange(0, BoiteALogo.Length);
            while(newLogo == Logo.Value)
            {
                newLogo= UnityEngine.Random.RandomRange(0, BoiteALogo.Length);
            }
            Logo.Value = newLogo;
        }
        // State holds the last value sent, so the RPC fires once per change of GM.CurrentActivity
        // rather than every frame.
        if (State.Value != GM.CurrentActivity)
        {

            State.Value = GM.CurrentActivity;
            changeMyStateServerRPC(GM.CurrentActivity);
        }
    }
    /// <summary>
    /// With RequireOwnership false, any client can invoke this on any player's object, and the
    /// server broadcasts the reset to every client.
    /// </summary>
    [ServerRpc(RequireOwnership = false)]
    public void ResetVoteServerRPC(int NewState)
    {

        // The call is dropped when networking isn't running.
        if (NetworkManager == null || !NetworkManager.IsListening)
        {
            return;
        }

        ResetClientRPC(NewState);
    }
    [ClientRpc]
    public void ResetClientRPC(int New)
    {
        // Every client receives the call, but only the owner may write MyVotedRule, so the others
        // return.
        if (NetworkManager == null || !NetworkManager.IsListening || !IsOwner)
        {
            return;
        }
        MyVotedRule.Value = New;
    }

    [ServerRpc(RequireOwnership = false)]
    public void VoirMesDesServerRPC()
    {
        if (NetworkManager == null || !NetworkManager.IsListening)
        {
            return;
        }

        VoirMesDesClientRPC();
    }
    [ClientRpc]
    public void VoirMesDesClientRPC()
    {
        if (NetworkManager == null || !NetworkManager.IsListening)
        {
            return;
        }
        CI.SeeMyDice();
    }



    [ServerRpc(RequireOwnership = false)]
    public void changeMyStateServerRPC(int NewState)
    {
        if (NetworkManager == null || !NetworkManager.IsListening)
        {
            return;
        }

        changeMyStateClientRPC(NewState);
    }

    [ClientRpc]
    public void changeMyStateClientRPC(int New)
    {
        if (NetworkManager == null || !NetworkManager.IsListening)
        {
            return;
        }
        // All panels are hidden first, so slot 6 aside, at most one slot is left on. A value
        // matched by none of the branches below leaves all of them hidden.
        foreach (GameObject gm in CurrentActivity)
        {
            gm.SetActive(false);
        }
        if (New == 4)
        {
            CurrentActivity[0].SetActive(true);
        }
        else if (New == 5)
        {
            CurrentActivity[1].SetActive(true);
        }
        else if (New > 10 && New <= 16)
        {
            // Values 11 to 16 pick a player number. For example, New 13 gives Index 3, which shows
            // slot 2 on the object named "3" and slot 3 on every other object.
            int Index = New - 10;
            if (Index.ToString() == name)
            {
                CurrentActivity[2].SetActive(true);
            }
            else
            {
                CurrentActivity[3].SetActive(true);
            }

        }
        else if (New == 18)
        {
            CurrentActivity[4].SetActive(true);
        }
        else if (New == 20 || New == 21)
        {
            // Values 20 and 21 share slot 5.
            CurrentActivity[5].SetActive(true);
        }
    }
}
