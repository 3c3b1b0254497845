/*
 * Fills a list of rank rows and the player's own rank line. ClearRank empties the list before
 * AddRank appends rows. MyRank records the player's figures, passes a reward id for the highest
 * score band reached, and stores the score under ClashRating, which Awake resets to zero.
 */
using FreeNet;
using UnityEngine;
using UnityEngine.UI;

public class RankManager : MonoBehaviour
{
    // 싱글톤
    #region SINGLE_TONE

    public GameObject        RankPrefab;
    public Transform         ContantList;

    public static RankManager current;

    /// <summary>
    /// A second instance only logs an error, and current keeps the first one.
    /// </summary>
    void Awake()
    {
        if (current == null)
        {
            current = this;
        }
        else
        {
            Debug.LogError("Not Single CraftManager");
        }

        SecurityPlayerPrefs.SetInt("ClashRating", 0);
    }
    #endregion

    public int  currentRank;
    public int  TotalRank;
    public int  Kill;
    public int  Point;

    public  Text    myRank;
        
    public  void    ClearRank()
    {
        // Destroy takes effect at the end of the frame, so childCount and the child indices stay
        // fixed while this loop runs.
        for (int i = 0; i < ContantList.childCount; ++i)
        {
            GameObject.Destroy(ContantList.GetChild(i).gameObject);
        }
    }

    public  void    AddRank(int Rank, string name, int point)
    {
        GameObject instanceMessage = GameObject.Instantiate(RankPrefab);
        instanceMessage.transform.SetParent(ContantList);
        instanceMessage.transform.localScale = Vector3.one;

        Text t = instanceMessage.GetComponent<Text>();
        t.text = string.Format("#{0}. {1} {2}", Rank, name, point);
    }

    public void MyRank(int Rank, int total, int point)
    {
        myRank.text = string.Format("#{0}/{1}  내 점수 {2}", Rank, total, point);
        currentRank = Rank;
        TotalRank   = total;
        Point       = point;
        
        // Only the highest band reached is passed: 600 points passes 13, not 11 or 12, and below
        // 50 nothing is passed.
        if(Point >= 1000)
        {
            QuestManager.current.ProphyRewardComplate(14);
        }
        else if(Point >= 500)
        {
            QuestManager.current.ProphyRewardComplate(13);
        }
        else if(Point >= 300)
        {
            QuestManager.current.ProphyRewardComplate(12);
        }
        else if(Point >= 50)
        {
            QuestManager.current.ProphyRewardComplate(11);
        }



        SecurityPlayerPrefs.SetInt("ClashRating", Point);
    }

    void Update()
    {

    }
}
