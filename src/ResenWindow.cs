/*
 * Window that clears the stored dead flag in exchange for gold equal to the current level, and
 * shows what level the player would otherwise drop to.
 */
using UnityEngine;
using UnityEngine.UI;
public class ResenWindow : MonoBehaviour {

    public Text leveltext;
    public Text BtnPricetext;

	
	/// <summary>
	/// At level 1 the window closes itself and clears the dead flag without charging. Otherwise it
	/// previews the level scaled by 0.6 and rounded, for example LV.10 -&gt; LV.6, and shows the
	/// level as the price.
	/// </summary>
	void OnEnable()
    {
        int iLevel = SecurityPlayerPrefs.GetInt("LV",1);

        if(iLevel==1)
        {
            gameObject.SetActive(false);
            SecurityPlayerPrefs.SetInt("dead", 0);
            return;
        }
        int rlevel = Mathf.RoundToInt(iLevel * 0.6f);
        leveltext.text = "LV."+iLevel+"-> LV." + rlevel;
        BtnPricetext.text = iLevel.ToString();
    }
    public void OnClickResen()
    {
        int iLevel = SecurityPlayerPrefs.GetInt("LV", 1);
        int Gold = SecurityPlayerPrefs.GetInt("Gold", 0);

        // Only the gold and the dead flag are written here; this method does not change the LV
        // value.
        if (Gold >= iLevel)
        {
            SecurityPlayerPrefs.SetInt("Gold", Gold - iLevel);
            SecurityPlayerPrefs.SetInt("dead", 0);
            LobbyMsg.current.OnTextMsg("레벨이 복구 되었습니다!");
            LobbyManager.current.RefreshUI();
            this.gameObject.SetActive(false);
        }else
        {
            LobbyMsg.current.OnTextMsg("금이 부족합니다!");
        }

    }

}
