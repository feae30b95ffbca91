/*
 * Lets a UI puzzle piece be dragged among three slots. While GM.changePuzzle is set, dragging
 * across a slot's zone swaps slot numbers with the sibling piece that holds that slot. When
 * released, the piece eases back to its slot. In the shop, dropping a piece that has an effect far
 * enough right sells it: this clears its GM.Puzzle entry and adds one gold. Clicking a piece that
 * has an effect shows its name and rule.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;

public class DragAndDrop : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    RectTransform rectTransform;
    CanvasGroup canvasGroup;
    Canvas canvas;

    public int PuzzleNB;
    /// <summary>
    /// 0 means no effect; any other value minus 1 indexes GM's effect name and rule arrays.
    /// </summary>
    public int PuzzleEffect;

    public RectTransform[] PuzzleEmplacement; // 0=gauche, 1=milieu, 2=droite

    public DragAndDrop[] otherPuzzle;

    private GameManager GM;

    private bool onDrag = false;

    public bool OnShop = false;

    public GameObject Effect;
    public TMP_Text Name;
    public TMP_Text Rule;
    /// <summary>
    /// Holds the time the effect panel was opened, so the click that opened it can be ignored.
    /// </summary>
    float cooldown;

    void Awake()
    {
        rectTransform = GetComponent<RectTransform>();
        canvasGroup = GetComponent<CanvasGroup>();
        canvas = GetComponentInParent<Canvas>();
        GM = GetComponentInParent<GameManager>();
    }

    public void Update()
    {
        // The 0.1 s guard stops the same click that opened the panel in OnMouseDown from closing
        // it at once.
        if (Input.GetMouseButtonDown(0) && Effect.active && cooldown < Time.time - 0.1f)
        {
            Effect.SetActive(false);
        }
        if (!onDrag)
        {
            // Moves 30% of the remaining distance each frame, so the easing speed depends on frame
            // rate.
            rectTransform.anchoredPosition = Vector3.Lerp(rectTransform.anchoredPosition, PuzzleEmplacement[PuzzleNB].anchoredPosition, .3f);
        }
        else
        {
            if (GM.changePuzzle)
            {
                // Slot 0's zone is anything left of its x + 25, and slots 1 and 2 each span x - 12
                // to x + 25. With slot 1 at x = 100, a piece dragged to 110 takes slot 1, and the
                // piece that held slot 1 gets this piece's old number.
                if (rectTransform.anchoredPosition.x < PuzzleEmplacement[0].anchoredPosition.x + 25 && PuzzleNB != 0)
                {
                    foreach (DragAndDrop i in otherPuzzle)
                    {
                        if (i.PuzzleNB == 0)
                        {
                            i.PuzzleNB = PuzzleNB;
                        }
                    }
                    PuzzleNB = 0;
                }
                if (rectTransform.anchoredPosition.x > PuzzleEmplacement[1].anchoredPosition.x - 12 && rectTransform.anchoredPosition.x < PuzzleEmplacement[1].anchoredPosition.x + 25 && PuzzleNB != 1)
                {
                    foreach (DragAndDrop i in otherPuzzle)
                    {
                        if (i.PuzzleNB == 1)
                        {
                            i.PuzzleNB = PuzzleNB;
                        }
                    }
                    PuzzleNB = 1;
                }
                if (rectTransform.anchoredPosition.x > PuzzleEmplacement[2].anchoredPosition.x - 12 && rectTransform.anchoredPosition.x < PuzzleEmplacement[2].anchoredPosition.x + 25 && PuzzleNB != 2)
                {
                    foreach (DragAndDrop i in otherPuzzle)
                    {
                        if (i.PuzzleNB == 2)
                        {
                            i.PuzzleNB = PuzzleNB;
                        }
                    }
                    PuzzleNB = 2;
                }
            }
        }
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        onDrag = true;
        canvasGroup.alpha = .6f;
        // Turning raycasts off lets pointer events reach whatever lies under the piece while it is
        // dragged.
        canvasGroup.blocksRaycasts = false;
    }

    public void OnDrag(PointerEventData eventData)
    {
        // Converts the pointer into the parent's local space; if the conversion fails, the piece
        // keeps its last position.
        if (RectTransformUtility.ScreenPointToLocalPointInRectangle(transform.parent as RectTransform, eventData.position, canvas.worldCamera, out Vector2 localPos))
        {
            rectTransform.anchoredPosition = localPos;
        }
        Effect.SetActive(false);
        Debug.Log("je drag");
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (OnShop)
        {
            // Slot index 3 is the sell spot, so PuzzleEmplacement needs at least four entries when
            // OnShop is set.
            if ( PuzzleEffect != 0 && rectTransform.anchoredPosition.x > PuzzleEmplacement[3].anchoredPosition.x - 12)
            {
                GetComponent<Image>().sprite = GM.PuzzleSprite[0];
                for (int i = 0; i < 3; i++)
                {
                    if (PuzzleNB == 0)
                    {
                        GM.Puzzle[0] = 0;
                    }
                    else if (PuzzleNB == 1)
                    {
                        GM.Puzzle[1] = 0;
                    }
                    else if (PuzzleNB == 2)
                    {
                        GM.Puzzle[2] = 0;
                    }

                }
                PuzzleEffect = 0;
                GM.MyOwner.GetComponent<PlayerNetwork>().Gold.Value += 1;
                rectTransform.anchoredPosition = PuzzleEmplacement[PuzzleNB].anchoredPosition;
            }
        }
        canvasGroup.alpha = 1f;
        canvasGroup.blocksRaycasts = true;
        onDrag = false;
    }

    public void OnMouseDown()
    {
        if (PuzzleEffect != 0)
        {
            cooldown = Time.time;
            Name.text = GM.NameEffectPuzzle[PuzzleEffect - 1];
            Rule.text = GM.EffectPuzzle[PuzzleEffect - 1];
            Effect.SetActive(true);
        }
        Debug.Log("Clic détecté sur : " + gameObject.name);
    }
}
