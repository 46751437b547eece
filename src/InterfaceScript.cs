/*
 * Registers itself in Scripts on Awake and shows the end-game panel on EndGame.
 */
using UnityEngine;

public class InterfaceScript : MonoBehaviour
{
    public GameObject endGamePanel;

    void Awake()
    {
        Scripts.interfaceScript = this;
    }

    public void EndGame()
    {
        endGamePanel.SetActive(true);
    }
}
