/*
 * Two on-screen message lines that fade in when set and fade out after a timeout. Each has a flag
 * that Update uses to lerp the text colour. It moves toward white or orange at twice delta time,
 * and toward clear at delta time. Each setter raises its flag and restarts a delayed Invoke that
 * lowers it.
 */
using UnityEngine;
using UnityEngine.UI;

public class InfoMsgManager : MonoBehaviour
{
    public static InfoMsgManager current;
    public Text msgtex;
    public Text msgtex2;
    private bool IsActiveText;
    private bool IsActiveText2;


    void Awake()
    {
        if (current == null)
        {
            current = this;
        }
        else
        {
            Debug.LogError("Not Single InfoMsgManager");
        }
    }
    void Update()
    {
        if (IsActiveText)
        {
            // The lerp never fully reaches its goal colour; alpha only approaches the target.
            msgtex.color =Color.Lerp(msgtex.color, Color.white, Time.deltaTime * 2.0f);
        }
        else
        {
            msgtex.color = Color.Lerp(msgtex.color, Color.clear, Time.deltaTime);
        }
        if (IsActiveText2)
        {
            msgtex2.color = Color.Lerp(msgtex2.color, new Color(1f, 0.52f, 0.3f), Time.deltaTime * 2.0f);
        }
        else
        {
            msgtex2.color = Color.Lerp(msgtex2.color, Color.clear, Time.deltaTime);
        }
    }
    public void DieMsg(string KillName, string DieName)
    {
        string msg = string.Empty;

        // KillName must not be null, since Equals is called on it. When the two names match, the
        // solo-death message is shown instead of the kill message.
        if (!KillName.Equals(DieName))
        {
            msg = KillName + "님이 " + DieName + "님을 죽였습니다.";
        }
        else
        {
            msg = DieName + "님이 혼자 쓸쓸하게 죽었습니다.";
        }

        msgtex2.text = msg;
        IsActiveText2 = true;
        // Cancelling first restarts the 6 second window on each new message. Invoke works by
        // method name, so renaming DisActive2 or DisActive breaks the timeouts.
        CancelInvoke("DisActive2");
        Invoke("DisActive2", 6.0f);
    }
    public void OnTextMsg2(string msg)
    {
        msgtex2.text = msg;
        IsActiveText2 = true;
        CancelInvoke("DisActive2");
        Invoke("DisActive2", 6.0f);
    }
    void DisActive2()
    {
        IsActiveText2 = false;
    }
    public void OnTextMsg(string msg)
    {
        msgtex.text = msg;
        IsActiveText = true;
        CancelInvoke("DisActive");
        Invoke("DisActive", 2.0f);
    }
    void DisActive()
    {
        IsActiveText = false;
    }
}
