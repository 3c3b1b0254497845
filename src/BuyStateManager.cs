/*
 * Shows and sells upgrades for four stats whose levels are stored under the PSTR, PHEA, PMAN and
 * PLUK keys, paid for with the stored Iron count. RefreshMenu reads all four levels and the Iron
 * balance, prints each level, looks up its next price in UpgradePrice, and shows an upgrade button
 * only where the balance covers that price. OnClickUp reads the same keys again instead of the
 * displayed values, deducts the price, raises the level, and then redraws this menu and the lobby.
 */
using UnityEngine;
using UnityEngine.UI;

public class BuyStateManager : MonoBehaviour {
    /// <summary>
    /// PointText, PriceText and UpBtn are indexed by the same slot 0 to 3, in the order STR, HEA,
    /// MAN, LUK used by RefreshMenu and IndexToString, so each needs at least four entries.
    /// </summary>
    public Text[] PointText;
    public Text[] PriceText;
    public GameObject[] UpBtn;
    public AudioSource audio;
    /// <summary>
    /// Maps the current level to the Iron cost of the next level by table lookup rather than by
    /// formula: level 0 costs 5, level 10 costs 110 and level 50 costs 2230. Any other value,
    /// including a negative one, falls to 3000.
    /// </summary>
    public int UpgradePrice(int level)
    {
        switch(level)
        {
            case 0:
                return 5;
            case 1:
                return 10;
            case 2:
                return 15;
            case 3:
                return 20;
            case 4:
                return 30;
            case 5:
                return 40;
            case 6:
                return 50;
            case 7:
                return 65;
            case 8:
                return 80;
            case 9:
                return 95;
            case 10:
                return 110;
            case 11:
                return 130;
            case 12:
                return 150;
            case 13:
                return 170;
            case 14:
                return 190;
            case 15:
                return 210;
            case 16:
                return 240;
            case 17:
                return 270;
            case 18:
                return 300;
            case 19:
                return 330;
            case 20:
                return 360;
            case 21:
                return 390;
            case 22:
                return 410;
            case 23:
                return 450;
            case 24:
                return 490;
            case 25:
                return 530;
            case 26:
                return 570;
            case 27:
                return 610;
            case 28:
                return 660;
            case 29:
                return 710;
            case 30:
                return 750;
            case 31:
                return 770;
            case 32:
                return 810;
            case 33:
                return 860;
            case 34:
                return 910;
            case 35:
                return 980;
            case 36:
                return 1050;
            case 37:
                return 1120;
            case 38:
                return 1190;
            case 39:
                return 1260;
            case 40:
                return 1330;
            case 41:
                return 1410;
            case 42:
                return 1490;
            case 43:
                return 1570;
            case 44:
                return 1650;
            case 45:
                return 1740;
            case 46:
                return 1830;
            case 47:
                return 1930;
            case 48:
                return 2030;
            case 49:
                return 2130;
            case 50:
                return 2230;
            default:
                return 3000;
        }
    }

    /// <summary>
    /// Redraws each time the menu object is enabled, so prices and buttons reflect Iron gained
    /// while it was hidden.
    /// </summary>
    void OnEnable()
    {
        RefreshMenu();
    }
    void RefreshMenu()
    {

        // The slot order here must match IndexToString, because a purchase finds its key there
        // while the display reads it from this array.
        int[] State = new int[4];
        State[0] = SecurityPlayerPrefs.GetInt("PSTR", 0);
        State[1] = SecurityPlayerPrefs.GetInt("PHEA", 0);
        State[2] = SecurityPlayerPrefs.GetInt("PMAN", 0);
        State[3] = SecurityPlayerPrefs.GetInt("PLUK", 0);

        int HaveIron = SecurityPlayerPrefs.GetInt("Iron",0);

        int DataPrice = 0;
        for (int i=0;i<4;i++)
        {
            PointText[i].text = State[i].ToString();
            
            // Levels above 50 show MAX with the button hidden and no price. Level 50 itself is
            // still priced at 2230 and can be bought once more, which reaches 51.
            if(State[i]>50)
            {
                if(State[i]>51)
                {
                    SecurityPlayerPrefs.SetInt(IndexToString(i),1);
                }
                UpBtn[i].SetActive(false);
                PriceText[i].text = "MAX";
                continue;
            }
            DataPrice = UpgradePrice(State[i]);
            PriceText[i].text = DataPrice.ToString();

            // Example: with 100 Iron, a stat at level 9 costs 95, so its button shows; at level 10
            // the price is 110 and the button is hidden.
            if(HaveIron>= DataPrice)
            {
                UpBtn[i].SetActive(true);
            }else
            {
                UpBtn[i].SetActive(false);
            }

        }
       
    }
    /// <summary>
    /// Turns a slot number into its stored key; any number other than 0 to 3 gives "n".
    /// </summary>
    string IndexToString(int index)
    {
        switch (index)
        {
            case 0:
                return "PSTR";
            case 1:
                return "PHEA";
            case 2:
                return "PMAN";
            case 3:
                return "PLUK";
        }
        return "n";
    }

    /// <summary>
    /// Bound to an upgrade button with its slot index. It checks the stored balance again itself
    /// and spends nothing if that balance is short.
    /// </summary>
    public void OnClickUp(int index)
    {
        int HaveIron = SecurityPlayerPrefs.GetInt("Iron", 0);
        int State = SecurityPlayerPrefs.GetInt(IndexToString(index), 0);
        int DataPrice = UpgradePrice(State);
        if (HaveIron >= DataPrice)
        {
            SecurityPlayerPrefs.SetInt("Iron", HaveIron - DataPrice);
            // The level is written after the deduction. RefreshMenu then redraws prices and
            // buttons, and the lobby manager refreshes its own display.
            SecurityPlayerPrefs.SetInt(IndexToString(index), State + 1);
            SecurityPlayerPrefs.Save();
            RefreshMenu();
            LobbyManager.current.RefreshUI();
        }
        // The sound plays on every click, whether or not the purchase went through.
        audio.Play();
    }
    // Update is called once per frame
    void Update () {
	
	}
}
