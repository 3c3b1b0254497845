/*
 * Fills the end-of-match result screen from RankManager when enabled and grants the match reward
 * once. It then saves stats, leaves the match, removes the player and returns to the lobby after
 * 160 seconds.
 */
using UnityEngine;

using UnityEngine.UI;

public class RestartGame : MonoBehaviour
{
    public Text IDText;		//id 보여주기
    public Text RandMsgText;//멘트	
    public Text RankText;  //순위 표시
    public Text killText;		// 킬 표시
    public Text RewardText;		//보상표시
    public Text TotalRankText;  //총인원 표시

    bool Reward = false;
    /// <summary>
    /// The first matching tier wins: rank 1, then 2 or more kills, then points of 500, 200 and 50.
    /// Rank 3 with 0 kills and 250 points gets the 200 tier.
    /// </summary>
    void RandMsg()
    {
        if (RankManager.current.currentRank == 1)
        {
            RandMsgText.text = "이겼어! 1등이야!";
        }
        else if (RankManager.current.Kill >= 2)
        {
            RandMsgText.text = "굉장하군! 최고의 킬러야";
        }
        else if (RankManager.current.Point >= 500)
        {
            RandMsgText.text = "장난 아닌대? 역시 베테랑이야.";
        }
        else if (RankManager.current.Point >= 200)
        {
            RandMsgText.text = "1등도 금방 하겠는걸?";
        }
        else if (RankManager.current.Point >= 50)
        {
            RandMsgText.text = "꽤 오래 살아남았군!";
        }
        else
        {
            RandMsgText.text = "힘내 다시한번 해보자..";
        }
    }
    void OnEnable()
    {
        RandMsg();
        IDText.text = SecurityPlayerPrefs.GetString("ID", "???");
        RankText.text = "랭킹 #" + RankManager.current.currentRank;
        killText.text = "킬 " + RankManager.current.Kill;        
        RewardText.text = "보상 " + RankManager.current.Point;
        TotalRankText.text = "<color=yellow>#" + RankManager.current.currentRank + "</color>/" + RankManager.current.TotalRank ;

        // Prevents paying twice if this same instance is enabled again.
        if ( Reward == false) 
        {
            Reward = true;
            //보상받기=============================================
            int iresult = SecurityPlayerPrefs.GetInt("Iron", 0); //보상받기
            iresult += RankManager.current.Point;

            // Each bonus flag adds half the points, rounded. With both flags, 100 points stores
            // 100 + 50 + 50 more Iron and the text shows +100. apIronEx is cleared after one use.
            int ap = 0;
            if ( SecurityPlayerPrefs.GetInt("apIron",0) ==1 )
            {
                ap += Mathf.RoundToInt(RankManager.current.Point * 0.5f);
            }
            if (SecurityPlayerPrefs.GetInt("apIronEx",0) == 1)
            {
                ap += Mathf.RoundToInt(RankManager.current.Point * 0.5f);
                SecurityPlayerPrefs.SetInt("apIronEx",0);
            }

            if (ap > 0)
                RewardText.text += "+" + ap;

            iresult += ap;
            SecurityPlayerPrefs.SetInt("Iron", iresult);


            //게임정보저장=============================================
            SecurityPlayerPrefs.SetInt("Kills", RankManager.current.Kill);
            // Rating, like Kills, is overwritten with this match's value rather than added to, and
            // ClashRating is reset to 0.
            SecurityPlayerPrefs.SetInt("Rating", RankManager.current.Point);
            SecurityPlayerPrefs.SetInt("ClashRating", 0 );

            SecurityPlayerPrefs.Save();
        }
        CPacketSender.EXIT_GAME_REQ_SEND();
        BattleManager.current.DeleteUser(BattleManager.current.myPlayer.GetSN() , true);
        // Cancelling first keeps repeated enabling from queuing more than one lobby load.
        CancelInvoke("OnLobby");
        Invoke("OnLobby" , 160.0f);  
   

    }

    public void OnLobby()
    {
        LoadMain.GoMain();
    }

    public void OnQuitGame()
    {
        Application.Quit();
    }


}
