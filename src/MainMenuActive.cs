/*
 * Shows the main menu by enabling its canvas.
 */
using UnityEngine;

public class MainMenuActive : MonoBehaviour
{
    public Canvas MainMenu;

    private void Awake()
    {
        
    }

    public void ActiveMainMenu()
    {
        MainMenu.enabled = true;
    }
}
