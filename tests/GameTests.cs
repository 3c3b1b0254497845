// The game scene: connect, other units, movement, combat and gathering, kill rewards, survival,
// inventory and equipment, crafting. A Peer is a second player on the same game server.
using System;
using System.Collections.Generic;
using System.Linq;
using FreeNet;
using UnityEngine;
using Xunit;
using G = LineCrushGameServer.PROTOCOL;
using T = itemSlot.ITEMTYPE;

public class GameTests
{
    static MyPlayer Me { get { return BattleManager.current.myPlayer; } }

    /// <summary>
    /// Looks up a unit by its server serial number. The result is null once that unit has been
    /// removed, which is how several tests detect a death or a departure.
    /// </summary>
    static NetworkObj Unit(int sn)
    {
        return BattleManager.current.FindUser(sn);
    }

    /// <summary>
    /// Returns 0 rather than throwing when no bag slot holds the type, so asserts can check that an
    /// item was used up completely.
    /// </summary>
    static int Count(T type)
    {
        itemSlot slot = InvenManager.current.FindItem(type);
        return slot == null ? 0 : slot.GetItemCount();
    }

    /// <summary>The items the craft list offers, in its order.</summary>
    static List<string> Crafts()
    {
        // Reads the sprite name of each craft entry's button image. Craft relies on that name
        // matching the ITEMTYPE name, for example "AXE1", to find the entry to click.
        Transform list = CraftManager.current.ContantList;
        return Enumerable.Range(0, list.childCount).Select(k => list.GetChild(k).GetComponent<CraftSlot>().Btnimage.sprite.name).ToList();
    }

    /// <summary>Clicks the bag's slot that holds the item.</summary>
    static void Use(Play play, T type)
    {
        // Only the first 16 children of the bag are scanned. First throws
        // InvalidOperationException when none of them holds the type, so the test fails before
        // anything is clicked.
        Transform bag = InvenManager.current.transform;
        // The index of the matching child becomes the "#k" suffix of the click path, so child
        // order must match the slot numbering the path uses.
        play.Click("InvenManager/itemSlot#" + Enumerable.Range(0, 16).First(k => bag.GetChild(k).GetComponent<itemSlot>().TYPE == type), "OnClick");
    }

    /// <summary>Runs unpaced frames up to the player's next 4-second survival step (hunger always changes there).</summary>
    static void NextTick(Play play)
    {
        // m_Mana is the value the survival step lowers, shown as MpText. The loop ends on the
        // first frame where it differs, or after 150 skips of 0.01 if it never changes.
        int mana = Me.m_Mana;
        for (int i = 0; i < 150 && Me.m_Mana == mana; i++)
            play.Skip(0.01f);
    }

    static void Craft(Play play, T type)
    {
        // IndexOf gives -1 when the item is not currently craftable, which produces the path
        // "CraftSlot#-1". The 0.1 skip lets the bag and the craft list update before the caller
        // asserts.
        play.Click("CraftManager/CraftList/CraftSlot#" + Crafts().IndexOf(type.ToString()), "OnClick");
        play.Skip(0.1f);
    }

    // ---- what a player does ----

    [Fact]
    public void GameConnectJoinsTheRoomAndMakesTheOwnPlayer()
    {
        using (Play play = new Play())
        {
            // The saved ID is the name the game sends on join, and the own HP bar shows it.
            SecurityPlayerPrefs.SetString("ID", "Alice");
            play.Game();
            Assert.True(play.Until(() => play.Text("me/HpBar/IDText") == "Alice"));
            // The serial number the server assigned on connect must equal the SN of the spawned
            // own player.
            Assert.Equal(BattleManager.current.m_MySN, Me.GetSN());
            Assert.True(play.Until(() => play.Text("InfoUI/HpText") == "100/100"));
            Assert.False(play.Shown("CMainTitle/Loading"));
        }
    }

    [Fact]
    public void VersionMismatchShowsTheMessageOpensTheStoreAndReturnsToTheMainScreen()
    {
        using (Play play = new Play("--version", "2"))
        {
            // A saved "Tuto" value of 3 is set before loading scene 2 directly. The server was
            // started with "--version 2", so the version check fails.
            SecurityPlayerPrefs.SetInt("Tuto", 3);
            play.Load(2);
            Assert.True(play.Until(() => play.Text("InfoMsgManager/InfoText") == "Client version does not match the game server version"));
            // The message stays up about 4 seconds before the store link opens. No own player
            // exists at that point, and the game scene is still loaded.
            play.Skip(4.1f);
            Assert.Contains("OpenURL https://play.google.com/store/apps/details?id=com.Jalnemex.ProductName", play.Log.ToString());
            Assert.Null(BattleManager.current.myPlayer);
            Assert.Equal(2, Scenes.Current);
            // About 3 more seconds pass before the game falls back to scene 1.
            play.Skip(3);
            Assert.Equal(1, Scenes.Current);
        }
    }

    [Fact]
    public void OtherPlayersAppearWithNameEquipmentAndChatMoveLoseHpAndLeave()
    {
        using (Play play = new Play())
        {
            play.Game();
            using (Peer bob = new Peer(play, "Bob"))
            {
                // Other units appear under their serial number as the root object name.
                string u = bob.Sn.ToString();
                Assert.True(play.Until(() => play.Shown(u + "/HpBar/IDText")));
                Assert.Equal("Bob", play.Text(u + "/HpBar/IDText"));
                // Equip request fields are (byte)0 then (byte)3. The assert below shows that they
                // put weapon model 3 on the peer's unit.
                bob.Send(G.ITEM_EQUIP_REQ, (byte)0, (byte)3);
                bob.Send(G.CHAT_MSG_REQ, "hello");
                bob.Send(G.MOVING_USER_REQ, bob.Sn, 6f, 0f);
                // Two HPUP_REQ packets of -1 each. The wait below expects the peer's HP to read 90
                // after both.
                bob.Send(G.HPUP_REQ_REQ, -1);
                bob.Send(G.HPUP_REQ_REQ, -1);
                // Movement and HP are awaited together because the packets arrive asynchronously.
                // Until polls both conditions on the same frame.
                Assert.True(play.Until(() => Unit(bob.Sn).transform.position.x > 5.5f && Unit(bob.Sn).objstate.GetHP() == 90));
                Assert.True(play.Shown(u + "/Model/Weapon#3"));
                Assert.True(play.Shown(u + "/HpBar/MsgText"));
                Assert.Equal("hello", play.Text(u + "/HpBar/MsgText"));
                bob.Send(G.EXIT_GAME_REQ);
                Assert.True(play.Until(() => Unit(bob.Sn) == null));
            }
        }
    }

    [Fact]
    public void JoystickMovesThePlayerSendsItsPositionAndTheCameraFollows()
    {
        using (Play play = new Play())
        {
            play.Game();
            using (Peer bob = new Peer(play, "Bob"))
            {
                int sn = Me.GetSN();
                // MoveBegin, JoyStickMove and MoveEnd must come in this order. The stick vector
                // "0,1" points straight up the screen, which is world +z while the camera has not
                // been turned.
                play.Click("me", "MoveBegin");
                play.Click("me", "JoyStickMove", "0,1");
                play.Wait(2);
                play.Click("me", "MoveEnd");
                Vector3 at = Me.transform.position, cam = Camera.main.transform.position;
                Assert.True(at.z > 5 && Math.Abs(at.x) < 0.1f, "player at " + at);
                Assert.Equal(at.x, cam.x, 2);
                // The camera stays level with the player on x and 2.75 units behind on z, to two
                // decimal places.
                Assert.Equal(at.z - 2.75f, cam.z, 2);
                // The && chain pops the packet fields in order (sn, x, z). A later field is read
                // only when the earlier ones match, and exact float equality is expected because
                // the peer receives the same values the client sent.
                Assert.True(play.Until(() => bob.Got(G.MOVING_USER_REQ, p => p.pop_int32() == sn && p.pop_float() == at.x && p.pop_float() == at.z)));
            }
        }
    }

    [Fact]
    public void AttackHitsTheNearestEnemyAndGathersItsDrop()
    {
        using (Play play = new Play())
        {
            play.Game();
            play.Click("me", "AttackClick");
            NetworkObj bush = Me.target.GetComponent<NetworkObj>();
            // AttackClick picks the nearest enemy. From the spawn point that is the bush, 5 units
            // away, to three decimals.
            Assert.Equal(5f, Me.TargetDistance, 3);
            Assert.Equal("Bush", bush.objstate.UnitName);
            int sn = bush.GetSN();
            Assert.True(play.Until(() => Unit(sn) == null));
            // The removed bush's drop goes straight into the bag, 3 leaves in all, and the tip
            // text then advances.
            Assert.Equal(3, Count(T.LEAF));
            Assert.Equal("나무를 패서 도끼를 만들어.", play.Text("TipListManager/TipText"));
        }
    }

    [Fact]
    public void KillingAGoblinGivesExpMeatAndItsBounty()
    {
        using (Play play = new Play())
        {
            SecurityPlayerPrefs.SetInt("PSTR", 400);   // strength bought with iron: one hit kills
            play.Game();
            Me.transform.position = new Vector3(13, 0, 6);   // beside the goblin at (14, 6)
            play.Click("me", "AttackClick");
            Assert.Equal("Goblin", Me.target.GetComponent<ObjectState>().UnitName);
            // The goblin itself enters the bag as an item, along with one raw meat.
            Assert.True(play.Until(() => Count(T.GOBLIN) == 1));
            Assert.Equal(1, Count(T.RAWMEAT));
            play.Skip(0.1f);
            // A saved EXP of 5 reads as 71.43%, which is 5 of 7.
            Assert.Equal("EXP 71.43%", play.Text("InfoUI/ExpText"));
            Assert.Equal(5, SecurityPlayerPrefs.GetInt("EXP"));
            Assert.Equal("좌측 상단에 지도를 열어 위로 전진하라!", play.Text("TipListManager/TipText"));
        }
    }

    [Fact]
    public void HungerAndColdFallHpDrainsAtZeroEatingAndACampfireRestore()
    {
        using (Play play = new Play())
        {
            SecurityPlayerPrefs.SetInt("GameItem", 3);   // leaves, branches, an axe and a campfire
            play.Game();
            // 61 seconds cover 15 four-second survival steps. If hunger and cold start full, that
            // is 2 hunger and 1 cold per step, reaching 0/30 and 75/90.
            play.Skip(61);
            Assert.Equal("0/30", play.Text("InfoUI/MpText"));
            Assert.Equal("75/90", play.Text("InfoUI/ColdText"));
            Assert.Equal("배가 고픕니다.\n음식이 필요합니다.", play.Text("InfoMsgManager/InfoText"));
            // At zero hunger, further steps start taking HP, so the test lets at least one more
            // step pass.
            play.Wait(0.5f);
            play.Skip(4);
            Assert.True(play.Until(() => Me.objstate.GetHP() < 100));
            Use(play, T.LEAF);
            play.Skip(0.1f);
            // One leaf restores 8 hunger, from 0 to 8. The stack drops from 15 to 14.
            Assert.Equal("8/30", play.Text("InfoUI/MpText"));
            Assert.Equal(14, Count(T.LEAF));
            int cold = Me.m_Cold;
            Use(play, T.CAMPFIRE);
            // Using a campfire places a CampFire object in the scene. Its warmth raises m_Cold
            // over the following 8 seconds.
            Assert.True(play.Until(() => Host.Objects.Any(g => g.GetComponent<CampFire>() != null)));
            play.Skip(8);
            Assert.True(Me.m_Cold > cold);
            Assert.Equal("몸이 따듯해집니다.", play.Text("InfoMsgManager/InfoText"));
        }
    }

    [Fact]
    public void ItemsStackAndEquippingWaitsForTheServersReply()
    {
        using (Play play = new Play())
        {
            SecurityPlayerPrefs.SetInt("GameItem", 1);   // ten leaves and an axe
            play.Game();
            play.Skip(0.1f);
            // The leaves merge onto the existing stack of ten in slot 0, giving 12, and do not
            // take a new slot.
            InvenManager.current.GetItem(T.LEAF, 2);
            Assert.Equal("12", play.Text("InvenManager/itemSlot#0/ItemImage/Count"));
            Use(play, T.AXE1);
            // The equip marker is not shown right after the click. It appears only after the
            // server's reply is handled, which the Until below waits for.
            Assert.False(play.Shown("InvenManager/itemSlot#1/Equipped"));
            Assert.True(play.Until(() => play.Shown("InvenManager/itemSlot#1/Equipped")));
            Assert.True(play.Shown("me/Model/Weapon#1"));
            Use(play, T.AXE1);
            Assert.True(play.Until(() => !play.Shown("InvenManager/itemSlot#1/Equipped")));
            Assert.False(play.Shown("me/Model/Weapon#1"));
        }
    }

    [Fact]
    public void CraftingMakesWhatTheBagAllowsAndTheGuideShowsARecipe()
    {
        using (Play play = new Play())
        {
            play.Game();
            // Ten branches make AXE1 the only craftable item, and crafting it uses all of them.
            InvenManager.current.GetItem(T.BRANCH, 10);
            play.Skip(0.1f);
            Assert.Equal(new[] { "AXE1" }, Crafts());
            Craft(play, T.AXE1);
            Assert.Null(InvenManager.current.FindItem(T.BRANCH));
            Assert.Equal(1, Count(T.AXE1));
            Assert.Empty(Crafts());
            // BackpackActive is called twice between the two crafting phases.
            InvenManager.current.BackpackActive();
            InvenManager.current.BackpackActive();
            foreach (var kv in new Dictionary<T, int> { { T.HELMET3, 1 }, { T.STON, 40 }, { T.GOLD, 50 }, { T.ORC, 15 }, { T.OGRE, 25 }, { T.DIAMOND, 15 }, { T.AMETHYST, 5 } })
                InvenManager.current.GetItem(kv.Key, kv.Value);
            play.Skip(0.1f);
            Craft(play, T.HELMET4);
            // HELMET4 costs 5 diamonds, taking them from 15 to 10. HELMET5 then uses the last 10
            // diamonds and all 5 amethysts.
            Assert.Equal(10, Count(T.DIAMOND));
            Craft(play, T.HELMET5);
            Assert.Equal(0, Count(T.AMETHYST) + Count(T.DIAMOND));
            Assert.Equal(1, Count(T.HELMET5));
            play.Click("CraftGuideManager", "SetActive", "true");
            // The two guide clicks select entries 8 and 9. The title and icons below show AXE2's
            // recipe of 10 stone and 20 branches, the same cost the upgrade test pays.
            play.Click("CraftGuideManager", "OnClick", "8");
            play.Click("CraftGuideManager", "OnClick", "9");
            play.Skip(0.1f);
            Assert.Equal("쇠 도끼", play.Text("CraftGuideManager/Title"));
            string shown = Commands.Show();
            Assert.Contains("CraftGuideManager/IconList/CraftIcon#0: [STON]\nCraftGuideManager/IconList/CraftIcon#0/Count: 10\n" +
                "CraftGuideManager/IconList/CraftIcon#1: [BRANCH]\nCraftGuideManager/IconList/CraftIcon#1/Count: 20\n", shown);
            // The recipe has two ingredients, so no third icon is filled.
            Assert.DoesNotContain("CraftIcon#2", shown);
        }
    }

    // ---- rules and error paths ----

    [Fact]
    public void UnitsBeyond35AreNotAskedForAndADroppedLinkLeavesAfterFiveSeconds()
    {
        using (Play play = new Play())
        {
            // The peer joins and moves to x = 50 before the own player connects. After connecting,
            // its position is 50 units away, beyond the 35-unit range, so the client does not ask
            // for it.
            Peer far = new Peer(play, "Far");
            far.Send(G.MOVING_USER_REQ, far.Sn, 50f, 0f);
            play.Wait(0.3f);
            play.Game();
            far.Send(G.MOVING_USER_REQ, far.Sn, 50f, 0f);
            // Until with a 2.5 limit is expected to time out. The far unit must not appear while
            // it is out of range.
            Assert.False(play.Until(() => Unit(far.Sn) != null, 2.5f));
            // Moving to x = 20 brings it within range, so it is requested and spawned.
            far.Send(G.MOVING_USER_REQ, far.Sn, 20f, 0f);
            Assert.True(play.Until(() => Unit(far.Sn) != null));
            // Disposing the peer drops its link without an exit packet. Its unit stays for at
            // least 1 second and is removed by about 5.5 seconds, matching the five-second grace.
            far.Dispose();
            play.Wait(1);
            Assert.NotNull(Unit(far.Sn));
            play.Skip(4.5f);
            Assert.Null(Unit(far.Sn));
        }
    }

    [Fact]
    public void TheRockNeedsAnAxeAndNoSword()
    {
        using (Play play = new Play())
        {
            SecurityPlayerPrefs.SetInt("GameItem", 2);   // leaves, an axe and a sword
            play.Game();
            Me.transform.position = new Vector3(11, 0, 0);   // beside the level 3 rock at (12, 0)
            play.Click("me", "AttackClick");
            NetworkObj rock = Me.target.GetComponent<NetworkObj>();
            Assert.Equal("Rock", rock.objstate.UnitName);
            // With only AXE1 equipped, the level 3 rock refuses the hit. Switching to the sword
            // gives a different refusal, and the rock's HP stays at 40.
            Assert.True(play.Until(() => play.Text("InfoMsgManager/InfoText") == "더 강한 도끼가 필요합니다."));
            Use(play, T.SWORD1);
            Assert.True(play.Until(() => play.Text("InfoMsgManager/InfoText") == "올바른 장비가 아닙니다."));
            Assert.Equal(40, rock.objstate.GetHP());
            Use(play, T.AXE1);
            Assert.True(play.Until(() => rock.objstate.GetHP() < 40));
            Assert.True(Count(T.STON) > 0);
        }
    }

    [Fact]
    public void KillRewardsByLevelLevelUpRepeatedlyWithAPointEach()
    {
        using (Play play = new Play())
        {
            SecurityPlayerPrefs.SetInt("PSTR", 400);
            play.Game();
            // The third argument makes the peer join at level 6. The rewards below are for killing
            // a player of that level.
            using (Peer bob = new Peer(play, "Bob", 6))
            {
                Assert.True(play.Until(() => Unit(bob.Sn) != null));
                play.Click("me", "AttackClick");
                Assert.True(play.Until(() => Unit(bob.Sn) == null));
            }
            Assert.Equal(6, Me.m_Level);   // 2 * 80 + 30 EXP from level 1
            Assert.Equal(8, Me.m_Exp);
            // Going from level 1 to level 6 gives 5 levels, with one stat point each.
            Assert.Equal(5, SecurityPlayerPrefs.GetInt("POINT"));
            Assert.Equal("5", play.Text("SaveDataMgr/Point"));
            Assert.Equal(1, RankManager.current.Kill);
            Assert.Equal("죽은자의 선물", play.Text("RewardWindow/ItemName"));
            // A player kill yields no raw meat, unlike the goblin. The troll later adds 4 raw
            // meat.
            Assert.Null(InvenManager.current.FindItem(T.RAWMEAT));
            Me.transform.position = new Vector3(21, 0, 17);   // beside the level 4 troll at (22, 18)
            play.Click("me", "AttackClick");
            Assert.True(play.Until(() => Count(T.DIAMOND) == 15));
            Assert.Equal(new[] { 4, 1 }, new[] { Count(T.RAWMEAT), Count(T.AMETHYST) });
            // The troll adds 50 EXP, from 8 to 58, without another level-up at level 6.
            Assert.Equal(58, Me.m_Exp);
            Assert.True(TrophyManager.current.CheckData(16));
            Assert.Equal("댄싱오우거 드럼", play.Text("RewardWindow/ItemName"));
        }
    }

    [Fact]
    public void AFullBagRefusesANewKindUntilABackpackAddsSlots()
    {
        using (Play play = new Play())
        {
            play.Game();
            // Six kinds at 30 each fill every slot the bag starts with.
            foreach (T t in new[] { T.LEAF, T.BRANCH, T.STON, T.GOLD, T.DIAMOND, T.AMETHYST })
                Assert.True(InvenManager.current.GetItem(t, 30));
            // A seventh kind is refused and shows the full-bag message. More of a kind already
            // held is still accepted, because it stacks.
            Assert.False(InvenManager.current.GetItem(T.RAWMEAT, 1));
            Assert.Equal("가방이 가득 찼습니다.", play.Text("InfoMsgManager/InfoText"));
            Assert.True(InvenManager.current.GetItem(T.LEAF, 1));
            Assert.False(play.Shown("InvenManager/itemSlot#6"));
            play.Skip(0.1f);
            Craft(play, T.BACKPACK);
            // The first backpack costs 10 branches and 10 stone (30 to 20 each) and opens slots 6
            // and 7.
            Assert.Equal(new[] { 20, 20 }, new[] { Count(T.BRANCH), Count(T.STON) });
            Assert.True(play.Shown("InvenManager/itemSlot#6") && play.Shown("InvenManager/itemSlot#7"));
            Assert.False(play.Shown("InvenManager/itemSlot#8"));
            Assert.True(InvenManager.current.GetItem(T.RAWMEAT, 1));
            Craft(play, T.BACKPACK);
            // The second backpack uses up the remaining branches and opens slots 8 and 9. After
            // that, BACKPACK no longer appears in the craft list.
            Assert.Null(InvenManager.current.FindItem(T.BRANCH));
            Assert.True(play.Shown("InvenManager/itemSlot#9") && !play.Shown("InvenManager/itemSlot#10"));
            Assert.DoesNotContain("BACKPACK", Crafts());
        }
    }

    [Fact]
    public void DraggingTurnsTheCameraAndTheStickMovesAlongItsView()
    {
        using (Play play = new Play())
        {
            play.Game();
            Commands.Run("mouse 0 0");
            play.Click("CamFollow", "OnDragBegin");
            // 321.42857 pixels of horizontal drag turn the camera 90 degrees, which is 0.28
            // degrees per pixel. The large downward drag is clamped to a height of 6.
            Commands.Run("mouse 321.42857 -100");   // 90 degrees right; far down, past the height's limit
            play.Skip(0.1f);
            play.Click("CamFollow", "OnDragEnd");
            Assert.Equal(6, CamFollow.current.height);
            play.Click("me", "MoveBegin");
            play.Click("me", "JoyStickMove", "0,1");
            play.Skip(1);
            Vector3 at = Me.transform.position, cam = Camera.main.transform.position;
            Assert.True(at.x > 2 && Math.Abs(at.z) < 0.1f, "player at " + at);
            // After the turn, "0,1" moves the player along +x, and the camera trails 2.75 units
            // behind on x instead of z.
            Assert.Equal(at.x - 2.75f, cam.x, 2);
            Assert.Equal(at.z, cam.z, 2);
        }
    }

    [Fact]
    public void NightChillsFasterACoatSoftensItAndAFullBellyEatsNothing()
    {
        using (Play play = new Play())
        {
            SecurityPlayerPrefs.SetInt("GameItem", 1);   // ten leaves
            play.Game();
            play.Skip(0.1f);
            // Eating with a full belly is refused, so the leaf count stays at 10.
            Use(play, T.LEAF);
            Assert.Equal(10, Count(T.LEAF));
            // Setting the timer past 180 switches to night before the next survival step is
            // measured.
            Weather.current.GameTimer = 181;
            NextTick(play);
            // One night step lands hunger at 27 and cold at 85.
            Assert.Equal(new[] { 27, 85 }, new[] { Me.m_Mana, Me.m_Cold });
            InvenManager.current.GetItem(T.COAT2, 1);
            Use(play, T.COAT2);
            Assert.True(play.Until(() => play.Shown("me/Model/Coat#2")));
            int mana = Me.m_Mana, cold = Me.m_Cold;
            NextTick(play);
            // With COAT2 on, a night step lowers both hunger and cold by 3.
            Assert.Equal(new[] { mana - 3, cold - 3 }, new[] { Me.m_Mana, Me.m_Cold });
        }
    }

    [Fact]
    public void AnUpgradeUsesUpTheLowerToolAndTakesItOffAndMeatCooksOnlyByAFire()
    {
        using (Play play = new Play())
        {
            SecurityPlayerPrefs.SetInt("GameItem", 1);   // leaves and an axe
            play.Game();
            play.Skip(0.1f);
            Use(play, T.AXE1);
            Assert.True(play.Until(() => play.Shown("me/Model/Weapon#1")));
            InvenManager.current.GetItem(T.BRANCH, 20);
            InvenManager.current.GetItem(T.STON, 10);
            InvenManager.current.GetItem(T.RAWMEAT, 1);
            play.Skip(0.1f);
            Assert.Contains("AXE2", Crafts());
            // Raw meat alone does not offer COOKEDMEAT. It appears only once a campfire has been
            // placed, within 5 seconds.
            Assert.DoesNotContain("COOKEDMEAT", Crafts());
            Craft(play, T.AXE2);
            // Crafting AXE2 consumes the AXE1 in the bag, and its weapon model is then removed
            // from the player.
            Assert.Null(InvenManager.current.FindItem(T.AXE1));
            Assert.Equal(1, Count(T.AXE2));
            Assert.True(play.Until(() => !play.Shown("me/Model/Weapon#1")));
            InvenManager.current.GetItem(T.CAMPFIRE, 1);
            Use(play, T.CAMPFIRE);
            Assert.True(play.Until(() => Crafts().Contains("COOKEDMEAT"), 5));
            Craft(play, T.COOKEDMEAT);
            Assert.Equal(new[] { 0, 1 }, new[] { Count(T.RAWMEAT), Count(T.COOKEDMEAT) });
        }
    }
}
