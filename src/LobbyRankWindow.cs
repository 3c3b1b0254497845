/*
 * The lobby's two rank lists from the rank server: the top list and the list near the player.
 * Each call adds one row, made from RankPrefab (a Text) into its list; the player's own row is
 * shown in yellow.
 */
using UnityEngine;
using UnityEngine.UI;

public class LobbyRankWindow : MonoBehaviour
{
    public GameObject RankPrefab;
    public Transform RankList;
    public Transform NearRankList;

    public void ClearRank() { Clear(RankList); }
    public void ClearNearRank() { Clear(NearRankList); }

    public void SetMyPlayer(int rank, string id, int lv, int iron, int gold, int tr)
    {
        AddRow(RankList, true, rank, id, lv, iron, gold, tr);
    }

    public void SetOther(int rank, string id, int lv, int iron, int gold, int tr)
    {
        AddRow(RankList, false, rank, id, lv, iron, gold, tr);
    }

    public void NearSetMyPlayer(int rank, string id, int lv, int iron, int gold, int tr)
    {
        AddRow(NearRankList, true, rank, id, lv, iron, gold, tr);
    }

    public void NearSetOther(int index, string id, int lv, int iron, int gold, int tr, int rank)
    {
        AddRow(NearRankList, false, rank, id, lv, iron, gold, tr);
    }

    void Clear(Transform list)
    {
        for (int i = list.childCount - 1; i >= 0; --i)
            Destroy(list.GetChild(i).gameObject);
    }

    void AddRow(Transform list, bool mine, int rank, string id, int lv, int iron, int gold, int tr)
    {
        GameObject row = Instantiate(RankPrefab);
        row.transform.SetParent(list);
        row.transform.localScale = Vector3.one;

        string line = string.Format("#{0}. {1} LV.{2} Iron {3} Gold {4} TR {5}", rank, id, lv, iron, gold, tr);
        row.GetComponent<Text>().text = mine ? "<color=yellow>" + line + "</color>" : line;
    }
}
