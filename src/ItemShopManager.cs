/*
 * Sells item boxes for Iron. OnBuyClick looks up a box price, deducts it and saves, then starts a
 * game through StartMainCam.BuyItemGameStart with the same index.
 */
using UnityEngine;

public class ItemShopManager : MonoBehaviour
{
    public StartMainCam Startmana;
    /// <summary>
    /// Boxes 1 to 4 cost 15, 30, 100 and 160; any other index gets 10000.
    /// </summary>
    int GetPriceItemBox(int Index)
    {
        switch (Index)
        {
            case 1:
                return 15;
            case 2:
                return 30;
            case 3:
                return 100;
            case 4:
                return 160;
            default:
                return 10000;
        }
    }

    public void OnBuyClick(int Index)
    {
        int Money = SecurityPlayerPrefs.GetInt("Iron", 0);
        int BoxMoney = GetPriceItemBox(Index);
        // An exact amount is enough: with 30 Iron, box 2 leaves 0. With less, only the message
        // appears.
        if (BoxMoney <= Money)
        {
            Money -= BoxMoney;
            SecurityPlayerPrefs.SetInt("Iron", Money);
            SecurityPlayerPrefs.Save();
            LobbyMsg.current.OnTextMsg("구매 성공!");
            LobbyManager.current.RefreshUI();
            Startmana.BuyItemGameStart(Index);
        }
        else
        {
            LobbyMsg.current.OnTextMsg("돈이 부족합니다!");
        }
    }
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
