/*
 * Copies the two card ids in GM.CardInHand onto the Card1 and Card2 drag components. On enable, or
 * through genere, it also shows on each card the sprite from GM.CardsSprite at that card's id.
 */
using UnityEngine;
using UnityEngine.UI;
using Unity.Netcode;

public class CardActualizer : MonoBehaviour
{
    /// <summary>
    /// Found among the parent objects, so this object must sit below a GameManager.
    /// </summary>
    private GameManager GM;

    public dragAndDropCard Card1;
    public dragAndDropCard Card2;

    // Awake runs before the first OnEnable, which reads GM
    void Awake()
    {
        GM = GetComponentInParent<GameManager>();
        Card1.CardEffect = GM.CardInHand[0];
        Card2.CardEffect = GM.CardInHand[1];
    }



    private void OnEnable()
    {
        Card1.CardEffect = GM.CardInHand[0];
        Card2.CardEffect = GM.CardInHand[1];
        Card1.GetComponent<Image>().sprite = GM.CardsSprite[GM.CardInHand[0]];
        Card2.GetComponent<Image>().sprite = GM.CardsSprite[GM.CardInHand[1]];
    }

    public void genere()
    {
        Card1.CardEffect = GM.CardInHand[0];
        Card2.CardEffect = GM.CardInHand[1];
        Card1.GetComponent<Image>().sprite = GM.CardsSprite[GM.CardInHand[0]];
        Card2.GetComponent<Image>().sprite = GM.CardsSprite[GM.CardInHand[1]];
    }

}
