// Scene 2, the game, and its prefabs: the units that BattleManager spawns, the NPCs, ObjectPool's damage
// text and effects, the craft slot, the craft icon and the rank row.
using System;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// Each name becomes a monster prefab and its UnitName, and the order fixes the index in
    /// battle.MonsterPrefabs: Goblin is 0 and Dragon is 5.
    /// </summary>
    static readonly string[] Monsters = { "Goblin", "Orc", "Ogre", "Troll", "Golem", "Dragon" };
    /// <summary>
    /// A name's index here is also passed to Unit as hitItem, so Bush gets 0, Tree 1 and so on up
    /// to AmethystVein 5, which ends up in that prefab's ObjectState.hitItemType.
    /// </summary>
    static readonly string[] Fields = { "Bush", "Tree", "Rock", "GoldVein", "DiamondVein", "AmethystVein" };

    /// <summary>
    /// Builds scene 2 by creating each manager's object and filling its fields directly. Unit,
    /// RankRow and the other Prefab calls are cached by name in Scenes.prefabs, so on a later load
    /// of this scene they hand back the prefab objects built the first time.
    /// </summary>
    static void Game()
    {
        // Managers that others read in their Awake come first (creation order is Awake order).
        Add<TrophyManager>("TrophyManager");
        SaveDataMgr save = Add<SaveDataMgr>("SaveDataMgr");
        string[] stats = { "STR", "INT", "DEX", "HEA", "MAN", "LUK" };
        // Arr runs in index order, so the six Text children are created in stats order and
        // StateText[0] is the STR text while StateText[5] is the LUK one.
        save.StateText = Arr(6, i => Txt(stats[i], save.gameObject));
        save.PointText = Txt("Point", save.gameObject);

        BattleManager battle = Add<BattleManager>("BattleManager");
        // Passing mine = true makes Unit add MyPlayer in place of a plain NetworkObj; every other
        // prefab gets NetworkObj.
        battle.MyPlayerPrefab = Unit("MyPlayer", 1, true);
        battle.PlayerPrefab = Unit("Player", 1);
        battle.MonsterPrefabs = Arr(Monsters.Length, i => Unit(Monsters[i], 0));
        battle.ObjectPrefabs = Arr(Fields.Length, i => Unit(Fields[i], 2, false, i));
        // Only slots 7 and 8 are filled below, so slots 0 to 6 of UserObjectPrefabs stay null.
        battle.UserObjectPrefabs = new GameObject[9];   // the kinds itemSlot's campfires ask CREATEOBJ_REQ for
        battle.UserObjectPrefabs[7] = Unit("CampFire", 3);
        // MeatFire differs from CampFire only in eat = true, which Unit copies into
        // CampFire.IsEat.
        battle.UserObjectPrefabs[8] = Unit("MeatFire", 3, false, -1, true);

        CMainTitle title = Add<CMainTitle>("CMainTitle");
        // Win objects start inactive, and show lists only active objects, so "You died" and
        // "Connecting..." stay out of its output until their window is activated.
        title.DieImage = Win("DieImage", title.gameObject);
        Txt("DieText", title.DieImage, "You died");
        title.LoadingImage = Win("Loading", title.gameObject);
        Txt("LoadingText", title.LoadingImage, "Connecting...");

        InfoMsgManager info = Add<InfoMsgManager>("InfoMsgManager");
        info.msgtex = Txt("InfoText", info.gameObject);
        info.msgtex2 = Txt("InfoText2", info.gameObject);

        TipListManager tips = Add<TipListManager>("TipListManager");
        tips.TipText = Txt("TipText", tips.gameObject);
        tips.TipImage = Add<Image>("TipImage", tips.gameObject);
        // Six tip sprites, named tip0 to tip5; show prints that name in brackets for any image
        // using one.
        tips.spriteArray = Arr(6, i => Art("tip" + i));

        CraftManager craft = Add<CraftManager>("CraftManager");
        craft.ContantList = Obj("CraftList", craft.gameObject).transform;
        // The CraftSlot prefab carries both components on one object, and Btnimage points to the
        // Image on that same object.
        craft.CraftPrefab = Prefab("CraftSlot", p => Add<CraftSlot>(p).Btnimage = Add<Image>(p));

        InvenManager inven = Add<InvenManager>("InvenManager");
        // All 16 slots share the name itemSlot under InvenManager, so Label and Find tell them
        // apart as InvenManager/itemSlot#0 through InvenManager/itemSlot#15.
        for (int i = 0; i < 16; i++)
        {
            itemSlot slot = Add<itemSlot>("itemSlot", inven.gameObject);
            slot.m_ItemImage = Add<Image>("ItemImage", slot.gameObject);
            slot.m_ItemText = Txt("Count", slot.m_ItemImage.gameObject);
            slot.EquipIcon = Win("Equipped", slot.gameObject);
            Txt("EquipText", slot.EquipIcon, "E");
        }
        // ImageArray is set through Set by reflection; index i holds a sprite named after the
        // ITEMTYPE member whose value is i, one sprite per value in the enum.
        Set(inven, "ImageArray", Arr(Enum.GetValues(typeof(itemSlot.ITEMTYPE)).Length, i => Art(((itemSlot.ITEMTYPE)i).ToString())));
        Add<AudioSource>(inven.gameObject);

        CraftGuideManager guide = Add<CraftGuideManager>("CraftGuideManager", null, false);
        guide.Titletext = Txt("Title", guide.gameObject);
        guide.Contanttext = Txt("Content", guide.gameObject);
        guide.IconImage = Add<Image>("Icon", guide.gameObject);
        guide.Iconlist = Obj("IconList", guide.gameObject).transform;
        // Each CraftIcon copy has the Image and CraftIcon on its root and a child Text named
        // Count.
        guide.ItemPrefab = Prefab("CraftIcon", p => { Add<Image>(p); Add<CraftIcon>(p); Add<Text>("Count", p); });

        RewardWindow reward = Add<RewardWindow>("RewardWindow", null, false);
        reward.RewardImage = Add<Image>("RewardImage", reward.gameObject);
        reward.ItemName = Txt("ItemName", reward.gameObject);
        reward.rewardSprite = Arr(19, i => Art("reward" + i));

        QuestManager quest = Add<QuestManager>("QuestManager");
        quest.QWindow = Win("QuestWindow", quest.gameObject);
        quest.TitleText = Txt("QuestText", quest.QWindow);
        quest.RWindow = Win("QuestResult", quest.gameObject);
        quest.ResultText = Txt("ResultText", quest.RWindow);
        quest.Btn = Win("QuestBtn", quest.gameObject);
        Txt("QuestBtnText", quest.Btn, "Talk");
        quest.rewardWin = reward;

        RankManager rank = Add<RankManager>("RankManager");
        // RankRow is cached under one name, so this is the same prefab object the lobby's
        // LobbyRankWindow receives.
        rank.RankPrefab = RankRow();
        rank.ContantList = Obj("RankList", rank.gameObject).transform;
        rank.myRank = Txt("MyRank", rank.gameObject);

        mapPrinter map = Add<mapPrinter>("mapPrinter");
        map.obj = Win("Map", map.gameObject);
        // The player mark uses the sprite named "me"; Mark returns a RectTransform added to the
        // mark's image object.
        map.player = Mark("PlayerMark", map.obj, "me");
        // The ten enemy marks all share the name EnemyMark, so Label numbers them Map/EnemyMark#0
        // to #9, each with the sprite named "enemy".
        map.EnemyList = Arr(10, i => (Transform)Mark("EnemyMark", map.obj, "enemy"));

        Weather weather = Add<Weather>("Weather");
        weather.SunLight = Add<Light>("Sun");

        ObjectPool pool = Add<ObjectPool>("ObjectPool");
        string[] effects = { "FxHit", "FxHurt", "FxHeal", "FxSkill" };   // DamageApply(1..4)
        // Slot 0 holds the damage text, and slots 1 to 4 hold effects[0] to effects[3] in the
        // order of that array.
        pool.prefabs = new GameObject[5];
        // DamageText's float animation ends with its DestroyThis event; effectDisable plays that part.
        pool.prefabs[0] = Prefab("Dmgtx", p => { Add<DamageText>(p); Add<effectDisable>(p).lifetimer = 1f; Add<Text>("DmgText", p); }, false);
        for (int i = 0; i < 4; i++)
            pool.prefabs[i + 1] = Prefab(effects[i], p => Add<effectDisable>(p).lifetimer = 1f, false);
        // One count per prefab slot, in the same order: ten damage texts and three of each effect.
        pool.amountToBuffer = new[] { 10, 3, 3, 3, 3 };

        NPCManager npcs = Add<NPCManager>("NPCManager");
        // The eleven NpcPos objects sit 6 apart on x at z = 10: i = 0 gives x = -36, i = 6 gives 0
        // and i = 10 gives 24.
        npcs.NpcPos = Arr(11, i => At(Obj("NpcPos", npcs.gameObject), 6 * i - 36, 10).transform);
        // NPC0 to NPC10 each carry only a MeshRenderer besides the object itself.
        npcs.NpcPrefabs = Arr(11, i => Prefab("NPC" + i, p => Add<MeshRenderer>(p)));

        InfoUI ui = Add<InfoUI>("InfoUI");
        ui.HpSlider = Add<Slider>("HpSlider", ui.gameObject);
        ui.HpText = Txt("HpText", ui.gameObject);
        ui.MpSlider = Add<Slider>("MpSlider", ui.gameObject);
        ui.MpText = Txt("MpText", ui.gameObject);
        ui.ColdSlider = Add<Slider>("ColdSlider", ui.gameObject);
        ui.ColdText = Txt("ColdText", ui.gameObject);
        ui.ExpSlider = Add<Slider>("ExpSlider", ui.gameObject);
        ui.ExpText = Txt("ExpText", ui.gameObject);
        ui.LevelText = Txt("LevelText", ui.gameObject);
        ui.IDText = Txt("IDText", ui.gameObject);

        // The target panel starts inactive, and TargetFloor gets it along with a top-level
        // TargetMark that also starts inactive.
        TargetUI target = Add<TargetUI>("TargetUI", null, false);
        target.HpSlider = Add<Slider>("HpSlider", target.gameObject);
        target.HpText = Txt("HpText", target.gameObject);
        target.TargetName = Txt("TargetName", target.gameObject);
        target.LevelText = Txt("LevelText", target.gameObject);
        TargetFloor floor = Add<TargetFloor>("TargetFloor");
        floor.target = Win("TargetMark").transform;
        floor.targetUI = target;

        // The camera object is tagged MainCamera and gets CamFollow, but unlike the tutorials no
        // target is assigned here.
        Add<CamFollow>(MainCamera("CamFollow").gameObject);

        ChatMsgSend chat = Add<ChatMsgSend>("ChatMsgSend");
        chat.inputText = Add<InputField>("ChatInput", chat.gameObject);

        QuitWindow quitWin = Add<QuitWindow>("QuitWindow", null, false);
        quitWin.msgText = Txt("QuitText", quitWin.gameObject);
        RestartGame result = Add<RestartGame>("RestartGame", null, false);
        result.IDText = Txt("IDText", result.gameObject);
        result.RandMsgText = Txt("RandMsgText", result.gameObject);
        result.RankText = Txt("RankText", result.gameObject);
        result.killText = Txt("KillText", result.gameObject);
        result.RewardText = Txt("RewardText", result.gameObject);
        result.TotalRankText = Txt("TotalRankText", result.gameObject);
        // QuitManager holds both windows as GameObjects, and both start inactive.
        QuitManager quit = Add<QuitManager>("QuitManager");
        quit.QuitWindow = quitWin.gameObject;
        quit.ResultWindow = result.gameObject;

        SoundOnOff sound = Add<SoundOnOff>("SoundOnOff");
        sound.soundtoggle = Add<Toggle>("SoundToggle", sound.gameObject);
    }

    /// <summary>
    /// Creates an Image child of map named name, gives it the sprite named art and returns a
    /// RectTransform added to that same object.
    /// </summary>
    static RectTransform Mark(string name, GameObject map, string art)
    {
        Image image = Add<Image>(name, map);
        image.sprite = Art(art);
        return Add<RectTransform>(image.gameObject);
    }

    /// <summary>A unit prefab for BattleManager: type 0 monster, 1 player, 2 field object (hitItem is
    /// what hitting it gives), 3 user object (a campfire).</summary>
    static GameObject Unit(string name, int type, bool mine = false, int hitItem = -1, bool eat = false)
    {
        // Prefab builds only on the first call for a name, so the type, mine, hitItem and eat
        // given with a later call of the same name are ignored.
        return Prefab(name, u =>
        {
            NetworkObj net = mine ? Add<MyPlayer>(u) : Add<NetworkObj>(u);
            net.ObjType = type;
            ObjectState state = Add<ObjectState>(u);
            state.UnitName = name;
            // hitItemType is written through Set; units that are not field objects keep the
            // default of -1.
            Set(state, "hitItemType", hitItem);
            Anim(u);
            Add<AudioSource>(u);
            Add<MeshRenderer>(u);
            Add<BackObjectCulling>(u);
            // The HpBar child carries BillBoard and holds the HP slider, and for players it also
            // holds the chat texts added below.
            GameObject bar = Obj("HpBar", u);
            Add<BillBoard>(bar);
            state.HpSlider = Add<Slider>("HpSlider", bar);
            // Type 3 stops after CampFire, so campfires get no NavMeshAgent, Model or sound
            // sources.
            if (type == 3)
            {
                Add<CampFire>(u).IsEat = eat;
                return;
            }
            // Field objects (type 2) end here with no agent and no model.
            if (type == 2)
                return;
            Add<NavMeshAgent>(u).speed = 3.5f;
            GameObject model = Obj("Model", u);
            ObjSoundPlayer sound = Add<ObjSoundPlayer>(model);
            sound.Footaudio = Add<AudioSource>(model);
            sound.Swingaudio = Add<AudioSource>(model);
            sound.Hitaudio = Add<AudioSource>(model);
            // Monsters stop before Chatting and CharactorEquip, so only type 1 (players) get chat
            // texts and equipment lists.
            if (type == 0)
                return;
            Chatting chat = Add<Chatting>(u);
            chat.IDText = Txt("IDText", bar);
            chat.MsgText = Txt("MsgText", bar);
            // Both chat texts start inactive, so show does not list them until they are switched
            // on.
            chat.IDText.gameObject.SetActive(false);
            chat.MsgText.gameObject.SetActive(false);
            CharactorEquip equip = Add<CharactorEquip>(u);
            equip.BodyRender = Add<SkinnedMeshRenderer>("Body", model);
            equip.matItem = Arr(15, i => new Material());
            // Only item 0 of each equipment list starts active; the items share one name under
            // Model, so Label numbers them, as in Weapon#0 to Weapon#10.
            equip.WeaponList = Arr(11, i => Obj("Weapon", model, i == 0));
            equip.CoatList = Arr(5, i => { GameObject g = Obj("Coat", model, i == 0); Add<SkinnedMeshRenderer>(g); return g; });
            equip.ArmorList = Arr(15, i => { GameObject g = Obj("Armor", model, i == 0); Add<MeshRenderer>(g); return g; });
            equip.helmetList = Arr(6, i => Obj("Helmet", model, i == 0));
        });
    }
}
