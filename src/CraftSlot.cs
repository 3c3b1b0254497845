/*
 * One crafting button. CraftManager creates it with a recipe type. A click adds the crafted item
 * to the inventory, pays the recipe's cost and asks CraftManager to rebuild the list. The amounts
 * paid here repeat the thresholds CraftManager checks, so the two files must change together.
 * Upgrades also consume the previous tier and send an equip request through CPacketSender. The
 * backpack adds no item: it pays a level-based cost and enables two more inventory slots.
 */
using UnityEngine;
using UnityEngine.UI;

public class CraftSlot : MonoBehaviour
{
    /// <summary>
    /// The recipe this button crafts. It stays at the enum's default value until CreateCraftBtn
    /// runs.
    /// </summary>
    itemSlot.ITEMTYPE type;

    /// <summary>
    /// The button's icon, replaced by CreateCraftBtn.
    /// </summary>
    public Image Btnimage;


    /// <summary>
    /// Stores the recipe and shows its icon. InvenManager looks the icon up by the enum's integer
    /// value.
    /// </summary>
    public void CreateCraftBtn(itemSlot.ITEMTYPE _type)
    {
        this.type = _type;

        Btnimage.sprite = InvenManager.current.GetImage(type);
    }

    /// <summary>
    /// Click handler. With a NULL type nothing is crafted and only the final refresh runs.
    /// </summary>
    public void OnClick()
    {
        if (type != itemSlot.ITEMTYPE.NULL)
        {
            if (type == itemSlot.ITEMTYPE.BACKPACK)
            {
                // This button is listed only when CraftManager counted enough branch and stone, so
                // both slots are expected to be found here.
                itemSlot ston = InvenManager.current.FindItem(itemSlot.ITEMTYPE.STON);
                itemSlot Branch = InvenManager.current.FindItem(itemSlot.ITEMTYPE.BRANCH);

                // Computed before BackpackActive raises BackPackLv, so the amount paid is the one
                // CraftManager checked. At level 2 that is 30 branch and 30 stone.
                int needcnt = (10 + InvenManager.current.BackPackLv * 10);

                Branch.changeCount(-needcnt);
                ston.changeCount(-needcnt);

                // Enables the next two hidden slots, then increments the level, so the next
                // backpack costs 10 more of each.
                InvenManager.current.BackpackActive();

                // After a backpack purchase the tip list moves to index 4.
                TipListManager.current.SetTipIndex(4);
            }
            else
            {
                // The crafted item is added before anything is paid. If no stack or empty slot is
                // available, GetItem returns false and no cost is taken. GetItem also refreshes
                // the list once here, before the deductions below.
                if (InvenManager.current.GetItem(this.type, 1))
                {
                    // Every material slot is looked up, and a lookup returns null when that item
                    // is absent. Each case below touches only the slots its recipe required when
                    // CraftManager built the button.
                    itemSlot item = InvenManager.current.FindItem(itemSlot.ITEMTYPE.LEAF);

                    itemSlot ston = InvenManager.current.FindItem(itemSlot.ITEMTYPE.STON);
                    itemSlot Branch = InvenManager.current.FindItem(itemSlot.ITEMTYPE.BRANCH);
                    itemSlot gold = InvenManager.current.FindItem(itemSlot.ITEMTYPE.GOLD);
                    itemSlot diamond = InvenManager.current.FindItem(itemSlot.ITEMTYPE.DIAMOND);
                    itemSlot amethyst = InvenManager.current.FindItem(itemSlot.ITEMTYPE.AMETHYST);


                    itemSlot goblin = InvenManager.current.FindItem(itemSlot.ITEMTYPE.GOBLIN);
                    itemSlot orc = InvenManager.current.FindItem(itemSlot.ITEMTYPE.ORC);
                    itemSlot ogre = InvenManager.current.FindItem(itemSlot.ITEMTYPE.OGRE);


                    // Each case subtracts the amounts CraftManager required for that recipe.
                    // Upgrades also remove one of the previous tier.
                    switch (type)
                    {
                        // 5 stone and 15 branch, then the tip list moves to index 3.
                        case itemSlot.ITEMTYPE.CAMPFIRE:
                            ston.changeCount(-5);
                            Branch.changeCount(-15);
                            TipListManager.current.SetTipIndex(3);
                            break;

                        // The same cost as the first campfire, plus the 4 raw meat that
                        // CraftManager required for this variant.
                        case itemSlot.ITEMTYPE.CAMPFIRE2:
                            ston.changeCount(-5);
                            Branch.changeCount(-15);
                            itemSlot raw = InvenManager.current.FindItem(itemSlot.ITEMTYPE.RAWMEAT);
                            raw.changeCount(-4);
                            break;

                        // The starter axe costs 10 branch, moves the tip list to index 2 and sends
                        // no equip request.
                        case itemSlot.ITEMTYPE.AXE1:
                            Branch.changeCount(-10);
                            TipListManager.current.SetTipIndex(2);
                            break;

                        // Every upgrade follows the same order: pay materials, drop the previous
                        // tier by one, then send ITEM_EQUIP_REQ. Its first argument is 0 for axes
                        // and swords, 1 for coats, 2 for armor and 3 for helmets; the second
                        // argument is always 0.
                        case itemSlot.ITEMTYPE.AXE2:
                            Branch.changeCount(-20);
                            ston.changeCount(-10);
                            itemSlot axe1 = InvenManager.current.FindItem(itemSlot.ITEMTYPE.AXE1);
                            axe1.changeCount(-1);

                            CPacketSender.ITEM_EQUIP_REQ(0, 0);
                            break;

                        // 50 branch, 20 stone and 20 gold, matching the tier-3 threshold shared by
                        // the axe, sword and armor lines.
                        case itemSlot.ITEMTYPE.AXE3:
                            Branch.changeCount(-50);
                            ston.changeCount(-20);
                            gold.changeCount(-20);
                            itemSlot axe2 = InvenManager.current.FindItem(itemSlot.ITEMTYPE.AXE2);
                            axe2.changeCount(-1);

                            CPacketSender.ITEM_EQUIP_REQ(0, 0);
                            break;

                        // From tier 4 on, branch is no longer paid; stone, gold and diamond are.
                        case itemSlot.ITEMTYPE.AXE4:
                            ston.changeCount(-60);
                            gold.changeCount(-40);
                            diamond.changeCount(-20);
                            itemSlot axe3 = InvenManager.current.FindItem(itemSlot.ITEMTYPE.AXE3);
                            axe3.changeCount(-1);

                            CPacketSender.ITEM_EQUIP_REQ(0, 0);
                            break;

                        // The last tier is paid in gold, diamond and amethyst only.
                        case itemSlot.ITEMTYPE.AXE5:
                            gold.changeCount(-60);
                            diamond.changeCount(-40);
                            amethyst.changeCount(-30);
                            itemSlot axe4 = InvenManager.current.FindItem(itemSlot.ITEMTYPE.AXE4);
                            axe4.changeCount(-1);

                            CPacketSender.ITEM_EQUIP_REQ(0, 0);
                            break;

                        // The starter tiers SWORD1, ARMOR1, HELMET1 and COAT1 only pay their cost
                        // and send no equip request.
                        case itemSlot.ITEMTYPE.SWORD1:
                            Branch.changeCount(-15);
                            break;

                        case itemSlot.ITEMTYPE.SWORD2:
                            Branch.changeCount(-20);
                            ston.changeCount(-10);
                            itemSlot sword1 = InvenManager.current.FindItem(itemSlot.ITEMTYPE.SWORD1);
                            sword1.changeCount(-1);

                            CPacketSender.ITEM_EQUIP_REQ(0, 0);
                            break;

                        case itemSlot.ITEMTYPE.SWORD3:
                            Branch.changeCount(-50);
                            ston.changeCount(-20);
                            gold.changeCount(-20);
                            itemSlot sword2 = InvenManager.current.FindItem(itemSlot.ITEMTYPE.SWORD2);
                            sword2.changeCount(-1);

                            CPacketSender.ITEM_EQUIP_REQ(0, 0);
                            break;

                        case itemSlot.ITEMTYPE.SWORD4:
                            ston.changeCount(-60);
                            gold.changeCount(-40);
                            diamond.changeCount(-20);
                            itemSlot sword3 = InvenManager.current.FindItem(itemSlot.ITEMTYPE.SWORD3);
                            sword3.changeCount(-1);
                            CPacketSender.ITEM_EQUIP_REQ(0, 0);

                            break;


                        case itemSlot.ITEMTYPE.SWORD5:
                            gold.changeCount(-60);
                            diamond.changeCount(-40);
                            amethyst.changeCount(-30);
                            itemSlot sword4 = InvenManager.current.FindItem(itemSlot.ITEMTYPE.SWORD4);
                            sword4.changeCount(-1);

                            CPacketSender.ITEM_EQUIP_REQ(0, 0);
                            break;


                        // Each cooked meat uses one raw meat. If no raw meat slot is found, the
                        // cooked meat just added is taken back by one, so the click leaves no net
                        // change.
                        case itemSlot.ITEMTYPE.COOKEDMEAT:
                            itemSlot rawmeat = InvenManager.current.FindItem(itemSlot.ITEMTYPE.RAWMEAT);
                            if (rawmeat == null)
                            {
                                itemSlot cookedmeat = InvenManager.current.FindItem(itemSlot.ITEMTYPE.COOKEDMEAT);
                                if(cookedmeat!=null)
                                {
                                    cookedmeat.changeCount(-1);
                                }
                            }
                            else
                            {
                                rawmeat.changeCount(-1);
                            }
                            
                            break;

                        // Coats are paid only in goblin, orc and ogre counts, and only upgrades
                        // send the request with first argument 1.
                        case itemSlot.ITEMTYPE.COAT1:
                            goblin.changeCount(-3);
                            break;

                        case itemSlot.ITEMTYPE.COAT2:
                            goblin.changeCount(-4);
                            orc.changeCount(-5);
                            itemSlot coat1 = InvenManager.current.FindItem(itemSlot.ITEMTYPE.COAT1);
                            coat1.changeCount(-1);

                            CPacketSender.ITEM_EQUIP_REQ(1, 0);
                            break;

                        case itemSlot.ITEMTYPE.COAT3:
                            goblin.changeCount(-5);
                            orc.changeCount(-7);
                            ogre.changeCount(-5);
                            itemSlot coat2 = InvenManager.current.FindItem(itemSlot.ITEMTYPE.COAT2);
                            coat2.changeCount(-1);

                            CPacketSender.ITEM_EQUIP_REQ(1, 0);
                            break;

                        case itemSlot.ITEMTYPE.COAT4:
                            goblin.changeCount(-15);
                            orc.changeCount(-13);
                            ogre.changeCount(-10);
                            itemSlot coat3 = InvenManager.current.FindItem(itemSlot.ITEMTYPE.COAT3);
                            coat3.changeCount(-1);

                            CPacketSender.ITEM_EQUIP_REQ(1, 0);
                            break;

                        case itemSlot.ITEMTYPE.ARMOR1:
                            Branch.changeCount(-15);
                            break;

                        case itemSlot.ITEMTYPE.ARMOR2:
                            Branch.changeCount(-20);
                            ston.changeCount(-10);
                            itemSlot armor1 = InvenManager.current.FindItem(itemSlot.ITEMTYPE.ARMOR1);
                            armor1.changeCount(-1);

                            CPacketSender.ITEM_EQUIP_REQ(2, 0);
                            break;

                        case itemSlot.ITEMTYPE.ARMOR3:
                            Branch.changeCount(-50);
                            ston.changeCount(-20);
                            gold.changeCount(-20);
                            itemSlot armor2 = InvenManager.current.FindItem(itemSlot.ITEMTYPE.ARMOR2);
                            armor2.changeCount(-1);

                            CPacketSender.ITEM_EQUIP_REQ(2, 0);
                            break;

                        case itemSlot.ITEMTYPE.ARMOR4:
                            ston.changeCount(-60);
                            gold.changeCount(-40);
                            diamond.changeCount(-20);
                            itemSlot armor3 = InvenManager.current.FindItem(itemSlot.ITEMTYPE.ARMOR3);
                            armor3.changeCount(-1);
                            CPacketSender.ITEM_EQUIP_REQ(2, 0);

                            break;


                        case itemSlot.ITEMTYPE.ARMOR5:
                            gold.changeCount(-60);
                            diamond.changeCount(-40);
                            amethyst.changeCount(-30);
                            itemSlot armor4 = InvenManager.current.FindItem(itemSlot.ITEMTYPE.ARMOR4);
                            armor4.changeCount(-1);

                            CPacketSender.ITEM_EQUIP_REQ(2, 0);
                            break;

                        case itemSlot.ITEMTYPE.HELMET1:
                            Branch.changeCount(-15);
                            goblin.changeCount(-2);
                            break;

                        // Helmet upgrades pay materials and trophy counts together, in the same
                        // amounts CraftManager checks for each tier.
                        case itemSlot.ITEMTYPE.HELMET2:
                            Branch.changeCount(-20);
                            ston.changeCount(-10);

                            goblin.changeCount(-3);
                            orc.changeCount(-1);

                            itemSlot helmet1 = InvenManager.current.FindItem(itemSlot.ITEMTYPE.HELMET1);
                            helmet1.changeCount(-1);

                            CPacketSender.ITEM_EQUIP_REQ(3, 0);
                            break;

                        case itemSlot.ITEMTYPE.HELMET3:
                            Branch.changeCount(-50);
                            ston.changeCount(-20);
                            gold.changeCount(-10);

                            goblin.changeCount(-3);
                            orc.changeCount(-5);
                            itemSlot helmet2 = InvenManager.current.FindItem(itemSlot.ITEMTYPE.HELMET2);
                            helmet2.changeCount(-1);

                            CPacketSender.ITEM_EQUIP_REQ(3, 0);
                            break;

                        // Tier 4 stops using branch and goblin and starts using ogre and diamond.
                        case itemSlot.ITEMTYPE.HELMET4:
                            ston.changeCount(-40);
                            gold.changeCount(-20);
                            diamond.changeCount(-5);

                            orc.changeCount(-5);
                            ogre.changeCount(-10);

                            itemSlot helmet3 = InvenManager.current.FindItem(itemSlot.ITEMTYPE.HELMET3);
                            helmet3.changeCount(-1);

                            CPacketSender.ITEM_EQUIP_REQ(3, 0);
                            break;

                        // Goblin is no longer paid; amethyst is added.
                        case itemSlot.ITEMTYPE.HELMET5:
                            gold.changeCount(-30);
                            diamond.changeCount(-10);
                            amethyst.changeCount(-5);

                            orc.changeCount(-10);
                            ogre.changeCount(-15);

                            itemSlot helmet4 = InvenManager.current.FindItem(itemSlot.ITEMTYPE.HELMET4);
                            helmet4.changeCount(-1);

                            CPacketSender.ITEM_EQUIP_REQ(3, 0);
                            break;
                    }
                }
            }
        }

        // Runs on every click, whether or not anything was crafted, so the buttons reflect the
        // counts after the costs are paid.
        CraftManager.current.OnListUpdate();
    }

}
