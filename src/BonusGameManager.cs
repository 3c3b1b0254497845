/*
 * Shows the current Iron and experience bonus percentages and sells an extra bonus of each for 8
 * gold, keeping every flag in SecurityPlayerPrefs. Each refresh starts both rates at 100 and adds
 * 50 for each flag that is set, and a buy button is hidden once its extra flag is set. A purchase
 * takes the gold, sets the flag, and then refreshes the lobby and this panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class BonusGameManager : MonoBehaviour
{
    public Text EffectText;
    public GameObject ExpBtn;
    public GameObject IronBtn;
    void OnRefresh()
    {
        ExpBtn.SetActive(true);
        IronBtn.SetActive(true);

        // Example: with apExp and apExpEx both set, the rate is 100 + 50 + 50 = 200%.
        int ExpRat = 100;
        int IronRat = 100;

        if (SecurityPlayerPrefs.GetInt("apExp", 0) == 1)
        {
            ExpRat += 50;
        }
        if (SecurityPlayerPrefs.GetInt("apExpEx", 0) == 1)
        {
            ExpRat += 50;
            ExpBtn.SetActive(false);
        }
        if (SecurityPlayerPrefs.GetInt("apIron", 0) == 1)
        {
            IronRat += 50;
        }
        if (SecurityPlayerPrefs.GetInt("apIronEx", 0) == 1)
        {
            IronRat += 50;
            IronBtn.SetActive(false);
        }

        EffectText.text = "은괴    " + IronRat + "%\n경험치 " + ExpRat + "%";
    }

    private void OnEnable()
    {
        OnRefresh();
    }

    public void AddExpBuy()
    {
        int Gold = SecurityPlayerPrefs.GetInt("Gold", 0);
        // With less than 8 gold nothing is stored and only a message is shown.
        if (Gold >= 8)
        {
            SecurityPlayerPrefs.SetInt("Gold", Gold - 8);
            LobbyMsg.current.OnTextMsg("추가 경험치 +150% !");
            SecurityPlayerPrefs.SetInt("apExpEx", 1);
            LobbyManager.current.RefreshUI();
            OnRefresh();
        }
        else
        {
            LobbyMsg.current.OnTextMsg("금이 부족합니다!");
        }
    }

    public void AddIronBuy()
    {
        int Gold = SecurityPlayerPrefs.GetInt("Gold", 0);
        if (Gold >= 8)
        {
            SecurityPlayerPrefs.SetInt("Gold", Gold - 8);
            LobbyMsg.current.OnTextMsg("추가 은괴 +150% !");
            SecurityPlayerPrefs.SetInt("apIronEx", 1);
            LobbyManager.current.RefreshUI();
            OnRefresh();
        }
        else
        {
            LobbyMsg.current.OnTextMsg("금이 부족합니다!");
        }
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
