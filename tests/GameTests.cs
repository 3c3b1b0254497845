// The game scene: connect, other units, movement, combat and gathering, kill rewards, survival,
// inventory and equipment, crafting. A Peer is a second player on the same game server.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using FreeNet;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using G = LineCrushGameServer.PROTOCOL;
using T = itemSlot.ITEMTYPE;

public class GameTests : IDisposable
{
    static Play last;
    static Play New(params string[] o) { return last = new Play(o); }
    public void Dispose() { string l = last.Log.ToString(); if (l.Contains("Exception") || l.Contains("Error")) throw new Exception(l); }

    /// <summary>Another player: a raw client of the game server (game0) that joins a room under a name.</summary>
    class Peer : IDisposable
    {
        readonly TcpClient tcp = new TcpClient();
        readonly List<byte[]> got = new List<byte[]>();
        public volatile int Sn;

        public Peer(Play play, string name, int level = 1)
        {
            string game0 = File.ReadAllLines(Environment.GetEnvironmentVariable("NETWORK_CFG")).First(l => l.StartsWith("game0="));
            tcp.Connect("127.0.0.1", int.Parse(game0.Split(':')[1]));
            new Thread(Read) { IsBackground = true }.Start();
            Send(G.ROOM_CONNECT_REQ, 0);
            Send(G.ID_CHANGE_REQ, name, level);
            Assert.True(play.Until(() => Sn != 0));
        }

        void Read()
        {
            try
            {
                BinaryReader r = new BinaryReader(tcp.GetStream());
                while (true)
                {
                    byte[] body = r.ReadBytes(r.ReadUInt16());
                    if ((G)BitConverter.ToInt16(body, 0) == G.ROOM_CONNECT_OK)
                        Sn = BitConverter.ToInt32(body, 2);
                    lock (got)
                        got.Add(body);
                }
            }
            catch (Exception) { }
        }

        public void Send(G id, params object[] fields)
        {
            byte[] b = StandIn.Pk(id, fields).to_bytes();
            tcp.GetStream().Write(b, 0, b.Length);
        }

        /// <summary>Whether a packet of that id has come whose fields match.</summary>
        public bool Got(G id, Func<CPacket, bool> match)
        {
            lock (got)
                return got.Select(CPacket.from_body).Any(p => (G)p.pop_protocol_id() == id && match(p));
        }

        public void Dispose()
        {
            tcp.Close();
        }
    }

    static MyPlayer Me { get { return BattleManager.current.myPlayer; } }

    static NetworkObj Unit(int sn)
    {
        return BattleManager.current.FindUser(sn);
    }

    static int Count(T type)
    {
        itemSlot slot = InvenManager.current.FindItem(type);
        return slot == null ? 0 : slot.GetItemCount();
    }

    /// <summary>The items the craft list offers, in its order.</summary>
    static List<string> Crafts()
    {
        Transform list = CraftManager.current.ContantList;
        return Enumerable.Range(0, list.childCount).Select(k => list.GetChild(k).GetComponent<CraftSlot>().Btnimage.sprite.name).ToList();
    }

    static void Craft(Play play, T type)
    {
        play.Click("CraftManager/CraftList/CraftSlot#" + Crafts().IndexOf(type.ToString()), "OnClick");
        play.Skip(0.1f);
    }

    // ---- one test a job ----

    [Fact]
    public void GameConnectJoinsTheRoomAndMakesTheOwnPlayer()
    {
        using (Play play = New())
        {
            SecurityPlayerPrefs.SetString("ID", "Alice");
            play.Game();
            Assert.True(play.Until(() => play.Text("me/HpBar/IDText") == "Alice"));
            Assert.Equal(BattleManager.current.m_MySN, Me.GetSN());
            Assert.True(play.Until(() => play.Text("InfoUI/HpText") == "100/100"));
            Assert.False(play.Shown("CMainTitle/Loading"));
        }
    }

    [Fact]
    public void VersionMismatchShowsTheMessageOpensTheStoreAndReturnsToTheMainScreen()
    {
        using (Play play = New("--version", "2"))
        {
            SecurityPlayerPrefs.SetInt("Tuto", 3);
            play.Load(2);
            Assert.True(play.Until(() => play.Text("InfoMsgManager/InfoText") == "Client version does not match the game server version"));
            play.Skip(4.1f);
            Assert.Contains("OpenURL https://play.google.com/store/apps/details?id=com.Jalnemex.ProductName", play.Log.ToString());
            Assert.Null(BattleManager.current.myPlayer);
            Assert.Equal(2, Scenes.Current);
            play.Skip(3);
            Assert.Equal(1, Scenes.Current);
        }
    }

    [Fact]
    public void OtherPlayersAppearWithNameEquipmentAndChatMoveLoseHpAndLeave()
    {
        using (Play play = New())
        {
            play.Game();
            using (Peer bob = new Peer(play, "Bob"))
            {
                string u = bob.Sn.ToString();
                Assert.True(play.Until(() => play.Shown(u + "/HpBar/IDText")));
                Assert.Equal("Bob", play.Text(u + "/HpBar/IDText"));
                bob.Send(G.ITEM_EQUIP_REQ, (byte)0, (byte)3);
                bob.Send(G.CHAT_MSG_REQ, "hello");
                bob.Send(G.MOVING_USER_REQ, bob.Sn, 6f, 0f);
                bob.Send(G.HPUP_REQ_REQ, -1);
                bob.Send(G.HPUP_REQ_REQ, -1);
                Assert.True(play.Until(() => Unit(bob.Sn).transform.position.x > 5.5f && Unit(bob.Sn).objstate.GetHP() < 100));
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
        using (Play play = New())
        {
            play.Game();
            using (Peer bob = new Peer(play, "Bob"))
            {
                int sn = Me.GetSN();
                play.Click("me", "MoveBegin");
                play.Click("me", "JoyStickMove", "0,1");
                play.Wait(2);
                play.Click("me", "MoveEnd");
                Vector3 at = Me.transform.position, cam = Camera.main.transform.position;
                Assert.True(at.z > 5 && Math.Abs(at.x) < 0.1f, "player at " + at);
                Assert.Equal(at.x, cam.x, 2);
                Assert.Equal(at.z - 2.75f, cam.z, 2);
                Assert.True(play.Until(() => bob.Got(G.MOVING_USER_REQ, p => p.pop_int32() == sn && p.pop_float() == at.x && p.pop_float() == at.z)));
            }
        }
    }

    [Fact]
    public void AttackHitsTheNearestEnemyAndGathersItsDrop()
    {
        using (Play play = New())
        {
            play.Game();
            play.Click("me", "AttackClick");
            NetworkObj bush = Me.target.GetComponent<NetworkObj>();
            Assert.Equal(5f, Me.TargetDistance, 3);
            Assert.Equal("Bush", bush.objstate.UnitName);
            Assert.True(play.Until(() => Count(T.LEAF) > 0));
            Assert.True(bush.objstate.GetHP() < 20);
            Assert.Equal("나무를 패서 도끼를 만들어.", play.Text("TipListManager/TipText"));
        }
    }

    [Fact]
    public void KillingAGoblinGivesExpMeatAndItsBounty()
    {
        using (Play play = New())
        {
            SecurityPlayerPrefs.SetInt("PSTR", 400);   // strength bought with iron: one hit kills
            play.Game();
            Me.transform.position = new Vector3(13, 0, 6);   // beside the goblin at (14, 6)
            play.Click("me", "AttackClick");
            Assert.Equal("Goblin", Me.target.GetComponent<ObjectState>().UnitName);
            Assert.True(play.Until(() => Count(T.GOBLIN) == 1));
            Assert.Equal(1, Count(T.RAWMEAT));
            play.Skip(0.1f);
            Assert.Equal("EXP 71.43%", play.Text("InfoUI/ExpText"));
            Assert.Equal(5, SecurityPlayerPrefs.GetInt("EXP"));
            Assert.Equal("좌측 상단에 지도를 열어 위로 전진하라!", play.Text("TipListManager/TipText"));
        }
    }

    [Fact]
    public void HungerAndColdFallHpDrainsAtZeroEatingAndACampfireRestore()
    {
        using (Play play = New())
        {
            SecurityPlayerPrefs.SetInt("GameItem", 3);   // leaves, branches, an axe and a campfire
            play.Game();
            play.Skip(61);
            Assert.Equal("0/30", play.Text("InfoUI/MpText"));
            Assert.Equal("75/90", play.Text("InfoUI/ColdText"));
            Assert.Equal("배가 고픕니다.\n음식이 필요합니다.", play.Text("InfoMsgManager/InfoText"));
            play.Wait(0.5f);
            play.Skip(4);
            Assert.True(play.Until(() => Me.objstate.GetHP() < 100));
            play.Click("InvenManager/itemSlot#0", "OnClick");
            play.Skip(0.1f);
            Assert.Equal("8/30", play.Text("InfoUI/MpText"));
            Assert.Equal(14, Count(T.LEAF));
            int cold = Me.m_Cold;
            play.Click("InvenManager/itemSlot#3", "OnClick");
            Assert.True(play.Until(() => Host.Objects.Any(g => g.GetComponent<CampFire>() != null)));
            play.Skip(8);
            Assert.True(Me.m_Cold > cold);
            Assert.Equal("몸이 따듯해집니다.", play.Text("InfoMsgManager/InfoText"));
        }
    }

    [Fact]
    public void ItemsStackAndEquippingWaitsForTheServersReply()
    {
        using (Play play = New())
        {
            SecurityPlayerPrefs.SetInt("GameItem", 1);   // ten leaves and an axe
            play.Game();
            play.Skip(0.1f);
            InvenManager.current.GetItem(T.LEAF, 2);
            Assert.Equal("12", play.Text("InvenManager/itemSlot#0/ItemImage/Count"));
            play.Click("InvenManager/itemSlot#1", "OnClick");
            Assert.False(play.Shown("InvenManager/itemSlot#1/Equipped"));
            Assert.True(play.Until(() => play.Shown("InvenManager/itemSlot#1/Equipped")));
            Assert.True(play.Shown("me/Model/Weapon#1"));
            play.Click("InvenManager/itemSlot#1", "OnClick");
            Assert.True(play.Until(() => !play.Shown("InvenManager/itemSlot#1/Equipped")));
            Assert.False(play.Shown("me/Model/Weapon#1"));
        }
    }

    [Fact]
    public void CraftingMakesWhatTheBagAllowsAndTheGuideShowsARecipe()
    {
        using (Play play = New())
        {
            play.Game();
            InvenManager.current.GetItem(T.BRANCH, 12);
            play.Skip(0.1f);
            Assert.Equal(new[] { "AXE1" }, Crafts());
            Craft(play, T.AXE1);
            Assert.Equal(2, Count(T.BRANCH));
            Assert.Equal(1, Count(T.AXE1));
            Assert.Empty(Crafts());
            play.Click("CraftGuideManager", "SetActive", "true");
            play.Click("CraftGuideManager", "OnClick", "8");
            play.Click("CraftGuideManager", "OnClick", "9");
            play.Skip(0.1f);
            Assert.Equal("쇠 도끼", play.Text("CraftGuideManager/Title"));
            string shown = Commands.Show();
            Assert.Contains("CraftGuideManager/IconList/CraftIcon#0: [STON]\nCraftGuideManager/IconList/CraftIcon#0/Count: 10\n" +
                "CraftGuideManager/IconList/CraftIcon#1: [BRANCH]\nCraftGuideManager/IconList/CraftIcon#1/Count: 20\n", shown);
            Assert.DoesNotContain("CraftIcon#2", shown);
        }
    }

    // ---- rules and error paths ----

    [Fact]
    public void UnitsBeyond35AreNotAskedForAndADroppedLinkLeavesAfterFiveSeconds()
    {
        using (Play play = New())
        {
            Peer far = new Peer(play, "Far");
            far.Send(G.MOVING_USER_REQ, far.Sn, 50f, 0f);
            play.Wait(0.3f);
            play.Game();
            far.Send(G.MOVING_USER_REQ, far.Sn, 50f, 0f);
            Assert.False(play.Until(() => Unit(far.Sn) != null, 2.5f));
            far.Send(G.MOVING_USER_REQ, far.Sn, 20f, 0f);
            Assert.True(play.Until(() => Unit(far.Sn) != null));
            far.Dispose();
            play.Wait(1);
            Assert.NotNull(Unit(far.Sn));
            play.Skip(4.5f);
            Assert.Null(Unit(far.Sn));
        }
    }

    [Fact]
    public void StrongTreesNeedAStrongEnoughAxeAndNoSword()
    {
        using (Play play = New())
        {
            SecurityPlayerPrefs.SetInt("GameItem", 2);   // leaves, an axe and a sword
            play.Game();
            Me.transform.position = new Vector3(7, 0, 7);   // beside the level 3 tree at (8, 8)
            play.Click("me", "AttackClick");
            NetworkObj tree = Me.target.GetComponent<NetworkObj>();
            Assert.Equal(3, tree.m_Level);
            Assert.True(play.Until(() => play.Text("InfoMsgManager/InfoText") == "더 강한 도끼가 필요합니다."));
            play.Click("InvenManager/itemSlot#2", "OnClick");
            Assert.True(play.Until(() => play.Text("InfoMsgManager/InfoText") == "올바른 장비가 아닙니다."));
            Assert.Equal(40, tree.objstate.GetHP());
            play.Click("InvenManager/itemSlot#1", "OnClick");
            Assert.True(play.Until(() => tree.objstate.GetHP() < 40));
            Assert.True(Count(T.BRANCH) > 0);
        }
    }

    [Fact]
    public void KillRewardsByLevelLevelUpRepeatedlyWithAPointEach()
    {
        using (Play play = New())
        {
            SecurityPlayerPrefs.SetInt("PSTR", 400);
            play.Game();
            using (Peer bob = new Peer(play, "Bob", 6))
            {
                Assert.True(play.Until(() => Unit(bob.Sn) != null));
                play.Click("me", "AttackClick");
                Assert.True(play.Until(() => Unit(bob.Sn) == null));
            }
            Assert.Equal(6, Me.m_Level);   // 2 * 80 + 30 EXP from level 1
            Assert.Equal(8, Me.m_Exp);
            Assert.Equal(5, SecurityPlayerPrefs.GetInt("POINT"));
            Assert.Equal("5", play.Text("SaveDataMgr/Point"));
            Assert.Equal(1, RankManager.current.Kill);
            Assert.Equal("죽은자의 선물", play.Text("RewardWindow/ItemName"));
            Assert.Null(InvenManager.current.FindItem(T.RAWMEAT));
            Me.transform.position = new Vector3(21, 0, 17);   // beside the level 4 troll at (22, 18)
            play.Click("me", "AttackClick");
            Assert.True(play.Until(() => Count(T.DIAMOND) == 15));
            Assert.Equal(new[] { 4, 1 }, new[] { Count(T.RAWMEAT), Count(T.AMETHYST) });
            Assert.Equal(58, Me.m_Exp);
            Assert.True(TrophyManager.current.CheckData(16));
            Assert.Equal("댄싱오우거 드럼", play.Text("RewardWindow/ItemName"));
        }
    }

    [Fact]
    public void AFullBagRefusesANewKindUntilABackpackAddsSlots()
    {
        using (Play play = New())
        {
            play.Game();
            foreach (T t in new[] { T.LEAF, T.BRANCH, T.STON, T.GOLD, T.DIAMOND, T.AMETHYST })
                Assert.True(InvenManager.current.GetItem(t, 30));
            Assert.False(InvenManager.current.GetItem(T.RAWMEAT, 1));
            Assert.Equal("가방이 가득 찼습니다.", play.Text("InfoMsgManager/InfoText"));
            Assert.True(InvenManager.current.GetItem(T.LEAF, 1));
            Assert.False(play.Shown("InvenManager/itemSlot#6"));
            play.Skip(0.1f);
            Craft(play, T.BACKPACK);
            Assert.Equal(new[] { 20, 20 }, new[] { Count(T.BRANCH), Count(T.STON) });
            Assert.True(play.Shown("InvenManager/itemSlot#6") && play.Shown("InvenManager/itemSlot#7"));
            Assert.False(play.Shown("InvenManager/itemSlot#8"));
            Assert.True(InvenManager.current.GetItem(T.RAWMEAT, 1));
            Craft(play, T.BACKPACK);
            Assert.Null(InvenManager.current.FindItem(T.BRANCH));
            Assert.DoesNotContain("BACKPACK", Crafts());
        }
    }
}
