/*
 * One inventory slot that holds an item type, a count, an icon and a number text. AddItem fills
 * the slot, and changeCount adjusts and caps the count and empties the slot through Clear when it
 * drops to zero. OnClick acts on the item by type. Food and bounty items are consumed and call the
 * player's SetMana or SetCold, and campfires are consumed to send a create-object packet.
 * Equipment sends an equip or unequip request through CPacketSender. Other managers are reached
 * through their static current fields.
 */
using UnityEngine;
using UnityEngine.UI;

public class itemSlot : MonoBehaviour
{

    /// <summary>
    /// Clicking BRANCH, STON, GOLD, DIAMOND, AMETHYST, BACKPACK or NULL does nothing, since OnClick
    /// has no case for them.
    /// </summary>
    public enum ITEMTYPE
    {
        // Item
        LEAF,
        BRANCH,
        STON,
        GOLD,
        DIAMOND,
        AMETHYST,
        // Tool
        CAMPFIRE,
        BACKPACK,
        // Equip
        AXE1,
        AXE2,
        AXE3,
        AXE4,
        AXE5,

        SWORD1,
        SWORD2,
        SWORD3,
        SWORD4,
        SWORD5,

        // Food
        RAWMEAT,
        COOKEDMEAT,

        // Bounty
        GOBLIN,
        ORC,
        OGRE,

        // Coat
        COAT1,
        COAT2,
        COAT3,
        COAT4,

        // Armor
        ARMOR1,
        ARMOR2,
        ARMOR3,
        ARMOR4,
        ARMOR5,

        // Helmet
        HELMET1,
        HELMET2,
        HELMET3,
        HELMET4,
        HELMET5,

        CAMPFIRE2,
        /// <summary>
        /// Marks an empty slot. Clear sets it.
        /// </summary>
        NULL,
    }

    /// <summary>
    /// Current item type; only AddItem and Clear change it.
    /// </summary>
    ITEMTYPE m_item;
    public ITEMTYPE TYPE
    {
        get { return m_item; }
    }

    public Image m_ItemImage;
    public Text m_ItemText;

    /// <summary>
    /// Stack size, capped at 9999 by changeCount. AddItem writes it directly without that cap.
    /// </summary>
    int m_itemcont;

    public int GetItemCount()
    {
        return m_itemcont;
    }

    /// <summary>
    /// Overwrites the slot with the given type, sprite and count rather than adding to an existing
    /// count. It then shows the icon that Clear hides.
    /// </summary>
    public void AddItem(ITEMTYPE item, Sprite ItemImage, int count)
    {
        m_item = item;
        m_ItemImage.sprite = ItemImage;

        m_itemcont = count;

        m_ItemText.text = count.ToString();

        m_ItemImage.gameObject.SetActive(true);
    }

    public GameObject EquipIcon;

    /// <summary>
    /// Shows or hides the equipped marker and plays InvenManager's sound on each call, including
    /// when Clear hides the marker.
    /// </summary>
    public void EquipSet(bool active)
    {
        EquipIcon.SetActive(active);

        InvenManager.current.SoundPlay();
    }

    bool IsBtnActive;
    /// <summary>
    /// Dispatches on m_item. Consumables change the count here, while equipment changes are only
    /// requested through CPacketSender and nothing local is altered.
    /// </summary>
    public void OnClick()
    {
        switch (m_item)
        {
            case ITEMTYPE.LEAF:
                // A leaf is kept when mana is already at or above m_maxMana. Otherwise one leaf is
                // used and SetMana(8) is called.
                if (BattleManager.current.myPlayer.m_Mana < BattleManager.current.myPlayer.m_maxMana)
                {
                    changeCount(-1);
                    BattleManager.current.myPlayer.SetMana(8);
                    InvenManager.current.SoundPlay();
                }
                break;
            case ITEMTYPE.RAWMEAT:
                // Meat is gated on mana only but also calls SetCold: raw meat passes 15 and 4,
                // cooked meat 23 and 8. CraftManager's list is refreshed after the count changes.
                if (BattleManager.current.myPlayer.m_Mana < BattleManager.current.myPlayer.m_maxMana)
                {
                    changeCount(-1);
                    CraftManager.current.OnListUpdate();
                    BattleManager.current.myPlayer.SetMana(15);
                    BattleManager.current.myPlayer.SetCold(4);
                    InvenManager.current.SoundPlay();
                }
                break;
            case ITEMTYPE.COOKEDMEAT:
                if (BattleManager.current.myPlayer.m_Mana < BattleManager.current.myPlayer.m_maxMana)
                {
                    changeCount(-1);
                    CraftManager.current.OnListUpdate();
                    BattleManager.current.myPlayer.SetMana(23);
                    BattleManager.current.myPlayer.SetCold(8);
                    InvenManager.current.SoundPlay();
                }
                break;
            case ITEMTYPE.GOBLIN:
                // Bounty items are gated on cold being below m_MaxCold and pass 3, 5 or 7 to
                // SetCold for goblin, orc and ogre.
                if (BattleManager.current.myPlayer.m_Cold < BattleManager.current.myPlayer.m_MaxCold)
                {
                    changeCount(-1);
                    CraftManager.current.OnListUpdate();
                    BattleManager.current.myPlayer.SetCold(3);
                    InvenManager.current.SoundPlay();
                }
                break;
            case ITEMTYPE.ORC:
                if (BattleManager.current.myPlayer.m_Cold < BattleManager.current.myPlayer.m_MaxCold)
                {
                    changeCount(-1);
                    CraftManager.current.OnListUpdate();
                    BattleManager.current.myPlayer.SetCold(5);
                    InvenManager.current.SoundPlay();
                }
                break;
            case ITEMTYPE.OGRE:
                if (BattleManager.current.myPlayer.m_Cold < BattleManager.current.myPlayer.m_MaxCold)
                {
                    changeCount(-1);
                    CraftManager.current.OnListUpdate();
                    BattleManager.current.myPlayer.SetCold(7);
                    InvenManager.current.SoundPlay();
                }
                break;

            case ITEMTYPE.CAMPFIRE:
                // Placeables have no condition. One is used up on every click, and
                // CREATEOBJ_REQ_SEND gets 7 for CAMPFIRE or 8 for CAMPFIRE2.
                changeCount(-1);
                CPacketSender.CREATEOBJ_REQ_SEND(7);
                break;
            case ITEMTYPE.CAMPFIRE2:
                changeCount(-1);
                CPacketSender.CREATEOBJ_REQ_SEND(8);
                break;
            // 장비들
            case ITEMTYPE.AXE1:
                // Equipment toggles. GetItemInfo reads the code held in the given slot index, and
                // if that code already equals this item's code, the request sends 0 instead. Axes
                // use codes 1 to 5 in slot 0.
                byte axe1 = BattleManager.current.myPlayer.myEquip.GetItemInfo(0);
                if (axe1 != 1)
                {
                    CPacketSender.ITEM_EQUIP_REQ(0, 1);
                }
                else
                {
                    CPacketSender.ITEM_EQUIP_REQ(0, 0);
                }
                
                break;
            case ITEMTYPE.AXE2:
                byte axe2 = BattleManager.current.myPlayer.myEquip.GetItemInfo(0);
                if (axe2 != 2)
                {
                    CPacketSender.ITEM_EQUIP_REQ(0, 2);
                }
                else
                {
                    CPacketSender.ITEM_EQUIP_REQ(0, 0);
                }
                
                break;
            case ITEMTYPE.AXE3:
                byte axe3 = BattleManager.current.myPlayer.myEquip.GetItemInfo(0);
                if (axe3 != 3)
                {
                    CPacketSender.ITEM_EQUIP_REQ(0, 3);
                }
                else
                {
                    CPacketSender.ITEM_EQUIP_REQ(0, 0);
                }
                
                break;
            case ITEMTYPE.AXE4:
                byte axe4 = BattleManager.current.myPlayer.myEquip.GetItemInfo(0);
                if (axe4 != 4)
                {
                    CPacketSender.ITEM_EQUIP_REQ(0, 4);
                }
                else
                {
                    CPacketSender.ITEM_EQUIP_REQ(0, 0);
                }
                
                break;
            case ITEMTYPE.AXE5:
                byte axe5 = BattleManager.current.myPlayer.myEquip.GetItemInfo(0);
                if (axe5 != 5)
                {
                    CPacketSender.ITEM_EQUIP_REQ(0, 5);
                }
                else
                {
                    CPacketSender.ITEM_EQUIP_REQ(0, 0);
                }
                
                break;

            case ITEMTYPE.SWORD1:
                // Swords share slot 0 with axes, using codes 6 to 10. Clicking SWORD2 while slot 0
                // holds 7 sends (0, 0); any other held code sends (0, 7).
                byte sword1 = BattleManager.current.myPlayer.myEquip.GetItemInfo(0);
                if (sword1 != 6)
                {
                    CPacketSender.ITEM_EQUIP_REQ(0, 6);
                }
                else
                {
                    CPacketSender.ITEM_EQUIP_REQ(0, 0);
                }
                
                break;
            case ITEMTYPE.SWORD2:
                byte sword2 = BattleManager.current.myPlayer.myEquip.GetItemInfo(0);
                if (sword2 != 7)
                {
                    CPacketSender.ITEM_EQUIP_REQ(0, 7);
                }
                else
                {
                    CPacketSender.ITEM_EQUIP_REQ(0, 0);
                }
                
                break;
            case ITEMTYPE.SWORD3:
                byte sword3 = BattleManager.current.myPlayer.myEquip.GetItemInfo(0);
                if (sword3 != 8)
                {
                    CPacketSender.ITEM_EQUIP_REQ(0, 8);
                }
                else
                {
                    CPacketSender.ITEM_EQUIP_REQ(0, 0);
                }
                
                break;
            case ITEMTYPE.SWORD4:
                byte sword4 = BattleManager.current.myPlayer.myEquip.GetItemInfo(0);
                if (sword4 != 9)
                {
                    CPacketSender.ITEM_EQUIP_REQ(0, 9);
                }
                else
                {
                    CPacketSender.ITEM_EQUIP_REQ(0, 0);
                }
                
                break;
            case ITEMTYPE.SWORD5:
                byte sword5 = BattleManager.current.myPlayer.myEquip.GetItemInfo(0);
                if (sword5 != 10)
                {
                    CPacketSender.ITEM_EQUIP_REQ(0, 10);
                }
                else
                {
                    CPacketSender.ITEM_EQUIP_REQ(0, 0);
                }
                
                break;

            case ITEMTYPE.COAT1:
                // Coats use slot 1 with codes 1 to 4 and follow the same toggle rule.
                byte coat1 = BattleManager.current.myPlayer.myEquip.GetItemInfo(1);
                if (coat1 != 1)
                {
                    CPacketSender.ITEM_EQUIP_REQ(1, 1);
                }
                else
                {
                    CPacketSender.ITEM_EQUIP_REQ(1, 0);
                }
                
                break;
            case ITEMTYPE.COAT2:
                byte coat2 = BattleManager.current.myPlayer.myEquip.GetItemInfo(1);
                if (coat2 != 2)
                {
                    CPacketSender.ITEM_EQUIP_REQ(1, 2);
                }
                else
                {
                    CPacketSender.ITEM_EQUIP_REQ(1, 0);
                }
                
                break;
            case ITEMTYPE.COAT3:
                byte coat3 = BattleManager.current.myPlayer.myEquip.GetItemInfo(1);
                if (coat3 != 3)
                {
                    CPacketSender.ITEM_EQUIP_REQ(1, 3);
                }
                else
                {
                    CPacketSender.ITEM_EQUIP_REQ(1, 0);
                }
                
                break;
            case ITEMTYPE.COAT4:
                byte coat4 = BattleManager.current.myPlayer.myEquip.GetItemInfo(1);
                if (coat4 != 4)
                {
                    CPacketSender.ITEM_EQUIP_REQ(1, 4);
                }
                else
                {
                    CPacketSender.ITEM_EQUIP_REQ(1, 0);
                }
                
                break;

            case ITEMTYPE.ARMOR1:
                // Armor uses slot 2 with codes 1 to 5.
                byte armor1 = BattleManager.current.myPlayer.myEquip.GetItemInfo(2);
                if (armor1 != 1)
                {
                    CPacketSender.ITEM_EQUIP_REQ(2, 1);
                }
                else
                {
                    CPacketSender.ITEM_EQUIP_REQ(2, 0);
                }
                
                break;
            case ITEMTYPE.ARMOR2:
                byte armor2 = BattleManager.current.myPlayer.myEquip.GetItemInfo(2);
                if (armor2 != 2)
                {
                    CPacketSender.ITEM_EQUIP_REQ(2, 2);
                }
                else
                {
                    CPacketSender.ITEM_EQUIP_REQ(2, 0);
                }
                
                break;
            case ITEMTYPE.ARMOR3:
                byte armor3 = BattleManager.current.myPlayer.myEquip.GetItemInfo(2);
                if (armor3 != 3)
                {
                    CPacketSender.ITEM_EQUIP_REQ(2, 3);
                }
                else
                {
                    CPacketSender.ITEM_EQUIP_REQ(2, 0);
                }
                
                break;
            case ITEMTYPE.ARMOR4:
                byte armor4 = BattleManager.current.myPlayer.myEquip.GetItemInfo(2);
                if (armor4 != 4)
                {
                    CPacketSender.ITEM_EQUIP_REQ(2, 4);
                }
                else
                {
                    CPacketSender.ITEM_EQUIP_REQ(2, 0);
                }
                
                break;
            case ITEMTYPE.ARMOR5:
                byte armor5 = BattleManager.current.myPlayer.myEquip.GetItemInfo(2);
                if (armor5 != 5)
                {
                    CPacketSender.ITEM_EQUIP_REQ(2, 5);
                }
                else
                {
                    CPacketSender.ITEM_EQUIP_REQ(2, 0);
                }
                
                break;

            case ITEMTYPE.HELMET1:
                // Helmets use slot 3 with codes 1 to 5.
                byte hel1 = BattleManager.current.myPlayer.myEquip.GetItemInfo(3);
                if (hel1 != 1)
                {
                    CPacketSender.ITEM_EQUIP_REQ(3, 1);
                }
                else
                {
                    CPacketSender.ITEM_EQUIP_REQ(3, 0);
                }
                
                break;
            case ITEMTYPE.HELMET2:
                byte hel2 = BattleManager.current.myPlayer.myEquip.GetItemInfo(3);
                if (hel2 != 2)
                {
                    CPacketSender.ITEM_EQUIP_REQ(3, 2);
                }
                else
                {
                    CPacketSender.ITEM_EQUIP_REQ(3, 0);
                }
                
                break;
            case ITEMTYPE.HELMET3:
                byte hel3 = BattleManager.current.myPlayer.myEquip.GetItemInfo(3);
                if (hel3 != 3)
                {
                    CPacketSender.ITEM_EQUIP_REQ(3, 3);
                }
                else
                {
                    CPacketSender.ITEM_EQUIP_REQ(3, 0);
                }
                
                break;
            case ITEMTYPE.HELMET4:
                byte hel4 = BattleManager.current.myPlayer.myEquip.GetItemInfo(3);
                if (hel4 != 4)
                {
                    CPacketSender.ITEM_EQUIP_REQ(3, 4);
                }
                else
                {
                    CPacketSender.ITEM_EQUIP_REQ(3, 0);
                }
                
                break;
            case ITEMTYPE.HELMET5:
                byte hel5 = BattleManager.current.myPlayer.myEquip.GetItemInfo(3);
                if (hel5 != 5)
                {
                    CPacketSender.ITEM_EQUIP_REQ(3, 5);
                }
                else
                {
                    CPacketSender.ITEM_EQUIP_REQ(3, 0);
                }
                
                break;
        }
    }

    /// <summary>
    /// Empties the slot: count 0, type NULL, icon removed and hidden, equip marker off, which plays
    /// a sound through EquipSet. The number text is left as it was.
    /// </summary>
    public void Clear()
    {
        m_itemcont = 0;
        m_item = ITEMTYPE.NULL;
        m_ItemImage.sprite = null;
        m_ItemImage.gameObject.SetActive(false);

        EquipSet(false);
    }

    /// <summary>
    /// Adds a signed delta, caps the result at 9999, refreshes the text, then clears the slot at
    /// zero or below. For example, 9998 + 5 gives 10003, stored as 9999, and 3 - 3 gives 0, so the
    /// slot becomes NULL.
    /// </summary>
    public void changeCount(int count)
    {
        m_itemcont += count;
        if(m_itemcont > 9999)
        {
            m_itemcont = 9999;
        }
        m_ItemText.text = m_itemcont.ToString();

        // A negative result is not kept, because Clear resets the count to 0.
        if(m_itemcont <= 0)
        {
            Clear();
        }
    }
}
