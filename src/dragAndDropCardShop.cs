/*
 * A shop card that the player buys by dragging it upward. While it is not held, it eases back to
 * PuzzleEmplacement each frame. When it is released above y -110 with a non-zero PuzzleEffect and
 * at least 10 gold on the owner's PlayerNetwork, it moves its effect into the first empty
 * CardInHand entry and takes 10 gold. It then blanks its own sprite and asks CA to rebuild the
 * hand. A click shows its effect text until the next click.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;

public class dragAndDropCardShop : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler

{
    private RectTransform rectTransform;
    private CanvasGroup canvasGroup;
    private Canvas canvas;
    private GameManager GM;
    private bool onDrag;
    public RectTransform PuzzleEmplacement;
    public CardActualizer CA;
    public GameObject Effect;
    public TMP_Text Rule;
    private float cooldown;
    public int PuzzleEffect;
    public float X = 0.28f;

    void Start()
    {
        rectTransform = GetComponent<RectTransform>();
        canvasGroup = GetComponent<CanvasGroup>();
        canvas = GetComponentInParent<Canvas>();
        GM = GetComponentInParent<GameManager>();
        // Starting cooldown at the current time keeps a click in the first 0.1 s after Start from
        // closing the panel.
        cooldown = Time.time;
    }

    private void Update()
    {
        if (Input.GetMouseButtonDown(0)&&Effect.active&&cooldown<Time.time-0.1f)
        {
            Effect.SetActive(false);
        }
        if (!onDrag)
            {
                rectTransform.anchoredPosition = Vector2.Lerp(rectTransform.anchoredPosition, PuzzleEmplacement.anchoredPosition, 0.3f);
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
        // On vérifie si on a assez d'or
        if (rectTransform.anchoredPosition.y > -110 && GM.MyOwner.GetComponent<PlayerNetwork>().Gold.Value >= 10 && PuzzleEffect!=0)
        {
            // Gold is read once before the slot check, and if both hand entries are filled,
            // nothing is spent and the card stays in the shop.
            int Value = GM.MyOwner.GetComponent<PlayerNetwork>().Gold.Value;
            GM.actualiseCard();
            // Si l'emplacement 1 est disponible
            if (GM.CardInHand[0] == 0)
            {
                GetComponent<Image>().sprite = GM.CardsSprite[0];
                GM.CardInHand[0] = PuzzleEffect;
                PuzzleEffect = 0;
                // The new gold is the earlier reading minus 10, so 25 becomes 15.
                GM.MyOwner.GetComponent<PlayerNetwork>().Gold.Value = Value - 10;
                // Shows the bought card in the hand.
                CA.genere();
            }
            else if (GM.CardInHand[1] == 0)
            {
                GetComponent<Image>().sprite = GM.CardsSprite[0];
                GM.CardInHand[1] = PuzzleEffect;
                PuzzleEffect = 0;
                GM.MyOwner.GetComponent<PlayerNetwork>().Gold.Value = Value - 10;
                CA.genere();
            }
        }
        GM.actualiseCard();
        canvasGroup.alpha = 1f; // On rétablit l'opacité
        canvasGroup.blocksRaycasts = true; // La pičce redevient "interactive"
        onDrag = false;
    }

    public void OnMouseDown()
    {
        if (PuzzleEffect != 0)
        {
            cooldown = Time.time;
            // A PuzzleEffect of 0 marks a sold-out card, so effect n reads CardNameEffect[n-1].
            Rule.text = GM.CardNameEffect[PuzzleEffect-1];
            Effect.SetActive(true);
        }
        Debug.Log("Clic détecté sur : " + gameObject.name);
    }
}
