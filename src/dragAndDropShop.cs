using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;

/// <summary>
/// Puzzle shop item: dropping it above y = 300 with at least 7 gold fills the first of the three
/// free puzzle slots and costs 7 gold.
/// </summary>
public class dragAndDropShop : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler

{
    private RectTransform rectTransform;
    private CanvasGroup canvasGroup;
    private Canvas canvas;
    private GameManager GM;
    private bool onDrag;
    public RectTransform PuzzleEmplacement;
    public generatePuzzlePiece gpp;
    public GameObject Effect;
    public TMP_Text Name;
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
        cooldown = Time.time;
    }

    private void Update()
    {
        if (Input.GetMouseButtonDown(0) && Effect.active && cooldown < Time.time - 0.1f)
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
        if (rectTransform.anchoredPosition.y > 300f && GM.MyOwner.GetComponent<PlayerNetwork>().Gold.Value >= 7 && PuzzleEffect!=0)
        {
            // With 9 gold, the buyer is left with 2 after the purchase.
            int Value = GM.MyOwner.GetComponent<PlayerNetwork>().Gold.Value;
            // GM.Puzzle is refreshed before the free-slot search so that it reflects the current
            // placement.
            GM.actualisePuzzle();
            // Si l'emplacement 1 est disponible
            if (GM.Puzzle[0] == 0)
            {
                // PuzzleSprite[0] shows an empty shop item once it has been bought.
                GetComponent<Image>().sprite = GM.PuzzleSprite[0];
                GM.Puzzle[0] = PuzzleEffect;
                PuzzleEffect = 0;
                GM.MyOwner.GetComponent<PlayerNetwork>().Gold.Value = Value - 7;
                // Shows the bought piece among the held pieces.
                gpp.genere();
            }
            // Sinon Si l'emplacement 2 est disponible
            else if (GM.Puzzle[1] == 0)
            {
                GetComponent<Image>().sprite = GM.PuzzleSprite[0];
                GM.Puzzle[1] = PuzzleEffect;
                PuzzleEffect = 0;
                GM.MyOwner.GetComponent<PlayerNetwork>().Gold.Value = Value - 7;
                gpp.genere();
            }
            // Sinon Si l'emplacement 3 est disponible
            else if (GM.Puzzle[2] == 0)
            {
                GetComponent<Image>().sprite = GM.PuzzleSprite[0];
                GM.Puzzle[2] = PuzzleEffect;
                PuzzleEffect = 0;
                GM.MyOwner.GetComponent<PlayerNetwork>().Gold.Value = Value - 7;
                gpp.genere();
            }
        }
        GM.actualisePuzzle();
        canvasGroup.alpha = 1f; // On rétablit l'opacité
        canvasGroup.blocksRaycasts = true; // La pičce redevient "interactive"
        onDrag = false;
    }

    public void OnMouseDown()
    {
        if (PuzzleEffect != 0)//Si PuzzleEffect est différent de 0
        {
            cooldown = Time.time;
            // Name and rule texts share the same 1-based index; an effect of 3 reads entry 2.
            Name.text = GM.NameEffectPuzzle[PuzzleEffect - 1];//Le TMP pour le nom de la pičce enfonction de du PuzzleEffect
            Rule.text = GM.EffectPuzzle[PuzzleEffect-1];//Le TMP pour le texde de la regle de la pičce enfonction de du PuzzleEffect
            Effect.SetActive(true);
        }
        Debug.Log("Clic détecté sur : " + gameObject.name);
    }
}
