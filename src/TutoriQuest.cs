/*
 * Advances a tutorial dialogue one line per click from the parallel IDTxtArray and msgTxtArray. On
 * the click after the last line, it loads build scene 1.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class TutoriQuest : MonoBehaviour {
    public GameObject Winobj;

    public Text IDText;
    public Text MsgText;

    int TalkCount = 0;

    public string[] IDTxtArray;
    public string[] msgTxtArray;

    public GameObject RewardObj;

    public void ActiveWindow()
    {
        Winobj.SetActive(true);
        OnClick();
    }

    public void OnClick()
    {
        if (TalkCount == msgTxtArray.Length)
        {
            SceneManager.LoadScene(1);
            return;
        }

        IDText.text = IDTxtArray[TalkCount];
        MsgText.text = msgTxtArray[TalkCount];

        ++TalkCount;
        // TalkCount equals 7 only once, right after the seventh line is shown, so the reward
        // object opens and stored Gold rises by 9 a single time.
        if(RewardObj != null && TalkCount == 7)
        {
            RewardObj.SetActive(true);

            int gold = SecurityPlayerPrefs.GetInt("Gold", 0);
            gold += 9;

            SecurityPlayerPrefs.SetInt("Gold", gold);
        }
    }
}
