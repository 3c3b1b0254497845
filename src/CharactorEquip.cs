/*
 * Shows a character's equipped items by turning mesh pieces on and setting materials. It records
 * one item number per slot: 0 weapon, 1 coat, 2 armor, 3 helmet, 4 body material. For the local
 * character, OnUpdateItem also clears the equipped mark on the old item's inventory slot and sets
 * it on the new one. GetEquipItemIndex supplies the inventory item type for that lookup.
 */
using UnityEngine;

public class CharactorEquip : MonoBehaviour
{
    public GameObject[] WeaponList;
    public GameObject[] CoatList;
    public Material[] matItem;
    public GameObject[] ArmorList;
    public GameObject[] helmetList;
    public bool IsMine;
    public SkinnedMeshRenderer BodyRender;

    /// <summary>
    /// One entry per slot type 0 to 4, so type must stay below 5. A value of 0 means nothing is
    /// equipped.
    /// </summary>
    private byte[] EquipSN = new byte[5];

    public byte GetItemInfo(byte type)
    {
        return EquipSN[type];
    }
    /// <summary>
    /// Marks the old slot unequipped first. Any early return below leaves the slot recorded as 0,
    /// because the slot is reset before the branches run.
    /// </summary>
    public void OnUpdateItem(byte type, byte itemSN)
    {
        if (IsMine)
        {
            //UI연결
            if (type != 4 && EquipSN[type] != 0)
            {
                itemSlot tempitem = InvenManager.current.FindItem((itemSlot.ITEMTYPE)GetEquipItemIndex(type, EquipSN[type]));

                if (tempitem != null)
                {
                    tempitem.EquipSet(false);
                }
            }
            
        }
        //장비
        EquipSN[type] = 0;
        if (type == 0)
        {
            // Index 0 of each list is never toggled. itemSN selects the list entry directly, so it
            // must be below the list length.
            for (int i = 1; i < WeaponList.Length; i++)
            {
                WeaponList[i].SetActive(false);
            }
            //하나도 표시 안함.
            if (itemSN == 0)
            {
                return;
            }
            WeaponList[itemSN].SetActive(true);
        }
        else if (type == 1)
        {
            for (int i = 1; i < CoatList.Length; i++)
            {
                CoatList[i].SetActive(false);
            }
            //하나도 표시 안함.
            if (itemSN == 0)
            {
                return;
            }
            // Coat pieces stack: item 3 turns on pieces 1 to 3. Below 3, every active piece gets
            // matItem[0]. From 3 up, pieces 1 to 3 get matItem[9] and higher pieces keep their
            // current material. Example: item 4 turns on pieces 1 to 4, and piece 4 is left
            // unchanged.
            for (int i = 1; i <= itemSN; i++)
            {
                
                CoatList[i].SetActive(true);
                if (itemSN < 3)
                {
                    CoatList[i].GetComponent<SkinnedMeshRenderer>().material = matItem[0];
                }
                else if (i < 4)
                {
                    CoatList[i].GetComponent<SkinnedMeshRenderer>().material = matItem[9];
                }
            }
        }
        else if (type == 2)
        {
            // Every armor piece gets its material while being hidden: items 1 to 3 use matItem[0],
            // and 4 or above use matItem[1]. Items 3 and 4 then show the same pieces and differ
            // only by material. Numbers above 5 show no piece but are still recorded.
            for (int i = 1; i < ArmorList.Length; i++)
            {
                ArmorList[i].SetActive(false);
                if (itemSN != 0)
                {
                    if (itemSN < 4)
                        ArmorList[i].GetComponent<MeshRenderer>().material = matItem[0];
                    else
                        ArmorList[i].GetComponent<MeshRenderer>().material = matItem[1];
                }
            }
            //하나도 표시 안함.
            if (itemSN == 0)
            {
                return;
            }
            if (itemSN == 1)
            {
                ArmorList[1].SetActive(true);
                ArmorList[2].SetActive(true);
                ArmorList[3].SetActive(true);
                ArmorList[4].SetActive(true);
            }
            else if (itemSN == 2)
            {
                
                ArmorList[3].SetActive(true);
                ArmorList[4].SetActive(true);
                ArmorList[5].SetActive(true);
                ArmorList[6].SetActive(true);
                ArmorList[7].SetActive(true);
                ArmorList[8].SetActive(true);
            }
            else if (itemSN == 3 || itemSN == 4)
            {
                ArmorList[11].SetActive(true);
                ArmorList[12].SetActive(true);
                ArmorList[5].SetActive(true);
                ArmorList[6].SetActive(true);
                ArmorList[7].SetActive(true);
                ArmorList[8].SetActive(true);
                ArmorList[9].SetActive(true);
                ArmorList[10].SetActive(true);


            }
            else if (itemSN == 5)
            {
                
                ArmorList[5].SetActive(true);
                ArmorList[6].SetActive(true);
                ArmorList[7].SetActive(true);
                ArmorList[8].SetActive(true);
                ArmorList[9].SetActive(true);
                ArmorList[10].SetActive(true);
                ArmorList[13].SetActive(true);
                ArmorList[14].SetActive(true);


            }
        }
        else if (type == 3)
        {
            for (int i = 1; i < helmetList.Length; i++)
            {
                helmetList[i].SetActive(false);
            }
            //하나도 표시 안함.
            if (itemSN == 0)
            {
                return;
            }
            helmetList[itemSN].SetActive(true);
        }
        else if (type == 4)
        {
            if (itemSN < 0 || itemSN >= matItem.Length)
            {
                return;
            }
            // The body material is taken straight from matItem by item number.
            BodyRender.material = matItem[itemSN];
        }
        EquipSN[type] = itemSN;
        if (IsMine)
        {
            //UI연결
            if (type != 4 && itemSN != 0)
            {
                itemSlot tempitem = InvenManager.current.FindItem((itemSlot.ITEMTYPE)GetEquipItemIndex(type, itemSN));
                if (tempitem != null)
                {
                    tempitem.EquipSet(true);
                }
            }

        }
    }

   /// <summary>
   /// Maps slot and item number to an inventory item type by adding a per-slot base. Example:
   /// weapon 3 gives 10, coat 2 gives 24, armor 1 gives 27, helmet 2 gives 33.
   /// </summary>
   private int GetEquipItemIndex(int type,int sn)
    {
        int index = 0;
        if (type == 0)
        {
            index = 7;
        }
        else if (type == 1)
        {
            index = 22;
        }
        else if (type == 2)
        {
            index = 26;
        }
        else if (type == 3)
        {
            index = 31;
        }
       return index + sn;
    }
}
