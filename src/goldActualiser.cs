using UnityEngine;
using TMPro;
public class goldActualiser : MonoBehaviour
{
    private GameManager GM;
    public TMP_Text text;
    // Start is called before the first frame update
    void Start()
    {
        GM = GetComponentInParent<GameManager>();
    }

    // Update is called once per frame
    void Update()
    {
        // Reads the networked gold every frame, so changes to its value show up without an event.
        text.text = GM.MyOwner.GetComponent<PlayerNetwork>().Gold.Value.ToString();
    }
}
