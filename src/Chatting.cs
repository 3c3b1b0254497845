/*
 * Shows a player's name and chat text; each new message replaces the previous one and restarts a
 * seven-second timer that hides it.
 */
using UnityEngine;
using UnityEngine.UI;

public class Chatting : MonoBehaviour
{
    public Text IDText;
    public Text MsgText;
    public void SetID(string ID)
    {
        IDText.text = ID;
        IDText.gameObject.SetActive(true);
    }
    
    public void SetMsg(string Msg)
    {
        MsgText.text = Msg;
        MsgText.gameObject.SetActive(true);
        // Cancelling first restarts the timer, so a message sent 5 seconds after another still
        // stays a full 7 seconds.
        this.CancelInvoke("SetDisable");
        Invoke("SetDisable", 7);
    }

    void SetDisable()
    {
        MsgText.gameObject.SetActive(false);
    }
}
