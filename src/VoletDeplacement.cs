/*
 * Slides a UI panel's anchored position between pointA and pointB over duree seconds with
 * smoothstep easing, starting at pointB on Start and on each enable. OpenVolet and CloseVolet run
 * the same coroutine, and enDeplacement makes a call during a running move get ignored rather than
 * queued.
 */
using System.Collections;
using UnityEngine;

public class VoletDeplacement : MonoBehaviour
{
    public RectTransform volet;
    public Vector2 pointA;
    public Vector2 pointB;
    public float duree = 0.5f;

    private bool enDeplacement = false;
    private float t = 0;
    private void Start()
    {
        if(volet != null)
        {
            volet.anchoredPosition = pointB;
        }
    }
    private void OnEnable()
    {
        if(volet != null)
        {
            // Unity stops an object's coroutines when it is deactivated, so a move cut off midway
            // would leave enDeplacement true; resetting it here lets the panel move again.
            enDeplacement = false;
            t = 0;
            volet.anchoredPosition = pointB;
        }
    }
    public void OpenVolet()
    {
        if (!enDeplacement) StartCoroutine(DeplacementAvecEasing(pointA));
    }

    public void CloseVolet()
    {
        if (!enDeplacement) StartCoroutine(DeplacementAvecEasing(pointB));
    }

    private IEnumerator DeplacementAvecEasing(Vector2 targetPos)
    {
        enDeplacement = true;
        t = 0f;

        Vector2 positionInitiale = volet.anchoredPosition;
        Vector2 positionFinale = targetPos;

        while (t < 1f)
        {
            t += Time.deltaTime / duree;
            float easedT = Mathf.SmoothStep(0f, 1f, t);
            volet.anchoredPosition = Vector2.Lerp(positionInitiale, positionFinale, easedT);
            yield return null;
        }

        volet.anchoredPosition = positionFinale;
        enDeplacement = false;
    }
}
