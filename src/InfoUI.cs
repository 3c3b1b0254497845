/*
 * Battle HUD that copies the local player's HP, mana, cold, level and experience into sliders and
 * texts on each FixedUpdate. It shows the stored ID once at start. Until BattleManager supplies a
 * player, it only empties the HP bar.
 */
using UnityEngine;
using UnityEngine.UI;

public class InfoUI : MonoBehaviour {

    MyPlayer PlayerState;

    public Slider HpSlider;
    public Text HpText;

    public Slider MpSlider;
    public Text MpText;

    public Slider ColdSlider;
    public Text ColdText;

    public Slider ExpSlider;
    public Text ExpText;

    public Text LevelText;
    public Text IDText;

    // Use this for initialization
    void Start () {
        IDText.text = SecurityPlayerPrefs.GetString("ID", "???");
	}

    void FixedUpdate()
    {
        // While no player is known, each tick tries to take it from BattleManager and zeroes the
        // HP slider. The other bars keep their scene values until the first tick after the player
        // is found.
        if ( PlayerState == null )
        {
            if (BattleManager.current.myPlayer != null)
            {
                PlayerState = BattleManager.current.myPlayer;
            }
            HpSlider.value = 0;
            HpText.text = HpSlider.value + "/" + HpSlider.maxValue;
            return;
        }
        HpSlider.maxValue = PlayerState.objstate.maxHp;
        HpSlider.value = PlayerState.objstate.GetHP();
        HpText.text = HpSlider.value + "/" + HpSlider.maxValue;

        MpSlider.maxValue = PlayerState.m_maxMana;
        MpSlider.value = PlayerState.m_Mana;
        MpText.text = MpSlider.value + "/" + MpSlider.maxValue;

        ColdSlider.maxValue = PlayerState.m_MaxCold;
        ColdSlider.value = PlayerState.m_Cold;
        ColdText.text = ColdSlider.value + "/" + ColdSlider.maxValue;

        LevelText.text = "LV." + PlayerState.m_Level;

        ExpSlider.maxValue = PlayerState.GetMaxExp(PlayerState.m_Level);
        ExpSlider.value = PlayerState.m_Exp;
        // Shows the progress toward the next level as a percentage with two decimals: 30
        // experience of a 40 maximum prints "EXP 75.00%".
        ExpText.text = string.Format("EXP {0:F2}%", ((ExpSlider.value / ExpSlider.maxValue) * 100));
    }
}
