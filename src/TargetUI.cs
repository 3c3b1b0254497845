/*
 * Shows the chosen target's name once when SetTarget is called, and updates its HP bar and level
 * on each FixedUpdate.
 */
using UnityEngine;
using UnityEngine.UI;

public class TargetUI : MonoBehaviour {

    NetworkObj Target;

    public Slider HpSlider;
    public Text HpText;

    public Text TargetName;
    public Text LevelText;

    public void SetTarget( NetworkObj _Target)
    {
        // A null target is ignored, so the previous target and the window state stay as they were.
        if (_Target == null) return;
        Target = _Target;
        TargetName.text = Target.objstate.UnitName ;
        gameObject.SetActive(true);
    }

    void FixedUpdate()
    {
        if (Target != null)
        {
            HpSlider.maxValue = Target.objstate.maxHp;
            HpSlider.value = Target.objstate.GetHP();
            HpText.text = HpSlider.value + "/" + HpSlider.maxValue;
            LevelText.text = "LV." + Target.m_Level;
        }
    }
}
