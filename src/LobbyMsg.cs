/*
 * Lobby-wide message box reached through the static current; OnTextMsg activates the message
 * button and sets its text.
 */
using UnityEngine;
using UnityEngine.UI;
public class LobbyMsg : MonoBehaviour {

    public Text msgtex;
    public GameObject Msgbtn;

    public static LobbyMsg current;
    // Use this for initialization
    void Awake()
    {
        // The first instance to wake becomes current; later ones log an error and do not replace
        // it.
        if(current==null)
        {
            current = this;
        }else
        {
            Debug.LogError("Not Single LobbyMsg");
        }
    }


    public void OnTextMsg(string msg)
    {
        Msgbtn.SetActive(true);
        msgtex.text = msg;
    }
}
