/*
 * Lets the player drag a hand card between two slots and play it by dropping it low on the screen.
 * Update eases the card toward PuzzleEmplacement[CardNB] whenever it is not held, and swaps slot
 * numbers with the cards in otherPuzzle when it passes a slot's x position. Dropping a card that
 * has an effect below y -500, outside the shop, empties its CardInHand entry, applies the effect
 * through UseCard and shows the blank sprite. A click shows the effect text, which the next click
 * hides.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;

public class dragAndDropCard : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler

{
    private RectTransform rectTransform;
    private CanvasGroup canvasGroup;
    private Canvas canvas;
    public int CardNB;
    public int CardEffect;
    public RectTransform[] PuzzleEmplacement;
    public dragAndDropCard[] otherPuzzle;
    private GameManager GM;
    private bool onDrag;
    public bool OnShop;
    public GameObject Effect;
    public TMP_Text Rule;
    private float cooldown;
    private float X = 1.55f;
    

    void Awake()
    {
        rectTransform = GetComponent<RectTransform>();
        canvasGroup = GetComponent<CanvasGroup>();
        canvas = GetComponentInParent<Canvas>();
        GM = GetComponentInParent<GameManager>();
    }
    public void Update()
    {
        // cooldown holds the time of the click that opened the panel, and requiring more than 0.1
        // s to pass keeps that same click from closing it at once.
        if (Input.GetMouseButtonDown(0) && Effect.active && cooldown < Time.time - 0.1f)
        {
            Effect.SetActive(false);
        }
        if (!onDrag)
        {
            // Moving 30% of the remaining distance per frame gives an ease-out whose speed depends
            // on frame rate: a card 100 units away is 70, then 49 units away on the next frames.
            rectTransform.anchoredPosition = Vector2.Lerp(rectTransform.anchoredPosition,PuzzleEmplacement[CardNB].anchoredPosition,0.3f);
        }
        // Passing left of slot 0 claims that slot, and whichever other card held it takes this
        // card's old number, so the two cards swap.
        if (rectTransform.anchoredPosition.x<PuzzleEmplacement[0].anchoredPosition.x && CardNB !=0)
        {
            foreach (var item in otherPuzzle)
            {
                if (item.CardNB == 0)
                {
                    item.CardNB = CardNB;
                }
            }
            CardNB = 0;
        }
        if (rectTransform.anchoredPosition.x > PuzzleEmplacement[1].anchoredPosition.x && CardNB != 1)
        {
            foreach (var item in otherPuzzle)
            {
                if (item.CardNB == 1)
                {
                    item.CardNB = CardNB;
                }
            }
            CardNB = 1;
        }
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        onDrag = true;
        canvasGroup.alpha = 0.6f; // La pičce devient semi-transparente
        canvasGroup.blocksRaycasts = false; // permet de détecter le drop en dessous
    }

    public void OnDrag(PointerEventData eventData)
    {
        Vector2 localPoint;
        if (RectTransformUtility.ScreenPointToLocalPointInRectangle(rectTransform.parent as RectTransform, eventData.position, canvas.worldCamera, out localPoint))
        {
            rectTransform.anchoredPosition = localPoint;
        }
        Effect.SetActive(false);
        Debug.Log("je drag");
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (CardEffect != 0 && OnShop == false && rectTransform.anchoredPosition.y < -500f)
        {
            GetComponent<Image>().sprite = GM.CardsSprite[0]; 
            for (int i = 0; i < 3; i++)
            {
                if (CardNB == 0)
                {
                    GM.CardInHand[0] = 0;
                }
                else if (CardNB == 1)
                {
                    GM.CardInHand[1] = 0;
                }
            }
            GM.UseCard(CardEffect);
            CardEffect = 0;
            // Snaps the card to its slot at once instead of letting it ease back from the drop
            // point.
            rectTransform.anchoredPosition = PuzzleEmplacement[CardNB].anchoredPosition;
        }
        canvasGroup.alpha = 1f; // On rétablit l'opacité
        canvasGroup.blocksRaycasts = true; // La pičce redevient "interactive"
        onDrag = false;
    }

    public void OnMouseDown()
    {
        if (CardEffect!=0)
        {
            cooldown = Time.time;
            // Effects are numbered from 1, so effect n reads CardNameEffect[n-1], and 0 means an
            // empty card with nothing to show.
            Rule.text = GM.CardNameEffect[CardEffect-1];
            Effect.SetActive(true);
        }
        Debug.Log("Clic détecté sur : " + gameObject.name);
    }
}
