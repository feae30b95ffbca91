/*
 * Each frame it gathers every object tagged "Player", shows their count unless the score-menu flag
 * is set, fixes their scale, and eases them into a horizontal row centred on this object.
 * initialise_Player separately names them "1", "2", and so on, in the order the tag search
 * returns.
 */
using TMPro;
using UnityEngine;

public class PlayerCanvas : MonoBehaviour
{
    public TMP_Text playerNumberTXT;
    public float OffsetX_ = 2.7f;
    public float ExtraX;
    public float ExtraY;
    GameObject[] Players;
    int NumberOfPlayers;
    bool isScoreMenu;
    void Start()
    {

    }


    void Update()
    {
        // The search runs every frame, so players that join or leave are picked up and the row
        // closes up without extra calls.
        Players = GameObject.FindGameObjectsWithTag("Player");
        int index = 0;
        NumberOfPlayers = Players.Length;
        if (!isScoreMenu)
        {
            playerNumberTXT.text = NumberOfPlayers.ToString();
        }
        foreach (GameObject GO in Players)
        {
            GO.GetComponent<Transform>().localScale = new Vector3(.43f, .43f, .43f);
            RecenterWithDelay(GO, index);
            index++;
        }
    }

    public void initialise_Player()
    {
        Players = GameObject.FindGameObjectsWithTag("Player");
        int index = 1;
        NumberOfPlayers = Players.Length;
        foreach (GameObject GO in Players)
        {
            GO.name = index.ToString();
            index++;
        }
    }

    void RecenterWithDelay(GameObject GO,int index)
    {
        Vector3 newPos;
        if (isScoreMenu)
        {
            newPos = new Vector3(-15, -.5f, 0);

            GO.transform.position = Vector3.Lerp(GO.transform.position, newPos, 10 * Time.deltaTime);
        }
        else
        {

            // This is half the row's width, so the slots centre on this object. With 3 players and
            // OffsetX_ 2.7 it is 2.7, which puts indices 0, 1 and 2 at x-2.7, x and x+2.7, plus
            // ExtraX.
            float newPosPlayerWidth = ((NumberOfPlayers - 1) * OffsetX_) / 2;
         
            float newPosUIWidth = (index) * OffsetX_;
            Vector3 centerPosition = new Vector3(transform.position.x + newPosUIWidth - newPosPlayerWidth + ExtraX, transform.position.y + ExtraY, 0);

            // A factor of 10*deltaTime covers about a sixth of the remaining distance per frame at
            // 60 fps. Lerp clamps the factor, so it snaps to the target once the factor reaches 1.
            GO.transform.position = Vector3.Lerp(GO.transform.position, centerPosition, 10 * Time.deltaTime);
        }
    } 
}
