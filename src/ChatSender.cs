/*
 * Stores the latest text passed to EditMsgBuffer in MsgBuffer, which OnSendMsg checks against an
 * empty string.
 */
using UnityEngine;


/**  채팅 메시지 입력을 받아둔다.
*/
public class ChatSender : MonoBehaviour
{
    string      MsgBuffer ;

    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    // 버튼에 달린 이벤트 핸들러 부분.
    public  void    EditMsgBuffer(string msg)
    {
        MsgBuffer   = msg ;
    }
    public  void    OnSendMsg()
    {
        if (MsgBuffer != string.Empty)
        {
        }
    }
}
