/*
 * Runs one client's side of a multiplayer dice-bidding game on Unity Netcode. It switches between
 * roll, bid, reveal, shop and rule-choice panels, reads round state from the HostGameManager on
 * the host player's object, and writes this client's own values through its PlayerNetwork
 * variables. initialise_Player must run first, because it fills Players, HostPlayer and MyOwner,
 * which nearly every method dereferences. A hand of up to five dice is packed into the integer
 * dice, one decimal digit per die. Update polls the host's turn each frame to drive bidding, bids
 * and challenges go to the host by server RPCs, and OpenResultMenu2 settles each challenge.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Unity.Netcode;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Random = UnityEngine.Random;

/// <summary>
/// One instance per client; its inspector fields are wired to the scene objects it toggles and
/// fills, and its plain fields hold this client's view of the round.
/// </summary>
public class GameManager : MonoBehaviour
{
    /// <summary>
    /// Top-level panels. Each Open method, EnAttenteDeLaRegle and OpenResultMenu set the active
    /// flags of all six scene panels so the intended one shows, and CurrentActivity records which
    /// one it is.
    /// </summary>
    public GameObject HaggleScene;
    public GameObject RollDiceScene;
    public GameObject RevelationScene;
    public GameObject ShopScene;
    public GameObject ChooseRuleScene;
    public GameObject WaitForTheRuleScene;
    public GameObject ExactlyAnimation;
    public GameObject LiarAnimation;
    public GameObject ButtonRoll;
    public GameObject ButtonOutbid;
    public GameObject ButtonLiar;
    public GameObject ButtonExactly;
    public GameObject CadenaPalifico;
    public GameObject SceauDeVigntDe;
    public GameObject SceauDeCinqDe;

    /// <summary>
    /// Five dice images on the bid panel, filled from the digits of dice up to the owned die count,
    /// with SpecialDice[0] for the rest, so at least five entries are read.
    /// </summary>
    public Image[] Dicei;
    /// <summary>
    /// Same five-slot layout for the roll panel, refreshed by RollTheDice and actualiseDiceValue.
    /// </summary>
    public Image[] DiceiRollMenu;
    /// <summary>
    /// Player emblems, indexed directly by PlayerNetwork.Logo.Value.
    /// </summary>
    public Sprite[] logo;
    /// <summary>
    /// Face sprites indexed by face minus one; faces reach 8 under rule 3, so eight entries are
    /// read in that rule.
    /// </summary>
    public Sprite[] DicesSprites;
    /// <summary>
    /// Index 0 marks an empty die slot, 1 an odd-parity bet, 2 an even-parity bet (both rule 10),
    /// and 3 the sum bet of rule 14.
    /// </summary>
    public Sprite[] SpecialDice;

    /// <summary>
    /// Filled from host values and local bid state; NbDiceStatTXT, RoundTXT and TurnTXT are
    /// rewritten every frame by Update.
    /// </summary>
    public TMP_Text NbDiceStatTXT;
    public TMP_Text PirateNumberTXT;
    public TMP_Text DiceTotalTXT;
    public TMP_Text NbDiceVoteTXT;
    public TMP_Text TurnTXT;
    public TMP_Text RoundTXT;
    public TMP_Text RevelationBetTXT;
    public TMP_Text RevelationTotalTXT;
    public TMP_Text RevelationSommeJokerTotalTXT;
    public TMP_Text RevelationTotalTotalTXT;
    public TMP_Text NBDiceTXT;
    public TMP_Text GoldTXT;
    public TMP_Text RuleTXT;
    public TMP_Text RuleWaitRoomTXT;
    public TMP_Text SceauDeCinqDeTXT;

    public TMP_Text PlayerWhoLieTXT;
    public TMP_Text PlayerLiarTXT;
    public TMP_Text PLayerExactlyTXT;

    public TMP_Text RuleInRollTXT;
    public TMP_Text NBDicteInRollTXT;

    public SpriteRenderer PlayerWhoLie;
    public SpriteRenderer PlayerLiar;
    public SpriteRenderer PlayerExactly;

    public Image DiceStat;
    public Image DiceVote;
    public Image RevelationBetDice;
    public Image RevelationTOtalDice;
    public Image RevelationTOtalTotalDice;
    /// <summary>
    /// Count of players holding at least one die, recomputed in OpenHaggleMenu; initialise_Player
    /// sets it to the number of tagged players.
    /// </summary>
    [HideInInspector]
    public int PirateNumber;
    /// <summary>
    /// Sum of dice held by active players, doubled under rule 2; the rule 4 display adds five, but
    /// this field does not.
    /// </summary>
    [HideInInspector]
    public int DiceTotal;

    /// <summary>
    /// Face of the bid being composed; UpDice and DownDice move it within the current rule's face
    /// range, and Outbid sends it.
    /// </summary>
    public int diceValue = 2;
    /// <summary>
    /// Makes Update copy the host's current bet into diceValue and nbdice once at the start of this
    /// client's turn, so button edits are not overwritten on later frames. It is reset when another
    /// player is on turn and after each result.
    /// </summary>
    private bool MyFirstTime = true;
    /// <summary>
    /// This client's hand as five decimal digits, the first being die 0, so 35162 is 3,5,1,6,2. All
    /// five digits are filled even with fewer dice, and readers skip positions at or beyond
    /// NumberOfDice. Rolls keep the first digit at 1 or more, so ToString() yields five characters
    /// for digit indexing.
    /// </summary>
    public int dice = 11111;

    /// <summary>
    /// Sliding bid box, opened every frame during this client's turn and closed otherwise.
    /// </summary>
    public VoletDeplacement OutbidBox;

    /// <summary>
    /// Tagged player objects in the order found. initialise_Player names them 1..n, and a player's
    /// id elsewhere is its name plus 10, so Players[2] is named 3, has id 13 and plays on turn 13.
    /// </summary>
    [HideInInspector]
    public GameObject[] Players;
    /// <summary>
    /// First object returned by the tag search; its HostGameManager holds the shared round state
    /// read throughout.
    /// </summary>
    [HideInInspector]
    public GameObject HostPlayer;
    /// <summary>
    /// The Player object this client owns; of the PlayerNetwork components, only this one's values
    /// are written by this class.
    /// </summary>
    public GameObject MyOwner;
    [HideInInspector]
    public int NumberOfPlayers;
    /// <summary>
    /// Count of the bid being composed, paired with diceValue.
    /// </summary>
    public int nbdice = 0;
    /// <summary>
    /// Id (name plus 10) of the last bidder known here. Outbid sets it to this client's id, MyTurn
    /// disables Liar while it matches, and Liar and Exactly pass it to the host as the challenged
    /// bidder.
    /// </summary>
    public int LastPirate = 0;
    /// <summary>
    /// Screen code: 1 shop, 2 rule choice, 3 waiting for rule, 4 rolling, 5 after rolling, 11 to 16
    /// a player's turn, 18 result with dice left, 21 result leaving no dice, 20 out of dice after
    /// leaving the result.
    /// </summary>
    public int CurrentActivity;
    /// <summary>
    /// Set when a result is shown so Update stops refreshing the turn and the bid buttons;
    /// OpenRollDiceMenu clears it for the next round.
    /// </summary>
    bool StopRound = false;
    /// <summary>
    /// Rule number for this round and an index into RulesText. It is copied from the host's
    /// RuleRound in OpenRollDiceAnimationMenu and OpenHaggleMenu, and tested wherever bids, rolls
    /// or results depend on the rule.
    /// </summary>
    public int ruleRoundValue;
    /// <summary>
    /// 1-based cursor over the three Puzzle slots during the effect chain; 0 means no chain is
    /// running.
    /// </summary>
    int ActualEffectPuzzle;
    public TMP_Text NameOfPuzzle;
    public TMP_Text EffectOfPuzzle;
    public GameObject BoxEffect;
    public Sprite[] PuzzleSprite;
    public generatePuzzlePiece gpp;
    public generatePuzzlePiece gpps;
    public CardActualizer CA;
    /// <summary>
    /// Set when the roll or shop panel opens, and cleared by RollTheDice.
    /// </summary>
    public bool changePuzzle;
    public Sprite[] CardsSprite;
    public Animator MainXDice;
    public GameObject CachDe;

    public Button RollDice;
    public Button Play;
    /// <summary>
    /// Three effect slots, each 0 for empty or an effect number 1..30 that ApplyPuzzleEffect
    /// switches on; the number minus one indexes NameEffectPuzzle and EffectPuzzle.
    /// </summary>
    public int[] Puzzle = new int[3];
    /// <summary>
    /// Effect names ordered by effect number minus one; the order must match the numbering in
    /// ApplyPuzzleEffect.
    /// </summary>
    [HideInInspector]
    public string[] NameEffectPuzzle = {
        "re-roll",
        "Even",
        "Odd",
        "No to 3 and 4",
        "Wheel",
        "copy H and paste L",
        "copy L and paste H",
        "+1",
        "-1",
        "(3 and 4)+2",
        "1->3 & 6->4",
        "<10",
        "re-roll dice <4",
        "re-roll dice >3",
        "stability",
        "strategic addition",
        "+2",
        "-2",
        "symmetry",
        "duel",
        "multiplication",
        "division",
        "increasing addition",
        "increasing subtraction",
        "sum capped",
        "Power even",
        "Super 6",
        "Super 1",
        "fibonacci",
        "super straight"
    };
    /// <summary>
    /// Descriptions in the same order as NameEffectPuzzle, shown by OpenWindowPuzzleEffect.
    /// </summary>
    [HideInInspector]
    public string[] EffectPuzzle = {
        "Allow you to re-roll the dice",
        "Add +1 from all odd-numbered dice",
        "Subtract -1 from all even-numbered dice",
        "Re-roll your dices displaying the value 3 or 4.",
        "transforms all your dice into a single value",
        "all lower dice take the value of your highest dice",
        "all higher dice take the value of your lower dice",
        "Increase the value of all your dice by +1 if possible",
        "decrease the value of all your dice by -1 if possible",
        "adds +2 to dice displaying 3 or 4",
        "1 and 6 become 3 and 4 respectively",
        "roll your dice until the total is less than 10",
        "re-roll your dice displaying a value below 4",
        "re-roll your dice displaying a value greater than 3",
        "re-roll all your dice except those displaying 3 or 4",
        "add +1 to the odd and subtract -1 from the even",
        "Increase the value of all your dice by +2 or +1 if possible",
        "decrease the value of all your dice by -2 or -1 if possible",
        "dice displaying 1,2,3,7 become 6,5,4,8 in that order (and vice versa)",
        "transforms all your dice into 2 random values of difference 1",
        "multiply by 2 dice with a value below 4",
        "divides by 2 (rounded up) dice with a value greater than 3",
        "add +1 to the first dice, +2 to the second, +3 to the 3rd (if possible, otherwise it doesn't matter)",
        "subtract -1 from the first dice, -2 from the second, -3 from the 3rd (if possible, otherwise it doesn't matter)",
        "re-roll the dice if their sum is less than 15",
        "if the majority of the dice are even, then +2 is added to all the dice (if possible), otherwise -1.",
        "re-roll all dice except those displaying the value 6",
        "re-roll all dice except those displaying the value 1",
        "dice take the fibbonacci value (1,1,2,3,5)",
        "the first dice takes the value 1, the second 2, the third 3, etc."
    };

    /// <summary>
    /// Music for the bid panel: entry 1 under rule 1, entry 0 otherwise.
    /// </summary>
    public AudioClip[] song;
    public AudioSource AudioPlayer;
    /// <summary>
    /// Whether this client lost the last settled challenge; under game mode 2, OKResultMenu sends
    /// only losers to the shop.
    /// </summary>
    bool perdant;

    /// <summary>
    /// Six combination markers set by CalculateScoreboard: 0 three of a kind, 1 four of a kind, 2
    /// full house, 3 run of four faces, 4 run of five, 5 five of a kind. okRollDice pays 2, 4, 6,
    /// 4, 6 and 10 gold for them.
    /// </summary>
    public GameObject[] scorebaord;
    /// <summary>
    /// Lets okRollDice pay combination gold once per roll; RollTheDice sets it, and okRollDice
    /// clears it after paying.
    /// </summary>
    public bool earnMoney = true;
    /// <summary>
    /// Card choice stored by UseCard for cards 1 and 2.
    /// </summary>
    public int cardUse = 0;
    /// <summary>
    /// Card effect per hand slot, filled by actualiseCard.
    /// </summary>
    public int[] CardInHand = new int[2];
    public string[] CardNameEffect = { 
        "Clairvoyant: look at the dice of a chosen opponent",
        "Oracle: Reveals an opponent's dice for everyone",
        "Silent: skip the current player's turn",
        "Deflection: cancel an opponent's outbid",
        "test"
    };

    /// <summary>
    /// Each frame mirrors the host's bet and round into the UI. During a player turn (11..16), and
    /// only before a result freezes the round, it routes to MyTurn or NotMyTurn depending on
    /// whether this client owns the player on turn.
    /// </summary>
    void Update()
    {
        if (HostPlayer)
        {
            NbDiceStatTXT.text = HostPlayer.GetComponent<HostGameManager>().CurrentBetNumber.Value.ToString();
            // Bet icon: under rule 10 the bet face only carries parity, under rule 14 a sum icon
            // is shown, and otherwise the face sprite for the host's bet face is used.
            if (ruleRoundValue == 10)
            {
                if (HostPlayer.GetComponent<HostGameManager>().CurrentBetDice.Value % 2 == 0)
                {
                    DiceStat.sprite = SpecialDice[2];
                }
                else
                {
                    DiceStat.sprite = SpecialDice[1];
                }
            }
            else if (ruleRoundValue == 14)
            {
                DiceStat.sprite = SpecialDice[3];
            }
            else
            {
                DiceStat.sprite = DicesSprites[HostPlayer.GetComponent<HostGameManager>().CurrentBetDice.Value - 1];
            }

            RoundTXT.text = HostPlayer.GetComponent<HostGameManager>().CurrentRound.Value.ToString();
            if (HostPlayer.GetComponent<HostGameManager>().CurrentTurn.Value >= 11 && HostPlayer.GetComponent<HostGameManager>().CurrentTurn.Value <= 16 && StopRound == false)
            {
                // While this client's PlayerNetwork State is 20, CurrentActivity keeps its last
                // value instead of following the host turn.
                if (MyOwner.GetComponent<PlayerNetwork>().State.Value != 20)
                {
                    CurrentActivity = HostPlayer.GetComponent<HostGameManager>().CurrentTurn.Value;
                }
                // Turn numbers start at 11, so turn 13 shows the name of Players[2].
                TurnTXT.text = Players[CurrentActivity - 11].GetComponent<PlayerNetwork>().PlayerName.Value.ToString();
                if (MyOwner)
                {
                    if (MyOwner == Players[CurrentActivity - 11])
                    {
                        // Seed the composed bid from the host's bet only on the first frame of
                        // this client's turn.
                        if (MyFirstTime)
                        {
                            diceValue = HostPlayer.GetComponent<HostGameManager>().CurrentBetDice.Value;
                            nbdice = HostPlayer.GetComponent<HostGameManager>().CurrentBetNumber.Value;
                            MyFirstTime = false;
                        }

                        // MyTurn runs every frame of the turn, so button availability follows each
                        // change to the composed bid.
                        MyTurn();
                    }
                    else
                    {
                        MyFirstTime = true;
                        NotMyTurn();
                    }
                }
            }
        }
        if (Input.GetKeyDown(KeyCode.M))
        {
            MyOwner.GetComponent<PlayerNetwork>().NumberOfDice.Value -= 1;
        }
        if (Input.GetKeyDown(KeyCode.P))
        {
            CalculateScoreboard();
        }
        if (Input.GetKeyDown(KeyCode.L))
        {
            MyOwner.GetComponent<PlayerNetwork>().Gold.Value += 10;
        }
    }
    /// <summary>
    /// Must run before the other methods. It finds the tagged players, names them 1..n in search
    /// order, takes the first as HostPlayer and the owned one as MyOwner, then gives this client
    /// five dice and zero gold and wins, empties the effect slots and opens the roll panel. It
    /// requires this client to own one of the tagged objects, because MyOwner is dereferenced right
    /// after the loop.
    /// </summary>
    public void initialise_Player()
    {
        Players = GameObject.FindGameObjectsWithTag("Player");
        int i = 1;
        PirateNumber = 0;
        NumberOfPlayers = Players.Length;
        foreach (GameObject g in Players)
        {
            if (i == 1)
            {
                HostPlayer = g;
            }
            g.name = i.ToString();
            PirateNumber++;
            if (g.GetComponent<PlayerNetwork>().IsOwner)
            {
                // Only the owned object's die count is written here; each client sets its own.
                g.GetComponent<PlayerNetwork>().NumberOfDice.Value = 5;
                MyOwner = g;
            }
            i++;
        }
        MyOwner.GetComponent<PlayerNetwork>().Gold.Value = 0;
        MyOwner.GetComponent<PlayerNetwork>().Wins.Value = 0;
        // Clear the effect cursor and slots so no effect carries over into the first round.
        ActualEffectPuzzle = 0;
        Puzzle[0] = 0;
        Puzzle[1] = 0;
        Puzzle[2] = 0;
        OpenRollDiceMenu();
    }

    /// <summary>
    /// Starts the rule-reveal coroutine, which then opens the roll panel itself.
    /// </summary>
    public void OpenRollDiceAnimMenu()
    {
        StartCoroutine(OpenRollDiceAnimationMenu());

    }
    /// <summary>
    /// Animates the rule reveal for 0.8 s, then reads the host's rule, shows its text for 1.5 s and
    /// opens the roll panel with that rule in force. The bucket object is shown only for rule 4.
    /// </summary>
    private IEnumerator OpenRollDiceAnimationMenu()
    {
        RuleWaitRoomTXT.text = ("The rule is");
        yield return new WaitForSeconds(0.2f);
        RuleWaitRoomTXT.text = ("The rule is.");
        yield return new WaitForSeconds(0.2f);
        RuleWaitRoomTXT.text = ("The rule is..");
        yield return new WaitForSeconds(0.2f);
        RuleWaitRoomTXT.text = ("The rule is...");
        yield return new WaitForSeconds(0.2f);
        
        // Read after the dots animation, so the rule shown and applied is the host's value at that
        // moment.
        ruleRoundValue = HostPlayer.GetComponent<HostGameManager>().RuleRound.Value;
        RuleWaitRoomTXT.text = RulesText[ruleRoundValue];
        yield return new WaitForSeconds(1.5f);
        
        if (ruleRoundValue==4){
            SceauDeVigntDe.SetActive(true);
        }else{
            SceauDeVigntDe.SetActive(false);
        }
        CurrentActivity = 4;
        OpenRollDiceMenu();

    }

    /// <summary>
    /// Resets the roll panel for a new round. It clears the combination markers, enables Roll but
    /// not Play until RollDiceFun runs, and clears StopRound so Update resumes turn handling. It
    /// then shows the rule and die count, covers the dice under rule 13 and, in game modes 2 and
    /// up, has gpp generate effect pieces.
    /// </summary>
    public void OpenRollDiceMenu()
    {
        // Six markers, matching CalculateScoreboard's indices 0..5.
        for (int i = 0; i < 6; i++)
        {
            scorebaord[i].SetActive(false);
        }

        changePuzzle = true;
        
        RollDice.interactable = true;
        Play.interactable = false;
        StopRound = false;
        RevelationScene.SetActive(false);
        WaitForTheRuleScene.SetActive(false);
        ChooseRuleScene.SetActive(false);
        ShopScene.SetActive(false);
        HaggleScene.SetActive(false);
        RollDiceScene.SetActive(true);
        
        RuleInRollTXT.text = RulesText[ruleRoundValue];
        NBDicteInRollTXT.text = MyOwner.GetComponent<PlayerNetwork>().NumberOfDice.Value.ToString();
        
        
        // The cover is hidden first and shown again only for rule 13, so it does not carry over
        // from a previous round.
        CachDe.SetActive(false);

        if (ruleRoundValue==13){
            CachDe.SetActive(true);
        }
        if (HostPlayer.GetComponent<HostGameManager>().ClassicGame.Value >= 2)
        {
            gpp.genere();
        }
        // Animator state 0 is the pre-roll state; RollDiceFun sets 1.
        MainXDice.SetInteger("Dice", 0);

        RuleWaitRoomTXT.text = ("Waiting other player");
        CurrentActivity = 4;
    }
    /// <summary>
    /// Shows only the shop panel and marks activity 1; FinShop leaves it.
    /// </summary>
    public void OpenShopMenu()
    {
        changePuzzle = true;
        RevelationScene.SetActive(false);
        WaitForTheRuleScene.SetActive(false);
        HaggleScene.SetActive(false);
        RollDiceScene.SetActive(false);
        ChooseRuleScene.SetActive(false);
        ShopScene.SetActive(true);
        CurrentActivity = 1;
    }
    /// <summary>
    /// Closes the shop. In game modes 2 and up, it copies each placed piece from gpps into the
    /// Puzzle slot named by its PuzzleNB (0..2). Other PuzzleNB values are ignored, and a later
    /// piece with the same slot overwrites an earlier one. It then goes to rule choice in mode 3,
    /// or to the rule wait otherwise.
    /// </summary>
    public void FinShop()
    {
        if (HostPlayer.GetComponent<HostGameManager>().ClassicGame.Value >= 2)
        {
            for (int i = 0; i < 3; i++)
            {
                if (gpps.DAD[i].PuzzleNB == 0)
                {
                    Puzzle[0] = gpps.DAD[i].PuzzleEffect;
                }
                else if (gpps.DAD[i].PuzzleNB == 1)
                {
                    Puzzle[1] = gpps.DAD[i].PuzzleEffect;
                }
                else if (gpps.DAD[i].PuzzleNB == 2)
                {
                    Puzzle[2] = gpps.DAD[i].PuzzleEffect;
                }
            }
        }
        if (HostPlayer.GetComponent<HostGameManager>().ClassicGame.Value == 3)
        {
            OpenRuleMenu();
        }
        else
        {
            EnAttenteDeLaRegle();
        }

        
    }
    /// <summary>
    /// Shows the rule choice panel as activity 2; SelectARule leaves it.
    /// </summary>
    public void OpenRuleMenu()
    {
        RevelationScene.SetActive(false);
        WaitForTheRuleScene.SetActive(false);
        HaggleScene.SetActive(false);
        RollDiceScene.SetActive(false);
        ChooseRuleScene.SetActive(true);
        ShopScene.SetActive(false);
        CurrentActivity = 2;
    }
    /// <summary>
    /// Keeps the rule choice panel active with the wait panel over it, as activity 3.
    /// </summary>
    public void EnAttenteDeLaRegle()
    {
        RevelationScene.SetActive(false);
        HaggleScene.SetActive(false);
        RollDiceScene.SetActive(false);
        ChooseRuleScene.SetActive(true);
        ShopScene.SetActive(false);
        WaitForTheRuleScene.SetActive(true);
        CurrentActivity = 3;
    }
    /// <summary>
    /// Rolls five faces at once, packs them into dice, publishes the value, draws the owned dice
    /// and hands on to RollDiceFun. Random.RandomRange on ints excludes the upper bound, so (1, 9)
    /// gives 1..8 for rule 3, (1, 4) gives 1..3 for rule 9 and (1, 7) gives 1..6 otherwise; 3, 5,
    /// 1, 6, 2 packs to 35162. Effects 1 and 25 also call it to reroll mid-chain.
    /// </summary>
    public void RollTheDice()
    {
        changePuzzle = false;
        earnMoney=true;
        // Rolling from this panel is allowed once per round.
        ButtonRoll.GetComponent<Button>().interactable = false;
        if (ruleRoundValue == 3)
        {
            dice = (Random.RandomRange(1, 9) * 10000) + (Random.RandomRange(1, 9) * 1000) + (Random.RandomRange(1, 9) * 100) + (Random.RandomRange(1, 9) * 10) + (Random.RandomRange(1, 9));
        }
        else if (ruleRoundValue == 9)
        {
            dice = (Random.RandomRange(1, 4) * 10000) + (Random.RandomRange(1, 4) * 1000) + (Random.RandomRange(1, 4) * 100) + (Random.RandomRange(1, 4) * 10) + (Random.RandomRange(1, 4));
        }
        else
        {
            dice = (Random.RandomRange(1, 7) * 10000) + (Random.RandomRange(1, 7) * 1000) + (Random.RandomRange(1, 7) * 100) + (Random.RandomRange(1, 7) * 10) + (Random.RandomRange(1, 7));
        }
        // Digit i is die i; unowned slots show the empty sprite but keep their rolled digit.
        for (int i = 0; i < 5; i++)
        {
            if (i < MyOwner.GetComponent<PlayerNetwork>().NumberOfDice.Value)
            {

                int j = int.Parse(dice.ToString()[i].ToString());
                DiceiRollMenu[i].sprite = DicesSprites[j - 1];
            }
            else
            {
                DiceiRollMenu[i].sprite = SpecialDice[0];
            }
        }
        
        // Published through the network variable. OpenResultMenu reads hands from the host's DiceJ
        // values and zeroes digits beyond each player's count, so unowned digits published here do
        // not count.
        MyOwner.GetComponent<PlayerNetwork>().MyDiceValue.Value = dice;
        RollDiceFun();

    }
    /// <summary>
    /// Pays gold for each active combination marker, once per roll, then moves to the bid panel at
    /// activity 5. For example, 2,2,2,5,5 sets only the full house marker for 6 gold, and 1,1,1,1,2
    /// sets only four of a kind for 4 gold.
    /// </summary>
    public void okRollDice()
    {
        if(earnMoney==true){
            if (scorebaord[0].active){
                MyOwner.GetComponent<PlayerNetwork>().Gold.Value+=2;
            }
            if (scorebaord[1].active){
                MyOwner.GetComponent<PlayerNetwork>().Gold.Value+=4;
            }
            if (scorebaord[2].active){
                MyOwner.GetComponent<PlayerNetwork>().Gold.Value+=6;
            }
            if (scorebaord[3].active){
                MyOwner.GetComponent<PlayerNetwork>().Gold.Value+=4;
            }
            if (scorebaord[4].active){
                MyOwner.GetComponent<PlayerNetwork>().Gold.Value+=6;
            }
            if (scorebaord[5].active){
                MyOwner.GetComponent<PlayerNetwork>().Gold.Value+=10;
            }
            earnMoney = false;
        }
        CurrentActivity = 5;
        OutbidBox.CloseVolet();
        OpenHaggleMenu();
    }
    /// <summary>
    /// Follows each roll. It recomputes the combination markers and starts the roll animation. In
    /// game modes 2 and up, it loads gpp's placed pieces into Puzzle and starts the effect chain.
    /// The chain starts only when ActualEffectPuzzle is 0, so a reroll made by effect 1 or 25
    /// through RollTheDice does not restart the chain from its first slot.
    /// </summary>
    public void RollDiceFun()
    {
       
        CalculateScoreboard();
        MainXDice.SetInteger("Dice", 1);

        if (HostPlayer.GetComponent<HostGameManager>().ClassicGame.Value >= 2)
        {
            if (ActualEffectPuzzle == 0)
            {
                for (int i = 0; i < 3; i++)
                {
                    if (gpp.DAD[i].PuzzleNB == 0)
                    {
                        Puzzle[0] = gpp.DAD[i].PuzzleEffect;
                    }
                    else if (gpp.DAD[i].PuzzleNB == 1)
                    {
                        Puzzle[1] = gpp.DAD[i].PuzzleEffect;
                    }
                    else if (gpp.DAD[i].PuzzleNB == 2)
                    {
                        Puzzle[2] = gpp.DAD[i].PuzzleEffect;
                    }
                }
                SearchForPuzzle();
            }
        }


        // Play becomes available only once dice have been rolled.
        RollDice.interactable = false;
        Play.interactable = true;
    }
    /// <summary>
    /// Copies the shop generator's pieces into Puzzle by PuzzleNB, as FinShop does, but without
    /// checking the game mode.
    /// </summary>
    public void actualisePuzzle(){
        for (int i = 0; i < 3; i++)
        {
            if (gpps.DAD[i].PuzzleNB == 0)
            {
                Puzzle[0] = gpps.DAD[i].PuzzleEffect;
            }
            else if (gpps.DAD[i].PuzzleNB == 1)
            {
                Puzzle[1] = gpps.DAD[i].PuzzleEffect;
            }
            else if (gpps.DAD[i].PuzzleNB == 2)
            {
                Puzzle[2] = gpps.DAD[i].PuzzleEffect;
            }
        }
    }
    /// <summary>
    /// Places each card's effect in the hand slot given by its CardNB (0 or 1). Card2 is written
    /// after Card1, so when both name the same slot, Card2's effect is kept.
    /// </summary>
    public void actualiseCard(){
        if (CA.Card1.CardNB == 0)
        {
            CardInHand[0] = CA.Card1.CardEffect;
        }
        else if (CA.Card1.CardNB == 1)
        {
            CardInHand[1] = CA.Card1.CardEffect;
        }

        if (CA.Card2.CardNB == 0)
        {
            CardInHand[0] = CA.Card2.CardEffect;
        }
        else if (CA.Card2.CardNB == 1)
        {
            CardInHand[1] = CA.Card2.CardEffect;
        }
    }

    /// <summary>
    /// Entry point for a settled challenge. newPlayer is the challenger's id and lastPlayer the
    /// challenged bidder's id (name plus 10); type is 0 for Liar and 1 for Exactly. The coroutine
    /// plays the animation before the result is computed.
    /// </summary>
    public void OpenResultMenu2(int newPlayer, int lastPlayer, int lastBetNumber, int LastBetDice, int type)
    {
        StartCoroutine(ResultTransition(newPlayer, lastPlayer, lastBetNumber, LastBetDice, type));
    }

    /// <summary>
    /// Finds both players by the names initialise_Player gave them (id minus 10). It labels the
    /// challenger in both animations and the bidder in the liar one, plays the animation for type 0
    /// or 1, and after 2 s calls OpenResultMenu, which hides the animations again.
    /// </summary>
    public IEnumerator ResultTransition(int newPlayer, int lastPlayer, int lastBetNumber, int LastBetDice, int type)
    {
        GameObject newP = GameObject.Find((newPlayer - 10).ToString());
        PLayerExactlyTXT.text = newP.GetComponent<PlayerNetwork>().PlayerName.Value.ToString();
        PlayerLiarTXT.text = newP.GetComponent<PlayerNetwork>().PlayerName.Value.ToString();
        
        GameObject lastP = GameObject.Find((lastPlayer - 10).ToString());
        PlayerWhoLieTXT.text = lastP.GetComponent<PlayerNetwork>().PlayerName.Value.ToString();
        
        
        PlayerWhoLie.sprite = logo[lastP.GetComponent<PlayerNetwork>().Logo.Value];
        PlayerLiar.sprite = logo[newP.GetComponent<PlayerNetwork>().Logo.Value];
        PlayerExactly.sprite = logo[newP.GetComponent<PlayerNetwork>().Logo.Value];
        
        if (type == 0)
        {
            LiarAnimation.SetActive(true);
        }
        else
        {
            ExactlyAnimation.SetActive(true);
        }

        
        yield return new WaitForSeconds(2);
        OpenResultMenu(newPlayer, lastPlayer, lastBetNumber, LastBetDice, type);
    }

    /// <summary>
    /// Reveals all hands and settles the challenge. It counts each face across the players'
    /// published dice, applies rule adjustments and compares the total with lastBetNumber. Only for
    /// this client's own player does it change dice and gold and report to the host. Every client
    /// runs it, so each side's penalty or reward is applied by that side's own client.
    /// </summary>
    public void OpenResultMenu(int newPlayer, int lastPlayer, int lastBetNumber, int LastBetDice, int type)
    {
        LiarAnimation.SetActive(false);
        ExactlyAnimation.SetActive(false);
        RevelationBetTXT.text = lastBetNumber.ToString();

        // A bet face of 10 takes its parity icon from the host's current bet face.
        if (LastBetDice == 10)
        {
            if (HostPlayer.GetComponent<HostGameManager>().CurrentBetDice.Value % 2 == 0)
            {
                RevelationBetDice.sprite = SpecialDice[2];
            }
            else
            {
                RevelationBetDice.sprite = SpecialDice[1];
            }
        }
        else
        {
            RevelationBetDice.sprite = DicesSprites[LastBetDice - 1];
        }
        

        // Raw[f - 1] ends up as the number of dice showing face f, for faces 1..8, summed over all
        // players.
        int[] Raw = { 0, 0, 0, 0, 0, 0, 0, 0 };
        // Hands as five-digit values taken from the host; -1 marks an empty player slot.
        int[] DiceJ = {
            HostPlayer.GetComponent<HostGameManager>().DiceJ1.Value,
            HostPlayer.GetComponent<HostGameManager>().DiceJ2.Value,
            HostPlayer.GetComponent<HostGameManager>().DiceJ3.Value,
            HostPlayer.GetComponent<HostGameManager>().DiceJ4.Value,
            HostPlayer.GetComponent<HostGameManager>().DiceJ5.Value,
            HostPlayer.GetComponent<HostGameManager>().DiceJ6.Value};

        // Die counts per player slot, in the same order as DiceJ.
        int[] NBDiceP =
        {
            HostPlayer.GetComponent<HostGameManager>().NBDiceJ1.Value,
            HostPlayer.GetComponent<HostGameManager>().NBDiceJ2.Value,
            HostPlayer.GetComponent<HostGameManager>().NBDiceJ3.Value,
            HostPlayer.GetComponent<HostGameManager>().NBDiceJ4.Value,
            HostPlayer.GetComponent<HostGameManager>().NBDiceJ5.Value,
            HostPlayer.GetComponent<HostGameManager>().NBDiceJ6.Value
        };
        
        
        int i = 0;

        // i advances for empty slots too, which keeps DiceJ and NBDiceP aligned.
        foreach (int p in DiceJ)
        {
            if (p != -1)
            {
                string StringDice = p.ToString();
                int[] DiceString = { 0, 0, 0, 0, 0, 0, 0, 0 };
                int t = 0;
                foreach (char character in StringDice)
                {
                    DiceString[t] = character - '0';
                    t++;
                }
                // Zero every digit at or beyond the player's count; nbDoccurence skips zeros. For
                // example, 35162 with 3 dice becomes 3,5,1,0,0 and adds one each to faces 3, 5 and
                // 1.
                if (NBDiceP[i] <= 4)
                {
                    DiceString[4] = 0;
                }
                if (NBDiceP[i] <= 3)
                {
                    DiceString[3] = 0;
                }
                if (NBDiceP[i] <= 2)
                {
                    DiceString[2] = 0;
                }
                if (NBDiceP[i] <= 1)
                {
                    DiceString[1] = 0;
                }
                if (NBDiceP[i] <= 0)
                {
                    DiceString[0] = 0;
                }
                Raw = nbDoccurence(Raw, DiceString);
            }
            i++;
        }
        i = 0;
        // Rule 2: every die counts twice.
        if (ruleRoundValue == 2)
        {
            foreach (int p in Raw)
            {
                Raw[i] = p * 2;
                i++;
            }
        }
        int lastBetValue = LastBetDice;


        int TotalRevelation = 0;
        int bucketMatches = 0;
        SceauDeCinqDe.SetActive(false);
        // NewDice collects this round's change to this player's die count, negative for losses and
        // positive for gains.
        MyOwner.GetComponent<PlayerNetwork>().NewDice.Value = 0;

        // Rule 4: the host's Bucket holds five extra dice as digits, and each digit equal to the
        // bet face adds one. For example, Bucket 41422 with a bet on 2 gives 2 matches. Ones in
        // the bucket are not counted as jokers.
        if(ruleRoundValue == 4){
            int bucket = HostPlayer.GetComponent<HostGameManager>().Bucket.Value;
            for (int g = 0; g < 5; g++){
                if (Math.Abs(bucket % 10) == lastBetValue){
                    bucketMatches += 1;
                }
                bucket = bucket / 10;
            }
            SceauDeCinqDe.SetActive(true);
            SceauDeCinqDeTXT.text = bucketMatches.ToString();
        }

        // Rule 5: every client loses one die at each reveal, before and regardless of the outcome.
        if (ruleRoundValue == 5)
        {
            MyOwner.GetComponent<PlayerNetwork>().NumberOfDice.Value -= 1;
            MyOwner.GetComponent<PlayerNetwork>().NewDice.Value -= 1;
        }
        // Rule 10: an even bet counts faces 2, 4 and 6, and an odd one counts 1, 3 and 5; ones are
        // not added as jokers here.
        if (ruleRoundValue == 10)
        {
            if (lastBetValue % 2 == 0)
            {
                RevelationBetDice.sprite = SpecialDice[2];
                RevelationTOtalDice.sprite = SpecialDice[2];
                RevelationTOtalTotalDice.sprite = SpecialDice[2];
                RevelationTotalTXT.text = (Raw[1] + Raw[3] + Raw[5]).ToString();
                RevelationTotalTotalTXT.text = (Raw[1] + Raw[3] + Raw[5]).ToString();
                TotalRevelation = Raw[1] + Raw[3] + Raw[5];
            }
            else
            {
                RevelationTotalTXT.text = (Raw[0] + Raw[2] + Raw[4]).ToString();
                RevelationTOtalDice.sprite = SpecialDice[1];
                RevelationTOtalTotalDice.sprite = SpecialDice[1];
                RevelationTotalTotalTXT.text = (Raw[0] + Raw[2] + Raw[4]).ToString();
                RevelationBetDice.sprite = SpecialDice[1];
                TotalRevelation = Raw[0] + Raw[2] + Raw[4];
            }
            RevelationSommeJokerTotalTXT.text = ("---");
        }
        else if (ruleRoundValue == 14)
        {
            // Rule 14: the total is the sum of the faces 1..6 shown, so two 1s, one 3 and one 6
            // give 2 + 3 + 6 = 11.
            int sumTotal = Raw[0] + (Raw[1] * 2) + (Raw[2] * 3) + (Raw[3] * 4) + (Raw[4] * 5) + (Raw[5] * 6);
            RevelationTotalTXT.text = sumTotal.ToString();
            RevelationTOtalDice.sprite = SpecialDice[3];
            RevelationTOtalTotalDice.sprite = SpecialDice[3];
            RevelationTotalTotalTXT.text = sumTotal.ToString();
            RevelationBetDice.sprite = SpecialDice[3];
            TotalRevelation = sumTotal;
            RevelationSommeJokerTotalTXT.text = ("---");

        }
        else
        {
            // Face bets: the bet face's count plus ones as jokers, plus bucket matches. Ones are
            // not added a second time when the bet is on 1s, nor under rule 1. For example, three
            // 4s and two 1s against a bet on 4 give 5.
            RevelationTotalTXT.text = Raw[lastBetValue - 1].ToString();
            RevelationTOtalDice.sprite = DicesSprites[lastBetValue - 1];
            if (lastBetValue - 1 == 0 || ruleRoundValue == 1)
            {
                RevelationSommeJokerTotalTXT.text = ("---");
                RevelationTOtalTotalDice.sprite = DicesSprites[lastBetValue - 1];
                RevelationTotalTotalTXT.text = (Raw[lastBetValue - 1] + bucketMatches).ToString();
                TotalRevelation = Raw[lastBetValue - 1] + bucketMatches;
            }

            else
            {
                RevelationSommeJokerTotalTXT.text = "+"+Raw[0].ToString();
                RevelationTOtalTotalDice.sprite = DicesSprites[lastBetValue - 1];
                RevelationTotalTotalTXT.text = (Raw[lastBetValue - 1] + Raw[0]+bucketMatches).ToString();
                TotalRevelation = Raw[lastBetValue - 1] + Raw[0]+bucketMatches;

            }
        }


        perdant = false;


        // Liar called but the bet holds: the bidder gains 3 gold. The challenger loses a die (two
        // under rule 12 when it has at least two) and 3 gold, floored at 0, then reports its new
        // count to the host.
        if (type == 0 && lastBetNumber <= TotalRevelation)
        {
            // le dernier joueur a gagner
            Debug.Log("---- J" + (lastPlayer - 10).ToString() + "à raison ----");
            if (MyOwner.name == (lastPlayer - 10).ToString())
            {
                MyOwner.GetComponent<PlayerNetwork>().Gold.Value += 3;
            }
            else if (MyOwner.name == (newPlayer - 10).ToString())
            {
                if (ruleRoundValue == 12)
                {
                    // The extra rule 12 loss is taken only from two or more dice, so a player with
                    // one die takes just the normal loss and ends at 0.
                    if (MyOwner.GetComponent<PlayerNetwork>().NumberOfDice.Value >= 2)
                    {
                        MyOwner.GetComponent<PlayerNetwork>().NewDice.Value -= 1;
                        MyOwner.GetComponent<PlayerNetwork>().NumberOfDice.Value -= 1;
                    }
                }
                MyOwner.GetComponent<PlayerNetwork>().NumberOfDice.Value -= 1;
                MyOwner.GetComponent<PlayerNetwork>().NewDice.Value -= 1;
                MyOwner.GetComponent<PlayerNetwork>().Gold.Value -= 3;
                perdant = true;
                if (MyOwner.GetComponent<PlayerNetwork>().Gold.Value < 0)
                {
                    MyOwner.GetComponent<PlayerNetwork>().Gold.Value = 0;
                }
                // Only the losing client makes this call, passing its id and remaining dice.
                HostPlayer.GetComponent<HostGameManager>().NextRoundByServerRPC(newPlayer, MyOwner.GetComponent<PlayerNetwork>().NumberOfDice.Value);
            }

        }
        else if (type == 0)
        {
            //L'actuel joeur à gagné
            Debug.Log("---- J" + (newPlayer - 10).ToString() + "à raison ----");
            // Liar called and the bet fails: the roles swap, so the challenger gains 3 gold and
            // the bidder pays with dice and gold.
            if (MyOwner.name == (newPlayer - 10).ToString())
            {
                MyOwner.GetComponent<PlayerNetwork>().Gold.Value += 3;
            }
            else if (MyOwner.name == (lastPlayer - 10).ToString())
            {
                perdant = true;
                if (ruleRoundValue == 12)
                {
                    if (MyOwner.GetComponent<PlayerNetwork>().NumberOfDice.Value >= 2)
                    {
                        MyOwner.GetComponent<PlayerNetwork>().NewDice.Value -= 1;
                        MyOwner.GetComponent<PlayerNetwork>().NumberOfDice.Value -= 1;
                    }
                }
                MyOwner.GetComponent<PlayerNetwork>().NumberOfDice.Value -= 1;
                MyOwner.GetComponent<PlayerNetwork>().NewDice.Value -= 1;
                MyOwner.GetComponent<PlayerNetwork>().Gold.Value -= 3;
                if (MyOwner.GetComponent<PlayerNetwork>().Gold.Value < 0)
                {
                    MyOwner.GetComponent<PlayerNetwork>().Gold.Value = 0;
                }
                HostPlayer.GetComponent<HostGameManager>().NextRoundByServerRPC(lastPlayer, MyOwner.GetComponent<PlayerNetwork>().NumberOfDice.Value);
            }
        }
        else if (type == 1 && TotalRevelation == lastBetNumber)
        {
            //tenté et ça marche
            Debug.Log("---- J" + (newPlayer - 10).ToString() + "à tenté et oui ----");
            // Exactly called and right: the caller gains 6 gold and regains a die if below five.
            // Under rule 12 a die is first added at three or fewer, so 3 dice become 5. No other
            // player is affected.
            if (MyOwner.name == (newPlayer - 10).ToString())
            {
                if (ruleRoundValue == 12)
                {
                    if (MyOwner.GetComponent<PlayerNetwork>().NumberOfDice.Value <= 3)
                    {
                        MyOwner.GetComponent<PlayerNetwork>().NewDice.Value += 1;
                        MyOwner.GetComponent<PlayerNetwork>().NumberOfDice.Value += 1;
                    }
                }
                if (MyOwner.GetComponent<PlayerNetwork>().NumberOfDice.Value < 5)
                {
                    MyOwner.GetComponent<PlayerNetwork>().NewDice.Value += 1;
                    MyOwner.GetComponent<PlayerNetwork>().NumberOfDice.Value += 1;
                }
                MyOwner.GetComponent<PlayerNetwork>().Gold.Value += 6;
                HostPlayer.GetComponent<HostGameManager>().NextRoundByServerRPC(newPlayer, MyOwner.GetComponent<PlayerNetwork>().NumberOfDice.Value);
            }

        }
        else if (type == 1 && TotalRevelation != lastBetNumber)
        {
            //tenté et c'est faux
            Debug.Log("---- J" + (newPlayer - 10).ToString() + "à tenté mais non ----");
            // Exactly called and wrong: the caller loses a die (two under rule 12 with at least
            // two) and 2 gold, floored at 0.
            if (MyOwner.name == (newPlayer - 10).ToString())
            {
                perdant = true;
                if (ruleRoundValue == 12)
                {
                    if (MyOwner.GetComponent<PlayerNetwork>().NumberOfDice.Value >= 2)
                    {
                        MyOwner.GetComponent<PlayerNetwork>().NewDice.Value -= 1;
                        MyOwner.GetComponent<PlayerNetwork>().NumberOfDice.Value -= 1;
                    }
                }
                MyOwner.GetComponent<PlayerNetwork>().NumberOfDice.Value -= 1;
                MyOwner.GetComponent<PlayerNetwork>().NewDice.Value -= 1;
                MyOwner.GetComponent<PlayerNetwork>().Gold.Value -= 2;
                if (MyOwner.GetComponent<PlayerNetwork>().Gold.Value < 0)
                {
                    MyOwner.GetComponent<PlayerNetwork>().Gold.Value = 0;
                }
                HostPlayer.GetComponent<HostGameManager>().NextRoundByServerRPC(newPlayer, MyOwner.GetComponent<PlayerNetwork>().NumberOfDice.Value);
            }

        }
        // 21 means this client has no dice left; 18 means it plays on.
        if (MyOwner.GetComponent<PlayerNetwork>().NumberOfDice.Value <= 0)
        {
            CurrentActivity = 21;
        }
        else
        {
            CurrentActivity = 18;
        }
        // Freeze Update's turn handling until the next roll panel, and reseed the composed bid on
        // the next turn.
        StopRound = true;
        
        MyFirstTime = true;
        OutbidBox.CloseVolet();
        RevelationScene.SetActive(true);
        HaggleScene.SetActive(false);
        RollDiceScene.SetActive(false);
        ChooseRuleScene.SetActive(false);
        ShopScene.SetActive(false);
        WaitForTheRuleScene.SetActive(false);
    }
    /// <summary>
    /// Adds one to tab[code - 1] for each code 1..8 in jx, skipping zeros and out-of-range codes.
    /// tab is changed in place and also returned. For example, jx 3,5,1,0,0 increments tab[2],
    /// tab[4] and tab[0].
    /// </summary>
    public int[] nbDoccurence(int[] tab, int[] jx)
    {
        foreach (int code in jx)
        {
            if (code >= 1 && code <= 8)
            {
                tab[code - 1]++;
            }
        }
        return (tab);
    }
    /// <summary>
    /// Leaves the result screen according to the host's game mode. Mode 0 goes straight to a new
    /// roll, 1 to rule choice, 2 sends losers to the shop and others to rule choice, 3 sends
    /// everyone to the shop, and 4 deals three random effects and waits for the rule. In modes 1
    /// and 2 the rule wait replaces rule choice when the host's RuleRound is 1. A player without
    /// dice goes to the bid panel at activity 20.
    /// </summary>
    public void OKResultMenu()
    {
        if (MyOwner.GetComponent<PlayerNetwork>().NumberOfDice.Value > 0)
        {
            if (HostPlayer.GetComponent<HostGameManager>().ClassicGame.Value == 0)
            {
                OpenRollDiceMenu();
            }
            else if (HostPlayer.GetComponent<HostGameManager>().ClassicGame.Value == 1)
            {
                if (HostPlayer.GetComponent<HostGameManager>().RuleRound.Value == 1)
                {
                    EnAttenteDeLaRegle();
                }
                else
                {
                    OpenRuleMenu();
                }
            }
            else if (HostPlayer.GetComponent<HostGameManager>().ClassicGame.Value == 2)
            {
                if (perdant)
                {
                    OpenShopMenu();
                }
                else
                {
                    if (HostPlayer.GetComponent<HostGameManager>().RuleRound.Value == 1)
                    {
                        EnAttenteDeLaRegle();
                    }
                    else
                    {
                        OpenRuleMenu();
                    }
                }

            }
            else if (HostPlayer.GetComponent<HostGameManager>().ClassicGame.Value == 3)
            {
                OpenShopMenu();
            }
            else if (HostPlayer.GetComponent<HostGameManager>().ClassicGame.Value == 4)
            {
                // RandomRange(1, 31) yields effect numbers 1..30, one per slot, with duplicates
                // allowed.
                Puzzle[0] = Random.RandomRange(1, 31);
                Puzzle[1] = Random.RandomRange(1, 31);
                Puzzle[2] = Random.RandomRange(1, 31);
                EnAttenteDeLaRegle();
            }

        }
        else
        {
            CurrentActivity = 20;
            OpenHaggleMenu();
        }
    }

    /// <summary>
    /// Credits a win to this player if it still holds dice.
    /// </summary>
    public void TestWinner()
    {
        if (MyOwner.GetComponent<PlayerNetwork>().NumberOfDice.Value > 0)
        {
            MyOwner.GetComponent<PlayerNetwork>().Wins.Value += 1;
        }
    }
    /// <summary>
    /// Prepares the bid panel for the round. It resets this player's client state through
    /// ResetClientRPC(0), refreshes the rule and its music, draws the owned dice and recounts
    /// active pirates and dice. The bid buttons stay disabled until MyTurn enables them.
    /// </summary>
    public void OpenHaggleMenu()
    {
        MyOwner.GetComponent<PlayerNetwork>().ResetClientRPC(0);
        ruleRoundValue = HostPlayer.GetComponent<HostGameManager>().RuleRound.Value;
        RuleTXT.text = RulesText[ruleRoundValue];
        if (ruleRoundValue == 1){
            AudioPlayer.clip = song[1];
        }else{
            AudioPlayer.clip = song[0];
        }
            AudioPlayer.Play();
        // Digits beyond the owned count show the empty sprite.
        for (int i = 0; i < 5; i++)
        {
            if (i < MyOwner.GetComponent<PlayerNetwork>().NumberOfDice.Value)
            {

                char j = dice.ToString()[i];
                int gg = int.Parse(j.ToString());
                Dicei[i].sprite = DicesSprites[gg - 1];
            }
            else
            {
                Dicei[i].sprite = SpecialDice[0];
            }
        }

        NBDiceTXT.text = MyOwner.GetComponent<PlayerNetwork>().NumberOfDice.Value.ToString();
        GoldTXT.text = MyOwner.GetComponent<PlayerNetwork>().Gold.Value.ToString();
        TurnTXT.text = "----";

        NumberOfPlayers = Players.Length;
        PirateNumber = 0;
        DiceTotal = 0;
        if (Players != null)
        {
            foreach (GameObject g in Players)
            {
                // Only players with dice count as pirates and add to the total.
                if (g.GetComponent<PlayerNetwork>().NumberOfDice.Value > 0)
                {
                    PirateNumber++;
                    DiceTotal += g.GetComponent<PlayerNetwork>().NumberOfDice.Value;
                }
            }
            PirateNumberTXT.text = PirateNumber.ToString() + " Pirates";
            if (ruleRoundValue == 2)
            {
                DiceTotal = DiceTotal * 2;

            }
            // Rule 4: the five bucket dice are added to the displayed total only.
            if (ruleRoundValue == 4)
            {
                DiceTotalTXT.text = (DiceTotal + 5).ToString() + " Dices";
            }
            else
            {
                DiceTotalTXT.text = DiceTotal.ToString() + " Dices";
            }
        }
        RevelationScene.SetActive(false);
        HaggleScene.SetActive(true);
        RollDiceScene.SetActive(false);
        ChooseRuleScene.SetActive(false);
        ShopScene.SetActive(false);
        WaitForTheRuleScene.SetActive(false);

        ButtonRoll.GetComponent<Button>().interactable = true;
        ButtonOutbid.GetComponent<Button>().interactable = false;
        ButtonLiar.GetComponent<Button>().interactable = false;
        ButtonExactly.GetComponent<Button>().interactable = false;

        OutbidBox.CloseVolet();
    }
    /// <summary>
    /// Runs every frame while another player is on turn. It tracks the host's bet in the local bid
    /// fields, keeps the bid buttons disabled and keeps the bid box closed.
    /// </summary>
    public void NotMyTurn()
    {
        int betNb = HostPlayer.GetComponent<HostGameManager>().CurrentBetNumber.Value;
        int betDie = HostPlayer.GetComponent<HostGameManager>().CurrentBetDice.Value;
        nbdice = betNb;
        diceValue = betDie;

        ButtonOutbid.GetComponent<Button>().interactable = false;
        ButtonLiar.GetComponent<Button>().interactable = false;
        ButtonExactly.GetComponent<Button>().interactable = false;
        OutbidBox.CloseVolet();

    }
    /// <summary>
    /// Runs every frame of this client's turn. It sets which buttons may be pressed, then shows the
    /// composed bid and opens the bid box.
    /// </summary>
    public void MyTurn()
    {
        int betNb = HostPlayer.GetComponent<HostGameManager>().CurrentBetNumber.Value;
        int betDie = HostPlayer.GetComponent<HostGameManager>().CurrentBetDice.Value;
        // The Palifico lock icon shows under rule 1 once a bet exists.
        CadenaPalifico.SetActive(false);
        if (ruleRoundValue == 1 && betNb != 0)
        {
            CadenaPalifico.SetActive(true);
        }

        // Outbid needs a nonzero count and a bid that differs from the host's in count or face.
        // Under rule 8, a same-face raise must at least double the count: against 3 fours, rule 8
        // rejects 5 fours but accepts 6 fours or 3 fives.
        if ((nbdice != betNb && nbdice != 0) || (diceValue != betDie && nbdice != 0))
        {
            if (ruleRoundValue != 8)
            {
                ButtonOutbid.GetComponent<Button>().interactable = true;
            }
            else if ((ruleRoundValue == 8 && (nbdice >= betNb * 2)) || diceValue != betDie && nbdice != 0)
            {
                ButtonOutbid.GetComponent<Button>().interactable = true;
            }
            else
            {
                ButtonOutbid.GetComponent<Button>().interactable = false;
            }

        }
        else
        {
            ButtonOutbid.GetComponent<Button>().interactable = false;
        }
        // Liar and Exactly need a bet on the table.
        if (betNb <= 0)
        {
            ButtonExactly.GetComponent<Button>().interactable = false;
            ButtonLiar.GetComponent<Button>().interactable = false;
        }
        else
        {
            ButtonExactly.GetComponent<Button>().interactable = true;
            ButtonLiar.GetComponent<Button>().interactable = true;
        }
        // A player cannot call Liar right after its own outbid.
        if (LastPirate == int.Parse(MyOwner.name) + 10)
        {
            ButtonLiar.GetComponent<Button>().interactable = false;
        }
        if (ruleRoundValue == 10)
        {
            if (diceValue % 2 == 0)
            {
                DiceVote.sprite = SpecialDice[2];
            }
            else
            {
                DiceVote.sprite = SpecialDice[1];
            }
        }
        else if (ruleRoundValue == 14)
        {
            DiceVote.sprite = SpecialDice[3];
        }
        else
        {
            DiceVote.sprite = DicesSprites[diceValue - 1];
        }

        NbDiceVoteTXT.text = nbdice.ToString();
        OutbidBox.OpenVolet();

    }
    /// <summary>
    /// Raises the composed face within the rule's range: up to 6 by default, 8 under rule 3 and 3
    /// under rule 9. Under rule 1 it works only before the first bet, under rule 10 only from 2 to
    /// 3 (even to odd), and under rule 14 not at all. Leaving 1s while the host's bet is on 1s sets
    /// the count to twice the bet plus one (plus two under rule 11), so against 3 ones, face 1 goes
    /// to 2 with a count of 7. From 1s against a bet on another face, the bid returns to the host's
    /// face and count.
    /// </summary>
    public void UpDice()
    {
        int betDie = HostPlayer.GetComponent<HostGameManager>().CurrentBetDice.Value;
        int betNb = HostPlayer.GetComponent<HostGameManager>().CurrentBetNumber.Value;
        // The default branch covers rules 0, 2, 4 to 8, 12 and 13.
        if (ruleRoundValue != 1 && ruleRoundValue != 3 && ruleRoundValue != 9 && ruleRoundValue != 10 && ruleRoundValue != 11 && ruleRoundValue != 14)
        {
            if (diceValue < 6 && diceValue > 1)
            {
                diceValue++;
            }
            else if (betDie == 1 && diceValue < 6)
            {
                diceValue++;
                nbdice = (int)(Math.Ceiling(betNb * 2.0)) + 1;
            }
            else if (diceValue == 1)
            {
                diceValue = betDie;
                nbdice = betNb;
            }

        }
        else if (ruleRoundValue == 3)
        {
            if (diceValue < 8 && diceValue > 1)
            {
                diceValue++;
            }
            else if (betDie == 1 && diceValue < 8)
            {
                diceValue++;
                nbdice = (int)(Math.Ceiling(betNb * 2.0)) + 1;
            }
            else if (diceValue == 1)
            {
                diceValue = betDie;
                nbdice = betNb;
            }

        }
        else if (ruleRoundValue == 9)
        {
            if (diceValue < 3 && diceValue > 1)
            {
                diceValue++;
            }
            else if (betDie == 1 && diceValue < 3)
            {
                diceValue++;
                nbdice = (int)(Math.Ceiling(betNb * 2.0)) + 1;
            }
            else if (diceValue == 1)
            {
                diceValue = betDie;
                nbdice = betNb;
            }

        }
        else if (ruleRoundValue == 1 && betNb == 0)
        {
            if (diceValue < 6 && diceValue >= 1)
            {
                diceValue++;
            }
        }
        else if (ruleRoundValue == 10)
        {
            if (diceValue < 3 && diceValue >= 2)
            {
                diceValue++;
            }
        }
        else if (ruleRoundValue == 11)
        {
            if (diceValue < 6 && diceValue > 1)
            {
                diceValue++;
            }
            else if (betDie == 1 && diceValue < 6)
            {
                diceValue++;
                nbdice = (int)(Math.Ceiling(betNb * 2.0)) + 2;
            }
            else if (diceValue == 1)
            {
                diceValue = betDie;
                nbdice = betNb;
            }

        }
        // Refresh the bid icon with the same rule mapping Update uses.
        if (ruleRoundValue == 10)
        {
            if (diceValue % 2 == 0)
            {
                DiceVote.sprite = SpecialDice[2];
            }
            else
            {
                DiceVote.sprite = SpecialDice[1];
            }
        }
        else if (ruleRoundValue == 14)
        {
            DiceVote.sprite = SpecialDice[3];
        }
        else
        {
            DiceVote.sprite = DicesSprites[diceValue - 1];
        }

    }
    /// <summary>
    /// Lowers the composed face, but not below the host's bet face, except for the jump to 1s: from
    /// the bet face, the face becomes 1 and the count half the bet rounded up, so 5 fours becomes 3
    /// ones. When the bet is on 1s, stepping from 2 back to 1 restores the bet count. Under rule 1
    /// it works only before the first bet, under rule 10 it steps from 3 to 2 and adds one to the
    /// count, and under rule 14 it changes nothing.
    /// </summary>
    public void DownDice()
    {
        int betDie = HostPlayer.GetComponent<HostGameManager>().CurrentBetDice.Value;
        int betNb = HostPlayer.GetComponent<HostGameManager>().CurrentBetNumber.Value;
        if (ruleRoundValue != 1 && ruleRoundValue != 10 && ruleRoundValue != 14)
        {
            if (diceValue > 1 && diceValue > betDie && betDie != 1)
            {
                diceValue--;
            }
            else if (diceValue > 2 && diceValue > betDie && betDie == 1)
            {
                diceValue--;
            }
            else if (diceValue == 2 && diceValue > betDie && betDie == 1)
            {
                nbdice = betNb;
                diceValue--;
            }
            else if (diceValue == betDie && betDie != 1 && betNb != 0)
            {
                diceValue = 1;
                nbdice = (int)(Math.Ceiling(betNb / 2.0));
            }

        }
        else if (ruleRoundValue == 1 && betNb == 0)
        {
            if (diceValue > 1 && diceValue > betDie)
            {
                diceValue--;
            }
        }
        else if (ruleRoundValue == 10)
        {
            if (diceValue <= 3 && diceValue > 2)
            {
                diceValue--;
                nbdice++;
            }
        }

        if (ruleRoundValue == 10)
        {
            if (diceValue % 2 == 0)
            {
                DiceVote.sprite = SpecialDice[2];
            }
            else
            {
                DiceVote.sprite = SpecialDice[1];
            }
        }
        else if (ruleRoundValue == 14)
        {
            DiceVote.sprite = SpecialDice[3];
        }
        else
        {
            DiceVote.sprite = DicesSprites[diceValue - 1];
        }

    }

    /// <summary>
    /// Raises the composed count by one, or by two under rule 11, where bids are on pairs; there is
    /// no upper bound here.
    /// </summary>
    public void UpNbDice()
    {
        if (ruleRoundValue == 11)
        {
            nbdice++;
        }
        nbdice++;
        NbDiceVoteTXT.text = nbdice.ToString();
    }
    /// <summary>
    /// Lowers the composed count but not past a floor set by the host's bet. The floor is the bet
    /// count for a raise on a non-1 bet, half the bet rounded up when bidding 1s on such a bet, and
    /// the bet count when both are 1s. When leaving a bet on 1s, it is twice the bet plus one, so
    /// against 3 ones a bid on fives stops at 7. Rule 1 floors at the bet count, rule 10 at one
    /// above it when the bet face is 3, and rule 11 steps by two.
    /// </summary>
    public void DownNbDice()
    {
        int betDie = HostPlayer.GetComponent<HostGameManager>().CurrentBetDice.Value;
        int betNb = HostPlayer.GetComponent<HostGameManager>().CurrentBetNumber.Value;
        if (ruleRoundValue != 1 && ruleRoundValue != 10  && ruleRoundValue != 11)
        {
            if ((nbdice > betNb && betDie != 1 && betDie != 10))
            {
                nbdice--;
            }
            else if ((diceValue == 1 && betDie != 1 && nbdice > (int)(Math.Ceiling(betNb / 2.0))))
            {
                nbdice--;
            }
            else if ((betDie == 1 && diceValue == 1 && nbdice > betNb))
            {
                nbdice--;
            }
            else if ((betDie == 1 && diceValue != 1 && nbdice > (int)(Math.Ceiling(betNb * 2.0)) + 1))
            {
                nbdice--;
            }
        }
        else if (ruleRoundValue == 1)
        {
            if (nbdice > betNb)
            {
                nbdice--;
            }
        }
        else if (ruleRoundValue == 10)
        {
            if (nbdice > betNb + 1 && betDie == 3)
            {
                nbdice--;
            }
            else if (nbdice > betNb && betDie != 3)
            {
                nbdice--;
            }
        }
        else if (ruleRoundValue == 11)
        {
            if ((nbdice > betNb && betDie != 1 && betDie != 10))
            {
                nbdice = nbdice - 2;
            }
            else if ((diceValue == 1 && betDie != 1 && nbdice > (int)(Math.Ceiling(betNb / 2.0))))
            {
                nbdice = nbdice - 2;
            }
            else if ((betDie == 1 && diceValue == 1 && nbdice > betNb))
            {
                nbdice = nbdice - 2;
            }
            else if ((betDie == 1 && diceValue != 1 && nbdice > (int)(Math.Ceiling(betNb * 2.0)) + 2))
            {
                nbdice = nbdice - 2;
            }
        }


        NbDiceVoteTXT.text = nbdice.ToString();
    }

    /// <summary>
    /// Applies the rule's gold effect for outbidding (rule 6 adds 2, rule 7 removes 2, floored at
    /// 0). It then records this client as the last bidder and sends count, face and id to the host.
    /// </summary>
    public void Outbid()
    {
        if (ruleRoundValue == 6)
        {
            MyOwner.GetComponent<PlayerNetwork>().Gold.Value += 2;
            GoldTXT.text = MyOwner.GetComponent<PlayerNetwork>().Gold.Value.ToString();
        }
        if (ruleRoundValue == 7)
        {
            MyOwner.GetComponent<PlayerNetwork>().Gold.Value -= 2;
            if (MyOwner.GetComponent<PlayerNetwork>().Gold.Value < 0)
            {
                MyOwner.GetComponent<PlayerNetwork>().Gold.Value = 0;
            }
            GoldTXT.text = MyOwner.GetComponent<PlayerNetwork>().Gold.Value.ToString();
        }
        LastPirate = int.Parse(MyOwner.name) + 10;
        HostPlayer.GetComponent<HostGameManager>().NewOutbidServerRPC(nbdice, diceValue, LastPirate);

    }
    /// <summary>
    /// Challenges the last bidder: the host's current turn id is sent as challenger with type 0,
    /// matching OpenResultMenu's codes.
    /// </summary>
    public void Liar()
    {
        int currentPlayer = HostPlayer.GetComponent<HostGameManager>().CurrentTurn.Value;
        HostPlayer.GetComponent<HostGameManager>().NewLiarServerRPC(currentPlayer, LastPirate, 0);
    }
    /// <summary>
    /// Claims the bet is exact, sending this client's id as challenger with type 1.
    /// </summary>
    public void Exactly()
    {
        int newPlayer = int.Parse(MyOwner.name) + 10;
        HostPlayer.GetComponent<HostGameManager>().NewLiarServerRPC(newPlayer, LastPirate, 1);
    }

    /// <summary>
    /// Stores the vote in this player's network variable and moves to the waiting view.
    /// </summary>
    public void SelectARule(int ruleInt)
    {
        MyOwner.GetComponent<PlayerNetwork>().MyVotedRule.Value = ruleInt;
        EnAttenteDeLaRegle();
    }

   /// <summary>
   /// Indexed by rule number. The numbers tested across this class (3 for eight faces, 10 for
   /// parity bets, 14 for sums and so on) follow this order, so entries must not be reordered.
   /// </summary>
   private string[] RulesText = 
   {
        "Classic: bet on the number of dice of the desired value",
        "Palifico : jokers are no longer considered jokers",
        "Doubles : each dice counts as two dice",
        "8-sided dice : dice now have 8 faces",
        "5-dice bucket : adds 5 dice to the game",
        "Mega tax : all players lose 1 dice at end of round",
        "Mini bonus: earn +2 gold for each outbid",
        "Mini malus: lose -2 gold for each outbid",
        "Doubler: every outbidd must be doubled (unless the dice changes)",
        "3-sided dice : dice now have 3 faces",
        "1/2: outbid on the number of odd and even dice",
        "Pair: outbid on pairs of dice",
        "x2: doubles the number of dice won/lost",
        "Blind: You can't see your dice",
        "Sum: outbid on the sum of all the dice"
   };
    /// <summary>
    /// Shows the name and description of the effect under the cursor. It requires a cursor of 1..3
    /// on a nonzero slot, which SearchForPuzzle provides before calling it.
    /// </summary>
    public void OpenWindowPuzzleEffect()
    {
        BoxEffect.SetActive(true);
        NameOfPuzzle.text = NameEffectPuzzle[Puzzle[ActualEffectPuzzle - 1] - 1];
        EffectOfPuzzle.text = EffectPuzzle[Puzzle[ActualEffectPuzzle - 1] - 1];
    }
    /// <summary>
    /// Advances the cursor to the next filled slot and shows it, or closes the box and resets the
    /// cursor to 0 once past slot 3. With slots 0, 7, 0, the first call skips slot 1 and shows
    /// effect 7, and the next call passes slot 3 and ends the chain. The combination markers are
    /// recomputed at each step, so they follow the changed dice.
    /// </summary>
    public void SearchForPuzzle()
    {
        CalculateScoreboard();
        ActualEffectPuzzle++;
        if (ActualEffectPuzzle == 1)
        {
            if (Puzzle[ActualEffectPuzzle - 1] == 0)
            {
                ActualEffectPuzzle++;
            }
            else
            {
                OpenWindowPuzzleEffect();
            }
        }
        if (ActualEffectPuzzle == 2)
        {
            if (Puzzle[ActualEffectPuzzle - 1] == 0)
            {
                ActualEffectPuzzle++;
            }
            else
            {
                OpenWindowPuzzleEffect();
            }
        }
        if (ActualEffectPuzzle == 3)
        {
            if (Puzzle[ActualEffectPuzzle - 1] == 0)
            {
                ActualEffectPuzzle++;
            }
            else
            {
                OpenWindowPuzzleEffect();
            }
        }
        if (ActualEffectPuzzle >= 4)
        {
            BoxEffect.SetActive(false);
            ActualEffectPuzzle = 0;
        }
    }
    /// <summary>
    /// Moves on to the next slot without changing the dice.
    /// </summary>
    public void SkipPuzzleEffect()
    {
        SearchForPuzzle();
    }
    /// <summary>
    /// Unpacks dice into per-die faces, with 0 for dice the player no longer has. It then applies
    /// the effect in the cursor's slot, repacks through actualiseDiceValue and moves the chain on.
    /// Several effects loop over all five positions and may write into lost ones, which readers in
    /// this class skip by die count.
    /// </summary>
    public void ApplyPuzzleEffect()
    {

        string StringDice = dice.ToString();
        int[] DiceString = new int[5];
        int[] NewDiceString = new int[5];
        int s = 0;
        int t = 0;
        foreach (char character in StringDice)
        {
            // Only owned positions get digits; the rest stay 0.
            if (MyOwner.GetComponent<PlayerNetwork>().NumberOfDice.Value > t)
            {
                DiceString[t] = character - '0';
            }
            t++;
        }
        // Effect 1 rerolls everything through RollTheDice. The chain continues, because
        // RollDiceFun does not restart it while the cursor is set.
        if (Puzzle[ActualEffectPuzzle - 1] == 1)//re-roll
        {
            MainXDice.Play("diceAnimationIdle");
            RollTheDice();
        }
        // Effect 2: odd faces go up one, so 1 becomes 2 and 5 becomes 6. Under rule 9 a 3 goes
        // down to 2 to stay within three faces. s tracks the position inside the foreach.
        if (Puzzle[ActualEffectPuzzle - 1] == 2)//Even match +1
        {
            foreach (int p in DiceString)
            {
                if ((p % 2) != 0 && p != 0)
                {
                    if (ruleRoundValue == 9 && p == 3)
                    {
                        DiceString[s] = p - 1;
                    }
                    else
                    {
                        DiceString[s] = p + 1;
                    }


                }
                s++;
            }
            actualiseDiceValue(DiceString);


        }
        // Effect 3: even faces go down one; lost positions hold 0 and are skipped.
        if (Puzzle[ActualEffectPuzzle - 1] == 3)//Odd match -1
        {
            foreach (int p in DiceString)
            {
                if ((p % 2) == 0 && p != 0)
                {
                    DiceString[s] = p - 1;
                }
                s++;
            }
            actualiseDiceValue(DiceString);


        }
        // Effect 4: dice showing 3 or 4 are rerolled once in the rule's face range, and may land
        // on 3 or 4 again.
        if (Puzzle[ActualEffectPuzzle - 1] == 4)//No to 3 and 4
        {
            foreach (int p in DiceString)
            {
                if (p == 3 || p == 4)
                {
                    if (ruleRoundValue == 3)
                    {
                        DiceString[s] = Random.RandomRange(1, 9);
                    }
                    else if (ruleRoundValue == 9)
                    {
                        DiceString[s] = Random.RandomRange(1, 4);
                    }
                    else{
                        DiceString[s] = Random.RandomRange(1, 7);
                    }
                }
                s++;
            }

            actualiseDiceValue(DiceString);


        }

        // Effect 5: all five positions take one random face.
        if (Puzzle[ActualEffectPuzzle - 1] == 5)//same number
        {
            int randomNumber=0;
            if (ruleRoundValue == 3)
            {
                randomNumber=Random.RandomRange(1, 9);
            }
            else if (ruleRoundValue == 9)
            {
                randomNumber = Random.RandomRange(1, 4);
            }
            else{
                randomNumber=Random.RandomRange(1, 7);
            }
            DiceString[0] = randomNumber;
            DiceString[1] = randomNumber;
            DiceString[2] = randomNumber;
            DiceString[3] = randomNumber;
            DiceString[4] = randomNumber;
            actualiseDiceValue(DiceString);

        }
        // Effect 6: the lowest and highest values are found among owned dice, then every die equal
        // to the lowest takes the highest, so 2,5,2,4 becomes 5,5,5,4.
        if (Puzzle[ActualEffectPuzzle - 1] == 6)//High to Low
        {
            int lowest = DiceString[0];
            int highest = DiceString[0];
            for (int i = 0; i < 5; i++)
            {
                if (i < MyOwner.GetComponent<PlayerNetwork>().NumberOfDice.Value)
                {
                    if (lowest > DiceString[i])
                    {
                        lowest = DiceString[i];
                    }
                    if (highest < DiceString[i])
                    {
                        highest = DiceString[i];
                    }
                }
            }
            for (int i = 0; i < 5; i++)
            {
                if (DiceString[i] == lowest)
                {
                    DiceString[i] = highest;
                }
            }
            actualiseDiceValue(DiceString);

        }
        // Effect 7: the reverse, where every die equal to the highest takes the lowest, so 2,5,2,4
        // becomes 2,2,2,4.
        if (Puzzle[ActualEffectPuzzle - 1] == 7)//Low to High
        {
            int lowest = DiceString[0];
            int highest = DiceString[0];
            for (int i = 0; i < 5; i++)
            {
                if (i < MyOwner.GetComponent<PlayerNetwork>().NumberOfDice.Value)
                {
                    if (lowest > DiceString[i])
                    {
                        lowest = DiceString[i];
                    }
                    if (highest < DiceString[i])
                    {
                        highest = DiceString[i];
                    }
                }
            }
            for (int i = 0; i < 5; i++)
            {
                if (DiceString[i] == highest)
                {
                    DiceString[i] = lowest;
                }
            }
            actualiseDiceValue(DiceString);
        }
        // Effect 8: each die goes up one unless it is already at the rule's top face (8, 3 or 6).
        if (Puzzle[ActualEffectPuzzle - 1] == 8)//+1
        {
            for (int i = 0; i < 5; i++)
            {
                if (ruleRoundValue == 3)
                {
                    if (DiceString[i] < 8)
                    {
                        DiceString[i] = DiceString[i] + 1;
                    }
                }
                else if (ruleRoundValue == 9)
                {
                    if (DiceString[i] < 3)
                    {
                        DiceString[i] = DiceString[i] + 1;
                    }
                }
                else
                {
                    if (DiceString[i] < 6)
                    {
                        DiceString[i] = DiceString[i] + 1;
                    }
                }
            }
            actualiseDiceValue(DiceString);




        }
        // Effect 9: each die above 1 goes down one; lost positions stay 0.
        if (Puzzle[ActualEffectPuzzle - 1] == 9)//-1
        {
            for (int i = 0; i < 5; i++)
            {
                if (DiceString[i] > 1)
                {
                    DiceString[i] = DiceString[i] - 1;
                }
            }
            actualiseDiceValue(DiceString);





        }
        // Effect 10: 3s and 4s gain two, becoming 5 and 6; 3s are left alone under rule 9.
        if (Puzzle[ActualEffectPuzzle - 1] == 10)//(3 and 4)+2
        {

            for (int i = 0; i < 5; i++)
            {
                if ((DiceString[i] == 3 && ruleRoundValue != 9) || DiceString[i] == 4)
                {
                    DiceString[i] = DiceString[i] + 2;
                }

            }
            actualiseDiceValue(DiceString);


        }

        // Effect 11: 1s become 3 and 6s become 4. The two checks cannot chain, because neither
        // result is tested again afterwards.
        if (Puzzle[ActualEffectPuzzle - 1] == 11)//1->3,6->4
        {
            for (int i = 0; i < 5; i++)
            {
                if (DiceString[i] == 1)
                {
                    DiceString[i] = 3;
                }
                if (DiceString[i] == 6)
                {
                    DiceString[i] = 4;
                }

            }
            actualiseDiceValue(DiceString);


        }
        // Effect 12: rerolls all owned dice until their sum is below 10; res starts at 20 to force
        // the first roll. With one die any roll ends the loop, and with five dice the sum is at
        // least 5.
        if (Puzzle[ActualEffectPuzzle - 1] == 12)//<10
        {
            int NumberOfDiceInDice = MyOwner.GetComponent<PlayerNetwork>().NumberOfDice.Value;
            int res = 20;
            Debug.Log("la somme est de" + res.ToString() + "et j'ai en des :" + NumberOfDiceInDice.ToString());
            while (res >= 10)
            {
                for (int i = 0; i < NumberOfDiceInDice; i++)
                {
                    if (ruleRoundValue == 3)
                    {
                        DiceString[i] = Random.RandomRange(1, 9);
                    }
                    else if (ruleRoundValue == 9)
                    {
                        DiceString[i] = Random.RandomRange(1, 4);
                    }
                    else
                    {
                        DiceString[i] = Random.RandomRange(1, 7);
                    }
                }
                res = 0;
                if (NumberOfDiceInDice >= 5)
                {
                    res += DiceString[4];
                }
                if (NumberOfDiceInDice >= 4)
                {
                    res += DiceString[3];
                }
                if (NumberOfDiceInDice >= 3)
                {
                    res += DiceString[2];
                }
                if (NumberOfDiceInDice >= 2)
                {
                    res += DiceString[1];
                }
                res += DiceString[0];
            }
            actualiseDiceValue(DiceString);



        }

        // Effect 13: dice at 3 or below are rerolled once.
        if (Puzzle[ActualEffectPuzzle - 1] == 13)//re-rool<4
        {
            for (int i = 0; i < 5; i++)
            {
                if (DiceString[i] <= 3)
                {
                    if (ruleRoundValue == 3)
                    {
                        DiceString[i] = Random.RandomRange(1, 9);
                    }
                    else if (ruleRoundValue == 9)
                    {
                        DiceString[i] = Random.RandomRange(1, 4);
                    }
                    else
                    {
                        DiceString[i] = Random.RandomRange(1, 7);
                    }
                }
            }
            actualiseDiceValue(DiceString);



        }
        // Effect 14: dice at 4 or above are rerolled once.
        if (Puzzle[ActualEffectPuzzle - 1] == 14)//re-roll>3
        {
            for (int i = 0; i < 5; i++)
            {
                if (DiceString[i] >= 4)
                {
                    if (ruleRoundValue == 3)
                    {
                        DiceString[i] = Random.RandomRange(1, 9);
                    }
                    else if (ruleRoundValue == 9)
                    {
                        DiceString[i] = Random.RandomRange(1, 4);
                    }
                    else
                    {
                        DiceString[i] = Random.RandomRange(1, 7);
                    }
                }
            }

            actualiseDiceValue(DiceString);



        }
        // Effect 15: only 3s and 4s are kept, and the others are rerolled once.
        if (Puzzle[ActualEffectPuzzle - 1] == 15)//stability
        {
            for (int i = 0; i < 5; i++)
            {
                if (DiceString[i] >= 5 || DiceString[i] <= 2)
                {
                    if (ruleRoundValue == 3)
                    {
                        DiceString[i] = Random.RandomRange(1, 9);
                    }
                    else if (ruleRoundValue == 9)
                    {
                        DiceString[i] = Random.RandomRange(1, 4);
                    }
                    else
                    {
                        DiceString[i] = Random.RandomRange(1, 7);
                    }
                }
            }

            actualiseDiceValue(DiceString);


        }
        // Effect 16: odd faces go up one and even faces down one, so 1 and 2, 3 and 4, and 5 and 6
        // swap. Under rule 9 a 3 goes down to 2.
        if (Puzzle[ActualEffectPuzzle - 1] == 16)//strategic addition
        {
            foreach (int p in DiceString)
            {
                if ((p % 2) != 0 && p != 0)
                {
                    if (ruleRoundValue == 9 && p == 3)
                    {
                        DiceString[s] = p - 1;
                    }
                    else
                    {
                        DiceString[s] = p + 1;
                    }


                }
                else if (p != 0)
                {
                    DiceString[s] = p - 1;
                }
                s++;
            }
            actualiseDiceValue(DiceString);


        }

        // Effect 17: up to two steps up, each step stopping at the top face; with faces 1..6, 3
        // becomes 5 and 5 becomes 6.
        if (Puzzle[ActualEffectPuzzle - 1] == 17)//2+
        {
            for (int i = 0; i < 5; i++)
            {
                if (ruleRoundValue == 3)
                {
                    if (DiceString[i] < 8)
                    {
                        DiceString[i] = DiceString[i] + 1;
                    }
                    if (DiceString[i] < 8)
                    {
                        DiceString[i] = DiceString[i] + 1;
                    }
                }
                else if (ruleRoundValue == 9)
                {
                    if (DiceString[i] < 3)
                    {
                        DiceString[i] = DiceString[i] + 1;
                    }
                    if (DiceString[i] < 3)
                    {
                        DiceString[i] = DiceString[i] + 1;
                    }
                }
                else
                {
                    if (DiceString[i] < 6)
                    {
                        DiceString[i] = DiceString[i] + 1;
                    }
                    if (DiceString[i] < 6)
                    {
                        DiceString[i] = DiceString[i] + 1;
                    }
                }


            }
            actualiseDiceValue(DiceString);




        }
        // Effect 18: up to two steps down, stopping at 1.
        if (Puzzle[ActualEffectPuzzle - 1] == 18)//2-
        {
            for (int i = 0; i < 5; i++)
            {
                if (DiceString[i] > 1)
                {
                    DiceString[i] = DiceString[i] - 1;
                }
                if (DiceString[i] > 1)
                {
                    DiceString[i] = DiceString[i] - 1;
                }

            }
            actualiseDiceValue(DiceString);




        }
        // Effect 19: faces are mirrored into a separate array, so a value just mapped is not
        // mapped back. 1 and 6, 2 and 5, 3 and 4, and 7 and 8 swap, while 0 stays 0.
        if (Puzzle[ActualEffectPuzzle - 1] == 19)//symmetry
        {
            for (int i = 0; i < 5; i++)
            {
                if (DiceString[i] == 1)
                {
                    NewDiceString[i] = 6;
                }

                if (DiceString[i] == 2)
                {
                    NewDiceString[i] = 5;
                }
                if (DiceString[i] == 3)
                {
                    NewDiceString[i] = 4;
                }
                if (DiceString[i] == 4)
                {
                    NewDiceString[i] = 3;
                }
                if (DiceString[i] == 5)
                {
                    NewDiceString[i] = 2;
                }
                if (DiceString[i] == 6)
                {
                    NewDiceString[i] = 1;
                }
                if (DiceString[i] == 8)
                {
                    NewDiceString[i] = 7;
                }
                if (DiceString[i] == 7)
                {
                    NewDiceString[i] = 8;
                }

            }
            actualiseDiceValue(NewDiceString);


        }
        // Effect 20: a base value is drawn one short of the top face (1..5, 1..7 or 1..2), so base
        // plus one stays within range. Each die then takes either the base or base plus one, at
        // even odds.
        if (Puzzle[ActualEffectPuzzle - 1] == 20)//duel
        {
            int valueDice = 0;
            if (ruleRoundValue == 3)
            {
                valueDice = Random.RandomRange(1, 8);
            }
            else if (ruleRoundValue == 9)
            {
                valueDice = Random.RandomRange(1, 3);
            }
            else
            {
                valueDice = Random.RandomRange(1, 6);
            }
            for (int i = 0; i < 5; i++)
            {

                if (Random.RandomRange(0, 2) == 1)
                {
                    DiceString[i] = valueDice;
                }
                else
                {
                    DiceString[i] = valueDice + 1;
                }

            }
            actualiseDiceValue(DiceString);
        }
        // Effect 21: 2 becomes 4, 3 becomes 6, then 1 becomes 2. Testing 1 last keeps a new 2 from
        // being doubled again to 4.
        if (Puzzle[ActualEffectPuzzle - 1] == 21)//multiplication
        {
            for (int i = 0; i < 5; i++)
            {
                if (DiceString[i] == 2)
                {
                    DiceString[i] = 4;
                }
                if (DiceString[i] == 3)
                {
                    DiceString[i] = 6;
                }
                if (DiceString[i] == 1)
                {
                    DiceString[i] = 2;
                }
            }
            actualiseDiceValue(DiceString);
        }
        // Effect 22: faces above 3 are halved, rounding up. 8 and 7 are tested after 4, so their
        // result of 4 is not halved again.
        if (Puzzle[ActualEffectPuzzle - 1] == 22)//division
        {
            for (int i = 0; i < 5; i++)
            {
                if (DiceString[i] == 6)
                {
                    DiceString[i] = 3;
                }
                if (DiceString[i] == 5)
                {
                    DiceString[i] = 3;
                }
                if (DiceString[i] == 4)
                {
                    DiceString[i] = 2;
                }
                if (DiceString[i] == 8)
                {
                    DiceString[i] = 4;
                }
                if (DiceString[i] == 7)
                {
                    DiceString[i] = 4;
                }
            }
            actualiseDiceValue(DiceString);
        }
        // Effect 23: die i gains i + 1 only if it stays within the top face. 4,2,1,3,1 becomes
        // 5,4,4,3,6, the fourth die staying at 3 because 3 + 4 exceeds 6.
        if (Puzzle[ActualEffectPuzzle - 1] == 23)//increased addition
        {
            for (int i = 0; i < 5; i++)
            {
                if (ruleRoundValue == 3)
                {
                    if (DiceString[i] + i + 1 <= 8)
                    {
                        DiceString[i] += (i + 1);
                    }
                }
                else if (ruleRoundValue == 9)
                {
                    if (DiceString[i] + i + 1 <= 3)
                    {
                        DiceString[i] += (i + 1);
                    }
                }
                else
                {
                    if (DiceString[i] + i + 1 <= 6)
                    {
                        DiceString[i] += (i + 1);
                    }
                }
            }
            actualiseDiceValue(DiceString);
        }
        // Effect 24: die i loses i + 1 only if it stays at 1 or more.
        if (Puzzle[ActualEffectPuzzle - 1] == 24)//increased subtraction
        {
            for (int i = 0; i < 5; i++)
            {
                if (DiceString[i] - (i + 1) >= 1)
                {
                    DiceString[i] -= (i + 1);
                }
            }
            actualiseDiceValue(DiceString);
        }
        // Effect 25: the owned dice are summed and, if the sum is below 15, fully rerolled through
        // RollTheDice. For example, 3,2,4,1,4 sums to 14 and is rerolled, while a sum of 15 or
        // more leaves the dice unchanged.
        if (Puzzle[ActualEffectPuzzle - 1] == 25)//sum capped
        {
            int NumberOfDiceInDice = MyOwner.GetComponent<PlayerNetwork>().NumberOfDice.Value;
            int res = 0;

            if (NumberOfDiceInDice >= 5)
            {
                res += DiceString[4];
            }
            if (NumberOfDiceInDice >= 4)
            {
                res += DiceString[3];
            }
            if (NumberOfDiceInDice >= 3)
            {
                res += DiceString[2];
            }
            if (NumberOfDiceInDice >= 2)
            {
                res += DiceString[1];
            }
            res += DiceString[0];



            if (res < 15)
            {

                MainXDice.Play("diceAnimationIdle");
                RollTheDice();
            }

        }
        // Effect 26: counts the parity of the owned dice. A strict even majority adds up to two to
        // every die; otherwise, ties included, each die above 1 drops by one. For example, 2,4,1,3
        // is a tie and drops.
        if (Puzzle[ActualEffectPuzzle - 1] == 26)//Power
        {
            int NumberOfDiceInDice = MyOwner.GetComponent<PlayerNetwork>().NumberOfDice.Value;
            int ResEven = 0;
            int ResOdd = 0;

            if (NumberOfDiceInDice >= 5)
            {
                if (DiceString[4] % 2 == 0)
                {
                    ResEven += 1;
                }
                else
                {
                    ResOdd += 1;
                }
            }
            if (NumberOfDiceInDice >= 4)
            {
                if (DiceString[3] % 2 == 0)
                {
                    ResEven += 1;
                }
                else
                {
                    ResOdd += 1;
                }
            }
            if (NumberOfDiceInDice >= 3)
            {
                if (DiceString[2] % 2 == 0)
                {
                    ResEven += 1;

                }
                else
                {
                    ResOdd += 1;
                }
            }
            if (NumberOfDiceInDice >= 2)
            {
                if (DiceString[1] % 2 == 0)
                {
                    ResEven += 1;
                }
                else
                {
                    ResOdd += 1;
                }
            }
            if (DiceString[0] % 2 == 0)
            {
                ResEven += 1;
            }
            else
            {
                ResOdd += 1;
            }
            Debug.Log("even:" + ResEven.ToString() + "odd" + ResOdd.ToString());
            if (ResEven > ResOdd)
            {
                for (int i = 0; i < 5; i++)
                {
                    if (ruleRoundValue == 3)
                    {
                        if (DiceString[i] < 8)
                        {
                            DiceString[i] = DiceString[i] + 1;
                        }
                        if (DiceString[i] < 8)
                        {
                            DiceString[i] = DiceString[i] + 1;
                        }
                    }
                    else if (ruleRoundValue == 9)
                    {
                        if (DiceString[i] < 3)
                        {
                            DiceString[i] = DiceString[i] + 1;
                        }
                        if (DiceString[i] < 3)
                        {
                            DiceString[i] = DiceString[i] + 1;
                        }
                    }
                    else
                    {
                        if (DiceString[i] < 6)
                        {
                            DiceString[i] = DiceString[i] + 1;
                        }
                        if (DiceString[i] < 6)
                        {
                            DiceString[i] = DiceString[i] + 1;
                        }
                    }

                }
            }
            else
            {
                for (int i = 0; i < 5; i++)
                {
                    if (DiceString[i] > 1)
                    {
                        DiceString[i] = DiceString[i] - 1;
                    }
                }
            }
            actualiseDiceValue(DiceString);





        }
        // Effect 27: every die not showing 6 is rerolled once.
        if (Puzzle[ActualEffectPuzzle - 1] == 27)//Super sixe
        {

            for (int i = 0; i < 5; i++)
            {
                if (DiceString[i] != 6)
                {
                    if (ruleRoundValue == 3)
                    {
                        DiceString[i] = Random.RandomRange(1, 9);
                    }
                    else if (ruleRoundValue == 9)
                    {
                        DiceString[i] = Random.RandomRange(1, 4);
                    }
                    else
                    {
                        DiceString[i] = Random.RandomRange(1, 7);
                    }
                }
            }
            actualiseDiceValue(DiceString);

        }
        // Effect 28: every die not showing 1 is rerolled once.
        if (Puzzle[ActualEffectPuzzle - 1] == 28)//Super 1
        {

            for (int i = 0; i < 5; i++)
            {
                if (DiceString[i] != 1)
                {
                    if (ruleRoundValue == 3)
                    {
                        DiceString[i] = Random.RandomRange(1, 9);
                    }
                    else if (ruleRoundValue == 9)
                    {
                        DiceString[i] = Random.RandomRange(1, 4);
                    }
                    else
                    {
                        DiceString[i] = Random.RandomRange(1, 7);
                    }
                }
            }
            actualiseDiceValue(DiceString);

        }
        // Effect 29: dice become 1, 1, 2, 3, 5; under rule 9 the last one is 3 to fit three faces.
        if (Puzzle[ActualEffectPuzzle - 1] == 29)//Fibonacci
        {
            for (int i = 0; i < 5; i++)
            {
                if (ruleRoundValue != 9)
                {
                    if (i < 2)
                    {
                        DiceString[i] = 1;
                    }
                    else if (i == 2)
                    {
                        DiceString[i] = 2;
                    }
                    else if (i == 3)
                    {
                        DiceString[i] = 3;
                    }
                    else if (i == 4)
                    {
                        DiceString[i] = 5;
                    }
                }
                else{
                    if (i<2)
                    {
                        DiceString[i] = 1;
                    }
                    else if (i == 2)
                    {
                        DiceString[i] = 2;
                    }
                    else if (i == 3)
                    {
                        DiceString[i] = 3;
                    }
                    else if (i == 4)
                    {
                        DiceString[i] = 3;
                    }
                }

            }
            actualiseDiceValue(DiceString);
        }
        // Effect 30: dice become 1 to 5 in order; under rule 9 they become 1, 2, 3, 3, 3.
        if (Puzzle[ActualEffectPuzzle - 1] == 30)//super straight
        {
            for (int i = 0; i < 5; i++)
            {
                if (ruleRoundValue == 9)
                {
                    if (i < 2)
                    {
                        DiceString[i] = i+1;
                    }
                    else
                    {
                        DiceString[i] = 3;
                    }
                }
                else
                {
                    DiceString[i] = i+1;
                }

            }
            actualiseDiceValue(DiceString);
        }
        // Move to the next filled slot, or end the chain.
        SearchForPuzzle();
    }
    /// <summary>
    /// Packs five faces back into dice, publishes it and redraws the owned dice. tab[0] must be 1
    /// or more, so the value keeps five digits for ToString() indexing; 2,4,4,3,6 packs to 24436.
    /// </summary>
    public void actualiseDiceValue(int[] tab)
    {
        dice = tab[0] * 10000 + tab[1] * 1000 + tab[2] * 100 + tab[3] * 10 + tab[4] * 1;
        MyOwner.GetComponent<PlayerNetwork>().MyDiceValue.Value = dice;
        for (int i = 0; i < 5; i++)
        {
            if (i < MyOwner.GetComponent<PlayerNetwork>().NumberOfDice.Value)
            {

                int j = int.Parse(dice.ToString()[i].ToString());
                DiceiRollMenu[i].sprite = DicesSprites[j - 1];
            }
            else
            {
                DiceiRollMenu[i].sprite = SpecialDice[0];
            }
        }
        // Return the dice animator to its idle clip after the change.
        MainXDice.Play("diceAnimationIdle");
    }

    /// <summary>
    /// Counts the faces of owned dice and switches on the combination markers that okRollDice pays
    /// for, after clearing all six. Five of a kind sets marker 5, four of a kind 1, a three with a
    /// pair 2, and a three alone 0; pairs alone set nothing.
    /// </summary>
    public void CalculateScoreboard()
    {

        string StringDice = dice.ToString();
        int[] DiceString = new int[5];
        int[] faceCounts;
        bool havePair;
        bool haveThreeOfKind;
        int t = 0;
        int greatestStraight;
        int Straight;

        foreach (char character in StringDice)
        {
            if (MyOwner.GetComponent<PlayerNetwork>().NumberOfDice.Value > t)
            {
                DiceString[t] = character - '0';
            }
            t++;
        }
        faceCounts = new int[8] { 0, 0, 0, 0, 0, 0, 0, 0 };
        for (int i = 0; i < 5; i++)
        {
            if (DiceString[i] != 0)
            {
                faceCounts[DiceString[i] - 1] += 1;
            }
            scorebaord[i].SetActive(false);

        }
        scorebaord[5].SetActive(false);

        havePair = false;
        haveThreeOfKind = false;
        foreach (int i in faceCounts)
        {
            if (i == 5)
            {
                scorebaord[5].SetActive(true);
            }
            if (i == 4)
            {
                scorebaord[1].SetActive(true);
            }
            if (i == 3)
            {
                haveThreeOfKind = true;
            }
            if (i == 2)
            {
                havePair = true;
            }
        }
        if (haveThreeOfKind && havePair)
        {
            scorebaord[2].SetActive(true);
        }
        if (haveThreeOfKind && !havePair)
        {
            scorebaord[0].SetActive(true);
        }

        // Finds the longest run of consecutive faces present. A zero count ends a run, and the
        // check after the loop catches a run that ends at face 8. 2,3,4,5,5 gives faces 2 to 5, a
        // run of 4 and marker 3; 1..5 or 2..6 gives a run of 5 and marker 4.
        Straight = 0;
        greatestStraight = 0;
        foreach (int i in faceCounts)
        {
            if (i != 0)
            {
                Straight += 1;
            }
            else
            {
                if (greatestStraight < Straight)
                {
                    greatestStraight = Straight;
                }
                Straight = 0;
            }
        }
        if (greatestStraight < Straight)
        {
            greatestStraight = Straight;
        }
        if (greatestStraight == 4)
        {
            scorebaord[3].SetActive(true);
        }
        if (greatestStraight == 5)
        {
            scorebaord[4].SetActive(true);
        }
    }
    /// <summary>
    /// Card 1 or 2 is stored in cardUse. Card 3 calls the host's SkipTurnServerRPC, card 4 calls
    /// RePariPourVoirServerRPC, and other numbers do nothing.
    /// </summary>
    public void UseCard(int NumCard)
    {
        if (NumCard == 1)
        {
            cardUse = NumCard;
        }
        if (NumCard == 2)
        {
            cardUse = NumCard;
        }
        if (NumCard == 3)
        {
            HostPlayer.GetComponent<HostGameManager>().SkipTurnServerRPC();
        }
        if (NumCard == 4)
        {
            HostPlayer.GetComponent<HostGameManager>().RePariPourVoirServerRPC();
        }

    }


}
