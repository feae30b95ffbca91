/*
 * Rolls random offers for a shop. Two dragAndDropShop items get a PuzzleEffect from 1 to 30, and
 * two dragAndDropCardShop items get one from 1 to 4. Each item shows the sprite at that index in
 * GameManager's PuzzleSprite or CardsSprite. The roll repeats on every enable, so reopening the
 * shop draws new offers.
 */
using UnityEngine;
using UnityEngine.UI;

public class shopPuzzleManager : MonoBehaviour
{
    public dragAndDropShop[] dads;
    public dragAndDropCardShop[] dadcs;
    private GameManager GM;
    void Start()
    {
        // GameManager must sit on this object or a parent, and dads and dadcs each need at least
        // two entries.
        GM = GetComponentInParent<GameManager>();
        dads[0].PuzzleEffect = Random.RandomRange(1, 31);
        dads[0].gameObject.GetComponent<Image>().sprite = GM.PuzzleSprite[dads[0].PuzzleEffect];
        dads[1].PuzzleEffect = Random.RandomRange(1, 31);
        dads[1].gameObject.GetComponent<Image>().sprite = GM.PuzzleSprite[dads[1].PuzzleEffect];
        dadcs[0].PuzzleEffect = Random.RandomRange(1, 5);
        dadcs[0].gameObject.GetComponent<Image>().sprite = GM.CardsSprite[dadcs[0].PuzzleEffect];
        dadcs[1].PuzzleEffect = Random.RandomRange(1, 5);
        dadcs[1].gameObject.GetComponent<Image>().sprite = GM.CardsSprite[dadcs[1].PuzzleEffect];


    }
    /// <summary>
    /// Unity calls OnEnable before Start on first activation, so GM can still be null here, and on
    /// that first activation the offers are rolled twice.
    /// </summary>
    private void OnEnable()
    {
        if (GM == null)
        {
            GM = GetComponentInParent<GameManager>();
        }
        dads[0].PuzzleEffect = Random.RandomRange(1, 31);
        dads[0].gameObject.GetComponent<Image>().sprite = GM.PuzzleSprite[dads[0].PuzzleEffect];
        dads[1].PuzzleEffect = Random.RandomRange(1, 31);
        dads[1].gameObject.GetComponent<Image>().sprite = GM.PuzzleSprite[dads[1].PuzzleEffect];
        dadcs[0].PuzzleEffect = Random.RandomRange(1,5);
        dadcs[0].gameObject.GetComponent<Image>().sprite = GM.CardsSprite[dadcs[0].PuzzleEffect];
        dadcs[1].PuzzleEffect = Random.RandomRange(1, 5);
        dadcs[1].gameObject.GetComponent<Image>().sprite = GM.CardsSprite[dadcs[1].PuzzleEffect];
    }

}
