/*
 * Every frame, labels this object's text with "J" plus the watched object's name when that name is
 * "1" through "6", else with "S".
 */
using UnityEngine;
using TMPro;

public class DebuggerJoueur : MonoBehaviour
{

    public GameObject Joueur;

    // Update is called once per frame
    void Update()
    {
        if (Joueur.name == ("1") || Joueur.name == ("2") || Joueur.name == ("3") || Joueur.name == ("4") || Joueur.name == ("5") || Joueur.name == ("6"))
        {
            GetComponent<TMP_Text>().text = ("J" + Joueur.name);
        }
        else
        {
            GetComponent<TMP_Text>().text = ("S");
        }

    }
}
