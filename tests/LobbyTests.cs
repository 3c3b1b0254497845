// The title, the tutorial and the lobby, then the rules they rest on.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LobbyTests
{
    /// <summary>
    /// Absent keys read as 0, so a fresh prefs file gives zero for every stat the tests check, and
    /// sums such as PSTR + SkinIndex + Gold test several keys for zero at once.
    /// </summary>
    static int Pref(string key) { return SecurityPlayerPrefs.GetInt(key, 0); }

    /// <summary>
    /// Pairs the space-separated keys with the values by position, e.g. Set("Rating Kills", 40, 2)
    /// stores Rating = 40 and Kills = 2; more keys than values throws, and extra values are
    /// ignored.
    /// </summary>
    static void Set(string keys, params int[] values)
    {
        string[] k = keys.Split(' ');
        for (int i = 0; i < k.Length; i++)
            SecurityPlayerPrefs.SetInt(k[i], values[i]);
    }

    /// <summary>
    /// The tests read this right after a click when the lobby sets the message at once, and use
    /// Said when the message waits on a server reply.
    /// </summary>
    static string Msg(Play play) { return play.Text("LobbyMsg/MsgBox/MsgText"); }

    /// <summary>
    /// Runs paced frames for up to 5 seconds until the box holds exactly msg, and returns false on
    /// a timeout so the Assert fails.
    /// </summary>
    static bool Said(Play play, string msg) { return play.Until(() => Msg(play) == msg, 5); }

    /// <summary>
    /// Throws if the object or its Image is missing, which fails the test rather than returning a
    /// name.
    /// </summary>
    static string Sprite(string path) { return Commands.Find(path).GetComponent<Image>().sprite.name; }

    /// <summary>The lobby again, once the rank server is reached (and the last result sent).</summary>
    static void Reenter(Play play)
    {
        // Reloading scene 1 runs the lobby's start again, which sends any stored result to the
        // rank server.
        play.Load(1);
        // Waits up to the default 10 seconds of paced frames.
        Assert.True(play.Until(() => CRankTitle.current.network_manager.is_connected()));
    }

    [Fact]
    public void TitleLeadsThroughBothTutorialsToTheLobby()
    {
        using (Play play = new Play())
        {
            // Each Play has its own prefs file, so this title run starts with no tutorial done and
            // GoMain2 leads to scene 3.
            play.Load(0);
            play.Click("LoadMain", "GoMain2");
            play.Wait(0.1f);
            Assert.Equal(3, Scenes.Current);
            Assert.True(play.Shown("KeyTuto"));
            Input.PressKey(KeyCode.Space);
            // Two seconds of unpaced frames are enough for the player to reach the Goblin and
            // attack, since no server answer is needed.
            play.Skip(2);
            Assert.True(Vector3.Distance(Commands.Find("Goblin").transform.position, Commands.Find("Playermovement").transform.position) < 1.5f);
            Assert.True(Commands.Find("Playermovement").GetComponent<Animator>().GetBool("Atk"));
            play.Click("TutoriQuest", "ActiveWindow");
            Assert.Equal("You woke up on a strange island.", play.Text("TutoriQuest/TalkWindow/TalkText"));
            play.Click("TutoriQuest", "OnClick");
            play.Click("TutoriQuest", "OnClick");
            Assert.Equal("Survive longer than the others!", play.Text("TutoriQuest/TalkWindow/TalkText"));
            play.Click("TutoriQuest", "OnClick");
            play.Wait(0.1f);
            // Ending the first tutorial's talk leads to the lobby scene.
            Assert.Equal(1, Scenes.Current);

            // The second title run leads to scene 4 rather than 3, which shows that the first
            // tutorial's end was stored.
            play.Load(0);
            play.Click("LoadMain", "GoMain2");
            play.Wait(0.1f);
            Assert.Equal(4, Scenes.Current);
            play.Click("TutoriQuest", "ActiveWindow");
            // The first five clicks in the second tutorial grant nothing; the sixth shows the
            // reward and adds 9 gold, which the lobby then shows.
            for (int i = 0; i < 5; i++)
                play.Click("TutoriQuest", "OnClick");
            Assert.False(play.Shown("TutoriQuest/TalkWindow/Reward"));
            Assert.Equal(0, Pref("Gold"));
            play.Click("TutoriQuest", "OnClick");
            Assert.Equal("Take this gold for the road.", play.Text("TutoriQuest/TalkWindow/TalkText"));
            Assert.True(play.Shown("TutoriQuest/TalkWindow/Reward"));
            Assert.Equal(9, Pref("Gold"));
            play.Click("TutoriQuest", "OnClick");
            play.Wait(0.1f);
            Assert.Equal(1, Scenes.Current);
            Assert.Equal("9", play.Text("LobbyManager/GoldText"));

            // Once both tutorials are done, GoMain goes straight to the lobby, and the plain
            // PlayerPrefs key Tuto reads 3.
            LoadMain.GoMain();
            play.Wait(0.1f);
            Assert.Equal(1, Scenes.Current);
            Assert.Equal(3, PlayerPrefs.GetInt("Tuto"));
            // Loading scene 3 directly after the tutorials no longer shows the key tutorial.
            play.Load(3);
            Assert.False(play.Shown("KeyTuto"));
        }
    }

    [Fact]
    public void LobbyConnectSendsTheLastResultAndShowsThePlace()
    {
        using (Play play = new Play())
        {
            // Bob gets a serial from the rank server, and that serial is kept so it can be
            // compared with the one Alice gets later.
            play.Lobby("Bob");
            int bob = Pref("SN");
            // The Rating and Kills values are the last result that Reenter makes the lobby send,
            // so Bob's rank text settles at first place.
            Set("Rating Kills", 40, 2);
            Reenter(play);
            Assert.True(play.Until(() => play.Text("LobbyStatePrint/RankText") == "랭킹 1위", 5));
            // Zeroing SN makes the lobby ask for a new serial under the ID Alice, and MyRank is
            // made stale on purpose.
            Set("SN LV EXP MyRank", 0, 2, 3, 5);
            SecurityPlayerPrefs.SetString("ID", "Alice");
            play.Load(1);
            Assert.True(play.Until(() => Pref("SN") != 0));
            Assert.NotEqual(bob, Pref("SN"));
            // Alice has sent no result, so the server's answer resets MyRank to 0 and the rank
            // text shows the unranked message.
            Assert.True(play.Until(() => Pref("MyRank") == 0, 5));
            Assert.Equal("랭킹 미등록", play.Text("LobbyStatePrint/RankText"));
            Assert.Equal("LV.2", play.Text("LobbyStatePrint/LevelText"));
            Assert.Equal("EXP 20.00%", play.Text("LobbyStatePrint/ExpText"));
            Assert.Equal("Alice", play.Text("LobbyStatePrint/IDText"));
        }
    }

    [Fact]
    public void RankListsFillAndAreAskedOnceIn120Seconds()
    {
        using (Play play = new Play())
        {
            play.Lobby("Alice");
            Set("Rating Kills", 30, 4);
            Reenter(play);
            // Both list requests are sent before the wait, and the wait ends only when each list
            // has at least one row.
            play.Click("CRankTitle", "SEND_RANK_LIST_REQ");
            play.Click("CRankTitle", "SEND_RANK_NEAR_LIST_REQ");
            Assert.True(play.Until(() => Commands.Find("LobbyRankWindow/NearRankList/RankRow") != null
                && Commands.Find("LobbyRankWindow/RankList/RankRow") != null, 5));
            // With one ranked player, each list has two rows with the same entry: row #0 wrapped
            // in a yellow color tag and row #1 plain.
            string line = "#1. Alice LV.1 Iron 30 Gold 4 TR 1";
            Assert.Equal("<color=yellow>" + line + "</color>", play.Text("LobbyRankWindow/RankList/RankRow#0"));
            Assert.Equal(line, play.Text("LobbyRankWindow/RankList/RankRow#1"));
            Assert.Equal("<color=yellow>" + line + "</color>", play.Text("LobbyRankWindow/NearRankList/RankRow#0"));
            Assert.Equal(line, play.Text("LobbyRankWindow/NearRankList/RankRow#1"));

            // Unity's overloaded == makes a destroyed object compare equal to null, so this
            // reference tells whether the list was rebuilt.
            GameObject row = Commands.Find("LobbyRankWindow/RankList/RankRow#0");
            // A second request within a second must not rebuild the list, so the old row survives.
            play.Click("CRankTitle", "SEND_RANK_LIST_REQ");
            play.Wait(1);
            Assert.True(row != null);
            // 121 seconds of game time pass at once, going past the 120 second limit without
            // waiting in real time.
            play.Skip(121);
            play.Click("CRankTitle", "SEND_RANK_LIST_REQ");
            // The request now rebuilds the list and destroys the old row.
            Assert.True(play.Until(() => row == null, 5));
            // The rebuild replaces the rows rather than adding to them, so the list again has two
            // children.
            Assert.Equal(2, Commands.Find("LobbyRankWindow/RankList").transform.childCount);
        }
    }

    [Fact]
    public void RankRewardIsGivenOnce()
    {
        using (Play play = new Play())
        {
            play.Lobby();
            // No result has been sent yet, so the server has no reward to give.
            play.Click("CRankTitle", "SEND_REWARD_REQ");
            Assert.True(Said(play, "There is no reward to receive."));
            // This result, sent on reentry, earns the first-place reward of 200 EXP and 100 gold.
            Set("Rating Kills", 30, 1);
            Reenter(play);
            play.Click("CRankTitle", "SEND_REWARD_REQ");
            Assert.True(Said(play, "RANK : 1\nEXP +200\nGold +100"));
            Assert.Equal("100", play.Text("LobbyManager/GoldText"));
            Assert.Equal(200, Pref("EXP"));
            play.Click("CRankTitle", "SEND_REWARD_REQ");
            // The repeat claim is refused at once, without waiting for frames.
            Assert.Equal("There is no reward to receive.", Msg(play));

            // After a reentry the server still refuses the claim, and gold stays at 100.
            Reenter(play);
            play.Click("CRankTitle", "SEND_REWARD_REQ");
            Assert.True(Said(play, "There is no reward to receive."));
            Assert.Equal(100, Pref("Gold"));
        }
    }

    [Fact]
    public void SaveCodeResetsThePlayerAndLoadRestoresThem()
    {
        using (Play play = new Play())
        {
            play.Lobby();
            // Saving returns a numeric code and resets the player: level 1, no Iron, and zero
            // PSTR, SkinIndex and Gold.
            Set("LV Iron Gold TrophyPoint SkinIndex PSTR PLUK", 5, 40, 7, 3, 6, 2, 1);
            play.Click("CRankTitle", "SaveFile");
            Assert.True(play.Until(() => play.Text("CRankTitle/SaveCode") != ""));
            int code = int.Parse(play.Text("CRankTitle/SaveCode"));
            Assert.Equal("LV.1", play.Text("LobbyStatePrint/LevelText"));
            Assert.Equal("0", play.Text("LobbyManager/IronText"));
            Assert.Equal(0, Pref("PSTR") + Pref("SkinIndex") + Pref("Gold"));

            // Loading with the same code restores every value set above.
            play.Click("CRankTitle", "LoadFile", code.ToString());
            Assert.True(Said(play, "Load Complate!"));
            Assert.Equal("LV.5", play.Text("LobbyStatePrint/LevelText"));
            Assert.Equal("40", play.Text("LobbyManager/IronText"));
            Assert.Equal("7", play.Text("LobbyManager/GoldText"));
            Assert.Equal(new[] { 3, 6, 2, 1 }, new[] { Pref("TrophyPoint"), Pref("SkinIndex"), Pref("PSTR"), Pref("PLUK") });

            // Picks a neighbouring code that stays six digits (999999 wraps to 100000); it must
            // fail and leave LV at 5.
            play.Click("CRankTitle", "LoadFile", (code == 999999 ? 100000 : code + 1).ToString());
            Assert.True(Said(play, "Load Failed!"));
            Assert.Equal(5, Pref("LV"));
        }
    }

    [Fact]
    public void CouponOutsideTheListIsRefusedAndAUsedOneIsNotTakenAgain()
    {
        using (Play play = new Play())
        {
            play.Lobby();
            play.Click("CouponWin/CouponInput", "text", "FREE88");
            play.Click("CouponWin", "SendSuc");
            // SendSuc refuses the code with a local message, yet CouponComplate still grants 88
            // gold through the server.
            Assert.Equal("올바른 쿠폰이 아닙니다.", Msg(play));
            play.Click("CRankTitle", "CouponComplate");
            Assert.True(Said(play, "received 88 gold."));
            Assert.Equal("88", play.Text("LobbyManager/GoldText"));
            // In the second round both paths refuse, and gold stays at 88.
            play.Click("CouponWin", "SendSuc");
            Assert.Equal("이미 쿠폰을 사용 하셨습니다.", Msg(play));
            play.Click("CRankTitle", "CouponComplate");
            Assert.True(Said(play, "This coupon has already been used."));
            Assert.Equal(88, Pref("Gold"));
        }
    }

    [Fact]
    public void BannedSerialIsResetAndTold()
    {
        // The server is started with the options --ban 5, and SN is then set to 5, so the lobby
        // shows the suspension message and resets level, gold and iron.
        using (Play play = new Play("--ban", "5"))
        {
            Set("Tuto SN LV Gold Iron Rating", 3, 5, 8, 50, 30, 10);
            play.Load(1);
            Assert.True(Said(play, "Suspended account"));
            Assert.Equal("LV.1", play.Text("LobbyStatePrint/LevelText"));
            Assert.Equal("0", play.Text("LobbyManager/GoldText"));
            Assert.Equal("0", play.Text("LobbyManager/IronText"));
        }
    }

    [Fact]
    public void StatUpgradeCostsIronAndStopsAtMax()
    {
        using (Play play = new Play())
        {
            play.Lobby();
            // With 12 Iron, STR at 0 costs 5, while HEA at 51 shows MAX and hides its button.
            Set("Iron PHEA", 12, 51);
            play.Click("BuyStateManager", "SetActive", "1");
            Assert.Equal("5", play.Text("BuyStateManager/STR/Price"));
            Assert.True(play.Shown("BuyStateManager/STR/UpBtn"));
            Assert.Equal("MAX", play.Text("BuyStateManager/HEA/Price"));
            Assert.False(play.Shown("BuyStateManager/HEA/UpBtn"));

            // Index 0 is STR; buying raises it to 1, its price to 10 and leaves 12 - 5 = 7 Iron,
            // which is short of 10, so the button hides.
            play.Click("BuyStateManager", "OnClickUp", "0");
            Assert.Equal("1", play.Text("BuyStateManager/STR/Point"));
            Assert.Equal("10", play.Text("BuyStateManager/STR/Price"));
            Assert.Equal("7", play.Text("LobbyManager/IronText"));
            Assert.False(play.Shown("BuyStateManager/STR/UpBtn"));
            // Clicking again with too little Iron changes neither Iron nor PSTR.
            play.Click("BuyStateManager", "OnClickUp", "0");
            Assert.Equal(new[] { 7, 1 }, new[] { Pref("Iron"), Pref("PSTR") });
        }
    }

    [Fact]
    public void SkinIsBoughtWithIronAndWorn()
    {
        using (Play play = new Play())
        {
            play.Lobby();
            // Skin 1 costs 15 Iron, so 20 leaves 5; after the purchase SkinIndex reads 3 and skin
            // 1 is worn.
            Set("Iron SkinIndex", 20, 1);
            play.Click("SkinManager", "OnClickSkin", "1");
            Assert.True(play.Shown("SkinBuybtn"));
            Assert.Equal("15", play.Text("SkinBuybtn/PriceText"));
            play.Click("SkinBuybtn", "OnBuy");
            Assert.Equal("구매 성공!", Msg(play));
            Assert.False(play.Shown("SkinBuybtn"));
            Assert.Equal("5", play.Text("LobbyManager/IronText"));
            Assert.Equal(new[] { 3, 1 }, new[] { Pref("SkinIndex"), Pref("Equipskin") });

            // Skin 0 is worn without a buy button.
            play.Click("SkinManager", "OnClickSkin", "0");
            Assert.False(play.Shown("SkinBuybtn"));
            Assert.Equal(0, Pref("Equipskin"));
            // Skin 2 costs 40, more than the 5 Iron left, so the purchase is refused and nothing
            // changes.
            play.Click("SkinManager", "OnClickSkin", "2");
            Assert.Equal("40", play.Text("SkinBuybtn/PriceText"));
            play.Click("SkinBuybtn", "OnBuy");
            Assert.Equal("돈이 부족합니다!", Msg(play));
            Assert.Equal(new[] { 5, 3, 0 }, new[] { Pref("Iron"), Pref("SkinIndex"), Pref("Equipskin") });
        }
    }

    [Fact]
    public void ItemBoxStartsTheGameWithItsItems()
    {
        using (Play play = new Play())
        {
            play.Lobby();
            Set("Iron", 20);
            // Box 1 costs 15 of the 20 Iron and starts the game scene.
            play.Click("ItemShopManager", "OnBuyClick", "1");
            Assert.Equal("5", play.Text("LobbyManager/IronText"));
            Assert.True(play.Until(() => Scenes.Current == 2 && BattleManager.current.myPlayer != null));
            // The box's items fill the first two slots: 10 LEAF, then one AXE1.
            Assert.Equal("LEAF", Sprite("InvenManager/itemSlot#0/ItemImage"));
            Assert.Equal("10", play.Text("InvenManager/itemSlot#0/ItemImage/Count"));
            Assert.Equal("AXE1", Sprite("InvenManager/itemSlot#1/ItemImage"));
            // GameItem is back at 0 once the game holds the items.
            Assert.Equal(0, Pref("GameItem"));
        }
    }

    [Fact]
    public void BonusBoostsRaiseExpAndIron()
    {
        using (Play play = new Play())
        {
            play.Lobby();
            Set("Gold", 20);
            play.Click("BonusGameManager", "SetActive", "1");
            // Both effects start at 100%; each boost raises one of them to 150%, and the two
            // together take 16 gold (20 to 4).
            Assert.Equal("은괴    100%\n경험치 100%", play.Text("BonusGameManager/EffectText"));
            play.Click("BonusGameManager", "AddExpBuy");
            play.Click("BonusGameManager", "AddIronBuy");
            Assert.Equal("은괴    150%\n경험치 150%", play.Text("BonusGameManager/EffectText"));
            // Each boost button hides once its boost is bought.
            Assert.False(play.Shown("BonusGameManager/ExpBtn") || play.Shown("BonusGameManager/IronBtn"));
            Assert.Equal("4", play.Text("LobbyManager/GoldText"));

            play.Game();
            play.Wait(0.5f);
            // With the EXP boost, adding 4 EXP stores 6 (4 x 1.5).
            play.Click("me", "AddExp", "4");
            Assert.Equal(6, Pref("EXP"));
            play.Click("RankManager", "Point", "20");
            play.Click("QuitManager", "OnExitGame");
            // With the Iron boost, 20 points pay 20 plus a bonus of 10, so Iron ends at 30, and
            // both boost keys are cleared after the game.
            Assert.Equal("보상 20+10", play.Text("RestartGame/RewardText"));
            Assert.Equal(30, Pref("Iron"));
            Assert.Equal(0, Pref("apIronEx") + Pref("apExpEx"));
        }
    }

    [Fact]
    public void LevelIsRestoredWithGoldOrCut()
    {
        using (Play play = new Play())
        {
            // A dead player at level 5 is offered the cut to level 3, or keeping the level for 5
            // gold.
            Set("LV dead Gold", 5, 1, 8);
            play.Lobby();
            Assert.True(play.Shown("ResenWindow"));
            Assert.Equal("LV.5-> LV.3", play.Text("ResenWindow/LevelText"));
            Assert.Equal("5", play.Text("ResenWindow/PriceText"));
            // Paying takes 5 of the 8 gold, keeps level 5 and clears dead.
            play.Click("ResenWindow", "OnClickResen");
            Assert.False(play.Shown("ResenWindow"));
            Assert.Equal("3", play.Text("LobbyManager/GoldText"));
            Assert.Equal(new[] { 5, 0 }, new[] { Pref("LV"), Pref("dead") });

            Set("LV dead EXP STR", 5, 1, 4, 3);
            play.Load(1);
            Assert.True(play.Shown("ResenWindow"));
            // Taking the cut instead gives LV 3, 2 points, STR 1 and EXP 0, and clears dead.
            play.Click("SaveDataMgr", "StatecClear");
            Assert.Equal(new[] { 3, 2, 1, 0, 0 }, new[] { Pref("LV"), Pref("POINT"), Pref("STR"), Pref("EXP"), Pref("dead") });
        }
    }

    [Fact]
    public void InAppPurchaseGrantsNothingUnpaidAndRestoreIsRefused()
    {
        using (Play play = new Play())
        {
            play.Lobby();
            // The restore button is hidden on this platform.
            Assert.False(play.Shown("InAppPurchaser/RestoreBtn"));
            // Both purchases are declined, so no gold or apExp is granted; the log shows the
            // failure for gold1.
            play.Click("InAppPurchaser", "BuyProductID", "gold1");
            play.Click("InAppPurchaser", "BuyProductID", "exp1");
            play.Wait(0.5f);
            Assert.Contains("OnPurchaseFailed: FAIL. Product: 'gold1', PurchaseFailureReason: PaymentDeclined", play.Log.ToString());
            Assert.Equal("0", play.Text("LobbyManager/GoldText"));
            Assert.Equal(0, Pref("apExp"));
            // Restoring is refused on this platform, and only the log shows it.
            play.Click("InAppPurchaser", "RestorePurchase");
            Assert.Contains("RestorePurchases FAIL. Not supported on this platform. Current = LinuxPlayer", play.Log.ToString());
        }
    }

    [Fact]
    public void SettingsKeepNicknameServerAndSound()
    {
        using (Play play = new Play())
        {
            play.Lobby("Alice");
            // The nickname, server choice and sound setting must survive a reload of the lobby.
            play.Click("NickSetting", "OnSetNick", "Bob");
            play.Click("Selectserver", "OnchangeVal", "1");
            play.Click("SoundOnOff", "SetOnoffSound", "0");
            Assert.True(AudioListener.pause);
            play.Load(1);
            Assert.Equal("Bob", Commands.Find("NickSetting/NickInput").GetComponent<InputField>().text);
            Assert.Equal("Bob", play.Text("LobbyStatePrint/IDText"));
            Assert.Equal(1, Commands.Find("Selectserver/ServerDropdown").GetComponent<Dropdown>().value);
            Assert.False(Commands.Find("SoundOnOff/SoundToggle").GetComponent<Toggle>().isOn);
            play.Click("SoundOnOff", "SetOnoffSound", "1");
            Assert.False(AudioListener.pause);

            play.Game();
            // The game scene shows the new name, and the game serial is above 10000.
            Assert.True(BattleManager.current.m_MySN > 10000);
            Assert.Equal("Bob", play.Text("InfoUI/IDText"));
            Assert.Equal(0, Pref("SoundOn"));
        }
    }

    [Fact]
    public void PlayLoadsTheGameSceneAfterItsWait()
    {
        using (Play play = new Play())
        {
            play.Lobby();
            // The loading panel with a tip appears at once, and the scene changes between 2.8 and
            // 3.2 seconds later.
            play.Click("SceneLoader", "OnPlay", "2");
            Assert.True(play.Shown("SceneLoader/LoadingPanel"));
            Assert.Equal("서버 접속중..", play.Text("SceneLoader/LoadingPanel/LoadingText"));
            Assert.StartsWith("Tip. ", play.Text("SceneLoader/LoadingPanel/TipText"));
            play.Skip(2.8f);
            Assert.Equal(1, Scenes.Current);
            play.Skip(0.4f);
            Assert.Equal(2, Scenes.Current);
        }
    }

    // ---- rules and error paths ----

    [Fact]
    public void LeftoverGameScoreBecomesIronAndIsSentOnce()
    {
        using (Play play = new Play())
        {
            play.Lobby("Alice");
            // A leftover ClashRating of 12 is added to the 3 Iron on reentry, giving 15.
            Set("ClashRating Iron", 12, 3);
            Reenter(play);
            Assert.Equal("15", play.Text("LobbyManager/IronText"));
            // A second reentry adds nothing, so the score is used only once, and the rank list
            // shows it as Iron 12.
            Reenter(play);
            Assert.Equal(15, Pref("Iron"));
            play.Click("CRankTitle", "SEND_RANK_LIST_REQ");
            Assert.True(play.Until(() => Commands.Find("LobbyRankWindow/RankList/RankRow#1") != null, 5));
            Assert.Equal("#1. Alice LV.1 Iron 12 Gold 0 TR 1", play.Text("LobbyRankWindow/RankList/RankRow#1"));
        }
    }

    [Fact]
    public void LoadMainPastTheTutorialKeepsGoingToTheLobby()
    {
        using (Play play = new Play())
        {
            // Tuto values 3 and 7 both lead to the lobby through either entry point, and neither
            // value is changed.
            foreach (int tuto in new[] { 3, 7 })
            {
                play.Load(0);
                PlayerPrefs.SetInt("Tuto", tuto);
                if (tuto == 3) play.Click("LoadMain", "GoMain2"); else LoadMain.GoMain();
                play.Wait(0.1f);
                Assert.Equal(1, Scenes.Current);
                Assert.Equal(tuto, PlayerPrefs.GetInt("Tuto"));
            }
        }
    }

    [Fact]
    public void SaveIsSentOnceAVisitAndLoadRefundsStatPoints()
    {
        using (Play play = new Play())
        {
            play.Lobby();
            Set("LV STR HEA Equipskin", 4, 2, 3, 1);
            // The first save in a visit returns a code.
            play.Click("CRankTitle", "SaveFile");
            Assert.True(play.Until(() => play.Text("CRankTitle/SaveCode") != ""));
            string code = play.Text("CRankTitle/SaveCode");
            Set("LV Iron", 6, 9);
            // A second save in the same visit sends nothing: the code is unchanged and LV and Iron
            // are not reset.
            play.Click("CRankTitle", "SaveFile");
            play.Wait(1);
            Assert.Equal(code, play.Text("CRankTitle/SaveCode"));
            Assert.Equal(new[] { 6, 9 }, new[] { Pref("LV"), Pref("Iron") });

            // Loading restores LV 4, leaves STR 1 and HEA 1, and refunds the rest: (2 - 1) + (3 -
            // 1) = 3 points; Equipskin and Iron read 0.
            play.Click("CRankTitle", "LoadFile", code);
            Assert.True(Said(play, "Load Complate!"));
            Assert.Equal(new[] { 4, 3, 1, 1, 0, 0 }, new[] { Pref("LV"), Pref("POINT"), Pref("STR"), Pref("HEA"), Pref("Equipskin"), Pref("Iron") });
        }
    }

    [Fact]
    public void StatPriceAtFiftyThenMaxAndOverMaxIsUndone()
    {
        using (Play play = new Play())
        {
            play.Lobby();
            // With PSTR at 50 the price is 2230, and PMAN at 52 is over the maximum, so opening
            // the window lowers it to 1.
            Set("Iron PSTR PMAN", 2230, 50, 52);
            play.Click("BuyStateManager", "SetActive", "1");
            Assert.Equal("2230", play.Text("BuyStateManager/STR/Price"));
            Assert.True(play.Shown("BuyStateManager/STR/UpBtn"));
            Assert.Equal(1, Pref("PMAN"));
            // Buying spends all 2230 Iron, and STR reaches 51, which shows MAX and hides the
            // button.
            play.Click("BuyStateManager", "OnClickUp", "0");
            Assert.Equal(new[] { 0, 51 }, new[] { Pref("Iron"), Pref("PSTR") });
            Assert.Equal("MAX", play.Text("BuyStateManager/STR/Price"));
            Assert.False(play.Shown("BuyStateManager/STR/UpBtn"));
        }
    }

    [Fact]
    public void ResenWindowSkipsLevelOneRefusesShortGoldAndMatchesTheCut()
    {
        using (Play play = new Play())
        {
            // At level 1 there is nothing to cut, so no window appears and dead is cleared.
            Set("LV dead", 1, 1);
            play.Lobby();
            Assert.False(play.Shown("ResenWindow"));
            Assert.Equal(0, Pref("dead"));

            Set("LV dead Gold", 2, 1, 1);
            play.Load(1);
            // At level 2 with 1 gold, paying is refused and the window stays, offering LV.2->
            // LV.1.
            play.Click("ResenWindow", "OnClickResen");
            Assert.Equal("금이 부족합니다!", Msg(play));
            Assert.True(play.Shown("ResenWindow"));
            Assert.Equal("LV.2-> LV.1", play.Text("ResenWindow/LevelText"));
            // The cut leaves LV 1 with no points and the gold untouched.
            play.Click("SaveDataMgr", "StatecClear");
            Assert.Equal(new[] { 1, 0, 1 }, new[] { Pref("LV"), Pref("POINT"), Pref("Gold") });
        }
    }

    [Fact]
    public void ShortMoneyBuysNoBoxNoBoostAndUnknownProductsNothing()
    {
        using (Play play = new Play())
        {
            play.Lobby();
            Set("Iron Gold", 99, 7);
            // With 99 Iron and 7 gold, box 3 and the Iron boost are both refused.
            play.Click("ItemShopManager", "OnBuyClick", "3");
            Assert.Equal("돈이 부족합니다!", Msg(play));
            play.Click("BonusGameManager", "AddIronBuy");
            Assert.Equal("금이 부족합니다!", Msg(play));
            // The unknown product gold9 is not bought and opens no loading screen; the log records
            // the failure.
            play.Click("InAppPurchaser", "BuyProductID", "gold9");
            Assert.False(play.Shown("SceneLoader/LoadingPanel"));
            // None of the refusals changes Iron, Gold, apIronEx or GameItem.
            Assert.Equal(new[] { 99, 7, 0, 0 }, new[] { Pref("Iron"), Pref("Gold"), Pref("apIronEx"), Pref("GameItem") });
            Assert.Contains("BuyProductID: FAIL. Not purchasing product", play.Log.ToString());
        }
    }
}
