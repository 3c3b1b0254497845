/*
 * Shows one crafting ingredient: its sprite from InvenManager on this Image and the required count
 * in a child Text.
 */
using UnityEngine;
using UnityEngine.UI;

public class CraftIcon : MonoBehaviour
{
    public void OnCreate(itemSlot.ITEMTYPE type, int count)
    {
        GetComponent<Image>().sprite = InvenManager.current.GetImage(type);
        GetComponentInChildren<Text>().text = count.ToString();
    }
}
