/*
 * Slides a panel between its starting local position and that position plus targetOffset, and each
 * ToggleVolet call reverses the direction with a smoothed coroutine animation. While the shared
 * GameManager's ruleRoundValue is 13, the lock object is shown and toggling does nothing.
 * Re-enabling the object snaps it back to the closed position.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DiceBoxOpen : MonoBehaviour
{
    public Vector3 targetOffset = new Vector3(300, 0, 0);
    public float animationDuration = 0.5f;

    private Vector3 initialPosition;
    private Vector3 targetPosition;
    private bool isOpen = false;
    private bool isAnimating = false;
    public GameManager GM;
    public GameObject lockGO;

    void Awake()
    {
        // Captured once in Awake, which runs before the first OnEnable; OnEnable resets to this
        // value.
        initialPosition = transform.localPosition;
        targetPosition = initialPosition + targetOffset;
        lockGO.SetActive(false);
    }

    void OnEnable()
    {
        // Reset position chaque fois que l'objet est réactivé
        transform.localPosition = initialPosition;
        isAnimating = false;
        isOpen = false;
    }

    public void Update()
    {
        if (GM.ruleRoundValue == 13)
        {
            lockGO.SetActive(true);
        }
        else
        {
            lockGO.SetActive(false);
        }
    }

    public void ToggleVolet()
    {
        if (GM.ruleRoundValue == 13)
        {
            return;
        }
        // A press during a running animation is ignored, so isOpen cannot flip twice for one
        // movement.
        if (isAnimating) return;

        isAnimating = true;
        // The destination is chosen before isOpen flips below, so a closed panel heads to
        // targetPosition: with the initial position (0,0,0) and the default offset, that is
        // (300,0,0).
        Vector3 destination = isOpen ? initialPosition : targetPosition;
        StartCoroutine(AnimateVolet(destination));
        isOpen = !isOpen;
    }

    private System.Collections.IEnumerator AnimateVolet(Vector3 destination)
    {
        float elapsedTime = 0f;
        // Starting from the current position rather than a fixed end keeps the motion continuous.
        Vector3 startPosition = transform.localPosition;

        while (elapsedTime < animationDuration)
        {
            elapsedTime += Time.deltaTime;
            float progress = elapsedTime / animationDuration;
            progress = Mathf.SmoothStep(0f, 1f, progress); // Rendre le mouvement plus doux

            transform.localPosition = Vector3.Lerp(startPosition, destination, progress);
            yield return null;
        }

        // Also covers an animationDuration of zero or less, where the loop body never runs and the
        // panel jumps straight to its destination.
        transform.localPosition = destination;
        isAnimating = false;
    }
}
