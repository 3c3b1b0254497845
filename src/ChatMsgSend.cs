/*
 * Sends typed chat text to the server, shows it above the local player when that player exists,
 * and clears the input field.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChatMsgSend : MonoBehaviour
{
    public InputField inputText;

    public void MsgSend(string _msg)
    {
        CPacketSender.CHAT_MSG_REQ_SEND(_msg);

        if (BattleManager.current.myPlayer != null)
        {
            BattleManager.current.myPlayer.GetComponent<Chatting>().SetMsg(_msg);
        }
        

        inputText.text = string.Empty;
    }
}
