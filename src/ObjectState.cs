/*
 * Holds an object's HP and its slider, queues HP values and applies them when an effect or a
 * direct call asks for it. Applying a lower HP spawns pooled damage text. When the local player is
 * targeting this object, it also grants the resource chosen by hitItemType, with a double-drop
 * chance set by the equipped tool. DamageApply also spawns a pooled effect attached to the object.
 */
using UnityEngine;
using System.Collections.Generic;

using UnityEngine.UI;

public class ObjectState : MonoBehaviour {

    //HP 관련
    public string UnitName;  // [이름표시]해당 Object의 이름
    private int currentHp;
    public int maxHp;  
    public Slider HpSlider;   // hp 표시 슬라이더
    public ObjSoundPlayer soundplayer;
    public float ObjSize = 1.5f;
    
    /// <summary>
    /// Pending HP values. SetHP replaces the queue with one value, and nonEffectDamageApply or
    /// DamageApply apply and empty it.
    /// </summary>
    List<int> damageList = new List<int>();

    /// <summary>
    /// Serial number cached from the object's NetworkObj on the first damage; -1 until then.
    /// </summary>
    int mysn = -1;
    /// <summary>
    /// Values 0 to 5 select a resource in HitItem. Any other value grants nothing and plays no hit
    /// animation or sound.
    /// </summary>
    [SerializeField]
    int hitItemType = -1;

    void Awake()
    {
        soundplayer = GetComponentInChildren<ObjSoundPlayer>();
    }

    public int GetHP()
    {
        return currentHp;
    }

    /// <summary>
    /// Sets maxHp and current HP together and hides the slider until the next change.
    /// </summary>
    public void InitMaxHP(int hp, int max)
    {
        HpSlider.maxValue = maxHp = max;
        HpSlider.value = currentHp = hp;
        HpSlider.gameObject.SetActive(false);
    }

    public void SetHP(int hp)
    {
        damageList.Clear();
        damageList.Add( hp );
    }

    /// <summary>
    /// Damage text appears only when HP falls and shows the difference: 40 to 35 shows 5, and a
    /// rise shows nothing. The text comes from the pool under the name Dmgtx and is placed 2 units
    /// up.
    /// </summary>
    public void OnHpSet(int Hp)
    {
        if (currentHp - Hp > 0)
        {
            GameObject obj = ObjectPool.current.GetObject("Dmgtx");
            obj.GetComponent<DamageText>().OnDamageText(currentHp - Hp,false);
            Vector3 pos = this.transform.position;
            pos.y += 2.0f;
            obj.transform.position = pos;
            obj.SetActive(true);

            if(mysn == -1)
                mysn = this.GetComponent<NetworkObj>().GetSN();

            if(BattleManager.current.myPlayer.target != null)
            {
                // When this object is the player's target, the drop is granted, and the same text
                // is moved down 1 unit and back along its forward axis.
                if(BattleManager.current.myPlayer.GetTargetSN() == mysn)
                {
                    HitItem(obj.GetComponent<DamageText>());
                    pos.y -= 1.0f;
                    pos -= obj.transform.forward;
                    obj.transform.position = pos;
                    obj.SetActive(true);
                }
            }
            else
            {

            }
        }


        HpSlider.value = currentHp = Hp;

        // The slider shows only while HP is between zero and full.
        if(currentHp <= 0 || HpSlider.value == HpSlider.maxValue )
            HpSlider.gameObject.SetActive(false);
        else
            HpSlider.gameObject.SetActive(true);
    }

    public void nonEffectDamageApply()
    {

        for (int i = 0; i < damageList.Count; i++)
        {
            OnHpSet(damageList[i]);
        }

        damageList.Clear();
    }

    /// <summary>
    /// Only a draw of 1 doubles the drop, so tool tier 1 gives 1 in 10, tier 2 gives 1 in 5, tier 3
    /// gives 1 in 3 and tier 4 gives 1 in 2. Any other tier leaves the draw at 0, so drops stay
    /// single.
    /// </summary>
    public void HitItem(DamageText damText)
    {
        bool IsDrop = true;
        byte dayEquip = BattleManager.current.myPlayer.myEquip.GetItemInfo(0);
        int randNum = 0;
        switch (dayEquip)
        {
            case 1:
                randNum = Random.Range(0, 10);
                break;
            case 2:
                randNum = Random.Range(0, 5);
                break;
            case 3:
                randNum = Random.Range(0, 3);
                break;
            case 4:
                randNum = Random.Range(0, 2);
                break;
        }
        int dropnum = 1;
        if(randNum == 1)
        {
            dropnum = 2;
        }
        if (hitItemType == 0)
        {
            InvenManager.current.GetItem(itemSlot.ITEMTYPE.LEAF , dropnum);            
            // Only resource type 0 also sets tip 1.
            TipListManager.current.SetTipIndex(1);

            if (dropnum == 2)
            {
                damText.OnDamageText("열매 +2", true);
            }
            else
            {
                damText.OnDamageText("열매 +1", false);
            }
            
        }
        else if (hitItemType == 1)
        {
            InvenManager.current.GetItem(itemSlot.ITEMTYPE.BRANCH , dropnum);
            if (dropnum == 2)
            {
                damText.OnDamageText("나무 +2", true);
            }
            else
            {
                damText.OnDamageText("나무 +1", false);
            }
        }
        else if (hitItemType == 2)
        {
            InvenManager.current.GetItem(itemSlot.ITEMTYPE.STON , dropnum);
            if (dropnum == 2)
            {
                damText.OnDamageText("돌 +2", true);
            }
            else
            {
                damText.OnDamageText("돌 +1", false);
            }
        }
        else if (hitItemType == 3)
        {
            InvenManager.current.GetItem(itemSlot.ITEMTYPE.GOLD , dropnum);
            if (dropnum == 2)
            {
                damText.OnDamageText("골드 +2", true);
            }
            else
            {
                damText.OnDamageText("골드 +1", false);
            }
        }
        else if (hitItemType == 4)
        {
            InvenManager.current.GetItem(itemSlot.ITEMTYPE.DIAMOND , dropnum);
            if (dropnum == 2)
            {
                damText.OnDamageText("다이아 +2", true);
            }
            else
            {
                damText.OnDamageText("다이아 +1", false);
            }
        }
        else if (hitItemType == 5)
        {
            InvenManager.current.GetItem(itemSlot.ITEMTYPE.AMETHYST , dropnum);
            if (dropnum == 2)
            {
                damText.OnDamageText("자수정 +2", true);
            }
            else
            {
                damText.OnDamageText("자수정 +1", false);
            }
        }
        else
        {
            IsDrop = false;
            
        }
        
        // Animator and AudioSource are fetched on this object each time, so both must exist
        // whenever a drop happens.
        if (IsDrop)
        {
            this.GetComponent<Animator>().SetTrigger("hit");
            this.GetComponent<AudioSource>().Play();
        }
    }

    public void Fireattack()
    {
        DamageApply(1);

    }

    public void ColdEffect()
    { DamageApply(2); }

    public void SkillAttack()
    { DamageApply(4); }

    /// <summary>
    /// Effectindex doubles as the ObjectPool prefab index: 1 from Fireattack, 2 from ColdEffect and
    /// 4 from SkillAttack. Pending HP is applied first. The effect is then placed 1 unit above this
    /// object and parented to it; a null from the pool skips the effect.
    /// </summary>
    public void DamageApply(int Effectindex)
    {
        for (int i = 0; i < damageList.Count; i++)
        {
            OnHpSet(damageList[i]);
        }

        damageList.Clear();
        
        GameObject Obj = ObjectPool.current.GetObject(Effectindex);
        if (Obj != null)
        {
            Obj.transform.position = this.transform.position + Vector3.up * 1.0f;
            Obj.transform.SetParent(this.transform);
            Obj.transform.localScale = Vector3.one;
            Obj.SetActive(true);

        }

        // Only index 1 plays the hit sound, and only if Awake found a child ObjSoundPlayer.
        if (Effectindex == 1 && soundplayer != null)
        {            
            soundplayer.Hit();
        }
    }
}
