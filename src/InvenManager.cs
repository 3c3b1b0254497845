/*
 * Holds the player's inventory: a list of itemSlot components taken from this object's children
 * and searched by item type. Six slots are active from the start, and each backpack level enables
 * two more, up to ten extra. Adding an item stacks onto a slot of that type or fills the first
 * empty slot, then refreshes the crafting list. A stored starter-kit value may grant items once on
 * load.
 */
using System.Collections.Generic;
using UnityEngine;

public class InvenManager : MonoBehaviour
{
    public static InvenManager current = null;

    /// <summary>
    /// Indexed by the ITEMTYPE integer value, so the array order must follow the enum.
    /// </summary>
    [SerializeField]
    Sprite[] ImageArray;

    private List<itemSlot> Slotlist = new List<itemSlot>();

    AudioSource audio;

    /// <summary>
    /// Number of backpacks bought. Each one has enabled two more slots.
    /// </summary>
    public int BackPackLv = 0;

    public Sprite GetImage(itemSlot.ITEMTYPE itemtype)
    {
        return ImageArray[(int)itemtype];
    }

    void Awake()
    {
        if (current == null)
        {
            current = this;
        }
        else
        {
            Debug.LogError("Not Single InvenManager");
        }

        // Children 0 to 5 are the base slots, and children 6 to 15 stay hidden until
        // BackpackActive. This needs at least 16 itemSlot children.
        for (int i = 0; i < 6; i++)
        {
            itemSlot item = transform.GetChild(i).GetComponent<itemSlot>();
            item.Clear();

            Slotlist.Add(item);
        }

        for (int i = 6; i < 16; i++)
        {
            itemSlot item = transform.GetChild(i).GetComponent<itemSlot>();
            item.Clear();
            item.gameObject.SetActive(false);
        }

        audio = GetComponent<AudioSource>();

        // A stored value from 1 to 4 grants a fixed starter kit; any other value grants nothing.
        // Each GetItem call refreshes CraftManager.current, which must already be registered at
        // this point.
        switch (SecurityPlayerPrefs.GetInt("GameItem", 0))
        {
            case 1:
                GetItem(itemSlot.ITEMTYPE.LEAF, 10);
                GetItem(itemSlot.ITEMTYPE.AXE1, 1);

                TipListManager.current.SetTipIndex(2);
                break;

            case 2:

                GetItem(itemSlot.ITEMTYPE.LEAF, 15);
                GetItem(itemSlot.ITEMTYPE.AXE1, 1);
                GetItem(itemSlot.ITEMTYPE.SWORD1, 1);
                TipListManager.current.SetTipIndex(2);
                break;

            case 3:
                GetItem(itemSlot.ITEMTYPE.LEAF, 15);
                GetItem(itemSlot.ITEMTYPE.BRANCH, 5);
                GetItem(itemSlot.ITEMTYPE.AXE1, 1);
                GetItem(itemSlot.ITEMTYPE.CAMPFIRE, 1);
                TipListManager.current.SetTipIndex(3);
                break;

            case 4:
                GetItem(itemSlot.ITEMTYPE.LEAF, 20);
                GetItem(itemSlot.ITEMTYPE.AXE1, 1);
                GetItem(itemSlot.ITEMTYPE.SWORD2, 1);
                TipListManager.current.SetTipIndex(2);
                break;
        }

        // Reset to 0 and saved, so the kit is granted only once per stored value.
        SecurityPlayerPrefs.SetInt("GameItem", 0);
        SecurityPlayerPrefs.Save();
    }


    /// <summary>
    /// At level L this enables children 6+2L and 7+2L. Level 0 opens 6 and 7, and level 4 opens 14
    /// and 15.
    /// </summary>
    public void BackpackActive()
    {
        int index = BackPackLv * 2;

        for (int i = 6+index; i < 8 + index; i++)
        {
            itemSlot item = transform.GetChild(i).GetComponent<itemSlot>();
            item.gameObject.SetActive(true);
            item.Clear();

            Slotlist.Add(item);
        }

        BackPackLv++;
    }

    /// <summary>
    /// Scans in list order and returns the first slot of that type, or null. Empty slots report
    /// NULL, which is how GetItem finds free space.
    /// </summary>
    public itemSlot FindItem(itemSlot.ITEMTYPE itemtype)
    {

        for (int i = 0; i < Slotlist.Count; i++)
        {
            if (Slotlist[i].TYPE == itemtype)
            {
                return Slotlist[i];
            }
        }

        return null;

    }

    /// <summary>
    /// Adds to an existing stack of that type, or else fills the first empty slot. It returns false
    /// only when neither exists, and then no refresh runs.
    /// </summary>
    public bool GetItem(itemSlot.ITEMTYPE itemtype,int count)
    {

        itemSlot slot = FindItem(itemtype);

        if (slot == null)
        {
            slot = FindItem(itemSlot.ITEMTYPE.NULL);
            if (slot != null)
            {
                slot.AddItem(itemtype, GetImage(itemtype), count);
            }
            else
            {
                // Shows a message to the player and reports failure to the caller.
                InfoMsgManager.current.OnTextMsg("가방이 가득 찼습니다.");

                return false;
            }
        }
        else
        {
            slot.changeCount(count);
        }

        CraftManager.current.OnListUpdate();

        return true;
    }

    public void SoundPlay()
    {
        if(audio!=null)
        {
            audio.Play();
        }
    }


}
