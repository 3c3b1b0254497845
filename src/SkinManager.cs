/*
 * The skin list, skins 0 to 14. SecurityPlayerPrefs "SkinIndex" holds the owned skins, one bit
 * each, and "Equipskin" the one worn. A list button (OnClickSkin) wears an owned skin at once and
 * opens the buy window for one not owned; SkinBuybtn.OnBuy then calls OnSelect and OnBuyClick.
 */
using UnityEngine;

public class SkinManager : MonoBehaviour
{
    public SkinBuybtn BuyWindow;

    int selectIndex;

    public void OnClickSkin(int index)
    {
        selectIndex = index;
        if ((SecurityPlayerPrefs.GetInt("SkinIndex", 0) & (1 << index)) != 0)
            OnSelect();
        else
            BuyWindow.OnActiveBuy(index);
    }

    public void OnSelect()
    {
        SecurityPlayerPrefs.SetInt("Equipskin", selectIndex);
        SecurityPlayerPrefs.Save();
        if (SaveDataMgr.current != null)
            SaveDataMgr.current.SkinState(selectIndex);
    }

    public void OnBuyClick()
    {
        SecurityPlayerPrefs.SetInt("SkinIndex", SecurityPlayerPrefs.GetInt("SkinIndex", 0) | (1 << selectIndex));
        SecurityPlayerPrefs.Save();
        BuyWindow.gameObject.SetActive(false);
    }
}
