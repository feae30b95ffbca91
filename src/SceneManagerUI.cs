/*
 * Caps the frame rate at 60 and switches between the menu and in-game roots, keeping one active
 * and the other hidden.
 */
using Unity.Netcode;
using UnityEngine;

public class SceneManagerUI : MonoBehaviour
{
    public GameObject Menu;
    public GameObject InGame;
    private void Start()
    {
        Application.targetFrameRate = 60;
    }
    public void OpenMenu()
    {
        Menu.SetActive(true);
        InGame.SetActive(false);
    }

    public void OpenInGame()
    {
        Menu.SetActive(false);
        InGame.SetActive(true);

    }


}
