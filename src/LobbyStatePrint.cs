/*
 * Lobby panel that prints the stored level, experience, rank and ID. OnRefresh reads the LV, EXP,
 * MyRank and ID values and gets the experience needed at the current level from GetMaxExp. It then
 * fills the slider and the percentage text. Start calls it once, and it is public so it can be
 * called again after the stored values change.
 */
using UnityEngine;
using UnityEngine.UI;
public class LobbyStatePrint : MonoBehaviour {

    public Text LevelText;
    public Text RankText;
    public Text ExpText;
    public Text IDText;
    public Slider ExpSlider;

    /// <summary>
    /// Experience needed at each level: a table covers levels 1 to 30, then bands follow of 2000 up
    /// to level 35, 4000 up to 40, 7000 up to 45 and 10000 beyond. Zero and negative levels also
    /// land in default and get 2000.
    /// </summary>
    public int GetMaxExp(int iLevel)
    {
        switch (iLevel)
        {
            case 1:
                return 7;
            case 2:
                return 15;
            case 3:
                return 40;
            case 4:
                return 55;
            case 5:
                return 65;
            case 6:
                return 80;
            case 7:
                return 90;
            case 8:
                return 105;
            case 9:
                return 115;
            case 10:
                return 130;//10
            case 11:
                return 140;
            case 12:
                return 150;
            case 13:
                return 170;
            case 14:
                return 190;
            case 15:
                return 210;
            case 16:
                return 230;
            case 17:
                return 250;
            case 18:
                return 270;
            case 19:
                return 290;
            case 20:
                return 310;
            case 21:
                return 330;
            case 22:
                return 360;
            case 23:
                return 390;
            case 24:
                return 420;
            case 25:
                return 550;
            case 26:
                return 680;
            case 27:
                return 710;
            case 28:
                return 800;
            case 29:
                return 900;
            case 30:
                return 1000;
            default:
                if (iLevel <= 35)
                    return 2000;
                if (iLevel <= 40)
                    return 4000;
                if (iLevel <= 45)
                    return 7000;
                return 10000;

        }
    }

    public void RankUpdate()
    {
        int Rank = SecurityPlayerPrefs.GetInt("MyRank", 0);
        // A stored rank of 0, which is also the default when nothing is stored, counts as unranked
        // and shows a separate message.
        if (Rank == 0)
        {
            RankText.text = "랭킹 미등록";
        }
        else
        {
            RankText.text = "랭킹 " + Rank + "위";
        }
    }
	// Use this for initialization
	void Start () {
        OnRefresh();

    }

    public void OnRefresh()
    {
        RankUpdate();
        int iLevel = SecurityPlayerPrefs.GetInt("LV", 1);
        LevelText.text = "LV." + iLevel;

        // These are floats so that the division below is not integer division: 20 of 40 gives 0.5
        // and prints "EXP 50.00%".
        float MaxExp = GetMaxExp(iLevel);
        float Expin = SecurityPlayerPrefs.GetInt("EXP", 0);

        ExpSlider.maxValue = MaxExp;
        ExpSlider.value = Expin;

        Expin = Expin/MaxExp;
        ExpText.text = string.Format("EXP {0:F2}%",  Expin*100);

        IDText.text = SecurityPlayerPrefs.GetString("ID", "???");
    }
	
}
