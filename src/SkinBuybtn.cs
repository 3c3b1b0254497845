/*
 * Purchase dialog for skins. OnActiveBuy remembers the chosen index, opens the dialog and shows
 * the price from indexToPrice. OnBuy later charges that price in Iron and, if the balance is
 * enough, has SkinManager select and buy the skin, then refreshes the lobby and shows a message.
 */
using UnityEngine;
using UnityEngine.UI;
public class SkinBuybtn : MonoBehaviour {

    public Text priceText;
    /// <summary>
    /// Set only by OnActiveBuy, so calling OnBuy without a prior OnActiveBuy charges for index 0.
    /// </summary>
    int selectIndex;

    public AudioSource audio;
    public SkinManager skinmanager;

    public void OnBuy()
    {
        int HaveIron = SecurityPlayerPrefs.GetInt("Iron",0);
        int price = indexToPrice(selectIndex);
        // Iron is deducted and saved before SkinManager is told, and the sound plays only when the
        // purchase succeeds.
        if(price<=HaveIron)
        {
            HaveIron -= price;
            SecurityPlayerPrefs.SetInt("Iron", HaveIron);
            SecurityPlayerPrefs.Save();

            skinmanager.OnSelect();
            skinmanager.OnBuyClick();
            LobbyManager.current.RefreshUI();
            LobbyMsg.current.OnTextMsg("구매 성공!");
            audio.Play();
        }else
        {
            LobbyMsg.current.OnTextMsg("돈이 부족합니다!");
        }
        
    }

    /// <summary>
    /// Fixed prices for skins 0 to 14: index 0 costs 1, and any index outside that range costs
    /// 3000, the same as skin 14.
    /// </summary>
    int indexToPrice(int index)
    {
        switch (index)
        {

            case 0:
                return 1;
            case 1:
                return 15;
            case 2:
                return 40;
            case 3:
                return 80;
            case 4:
                return 150;
            case 5:
                return 230;
            case 6:
                return 350;
            case 7:
                return 500;
            case 8:
                return 700;
            case 9:
                return 880;
            case 10:
                return 1300;
            case 11:
                return 1600;
            case 12:
                return 2000;
            case 13:
                return 2500;
            case 14:
                return 3000;
        }
        return 3000;

    }
    public void OnActiveBuy(int index)
    {
        selectIndex = index;
        gameObject.SetActive(true);
        int price = indexToPrice(index);
        priceText.text = price.ToString();
    }


    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
