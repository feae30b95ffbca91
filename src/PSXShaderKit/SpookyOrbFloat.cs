/*
 * Makes an object bob between two heights while spinning about its vertical axis.
 */
using UnityEngine;

namespace PSXShaderKit
{
    public class SpookyOrbFloat : MonoBehaviour
    {
        [SerializeField] private float MinHeight;
        [SerializeField] private float MaxHeight;
        [SerializeField] private float RotationSpeed;

        private void Update()
        {
            // The sine is mapped from -1..1 to 0..1, giving one full bob about every 9.7 seconds.
            float transDistance = Mathf.Lerp(MinHeight, MaxHeight, (Mathf.Sin(Time.time * 0.65f) + 1.0f) * 0.5f);
            transform.position = new Vector3(transform.position.x, transDistance, transform.position.z);

            transform.Rotate(new Vector3(0, RotationSpeed * Time.deltaTime, 0));
        }
    }
}
