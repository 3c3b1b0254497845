/*
 * Shows the msgArray entries in msgtext one at a time every five seconds, starting at once and
 * wrapping to the first entry after the last.
 */
using UnityEngine;
using UnityEngine.UI;

public class NPCMsg : MonoBehaviour {

    public string[] msgArray;

    int index = 0;

    public Text msgtext;

	void Start () {
        InvokeRepeating("Onmsg", 0.0f, 5.0f);
    }

    void Onmsg()
    {
        msgtext.text = msgArray[index];
        index += 1;

        if(msgArray.Length <= index)
        {
            index = 0;
        }
    }
}
