/*
 * Shows a player's own dice as sprites, using that player's packed dice value and dice count from
 * the HostGameManager on GM.HostPlayer. Update shows the card button only while GM.CurrentActivity
 * is between 10 and 17 and GM.cardUse is 1 or 2. TapButton then either draws the dice here
 * (cardUse 1) or calls the server through PN (cardUse 2), and it resets cardUse. SeeMyDice draws
 * the dice without checking cardUse.
 */
using UnityEngine;
using UnityEngine.UI;

public class CardInteraction : MonoBehaviour
{
    public GameManager GM;

    public GameObject Player;

    public GameObject DiceGameObject;
    public Image[] ImageDice;

    public Sprite[] Dices;

    public GameObject Button;

    public PlayerNetwork PN;

    // Start is called before the first frame update
    void Start()
    {
        // Found by the "GameManager" tag, and Update and the tap handlers read it.
        GM = GameObject.FindGameObjectWithTag("GameManager").GetComponent<GameManager>();
    }

    // Update is called once per frame
    public void Update()
    {
        // Both bounds are inclusive, and outside this range the dice display is hidden as well.
        if ((GM.CurrentActivity >= 10) && (GM.CurrentActivity <= 17))
        {
            if (GM.cardUse == 1 || GM.cardUse == 2)
            {
                Button.SetActive(true);
            }
            else
            {
                Button.SetActive(false);
            }
        }
        else
        {
            Button.SetActive(false);
            DiceGameObject.SetActive(false);
        }
    }


    public void TapButton()
    {
        if (GM.cardUse == 1)
        {
            // The player object's name must parse as an integer, or int.Parse throws. The values 1
            // to 6 pick which player's dice fields to read, and any other number shows nothing.
            switch (int.Parse(Player.name))
            {
                case 1:
                    setUpDisplay(GM.HostPlayer.GetComponent<HostGameManager>().DiceJ1.Value, GM.HostPlayer.GetComponent<HostGameManager>().NBDiceJ1.Value);
                    break;
                case 2:
                    setUpDisplay(GM.HostPlayer.GetComponent<HostGameManager>().DiceJ2.Value, GM.HostPlayer.GetComponent<HostGameManager>().NBDiceJ2.Value);
                    break;
                case 3:
                    setUpDisplay(GM.HostPlayer.GetComponent<HostGameManager>().DiceJ3.Value, GM.HostPlayer.GetComponent<HostGameManager>().NBDiceJ3.Value);
                    break;
                case 4:
                    setUpDisplay(GM.HostPlayer.GetComponent<HostGameManager>().DiceJ4.Value, GM.HostPlayer.GetComponent<HostGameManager>().NBDiceJ4.Value);
                    break;
                case 5:
                    setUpDisplay(GM.HostPlayer.GetComponent<HostGameManager>().DiceJ5.Value, GM.HostPlayer.GetComponent<HostGameManager>().NBDiceJ5.Value);
                    break;
                case 6:
                    setUpDisplay(GM.HostPlayer.GetComponent<HostGameManager>().DiceJ6.Value, GM.HostPlayer.GetComponent<HostGameManager>().NBDiceJ6.Value);
                    break;
                default:
                    break;
            }
        }

        if (GM.cardUse == 2)
        {
            PN.VoirMesDesServerRPC();
        }

        // Clearing cardUse makes the next Update hide the button, so each card use fires once.
        GM.cardUse = 0;
    }

    public void SeeMyDice()
    {
        switch (int.Parse(Player.name))
        {
            case 1:
                setUpDisplay(GM.HostPlayer.GetComponent<HostGameManager>().DiceJ1.Value, GM.HostPlayer.GetComponent<HostGameManager>().NBDiceJ1.Value);
                break;
            case 2:
                setUpDisplay(GM.HostPlayer.GetComponent<HostGameManager>().DiceJ2.Value, GM.HostPlayer.GetComponent<HostGameManager>().NBDiceJ2.Value);
                break;
            case 3:
                setUpDisplay(GM.HostPlayer.GetComponent<HostGameManager>().DiceJ3.Value, GM.HostPlayer.GetComponent<HostGameManager>().NBDiceJ3.Value);
                break;
            case 4:
                setUpDisplay(GM.HostPlayer.GetComponent<HostGameManager>().DiceJ4.Value, GM.HostPlayer.GetComponent<HostGameManager>().NBDiceJ4.Value);
                break;
            case 5:
                setUpDisplay(GM.HostPlayer.GetComponent<HostGameManager>().DiceJ5.Value, GM.HostPlayer.GetComponent<HostGameManager>().NBDiceJ5.Value);
                break;
            case 6:
                setUpDisplay(GM.HostPlayer.GetComponent<HostGameManager>().DiceJ6.Value, GM.HostPlayer.GetComponent<HostGameManager>().NBDiceJ6.Value);
                break;
        }
    }


    /// <summary>
    /// dicesValues packs one die per decimal digit, read from the left. For 3516 with nbDice 4, Tab
    /// becomes {3,5,1,6,0}. The first four images get Dices[2], Dices[4], Dices[0] and Dices[5],
    /// and every later image gets Dices[8].
    /// </summary>
    public void setUpDisplay(int dicesValues, int nbDice)
    {
        DiceGameObject.SetActive(true);

        string Str = dicesValues.ToString();
        int y = 0;
        int[] Tab = new int[5];

        foreach (char c in Str)
        {
            Tab[y] = c - '0';
            y++;
        }

        int i = 0;
        foreach (Image c in ImageDice)
        {
            if (i < nbDice)
            {
                // A digit d maps to sprite d - 1, so a face of 1 uses Dices[0].
                c.sprite = Dices[Tab[i] - 1];
            }
            else
            {
                // All slots past the dice count share the sprite at index 8.
                c.sprite = Dices[8];
            }
            i = i + 1;
        }

    }
}
