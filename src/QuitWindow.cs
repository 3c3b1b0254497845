/*
 * Each time the quit dialog is enabled, this sets a green message when the stored "dead" value is
 * 0 or absent, and a red warning otherwise.
 */
using UnityEngine;
using UnityEngine.UI;

public class QuitWindow : MonoBehaviour {
    public Text msgText;

    void OnEnable()
    {
        if(SecurityPlayerPrefs.GetInt("dead", 0) == 0)
        {
            msgText.text = "<color=#00ff00>종료하셔도 레벨이 유지됩니다.</color>" + "\n\n" + "종료하시겠습니까?";
        }
        else
        {
            msgText.text = "<color=#ff0000>생명력 50%이하에서 종료하면 레벨이 반으로 줄어듭니다.</color>" + "\n\n" + "종료하시겠습니까?";
        }
    }
}
