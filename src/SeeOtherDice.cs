/*
 * Reveals one player's dice in step with GameManager's CurrentActivity. The private visible flag
 * turns on at 18 or 21 and off below 18 or at 20; other values keep the current state. Only the
 * switch to visible reads the host's packed dice value and count for this player's slot and passes
 * them to setUpDisplay, so the sprites are set once per reveal. While visible, the sign of the
 * player's NewDice picks the win or lose marker.
 */
using Unity.Netcode;
using Unity.Networking.Transport;
using UnityEngine;
using UnityEngine.UI;

public class SeeOtherDice : MonoBehaviour
{
    GameManager GM;
    public GameObject Player;

    public GameObject WInDice;
    public GameObject LoseDice;

    private bool visible;

    public Image[] ImageDice;

    public Sprite[] Dices;

    private void Start()
    {
        
        GM = GameObject.FindGameObjectWithTag("GameManager").GetComponent<GameManager>();
        
    }

    // Update is called once per frame
    void Update()
    {
        if (visible)
        {
            if (Player.GetComponent<PlayerNetwork>().NewDice.Value > 0)
            {
                WInDice.SetActive(true);
                LoseDice.SetActive(false);
            }
            else if (Player.GetComponent<PlayerNetwork>().NewDice.Value < 0)
            {
                LoseDice.SetActive(true);
                WInDice.SetActive(false);
            }
            else
            {
                WInDice.SetActive(false);
                LoseDice.SetActive(false);
            }
        }
        else
        {
            WInDice.SetActive(false);
            LoseDice.SetActive(false);
        }

        // && binds tighter than ||, so this reads (not visible and 18) or (not visible and 21);
        // the visible test makes the setup below run only on the frame the reveal starts.
        if (!visible && GM.CurrentActivity == 18 || !visible && GM.CurrentActivity == 21)
        {
            visible = true;
            // Player's name must be an integer string or int.Parse throws. Values 1 to 6 pick the
            // matching DiceJn and NBDiceJn pair; any other number skips setup while still enabling
            // the images.
            int conversion = int.Parse(Player.name);

            switch (conversion)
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

            foreach (Image imageD in ImageDice)
            {
                imageD.enabled = true;
            }
            
        }
        if (visible && GM.CurrentActivity < 18 || visible && GM.CurrentActivity == 20)
        {
            visible = false;

            foreach (Image imageD in ImageDice)
            {
                imageD.enabled = false;
            }
        }
    }

    /// <summary>
    /// Each decimal digit of dicesValues is one die face, read left to right. For example,
    /// dicesValues 352 with nbDice 2 fills tableau with {3,5,2,0,0}, so the first image gets
    /// Dices[2], the second Dices[4], and every later image Dices[8].
    /// </summary>
    public void setUpDisplay(int dicesValues, int nbDice)
    {
        string txt = dicesValues.ToString();

        int iT = 0;
        int[] tableau = new int[5];

        foreach (char c in txt)
        {
            tableau [iT] = c - '0';
            iT++;
        }

        int iT2 = 0;

        foreach(Image image in ImageDice)
        {
            if(iT2 < nbDice)
            {
                image.sprite = Dices[tableau[iT2]-1];
            }
            else
            {
                image.sprite = Dices[8];
            }
            iT2++;
        }
    }
}
