// The game scene around the player: quests, stats, chat, in-game ranks, day and night, tips, quit,
// connection loss and death, then the rules and error paths they rest on.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using FreeNet;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using G = LineCrushGameServer.PROTOCOL;

public class GameWorldTests
{
    /// <summary>Hands CMainTitle a packet as if the game server had sent it.</summary>
    static void Recv(G id, params object[] fields)
    {
        // to_bytes output has its first two bytes dropped so that from_body gets only the body.
        // on_recv then handles it as if it had come from the game server.
        CMainTitle.current.on_recv(CPacket.from_body(StandIn.Pk(id, fields).to_bytes().Skip(2).ToArray()));
    }

    static Play InLobby(string name = "Alice", params string[] server)
    {
        // Any server arguments, such as "--time 200", go to the Play started here before the lobby
        // is entered.
        Play play = new Play(server);
        play.Lobby(name);
        return play;
    }

    static MyPlayer Me { get { return BattleManager.current.myPlayer; } }

    [Fact]
    public void QuestNpcNearbyTakesTheItemsAndGivesItsTrophy()
    {
        using (Play play = InLobby())
        {
            SecurityPlayerPrefs.SetInt("GameItem", 3);
            play.Game();
            // Moving up for 2.6 seconds, then 4 seconds of settling, brings the player within 1
            // unit of NPC position 6. That shows the NPC and the quest button.
            play.Click("me", "JoyStickMove", "0,1");
            play.Skip(2.6f);
            play.Click("me", "MoveEnd");
            play.Skip(4);
            Assert.True(Vector3.Distance(Commands.Find("NPCManager/NpcPos#6").transform.position, Me.transform.position) < 1);
            Assert.True(play.Shown("NPCManager/NpcPos#6/NPC6"));
            Assert.True(play.Shown("QuestManager/QuestBtn"));
            play.Click("QuestManager", "OnTextActive");
            Assert.StartsWith("나는 이세상의 비밀을 알아냈어.", play.Text("QuestManager/QuestWindow/QuestText"));
            // Accepting with the items in the bag takes the campfire and sets trophy 6.
            play.Click("QuestManager", "OnYesclick");
            Assert.Equal("얼어 죽을 뻔 했는데 다행이야!", play.Text("QuestManager/QuestResult/ResultText"));
            Assert.Null(InvenManager.current.FindItem(itemSlot.ITEMTYPE.CAMPFIRE));
            Assert.True(TrophyManager.current.CheckData(6));
            // Gone from the NPC before the reward shows: NPCManager's loop clears the selection.
            Me.transform.position += new Vector3(0, 0, -20);
            play.Click("QuestManager", "DisActive");
            play.Skip(1.6f);
            Assert.True(play.Shown("RewardWindow"));
            Assert.Equal("포탈 지도", play.Text("RewardWindow/ItemName"));
        }
    }

    [Fact]
    public void StatsCountSkinTrophyAndBoughtBonusesAndReachTheServer()
    {
        using (Play play = InLobby())
        {
            // The saved level, points and HEA are combined with the skin, trophy bit 3 and the
            // bought PHEA to produce the +3 shown next to HEA and a maxHp of 240.
            foreach (var kv in new Dictionary<string, int> { { "LV", 5 }, { "POINT", 2 }, { "HEA", 9 }, { "Equipskin", 5 }, { "TrophyPoint", 1 << 3 }, { "PHEA", 8 } })
                SecurityPlayerPrefs.SetInt(kv.Key, kv.Value);
            play.Game();
            Assert.Equal("9 <color=green>+3</color>", play.Text("SaveDataMgr/HEA"));
            Assert.Equal(240, Me.objstate.maxHp);
            // SetStateUp spends one point, 2 to 1, and raises the saved HEA from 9 to 10. The +3
            // bonus is unchanged.
            play.Click("SaveDataMgr", "SetStateUp", "HEA");
            Assert.Equal("10 <color=green>+3</color>", play.Text("SaveDataMgr/HEA"));
            Assert.Equal("1", play.Text("SaveDataMgr/Point"));
            Assert.Equal(10, SecurityPlayerPrefs.GetInt("HEA"));
            using (Peer bob = new Peer(play, "Bob"))
            {
                bob.Send(G.USERINFO_REQ, Me.GetSN());
                Assert.True(play.Until(() => bob.Last(G.USERINFO_REQ) != null));
                CPacket info = bob.Last(G.USERINFO_REQ);
                // The reply is read field by field: four int32 values, then two floats, are
                // skipped before the two int32 fields that both read 240.
                for (int i = 0; i < 4; i++)
                    info.pop_int32();
                info.pop_float();
                info.pop_float();
                Assert.Equal(240, info.pop_int32());
                Assert.Equal(240, info.pop_int32());
            }
        }
    }

    [Fact]
    public void ChatShowsTheOwnBubbleAndReachesOthers()
    {
        using (Play play = InLobby())
        {
            play.Game();
            using (Peer bob = new Peer(play, "Bob"))
            {
                InputField input = Commands.Find("ChatMsgSend/ChatInput").GetComponent<InputField>();
                input.text = "hello";
                // The own bubble shows at once and the input field is cleared. The peer then
                // receives CHAT_MSG_REQ as the sender's SN followed by the text.
                play.Click("ChatMsgSend", "MsgSend", "hello");
                Assert.True(play.Shown("me/HpBar/MsgText"));
                Assert.Equal("hello", play.Text("me/HpBar/MsgText"));
                Assert.Equal("", input.text);
                Assert.True(play.Until(() => bob.Last(G.CHAT_MSG_REQ) != null));
                CPacket chat = bob.Last(G.CHAT_MSG_REQ);
                Assert.Equal(Me.GetSN(), chat.pop_int32());
                Assert.Equal("hello", chat.pop_string());
                // The bubble hides after about 7 seconds.
                play.Skip(7.1f);
                Assert.False(play.Shown("me/HpBar/MsgText"));
            }
        }
    }

    [Fact]
    public void InGameRanksKillFeedAndMapMarkers()
    {
        using (Play play = InLobby())
        {
            play.Game();
            using (Peer bob = new Peer(play, "Bob"))
            {
                play.Click("mapPrinter/Map", "SetActive", "true");
                // The rank list and map are given up to 8 seconds to hold both players.
                Assert.True(play.Until(() => RankManager.current.TotalRank == 2 && RankManager.current.ContantList.childCount == 2, 8));
                Assert.StartsWith("#1. Alice ", play.Text("RankManager/RankList/RankRow#0"));
                Assert.StartsWith("#2. Bob ", play.Text("RankManager/RankList/RankRow#1"));
                Assert.StartsWith("#1/2  내 점수 ", play.Text("RankManager/MyRank"));
                Assert.True(!play.Shown("mapPrinter/Map/EnemyMark#0") && play.Shown("mapPrinter/Map/EnemyMark#1"));
                // Map marks sit at world x and z halved plus (-200, -200). The player's own mark,
                // #0, is hidden.
                Assert.Equal(new Vector3(-200, -200, 0), Commands.Find("mapPrinter/Map/EnemyMark#0").transform.localPosition);
                Assert.Equal(new Vector3(-199, -200, 0), Commands.Find("mapPrinter/Map/EnemyMark#1").transform.localPosition);
                for (int i = 0; i < 4; i++)
                    bob.Send(G.SETHP_REQ, 1);
                Assert.True(play.Until(() => BattleManager.current.FindUser(1) == null));
                Assert.Equal("Bob님이 Bush님을 죽였습니다.", play.Text("InfoMsgManager/InfoText2"));
            }
        }
    }

    [Fact]
    public void NightFallsByTheServersClock()
    {
        // The server started with "--time 200" reports a night-time clock, so night begins within
        // 0.5 seconds of joining.
        using (Play play = InLobby("Alice", "--time", "200"))
        {
            play.Game();
            Assert.True(play.Until(() => !Weather.current.IsSunMoon, 0.5f));
            Assert.Equal("밤이 시작되었습니다.\n모닥불을 피워주세요.", play.Text("InfoMsgManager/InfoText"));
            Assert.Equal(new Color(0, 0, 0.48f), Weather.current.SunLight.color);
        }
    }

    [Fact]
    public void TipsPageAndTheLastOneClosesThePanel()
    {
        using (Play play = InLobby())
        {
            play.Game();
            Assert.Equal("배고파 죽기싫으면 열매 부터 찾아.", play.Text("TipListManager/TipText"));
            // From the first tip, two Next clicks reach index 2 and one Pre returns to index 1.
            // Four more Next clicks reach the last tip.
            play.Click("TipListManager", "Next");
            play.Click("TipListManager", "Next");
            Assert.Equal("나무 15개 돌 5개로 모닥불을 만들어.", play.Text("TipListManager/TipText"));
            Assert.Equal("tip2", Commands.Find("TipListManager/TipImage").GetComponent<Image>().sprite.name);
            play.Click("TipListManager", "Pre");
            Assert.Equal("나무를 패서 도끼를 만들어.", play.Text("TipListManager/TipText"));
            for (int i = 0; i < 4; i++)
                play.Click("TipListManager", "Next");
            Assert.Equal("좌측 상단에 지도를 열어 위로 전진하라!", play.Text("TipListManager/TipText"));
            // The panel stays open for at least 14.5 seconds on the last tip and is closed by
            // 15.5.
            play.Skip(14.5f);
            Assert.True(play.Shown("TipListManager"));
            play.Skip(1);
            Assert.False(play.Shown("TipListManager"));
        }
    }

    [Fact]
    public void QuitShowsTheWarningThenTheResultPaysIronAndReturnsToTheLobby()
    {
        using (Play play = InLobby())
        {
            StringWriter log = new StringWriter();
            play.Server.Log = log;
            SecurityPlayerPrefs.SetInt("apIron", 1);
            play.Game();
            int sn = Me.GetSN();
            // Three SETHP_SKILL_REQ sends of 11 are given 5 seconds to earn at least 5 rank
            // points.
            for (int i = 0; i < 3; i++)
                CPacketSender.SETHP_SKILL_REQ_SEND(11);
            Assert.True(play.Until(() => RankManager.current.Point >= 5, 5));
            Input.PressKey(KeyCode.Escape);
            play.Wait(0.1f);
            Assert.True(play.Shown("QuitWindow"));
            // The green warning is shown because the player is not marked dead.
            Assert.StartsWith("<color=#00ff00>종료하셔도 레벨이 유지됩니다.</color>", play.Text("QuitWindow/QuitText"));
            play.Click("QuitManager", "OnExitGame");
            // With apIron set, the bonus is half the points, rounded. Iron receives points plus
            // bonus, and Rating receives the points.
            int point = RankManager.current.Point, bonus = Mathf.RoundToInt(point * 0.5f);
            Assert.True(play.Shown("RestartGame"));
            Assert.Equal(point + bonus, SecurityPlayerPrefs.GetInt("Iron"));
            Assert.Equal("보상 " + point + "+" + bonus, play.Text("RestartGame/RewardText"));
            Assert.Equal(point, SecurityPlayerPrefs.GetInt("Rating"));
            play.Wait(0.3f);
            Assert.Null(BattleManager.current.FindUser(sn));
            // The server log shows the own SN leaving, and the unit is gone 0.3 seconds later.
            Assert.Contains("sn " + sn + " exits", log.ToString());
            play.Click("RestartGame", "OnLobby");
            play.Wait(0.1f);
            Assert.Equal(1, Scenes.Current);
            Assert.Equal((point + bonus).ToString(), play.Text("LobbyManager/IronText"));
        }
    }

    [Fact]
    public void LosingTheServerShowsLoadingThenTheMainScreen()
    {
        using (Play play = InLobby())
        {
            play.Game();
            play.Server.Stop();
            // Loading appears within 3 seconds of the server stopping. The game scene stays loaded
            // for at least 2 more seconds and returns to scene 1 within 6.
            Assert.True(play.Until(() => play.Shown("CMainTitle/Loading"), 3));
            play.Wait(2);
            Assert.Equal(2, Scenes.Current);
            Assert.True(play.Until(() => Scenes.Current == 1, 6));
        }
    }

    [Fact]
    public void DyingShowsTheDieImage()
    {
        using (Play play = InLobby())
        {
            play.Game();
            int sn = Me.GetSN();
            Assert.False(play.Shown("CMainTitle/DieImage"));
            for (int i = 0; i < 7; i++)
                CPacketSender.SETHP_ME_REQ_SEND(17);
            Assert.True(play.Until(() => play.Shown("CMainTitle/DieImage"), 5));
            Assert.Null(BattleManager.current.FindUser(sn));
            Assert.Equal("Dragon님이 Alice님을 죽였습니다.", play.Text("InfoMsgManager/InfoText2"));
        }
    }

    // ---- rules and error paths ----

    [Fact]
    public void QuestRulesTooFewOrNoItemsRefuseAndAClearedQuestOnlyTalks()
    {
        using (Play play = InLobby())
        {
            SecurityPlayerPrefs.SetInt("GameItem", 1);
            // Trophy bit 2 marks quest 2 as already cleared.
            SecurityPlayerPrefs.SetInt("TrophyPoint", 1 << 2);
            play.Game();
            play.Click("QuestManager", "BtnActive", "1");
            play.Click("QuestManager", "OnTextActive");
            Assert.True(play.Shown("QuestManager/QuestWindow"));
            // Quest 1 refuses with only leaves in the bag: the window closes, a refusal shows, and
            // the ten leaves stay.
            play.Click("QuestManager", "OnYesclick");
            Assert.False(play.Shown("QuestManager/QuestWindow"));
            Assert.Equal("배가고파.. 열매.. 열매를 줘..", play.Text("QuestManager/QuestResult/ResultText"));
            Assert.Equal(10, InvenManager.current.FindItem(itemSlot.ITEMTYPE.LEAF).GetItemCount());
            play.Click("QuestManager", "BtnActive", "3");
            // Quest 3 refuses without gold and leaves TrophyPoint unchanged.
            play.Click("QuestManager", "OnYesclick");
            Assert.Equal("이 거지가! 금도 없으면서!! 으..", play.Text("QuestManager/QuestResult/ResultText"));
            Assert.Equal(1 << 2, SecurityPlayerPrefs.GetInt("TrophyPoint"));
            play.Click("QuestManager/QuestResult", "SetActive", "false");
            play.Click("QuestManager", "BtnActive", "2");
            play.Click("QuestManager", "OnTextActive");
            // A cleared quest skips the question window and goes straight to its result, with no
            // reward window afterwards.
            Assert.False(play.Shown("QuestManager/QuestWindow"));
            Assert.True(play.Shown("QuestManager/QuestResult"));
            play.Skip(1.6f);
            Assert.False(play.Shown("RewardWindow"));
        }
    }

    [Fact]
    public void RankRulesScoreBandsMapFiftyPointsAndSoloDeath()
    {
        using (Play play = InLobby())
        {
            play.Game();
            // RANK_ME_REQ fields are two shorts, then points. 49 points give no trophy, while 600
            // points set bit 13, show a reward and store ClashRating.
            Recv(G.RANK_ME_REQ, (short)2, (short)3, 49);
            Assert.Equal(0, SecurityPlayerPrefs.GetInt("TrophyPoint"));
            Recv(G.RANK_ME_REQ, (short)2, (short)3, 600);
            Assert.Equal(1 << 13, SecurityPlayerPrefs.GetInt("TrophyPoint"));
            Assert.Equal("고수의 열정", play.Text("RewardWindow/ItemName"));
            Assert.Equal(600, SecurityPlayerPrefs.GetInt("ClashRating"));
            Recv(G.RANK_ME_REQ, (short)1, (short)3, 1000);
            Assert.Equal("폐인의 열정", play.Text("RewardWindow/ItemName"));
            play.Click("RewardWindow", "SetActive", "false");
            // The same rank and points sent again do not show the reward window a second time.
            Recv(G.RANK_ME_REQ, (short)1, (short)3, 1000);
            Assert.False(play.Shown("RewardWindow"));
            Recv(G.RANK_ME_REQ, (short)1, (short)3, 200);
            Recv(G.RANK_LIST_REQ, 3, "A", 100, 40f, 60f, "B", 150, 0f, 0f, "C", 149, 0f, 0f);
            Transform[] marks = mapPrinter.current.EnemyList;
            Assert.True(marks[0].gameObject.activeSelf && marks[1].gameObject.activeSelf);
            Assert.False(marks[2].gameObject.activeSelf);
            // Entry A at (40, 60) maps to (40/2 - 200, 60/2 - 200) = (-180, -170). Of the three
            // entries, C with 149 points gets no mark.
            Assert.Equal(new Vector3(-180, -170, 0), marks[0].localPosition);
            // When the killer and the victim carry the same name, the solo-death message is shown.
            Recv(G.SERVER_MSG_REQ, "Alice", "Alice");
            Assert.Equal("Alice님이 혼자 쓸쓸하게 죽었습니다.", play.Text("InfoMsgManager/InfoText2"));
        }
    }

    [Fact]
    public void WeatherSwitchesToNightThenBackToDayAt360()
    {
        using (Play play = InLobby())
        {
            play.Game();
            Weather.current.GameTimer = 181;
            play.Skip(0.1f);
            Assert.False(Weather.current.IsSunMoon);
            // At 181 on the timer it is night, and sun intensity is 0.87.
            Assert.Equal(0.87f, Weather.current.SunLight.intensity);
            Weather.current.GameTimer = 359.9f;
            // Crossing 360 on the timer brings morning and sets fog density to 0.007.
            play.Skip(0.2f);
            Assert.Equal("아침이 밝았습니다!", play.Text("InfoMsgManager/InfoText"));
            Assert.True(Weather.current.IsSunMoon);
            Assert.Equal(0.007f, RenderSettings.fogDensity);
            Assert.Equal(CameraClearFlags.SolidColor, Camera.main.clearFlags);
            Weather.current.GameTimer = 190;
            // From 190, clear flags stay SolidColor after 9.5 seconds and become Skybox by 10.5,
            // with sun shadows turned off.
            play.Skip(9.5f);
            Assert.Equal(CameraClearFlags.SolidColor, Camera.main.clearFlags);
            play.Skip(1);
            Assert.Equal(CameraClearFlags.Skybox, Camera.main.clearFlags);
            Assert.Equal(LightShadows.None, Weather.current.SunLight.shadows);
        }
    }

    [Fact]
    public void TipBoundsAndOnlyHigherIndexesSet()
    {
        using (Play play = InLobby())
        {
            play.Game();
            // Pre on the first tip stays at index 0.
            play.Click("TipListManager", "Pre");
            Assert.Equal("배고파 죽기싫으면 열매 부터 찾아.", play.Text("TipListManager/TipText"));
            play.Click("TipListManager", "Next");
            Assert.Equal("나무를 패서 도끼를 만들어.", play.Text("TipListManager/TipText"));
            play.Click("TipListManager", "SetTipIndex", "3");
            // SetTipIndex 3 followed by 2 stays on tip 3, because a lower index is ignored. Index
            // 9 shows the last tip.
            play.Click("TipListManager", "SetTipIndex", "2");
            Assert.Equal("나무 10개와 돌 10개로 가방을 만들어.", play.Text("TipListManager/TipText"));
            play.Click("TipListManager", "SetTipIndex", "9");
            Assert.Equal("좌측 상단에 지도를 열어 위로 전진하라!", play.Text("TipListManager/TipText"));
            // Next on the last tip stays there, so Pre then shows the tip just before it.
            play.Click("TipListManager", "Next");
            play.Click("TipListManager", "Pre");
            Assert.Equal("고블린을 죽여 고기를 얻어.", play.Text("TipListManager/TipText"));
        }
    }

    [Fact]
    public void QuitRulesDeadFlagWarningAndIronBoostsPaidOnce()
    {
        using (Play play = InLobby())
        {
            SecurityPlayerPrefs.SetInt("apIron", 1);
            SecurityPlayerPrefs.SetInt("apIronEx", 1);
            SecurityPlayerPrefs.SetInt("Iron", 7);
            play.Game();
            for (int i = 0; i < 5; i++)
                CPacketSender.SETHP_ME_REQ_SEND(16);
            Assert.True(play.Until(() => SecurityPlayerPrefs.GetInt("dead") == 1, 4));
            Input.PressKey(KeyCode.Escape);
            play.Wait(0.1f);
            Assert.StartsWith("<color=#ff0000>생명력 50%이하에서", play.Text("QuitWindow/QuitText"));
            Recv(G.RANK_ME_REQ, (short)1, (short)1, 100);
            play.Click("QuitManager", "OnExitGame");
            // With both boosts, the bonus equals the points: 7 + 100 + 100 = 207. apIronEx is
            // cleared and apIron kept.
            Assert.Equal(207, SecurityPlayerPrefs.GetInt("Iron"));
            Assert.Equal("보상 100+100", play.Text("RestartGame/RewardText"));
            Assert.Equal(0, SecurityPlayerPrefs.GetInt("apIronEx"));
            Assert.Equal(1, SecurityPlayerPrefs.GetInt("apIron"));
            play.Click("RestartGame", "SetActive", "false");
            // Reopening the result window does not pay the reward again.
            play.Click("RestartGame", "SetActive", "true");
            Assert.Equal(207, SecurityPlayerPrefs.GetInt("Iron"));
        }
    }

    [Fact]
    public void LinkBackWithinFiveSecondsKeepsTheGame()
    {
        using (Play play = InLobby())
        {
            play.Game();
            play.Click("CMainTitle", "OnDisConnectServer");
            play.Wait(0.1f);
            Assert.True(play.Shown("CMainTitle/Loading"));
            // Calling OnServerEnter right after the disconnect, within the five-second grace,
            // keeps scene 2. The loading overlay is gone by the 6-second mark.
            play.Click("CMainTitle", "OnServerEnter");
            play.Wait(6);
            Assert.False(play.Shown("CMainTitle/Loading"));
            Assert.Equal(2, Scenes.Current);
        }
    }
}
