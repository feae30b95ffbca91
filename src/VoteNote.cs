/*
 * Shows the current bet beside one player's seat. The note appears while CurrentActivity is 11 to
 * 16, the host's CurrentBetNumber is nonzero, and LastPirate minus 10 equals the number in GO's
 * name; for example, LastPirate 13 matches a GO named 3. Otherwise the note is hidden.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class VoteNote : MonoBehaviour
{
    public GameManager GM;

    public GameObject GO;

    public GameObject voteNote;
    public TMP_Text text;

    public Image Im;

    private void Start()
    {
        GM = GameObject.FindGameObjectWithTag("GameManager").GetComponent<GameManager>();
    }

    // Update is called once per frame
    void Update()
    {
        if(GM.CurrentActivity > 10 && GM.CurrentActivity < 17 && GM.LastPirate - 10 == int.Parse(GO.name) && GM.HostPlayer.GetComponent<HostGameManager>().CurrentBetNumber.Value != 0)
        {
            voteNote.SetActive(true);
            text.text = GM.HostPlayer.GetComponent<HostGameManager>().CurrentBetNumber.Value.ToString();

            // ruleRoundValue 10 picks SpecialDice by the parity of CurrentBetDice (even gives 2,
            // odd gives 1), and 14 uses SpecialDice[3]. Any other value maps face n to
            // DicesSprites[n-1], so face 4 uses index 3.
            if(GM.ruleRoundValue == 10)
            {
                if (GM.HostPlayer.GetComponent<HostGameManager>().CurrentBetDice.Value % 2 == 0)
                {
                    Im.sprite = GM.SpecialDice[2];
                }
                else
                {
                    Im.sprite = GM.SpecialDice[1];
                }  
            }
            else if(GM.ruleRoundValue == 14)
            {
                Im.sprite = GM.SpecialDice[3];
            }
            else
            {
                Im.sprite = GM.DicesSprites[GM.HostPlayer.GetComponent<HostGameManager>().CurrentBetDice.Value - 1];
            }

        }
        else
        {
            voteNote.SetActive(false);
        }
    }
}
