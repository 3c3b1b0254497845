/*
 * Builds the crafting menu from the current inventory. Each refresh destroys every button under
 * ContantList, reads resource and trophy counts from InvenManager.current, and instantiates one
 * CraftSlot button for each recipe whose thresholds are met. Each equipment line offers its first
 * tier only while no tier of that line is held. It offers at most one upgrade per line: the lowest
 * tier whose inputs and previous tier are present. CraftSlot pays the matching costs on click and
 * then calls OnListUpdate again, and InvenManager.GetItem calls it after every pickup, so the list
 * follows the inventory.
 */
using UnityEngine;

public class CraftManager : MonoBehaviour
{
    /// <summary>
    /// Instantiated once for each offered recipe. CreateItem reads a CraftSlot component from it,
    /// so the prefab has to carry one.
    /// </summary>
    public GameObject CraftPrefab;
    /// <summary>
    /// Parent for the generated buttons. All of its children are destroyed on every refresh, so
    /// anything else placed under it would be lost.
    /// </summary>
    public Transform ContantList;
    /// <summary>
    /// The registered instance that CraftSlot and InvenManager call to request a refresh.
    /// </summary>
    public static CraftManager current = null;

    /// <summary>
    /// The first instance registers as current. A later one only logs an error, but it still builds
    /// its own list once below.
    /// </summary>
    void Awake()
    {
        if(current==null)
        {
            current = this;
        }
        else
        {
            Debug.LogError("Not Single CraftManager");
        }

        // Builds the initial list. If InvenManager has not registered yet, this only clears the
        // old buttons and returns.
        OnListUpdate();
    }


    /// <summary>
    /// Recomputes the visible recipes from scratch. A count stays 0 when no slot of that type
    /// exists, so a missing item fails every threshold that needs it.
    /// </summary>
    public void OnListUpdate()
    {
        // The count is taken once. Unity's Destroy is deferred to the end of the frame, so
        // GetChild(i) still reaches each old child during the loop, and the new buttons are added
        // beside them until then.
        int cnt = ContantList.childCount;
        for (int i = 0; i < cnt; i++)
        {
            Destroy(ContantList.GetChild(i).gameObject);
        }

        // Without an inventory no recipe can be judged, so the list is left empty.
        if (InvenManager.current == null)
            return;

        itemSlot item = InvenManager.current.FindItem(itemSlot.ITEMTYPE.LEAF);
        int leaf = 0;
        if(item!=null)
        {
            leaf = item.GetItemCount();
        }

        itemSlot item2 = InvenManager.current.FindItem(itemSlot.ITEMTYPE.STON);
        int ston = 0;
        if (item2 != null)
        {
            ston = item2.GetItemCount();
        }

        itemSlot item3 = InvenManager.current.FindItem(itemSlot.ITEMTYPE.BRANCH);
        int branch = 0;
        if (item3 != null)
        {
            branch = item3.GetItemCount();
        }

        itemSlot item4 = InvenManager.current.FindItem(itemSlot.ITEMTYPE.GOLD);
        int gold = 0;
        if (item4 != null)
        {
            gold = item4.GetItemCount();
        }


        itemSlot item5 = InvenManager.current.FindItem(itemSlot.ITEMTYPE.DIAMOND);
        int diamond = 0;
        if (item5 != null)
        {
            diamond = item5.GetItemCount();
        }


        itemSlot item6 = InvenManager.current.FindItem(itemSlot.ITEMTYPE.AMETHYST);
        int amethyst = 0;
        if (item6 != null)
        {
            amethyst = item6.GetItemCount();
        }

        itemSlot item7 = InvenManager.current.FindItem(itemSlot.ITEMTYPE.RAWMEAT);
        int rawmeat = 0;
        if (item7 != null)
        {
            rawmeat = item7.GetItemCount();
        }


        // Cooked meat needs a player, at least one raw meat and the player's IsIncampFire flag. It
        // is created before every other recipe, so it comes first in the list.
        if (BattleManager.current.myPlayer != null &&
            rawmeat >= 1 &&
            BattleManager.current.myPlayer.IsIncampFire)
        {
            CreateItem(itemSlot.ITEMTYPE.COOKEDMEAT);
        }

        itemSlot item8 = InvenManager.current.FindItem(itemSlot.ITEMTYPE.GOBLIN);
        int goblin = 0;
        if (item8 != null)
        {
            goblin = item8.GetItemCount();
        }

        itemSlot item9 = InvenManager.current.FindItem(itemSlot.ITEMTYPE.ORC);
        int orc = 0;
        if (item9 != null)
        {
            orc = item9.GetItemCount();
        }

        itemSlot item10 = InvenManager.current.FindItem(itemSlot.ITEMTYPE.OGRE);
        int ogre = 0;
        if (item10 != null)
        {
            ogre = item10.GetItemCount();
        }
        // Costs 5 stone and 15 branch, the same amounts CraftSlot deducts.
        if (ston>=5&&branch>=15)
        {
            CreateItem(itemSlot.ITEMTYPE.CAMPFIRE);
        }

        // The second campfire needs everything the first needs plus 4 raw meat. So whenever it is
        // offered, the first campfire is offered too.
        if (ston >= 5 && branch >= 15&&rawmeat>=4)
        {
            CreateItem(itemSlot.ITEMTYPE.CAMPFIRE2);
        }


        // The starter axe is listed only while no axe tier at all is held, so a second starter
        // cannot be crafted beside an upgrade.
        if (branch >= 10 &&
            InvenManager.current.FindItem(itemSlot.ITEMTYPE.AXE1) == null &&
            InvenManager.current.FindItem(itemSlot.ITEMTYPE.AXE2) == null &&
            InvenManager.current.FindItem(itemSlot.ITEMTYPE.AXE3) == null &&
            InvenManager.current.FindItem(itemSlot.ITEMTYPE.AXE4) == null &&
            InvenManager.current.FindItem(itemSlot.ITEMTYPE.AXE5) == null)
        {
            CreateItem(itemSlot.ITEMTYPE.AXE1);
        }

        // Only the first matching branch of this else-if chain is listed. For example, with AXE1
        // held, 20 branch and 10 stone, AXE2 is offered and the later tiers are not checked. Each
        // upgrade consumes its previous tier in CraftSlot, so one tier is normally held at a time.
        if (branch >= 20 && ston >= 10 && InvenManager.current.FindItem(itemSlot.ITEMTYPE.AXE1) != null)
        {
            CreateItem(itemSlot.ITEMTYPE.AXE2);
        }
        else if (branch >= 50 && ston >= 20 && gold >= 20 && InvenManager.current.FindItem(itemSlot.ITEMTYPE.AXE2) != null)
        {
            CreateItem(itemSlot.ITEMTYPE.AXE3);
        }
        else if (ston >= 60 && gold >= 40 && diamond >= 20 && InvenManager.current.FindItem(itemSlot.ITEMTYPE.AXE3) != null)
        {
            CreateItem(itemSlot.ITEMTYPE.AXE4);
        }
        else if (gold >= 60 && diamond >= 40 && amethyst >= 30 && InvenManager.current.FindItem(itemSlot.ITEMTYPE.AXE4) != null)
        {
            CreateItem(itemSlot.ITEMTYPE.AXE5);
        }




        // The sword line uses the same upgrade thresholds as the axe line, but its starter needs
        // 15 branch instead of 10.
        if (branch >= 15 &&
            InvenManager.current.FindItem(itemSlot.ITEMTYPE.SWORD1) == null &&
            InvenManager.current.FindItem(itemSlot.ITEMTYPE.SWORD2) == null &&
            InvenManager.current.FindItem(itemSlot.ITEMTYPE.SWORD3) == null &&
            InvenManager.current.FindItem(itemSlot.ITEMTYPE.SWORD4) == null &&
            InvenManager.current.FindItem(itemSlot.ITEMTYPE.SWORD5) == null)
        {
            CreateItem(itemSlot.ITEMTYPE.SWORD1);
        }

        if (branch >= 20 && ston >= 10 && InvenManager.current.FindItem(itemSlot.ITEMTYPE.SWORD1) != null)
        {
            CreateItem(itemSlot.ITEMTYPE.SWORD2);
        }
        else if (branch >= 50 && ston >= 20 && gold >= 20 && InvenManager.current.FindItem(itemSlot.ITEMTYPE.SWORD2) != null)
        {
            CreateItem(itemSlot.ITEMTYPE.SWORD3);
        }
        else if (ston >= 60 && gold >= 40 && diamond >= 20 && InvenManager.current.FindItem(itemSlot.ITEMTYPE.SWORD3) != null)
        {
            CreateItem(itemSlot.ITEMTYPE.SWORD4);
        }
        else if (gold >= 60 && diamond >= 40 && amethyst >= 30 && InvenManager.current.FindItem(itemSlot.ITEMTYPE.SWORD4) != null)
        {
            CreateItem(itemSlot.ITEMTYPE.SWORD5);
        }

        // Both branch and stone costs grow by 10 per backpack level: level 0 needs 10 of each and
        // level 4 needs 50. CraftSlot computes the same formula before the level rises.
        int needcnt = (10 + InvenManager.current.BackPackLv * 10);

        // The cap of 5 matches the ten hidden slots that InvenManager enables two at a time.
        if (branch >= needcnt && ston >= needcnt && InvenManager.current.BackPackLv<5)
        {
            CreateItem(itemSlot.ITEMTYPE.BACKPACK);
        }


        // The coat line has four tiers and is paid only with goblin, orc and ogre counts, not
        // materials.
        if (goblin >= 3 &&
            InvenManager.current.FindItem(itemSlot.ITEMTYPE.COAT1) == null &&
            InvenManager.current.FindItem(itemSlot.ITEMTYPE.COAT2) == null &&
            InvenManager.current.FindItem(itemSlot.ITEMTYPE.COAT3) == null &&
            InvenManager.current.FindItem(itemSlot.ITEMTYPE.COAT4) == null)
        {
            CreateItem(itemSlot.ITEMTYPE.COAT1);
        }

        if (goblin >= 4 && orc >= 5 && InvenManager.current.FindItem(itemSlot.ITEMTYPE.COAT1) != null)
        {
            CreateItem(itemSlot.ITEMTYPE.COAT2);
        }
        else if (goblin >= 5 && orc >= 7 && ogre >= 5 && InvenManager.current.FindItem(itemSlot.ITEMTYPE.COAT2) != null)
        {
            CreateItem(itemSlot.ITEMTYPE.COAT3);
        }
        else if (goblin >= 15 && orc >= 13 && ogre >= 10 && InvenManager.current.FindItem(itemSlot.ITEMTYPE.COAT3) != null)
        {
            CreateItem(itemSlot.ITEMTYPE.COAT4);
        }


        // The armor line repeats the sword line's thresholds exactly.
        if (branch >= 15 &&
            InvenManager.current.FindItem(itemSlot.ITEMTYPE.ARMOR1) == null &&
            InvenManager.current.FindItem(itemSlot.ITEMTYPE.ARMOR2) == null &&
            InvenManager.current.FindItem(itemSlot.ITEMTYPE.ARMOR3) == null &&
            InvenManager.current.FindItem(itemSlot.ITEMTYPE.ARMOR4) == null &&
            InvenManager.current.FindItem(itemSlot.ITEMTYPE.ARMOR5) == null)
        {
            CreateItem(itemSlot.ITEMTYPE.ARMOR1);
        }

        if (branch >= 20 && ston >= 10 && InvenManager.current.FindItem(itemSlot.ITEMTYPE.ARMOR1) != null)
        {
            CreateItem(itemSlot.ITEMTYPE.ARMOR2);
        }
        else if (branch >= 50 && ston >= 20 && gold >= 20 && InvenManager.current.FindItem(itemSlot.ITEMTYPE.ARMOR2) != null)
        {
            CreateItem(itemSlot.ITEMTYPE.ARMOR3);
        }
        else if (ston >= 60 && gold >= 40 && diamond >= 20 && InvenManager.current.FindItem(itemSlot.ITEMTYPE.ARMOR3) != null)
        {
            CreateItem(itemSlot.ITEMTYPE.ARMOR4);
        }
        else if (gold >= 60 && diamond >= 40 && amethyst >= 30 && InvenManager.current.FindItem(itemSlot.ITEMTYPE.ARMOR4) != null)
        {
            CreateItem(itemSlot.ITEMTYPE.ARMOR5);
        }


        // Helmets add goblin counts to the starter cost. From tier 2 on they also need orc, and
        // from tier 4 ogre, so these thresholds differ from the other lines.
        if (branch >= 15 && goblin>=2 &&
            InvenManager.current.FindItem(itemSlot.ITEMTYPE.HELMET1) == null &&
            InvenManager.current.FindItem(itemSlot.ITEMTYPE.HELMET2) == null &&
            InvenManager.current.FindItem(itemSlot.ITEMTYPE.HELMET3) == null &&
            InvenManager.current.FindItem(itemSlot.ITEMTYPE.HELMET4) == null &&
            InvenManager.current.FindItem(itemSlot.ITEMTYPE.HELMET5) == null)
        {
            CreateItem(itemSlot.ITEMTYPE.HELMET1);
        }

        if (branch >= 20 && ston >= 10 && goblin >= 3 && orc>=1 && InvenManager.current.FindItem(itemSlot.ITEMTYPE.HELMET1) != null)
        {
            CreateItem(itemSlot.ITEMTYPE.HELMET2);
        }
        else if (branch >= 50 && ston >= 20 && gold >= 10 && orc >= 5 && goblin >= 3 
            && InvenManager.current.FindItem(itemSlot.ITEMTYPE.HELMET2) != null)
        {
            CreateItem(itemSlot.ITEMTYPE.HELMET3);
        }
        else if (ston >= 40 && gold >= 20 && orc >= 5 && ogre>=10 && diamond >= 5 && InvenManager.current.FindItem(itemSlot.ITEMTYPE.HELMET3) != null)
        {
            CreateItem(itemSlot.ITEMTYPE.HELMET4);
        }
        else if (gold >= 30 && orc >= 10 && diamond >= 10 && ogre>=15 && amethyst>=5 && InvenManager.current.FindItem(itemSlot.ITEMTYPE.HELMET4) != null)
        {
            CreateItem(itemSlot.ITEMTYPE.HELMET5);
        }
    }

    /// <summary>
    /// Instantiates one button and passes it the recipe type, so it can show the icon and remember
    /// what to craft. Then it parents the button under ContantList. The returned object is not used
    /// by the calls here.
    /// </summary>
    GameObject CreateItem(itemSlot.ITEMTYPE type)
    {
        GameObject go = Instantiate(CraftPrefab);

         CraftSlot crslot = go.GetComponent<CraftSlot>();

        crslot.CreateCraftBtn(type);

        // SetParent keeps the world transform by default, which can change the local scale.
        // Resetting the scale to one gives every button unit scale inside the list.
        go.transform.SetParent(ContantList);
        go.transform.localScale = Vector3.one;

        return go;
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
