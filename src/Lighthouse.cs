using UnityEngine;
using UnityEngine.EventSystems;

public class Lighthouse : MonoBehaviour
{
    private Transform tr;

    void Awake()
    {
        // Cached once so that LateUpdate skips the transform lookup each frame.
        tr = transform;
    }

    void LateUpdate()
    {
        // Keep this rotation in LateUpdate so that the ego-motion sample is not influenced by other scripts in Update.
        tr.Rotate(Vector3.up, Time.deltaTime * 40.0f);
    }
}
