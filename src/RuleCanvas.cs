/*
 * Shows the three rules the host chose and lays them out. On enable it hides every RuleObject,
 * resets its local position, and activates the entries indexed by the host's SelectARuleR1 to R3
 * values. Each frame it eases every object tagged "Rule" into a row centred on this object.
 */
using UnityEngine;

public class RuleCanvas : MonoBehaviour
{
    public float OffsetX_ = 2.7f;
    public float ExtraX;
    public float ExtraY;
    GameObject[] Rules;
    int NumberOfRules;
    bool isScoreMenu;
    public GameManager GM;
    public GameObject[] RuleObject;
    private void OnEnable()
    {
        foreach (GameObject GO in RuleObject)
        {
            GO.SetActive(false);
            // Resetting local positions makes shown rules slide into the row from the parent's
            // origin each time the canvas opens.
            GO.transform.localPosition = Vector3.zero;
        }
        // If two selections share an index, the same object is activated twice and only two rules
        // appear.
        RuleObject[GM.HostPlayer.GetComponent<HostGameManager>().SelectARuleR1.Value].SetActive(true);
        RuleObject[GM.HostPlayer.GetComponent<HostGameManager>().SelectARuleR2.Value].SetActive(true);
        RuleObject[GM.HostPlayer.GetComponent<HostGameManager>().SelectARuleR3.Value].SetActive(true);

    }
    void Update()
    {
        Rules = GameObject.FindGameObjectsWithTag("Rule");
        int index = 0;
        NumberOfRules = Rules.Length;
        foreach (GameObject GO in Rules)
        {
            RecenterWithDelay(GO, index);
            index++;
        }
    }
    void RecenterWithDelay(GameObject GO, int index)
    {
        Vector3 newPos;
        if (isScoreMenu)
        {
            newPos = new Vector3(-15, -.5f, 0);

            GO.transform.position = Vector3.Lerp(GO.transform.position, newPos, 10 * Time.deltaTime);
        }
        else
        {

            // With 3 rules and OffsetX_ 2.7 the half-width is 2.7, so the slots sit at x-2.7, x
            // and x+2.7 before ExtraX.
            float newPosRuleWidth = ((NumberOfRules - 1) * OffsetX_) / 2;

            float newPosUIWidth = (index) * OffsetX_;
            Vector3 centerPosition = new Vector3(transform.position.x + newPosUIWidth - newPosRuleWidth + ExtraX, transform.position.y + ExtraY, 0);

            // This moves a fraction of the remaining gap each frame, about a sixth at 60 fps.
            GO.transform.position = Vector3.Lerp(GO.transform.position, centerPosition, 10 * Time.deltaTime);
        }
    }
}
