/*
 * The lobby's money display: RefreshUI shows the gold and iron the player has. On entering the
 * lobby after a game that ended under half HP (the "dead" flag), it opens the ResenWindow.
 */
using UnityEngine;
using UnityEngine.UI;

public class LobbyManager : MonoBehaviour
{
    public static LobbyManager current;

    public Text GoldText;
    public Text IronText;
    public GameObject ResenWin;

    void Awake()
    {
        if (current == null)
            current = this;
    }

    void Start()
    {
        RefreshUI();
        if (SecurityPlayerPrefs.GetInt("dead", 0) == 1)
            ResenWin.SetActive(true);
    }

    public void RefreshUI()
    {
        GoldText.text = SecurityPlayerPrefs.GetInt("Gold", 0).ToString();
        IronText.text = SecurityPlayerPrefs.GetInt("Iron", 0).ToString();
    }
}
