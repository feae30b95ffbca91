using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using Unity.Netcode;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class HostGameManager : NetworkBehaviour
{
    public GameObject[] PlayersGameObejct;
    public NetworkVariable<int> CurrentBetDice = new NetworkVariable<int>(0, NetworkVariableReadPermission.Everyone, NetworkVariableWritePermission.Server);
    public NetworkVariable<int> CurrentBetNumber = new NetworkVariable<int>(0, NetworkVariableReadPermission.Everyone, NetworkVariableWritePermission.Server);
    public NetworkVariable<int> LastBetDice = new NetworkVariable<int>(0, NetworkVariableReadPermission.Everyone, NetworkVariableWritePermission.Server);
    public NetworkVariable<int> LastBetNumber = new NetworkVariable<int>(0, NetworkVariableReadPermission.Everyone, NetworkVariableWritePermission.Server);
    public NetworkVariable<int> CurrentRound = new NetworkVariable<int>(0, NetworkVariableReadPermission.Everyone, NetworkVariableWritePermission.Server);
    /// <summary>
    /// Turn code: 0 is idle, 1 waits for every player with dice to reach state 5 and then picks who
    /// starts, 2 waits for state 3 and rolls, and 11 or more is the turn of the player at index
    /// value - 11 in PlayersGameObejct.
    /// </summary>
    public NetworkVariable<int> CurrentTurn = new NetworkVariable<int>(0, NetworkVariableReadPermission.Everyone, NetworkVariableWritePermission.Server);
    public NetworkVariable<int> RuleRound = new NetworkVariable<int>(0, NetworkVariableReadPermission.Everyone, NetworkVariableWritePermission.Server);

    public NetworkVariable<int> ClassicGame = new NetworkVariable<int>(0, NetworkVariableReadPermission.Everyone, NetworkVariableWritePermission.Server);

    // Selected game rules
    public NetworkVariable<int> SelectARuleR1 = new NetworkVariable<int>(0, NetworkVariableReadPermission.Everyone, NetworkVariableWritePermission.Server);
    public NetworkVariable<int> SelectARuleR2 = new NetworkVariable<int>(0, NetworkVariableReadPermission.Everyone, NetworkVariableWritePermission.Server);
    public NetworkVariable<int> SelectARuleR3 = new NetworkVariable<int>(0, NetworkVariableReadPermission.Everyone, NetworkVariableWritePermission.Server);
    
    // to select dice for Custom round
    public NetworkVariable<int> DiceJ1 = new NetworkVariable<int>(0, NetworkVariableReadPermission.Everyone, NetworkVariableWritePermission.Server);
    public NetworkVariable<int> DiceJ2 = new NetworkVariable<int>(0, NetworkVariableReadPermission.Everyone, NetworkVariableWritePermission.Server);
    public NetworkVariable<int> DiceJ3 = new NetworkVariable<int>(0, NetworkVariableReadPermission.Everyone, NetworkVariableWritePermission.Server);
    public NetworkVariable<int> DiceJ4 = new NetworkVariable<int>(0, NetworkVariableReadPermission.Everyone, NetworkVariableWritePermission.Server);
    public NetworkVariable<int> DiceJ5 = new NetworkVariable<int>(0, NetworkVariableReadPermission.Everyone, NetworkVariableWritePermission.Server);
    public NetworkVariable<int> DiceJ6 = new NetworkVariable<int>(0, NetworkVariableReadPermission.Everyone, NetworkVariableWritePermission.Server);
    
    // to select number of dice for Custom round
    public NetworkVariable<int> NBDiceJ1 = new NetworkVariable<int>(0, NetworkVariableReadPermission.Everyone, NetworkVariableWritePermission.Server);
    public NetworkVariable<int> NBDiceJ2 = new NetworkVariable<int>(0, NetworkVariableReadPermission.Everyone, NetworkVariableWritePermission.Server);
    public NetworkVariable<int> NBDiceJ3 = new NetworkVariable<int>(0, NetworkVariableReadPermission.Everyone, NetworkVariableWritePermission.Server);
    public NetworkVariable<int> NBDiceJ4 = new NetworkVariable<int>(0, NetworkVariableReadPermission.Everyone, NetworkVariableWritePermission.Server);
    public NetworkVariable<int> NBDiceJ5 = new NetworkVariable<int>(0, NetworkVariableReadPermission.Everyone, NetworkVariableWritePermission.Server);
    public NetworkVariable<int> NBDiceJ6 = new NetworkVariable<int>(0, NetworkVariableReadPermission.Everyone, NetworkVariableWritePermission.Server);
    public NetworkVariable<int> Bucket = new NetworkVariable<int>(0, NetworkVariableReadPermission.Everyone, NetworkVariableWritePermission.Server);

    private GameManager GM;

    private Button LaunchButton;
    private Button ModeButton;
    public int LastRound = 0;
    void Awake()   //on recupere les variables lié a la transition
    {        
        // The launch button must be child 0 and the mode button child 1 of the LaunchGameBtn
        // object.
        LaunchButton = GameObject.FindGameObjectWithTag("LaunchGameBtn").transform.GetChild(0).gameObject.GetComponent<Button>();
        ModeButton = GameObject.FindGameObjectWithTag("LaunchGameBtn").transform.GetChild(1).gameObject.GetComponent<Button>();
        LaunchButton.onClick.AddListener(LaunchGameServerRPC);
        ModeButton.onClick.AddListener(ChangeGameMode);
    }


    private void Start()
    {
        if (!IsHost) { return; }
        GameObject.FindGameObjectWithTag("LaunchGameBtn").transform.GetChild(0).gameObject.SetActive(true);//on active le bouton "Lancer la partie" chez l'host le temps que vous soyez connule
        GameObject.FindGameObjectWithTag("LaunchGameBtn").transform.GetChild(1).gameObject.SetActive(true);

        CurrentTurn.Value = 0;
    }


    public override void OnNetworkSpawn()
    {
        base.OnNetworkSpawn();       


        // debug des NetworkVariables
        CurrentBetDice.OnValueChanged += ((prev, next) => Debug.Log($@"New value is {next}"));
        CurrentBetNumber.OnValueChanged += ((prev, next) => Debug.Log($@"New value is {next}"));
        CurrentTurn.OnValueChanged += ((prev, next) => Debug.Log($@"New value is {next}"));
        GM = GameObject.FindGameObjectWithTag("GameManager").GetComponent<GameManager>();
    }



    void Update() 
    {
        if (!IsHost) { return; }
        if (CurrentTurn.Value == 1)  //debut du tour
        {
            PlayersGameObejct = GameObject.FindGameObjectsWithTag("Player");
            bool allReady = true;
            foreach (GameObject I in PlayersGameObejct)
            {
                // Only a player who still has dice and is not in state 5 blocks the phase.
                // Eliminated players are ignored.
                if (I.GetComponent<PlayerNetwork>().NumberOfDice.Value <= 0 || I.GetComponent<PlayerNetwork>().State.Value != 5)         // si tout le monde a mis un niv de vote
                {
                    if (I.GetComponent<PlayerNetwork>().NumberOfDice.Value > 0)
                    {
                        allReady = false ;
                    }
                    
                }
            }
            if (allReady)
            {
                Debug.Log("j'ai passer le tmp");
                int N;
                if (CurrentRound.Value == 1)
                {
                    Debug.Log("premier round");
                    // The upper bound is exclusive, so with 4 players this picks 11 to 14.
                    CurrentTurn.Value = Random.RandomRange(0, GM.NumberOfPlayers) + 11;

                }
                else
                {
                    Debug.Log("round n+1");
                    if (PlayersGameObejct[LastRound - 11].GetComponent<PlayerNetwork>().NumberOfDice.Value > 0)
                    {
                        CurrentTurn.Value = LastRound;
                        Debug.Log("il es ecore en vie c'est bon");
                    } else
                    {
                        Debug.Log("il n'es plus en vie donc");
                        for (int u = 0; PlayersGameObejct[LastRound - 11].GetComponent<PlayerNetwork>().NumberOfDice.Value <= 0 && u < 10; u++)
                        {
                            LastRound++;
                            // LastRound - 10 > Length means index LastRound - 11 is past the end,
                            // so it wraps to 11. With 4 players, 15 becomes 11. The loop stops
                            // after 10 steps even if nobody has dice.
                            if (LastRound - 10 > PlayersGameObejct.Length)
                            {
                                LastRound = 11;
                            }
                        }
                        Debug.Log("j'ai trouvé le joueur n:" + LastRound.ToString());
                    }
                }

                N = 0;
                int[] diceValues = new int[6] { -1, -1, -1, -1, -1, -1 };
                int[] diceCounts = new int[6] ;
                foreach (GameObject Y in PlayersGameObejct)
                {
                    if (Y.GetComponent<PlayerNetwork>().NumberOfDice.Value > 0)
                    {
                        diceCounts[N]= Y.GetComponent<PlayerNetwork>().NumberOfDice.Value ;
                        diceValues[N] = Y.GetComponent<PlayerNetwork>().MyDiceValue.Value;
                    }
                    // N advances for players without dice too, so slot N always matches the
                    // player's position in PlayersGameObejct. Such slots keep value -1 and count
                    // 0. A seventh player would index past these six-slot arrays.
                    N++;
                }
                DiceJ1.Value = diceValues[0];
                DiceJ2.Value = diceValues[1];
                DiceJ3.Value = diceValues[2];
                DiceJ4.Value = diceValues[3];
                DiceJ5.Value = diceValues[4];
                DiceJ6.Value = diceValues[5];

                NBDiceJ1.Value = diceCounts[0];
                NBDiceJ2.Value = diceCounts[1];
                NBDiceJ3.Value = diceCounts[2];
                NBDiceJ4.Value = diceCounts[3];
                NBDiceJ5.Value = diceCounts[4];
                NBDiceJ6.Value = diceCounts[5];    
            }

        }    

        if (CurrentTurn.Value == 2)    //phase d ataque
        {
            // The players are fetched again each phase. The ServerRpcs that index
            // PlayersGameObejct use the array from the last fetch.
            PlayersGameObejct = GameObject.FindGameObjectsWithTag("Player");//a chaque tours les joueur peuve changer je les re-récupere donc
            bool allReady = true;
            foreach (GameObject I in PlayersGameObejct)
            {
                if (I.GetComponent<PlayerNetwork>().NumberOfDice.Value <= 0 || I.GetComponent<PlayerNetwork>().State.Value != 3)       // si tout le monde a reup ses des et en etat de joué
                {
                    if (I.GetComponent<PlayerNetwork>().NumberOfDice.Value > 0)
                    {
                        allReady = false;
                    }

                }
            }
            if (allReady)
            {
                
                LaunchYourDiceServerRPC();
            }
        }
    }
    
    
    public void ChangeGameMode()
    {
        // Cycles through 0 to 4, the indices of modeNames. The button is shown only on the host,
        // the only peer that may write ClassicGame.
        ClassicGame.Value = ClassicGame.Value + 1;
        if (ClassicGame.Value >= 5) { ClassicGame.Value = 0; }
        string[] modeNames = new string[]{"Classic","Custom rules", "Winner/loser", "All do everithings","Random"};
        ModeButton.gameObject.GetComponentInChildren<TMP_Text>().text = modeNames[ClassicGame.Value];
    }
    #region RPC server


    [ServerRpc(RequireOwnership = false)]
    public void LaunchGameServerRPC()
    {
        LaunchGameClientRPC();
    }

    #endregion
    #region RPC client
    [ClientRpc]
    public void LaunchGameClientRPC()
    {
        GM.CurrentActivity = 0;
        GM.initialise_Player();
        // Every client resets its GameManager and opens the game screen. Only the host seeds the
        // shared variables.
        if (IsOwner)//au premier lancement on instacie les variable de la partie
        {
            RuleRound.Value = 0;
            CurrentRound.Value = 1;

            CurrentBetNumber.Value = 0 ;
            CurrentBetDice.Value = 2;


            // Turn 1 makes Update on the host wait for players to be ready and then pick a random
            // first player.
            CurrentTurn.Value = 1;
        }
        GameObject.FindGameObjectWithTag("MenuManager").GetComponent<SceneManagerUI>().OpenInGame();
    }
    
    

    [ServerRpc(RequireOwnership = false)]
    public void NewOutbidServerRPC(int nb, int dice, int lastPirate)
    {
        // The bidder is sent to every client before the bet changes. On the host this also sets
        // GM.LastPirate, which RePariPourVoirServerRPC reads.
        LastPiratePlayClientRPC(lastPirate);
        CurrentBetNumber.Value = nb;
        CurrentBetDice.Value = dice;
         
        //on definie le curentTurn pour passer au joueur suivant 
        int u = 0;
        // CurrentTurn - 10 < Length means the current index + 1 is still a valid index, so the
        // next seat exists. With 3 players, turn 12 advances and turn 13 goes to the else branch.
        if (CurrentTurn.Value - 10 < PlayersGameObejct.Length)//on ne peu pas encore atteindre le dernier joueur
        {
            CurrentTurn.Value = CurrentTurn.Value + 1;
            // Skips players with no dice and wraps past the last seat back to 11. After 10 skips
            // it returns and leaves the turn on a player with no dice.
            while (PlayersGameObejct[CurrentTurn.Value - 11].GetComponent<PlayerNetwork>().NumberOfDice.Value <= 0)
            {
                CurrentTurn.Value = CurrentTurn.Value + 1;
                if (CurrentTurn.Value - 10 > PlayersGameObejct.Length)
                {
                    CurrentTurn.Value = 11;
                }
                u++;
                if (u >= 10) { return; } // fonction de securité si pas de personne en vie
            }
        }
        else
        {
            // From the last seat the turn goes back to 11, the first player, moving forward to the
            // first one with dice. It stops at the last index even if that player has none.
            CurrentTurn.Value = 11;//on arrete le tour en faissant revenir le tampon au premier joueur (ce qui active la vérification des sée joueur)
            while (PlayersGameObejct[CurrentTurn.Value - 11].GetComponent<PlayerNetwork>().NumberOfDice.Value <= 0 && CurrentTurn.Value - 10 < PlayersGameObejct.Length)
            {
                CurrentTurn.Value = CurrentTurn.Value + 1;
            }
        }
    }
    [ClientRpc]
    public void LastPiratePlayClientRPC(int lastPirate)
    {
        GM.LastPirate = lastPirate;
    }
    [ServerRpc(RequireOwnership = false)]
    public void SkipTurnServerRPC()
    {
        //on passe au joueur suivant 
        int u = 0;
        // Same turn advance as NewOutbidServerRPC, with no bet change.
        if (CurrentTurn.Value - 10 < PlayersGameObejct.Length)
        {
            CurrentTurn.Value = CurrentTurn.Value + 1;
            while (PlayersGameObejct[CurrentTurn.Value - 11].GetComponent<PlayerNetwork>().NumberOfDice.Value <= 0)
            {
                CurrentTurn.Value = CurrentTurn.Value + 1;
                if (CurrentTurn.Value - 10 > PlayersGameObejct.Length)
                {
                    CurrentTurn.Value = 11;
                }
                u++;
                if (u >= 10) { return; } // fonction de securité si pas de personne en vie
            }
        }
        else
        {
            CurrentTurn.Value = 11;//on arrete le tour en faissant revenir le tampon au premier joueur (ce qui active la vérification des sée joueur)
            while (PlayersGameObejct[CurrentTurn.Value - 11].GetComponent<PlayerNetwork>().NumberOfDice.Value <= 0 && CurrentTurn.Value - 10 < PlayersGameObejct.Length)
            {
                CurrentTurn.Value = CurrentTurn.Value + 1;
            }
        }
    }
    [ServerRpc(RequireOwnership = false)]
    public void RePariPourVoirServerRPC() //si un joueur est sous le s pression quand il doit parier on test pour le faire revenir a un joeur en vie
    {
        CurrentTurn.Value = GM.LastPirate;
    }
    [ServerRpc(RequireOwnership = false)]
    public void NextRoundByServerRPC(int Player,int LoserNBDice)
    {
        // Update uses this the next time CurrentTurn is 1, to let this player start the next round
        // if they still have dice.
        LastRound = Player;
        int playersWithDice = 0;
        foreach (GameObject h in PlayersGameObejct)
        {
            if (h.GetComponent<PlayerNetwork>().NumberOfDice.Value > 0)
            {
                playersWithDice++;
            }
        }
        // A loser left with one die triggers rule 1 for the next round and starts the bet at 1
        // instead of 2.
        if (LoserNBDice == 1)   // on test le single die du perdent
        {
            RuleRound.Value = 1; //single dice pour le prochain round
            CurrentBetDice.Value = 1; // paris a  1
        } else
        {
            RuleRound.Value = 0;
        }
            
        // Setting the turn to 0 stops both phase checks in Update before the end screen opens.
        if (playersWithDice <= 2&& LoserNBDice <= 0)
        {
            Debug.Log("----fin de partie----");
            CurrentTurn.Value = 0 ;
            EndGameClientRPC();
        }
    }
    [ClientRpc]
    public void EndGameClientRPC()
    {
        GM.CurrentActivity = 0;
        GM.TestWinner();//on teste en local si on a gagné
        GameObject.FindGameObjectWithTag("MenuManager").GetComponent<SceneManagerUI>().OpenMenu();//fin de la partie le menu réaparé
    }
    [ServerRpc(RequireOwnership = false)]
    public void NewLiarServerRPC(int newPlayer, int LastPlayer, int type)
    {
        // For this server-owned object the owner is the host, so only the host writes the round
        // state.
        if (IsOwner)//seulument c'est le joueur hosteur qui gere ca
        {
            //sleect le game rule
            CurrentRound.Value = CurrentRound.Value + 1;
            // The finished bet is saved before the reset, so NewLiarClientRPC below sends the
            // values of the bet that was called.
            LastBetDice.Value = CurrentBetDice.Value;
            LastBetNumber.Value = CurrentBetNumber.Value;

            CurrentBetNumber.Value = 0;
            CurrentBetDice.Value = 2;
            if (ClassicGame.Value >= 1 && ClassicGame.Value <= 3) //pas de SelectARule si la classique ou la tout random
            {
                int TMPMAXID = 13; //nombre d'objet -1
                                   //chosis les 3 regles des le debut de la partie
                int rule1;
                int rule2;
                int rule3;
                // The upper bound is exclusive, so rules are 0 to 12. The retry loops end because
                // 13 values leave room for three distinct picks.
                rule1 = Random.RandomRange(0, TMPMAXID);
                rule2 = Random.RandomRange(0, TMPMAXID);
                while (rule2 == rule1)
                {
                    rule2 = Random.RandomRange(0, TMPMAXID);
                }
                rule3 = Random.RandomRange(0, TMPMAXID);
                while (rule3 == rule1 || rule3 == rule2)
                {
                    rule3 = Random.RandomRange(0, TMPMAXID);
                }
                SelectARuleR1.Value = rule1;
                SelectARuleR2.Value = rule2;
                SelectARuleR3.Value = rule3;

                CurrentTurn.Value = 2;//les regles sont choisie donc on passe directement a la phase d'attaque

            }
            if (ClassicGame.Value == 4) //regle tout aléatoire
            {
                CurrentTurn.Value = 2;
                
            } else if(ClassicGame.Value == 0) //si certaine condition on skippe le vote des regles
            {
                
                CurrentTurn.Value = 1 ;
            }
        }
        NewLiarClientRPC(newPlayer, LastPlayer, LastBetNumber.Value,LastBetDice.Value, type); //mise a jour chez les clients
    }

    
    [ClientRpc]
    public void NewLiarClientRPC(int newPlayer, int LastPlayer, int lbn,int lbd, int type)
    {
        GM.OpenResultMenu2(newPlayer, LastPlayer, lbn,lbd, type);
    }

    [ServerRpc(RequireOwnership = false)]
    public void LaunchYourDiceServerRPC()
    {
        // The rule vote is skipped in a single-die round and in Classic and Random modes.
        if (RuleRound.Value != 1 && ClassicGame.Value >= 1 && ClassicGame.Value <= 3) // si on est pas en ten one que c'est pas la single die(on a déja la reformatage des round)
        {
            
            int[] vote = new int[] { 0, 0, 0, 0, 0, 0 };
            PlayersGameObejct = GameObject.FindGameObjectsWithTag("Player");
            int i = 0;
            foreach (GameObject p in PlayersGameObejct)
            {
                
                if (p.GetComponent<PlayerNetwork>().MyVotedRule.Value > 0 && p.GetComponent<PlayerNetwork>().NumberOfDice.Value > 0)//on recupere les votes 
                {
                    // Votes are stored by player position. Players with no dice or a vote of 0
                    // leave a 0, which GetMostVoted ignores.
                    vote[i] = p.GetComponent<PlayerNetwork>().MyVotedRule.Value; //on recup chaque vote 1, 2 ou 3
                }
                i++;
            }
            RuleRound.Value = GetMostVoted(vote);
            Debug.Log("-----la rule la plus votee est:" + RuleRound.Value);

        } else if(RuleRound.Value != 1 && ClassicGame.Value == 4) { // si on veux que tout and anaire

            int TMPMAXID = 13;
            RuleRound.Value = Random.RandomRange(0, TMPMAXID);
        }
        if (RuleRound.Value == 4)
        {

                //generation du bucket(la grille pour chaque diceVally associé)
            Bucket.Value = 0;
            // Builds a five-digit number whose digits are each 1 to 6. For the rolls 3, 1, 6, 2, 5
            // the result is 31625. The largest, 66666, fits in an int.
            for (int i = 0; i < 5; i++)
            {
                Bucket.Value *= 10;
                Bucket.Value += Random.RandomRange(1, 7);

            }

        }
            // After the roll the turn goes back to 1, so Update waits for every player to reach
            // state 5 and then picks who starts.
            CurrentTurn.Value = 1;
        LaunchYourDiceClientRPC();
    }
    /// <summary>
    /// Returns 0 when every entry is 0. A tie is broken at random, so {1, 2, 2, 3, 3, 0} gives 2 or
    /// 3 with equal chance.
    /// </summary>
    public static  int GetMostVoted(int[] votes)
    {
        Dictionary<int, int> voteCounts = new Dictionary<int, int>();

        // Count the occurrences of each vote
        foreach (int vote in votes)
        {
            // Index 0 of the mode names is Classic, so a 0 here means no vote was cast.
            if (vote == 0) continue;
            if (voteCounts.ContainsKey(vote))
            {
                voteCounts[vote]++;
            }
            else
            {
                voteCounts[vote] = 1;
            }
        }

        // No vote counted (a vote for Classic is a 0): the round is Classic
        if (voteCounts.Count == 0)
        {
            return 0;
        }

        // Find the vote(s) with the highest count
        int maxCount = voteCounts.Values.Max();
        List<int> mostVoted = voteCounts.Where(pair => pair.Value == maxCount).Select(pair => pair.Key).ToList();

        // Handle ties by randomly selecting one
        if (mostVoted.Count > 1)
        {
            // The upper bound is exclusive, so every tied vote can be picked.
            int randomIndex = UnityEngine.Random.Range(0, mostVoted.Count);
            return mostVoted[randomIndex];
        }
        else
        {
            return mostVoted[0];
        }
    }

    [ClientRpc]
    public void LaunchYourDiceClientRPC()
    {
        GM.OpenRollDiceAnimMenu();
    }
    #endregion
}
