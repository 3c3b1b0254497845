/*
 * The 19 trophies (quests 0 to 10, score bands 11 to 14, kill rewards 15 to 18), one bit each in
 * SecurityPlayerPrefs "TrophyPoint", the int that CRankTitle's save and load carry and UserReset
 * clears. Its object comes before SaveDataMgr's in the lobby and the game scenes, so current is set
 * when SaveDataMgr's Awake reads it.
 */
using UnityEngine;

public class TrophyManager : MonoBehaviour
{
    public static TrophyManager current;

    void Awake()
    {
        if (current == null)
            current = this;
    }

    public bool CheckData(int index)
    {
        return (SecurityPlayerPrefs.GetInt("TrophyPoint", 0) & (1 << index)) != 0;
    }

    public void SetData(int index)
    {
        SecurityPlayerPrefs.SetInt("TrophyPoint", SecurityPlayerPrefs.GetInt("TrophyPoint", 0) | (1 << index));
        SecurityPlayerPrefs.Save();
    }
}
