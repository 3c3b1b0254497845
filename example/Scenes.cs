// The start's scenes, built in code as Unity's scene files would hold them: the title (0), the lobby (1),
// the game (2, in GameScene.cs) and the two tutorial scenes (3, 4). Each object that carries one of the
// game's first-commit components is named after its class; art is a blank placeholder.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>Build index of the scene last built.</summary>
    public static int Current = -1;

    /// <summary>Registers the builders of scenes 0 to 4 with the engine stand-in.</summary>
    public static void Register()
    {
        // The array's index is the build index: Title 0, Lobby 1, Game 2, then Tutorial(false) as
        // 3 and Tutorial(true) as 4.
        Action[] build = { Title, Lobby, Game, () => Tutorial(false), () => Tutorial(true) };
        for (int i = 0; i < build.Length; i++)
        {
            // A for loop's variable is shared by every closure, so without this copy all five
            // lambdas would read i after the loop ended (5), and build[5] would throw.
            int index = i;
            // Current is set before the builder runs, so it already holds the new index while the
            // scene's objects are being created.
            Host.Scenes[index] = () => { Current = index; build[index](); };
        }
    }

    // ---- helpers ----

    static GameObject Obj(string name, GameObject parent = null, bool active = true)
    {
        GameObject go = new GameObject(name);
        if (parent != null)
            go.transform.SetParent(parent.transform);
        // The parent is set before the active state, and a child made active under an inactive Win
        // stays out of activeInHierarchy, so show skips it until the parent is activated.
        go.SetActive(active);
        return go;
    }

    static T Add<T>(GameObject go) where T : Component { return go.AddComponent<T>(); }
    static T Add<T>(string name, GameObject parent = null, bool active = true) where T : Component { return Obj(name, parent, active).AddComponent<T>(); }
    /// <summary>
    /// Creates an object that starts inactive, used for windows and panels.
    /// </summary>
    static GameObject Win(string name, GameObject parent = null) { return Obj(name, parent, false); }

    static Text Txt(string name, GameObject parent, string text = "")
    {
        Text t = Add<Text>(name, parent);
        // show skips a Text whose text is empty, so a Txt made without a string shows nothing
        // until code fills it in.
        t.text = text;
        return t;
    }

    /// <summary>
    /// The sprite carries only a name, and show prints an Image as that name in brackets, so art
    /// here is known by its name alone.
    /// </summary>
    static Sprite Art(string name = "")
    {
        Sprite s = new Sprite();
        s.name = name;
        return s;
    }

    /// <summary>
    /// make is called for 0 to n-1 in order, so children it creates are added in index order, and
    /// that order decides the #k numbers Label gives siblings.
    /// </summary>
    static T[] Arr<T>(int n, Func<int, T> make)
    {
        T[] a = new T[n];
        for (int i = 0; i < n; i++)
            a[i] = make(i);
        return a;
    }

    static GameObject At(GameObject go, float x, float z)
    {
        // Only x and z are given; y is always set to 0.
        go.transform.position = new Vector3(x, 0, z);
        return go;
    }

    /// <summary>Sets a private [SerializeField] field.</summary>
    static void Set(object target, string field, object value)
    {
        // The field must be visible on the object's runtime type. If it is missing, GetField
        // returns null and SetValue throws a NullReferenceException.
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
    }

    /// <summary>
    /// The dictionary is static and keyed by name, so prefabs outlive scene loads and are shared by
    /// every scene that asks for the same name.
    /// </summary>
    static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();

    /// <summary>A prefab asset, made once and kept across scene loads.</summary>
    static GameObject Prefab(string name, Action<GameObject> build, bool active = true)
    {
        GameObject p;
        if (!prefabs.TryGetValue(name, out p))
        {
            // The first caller's build and active flag decide what the prefab is; later calls with
            // that name return it unchanged.
            prefabs[name] = p = Host.Prefab(name);
            build(p);
            p.SetActive(active);
        }
        return p;
    }

    static Camera MainCamera(string name)
    {
        Camera cam = Add<Camera>(name);
        cam.tag = "MainCamera";
        return cam;
    }

    static Animator Anim(GameObject go)
    {
        Animator a = Add<Animator>(go);
        // Every animated object gets one AnimAttack in its behaviours list.
        a.behaviours.Add(new AnimAttack());
        return a;
    }

    static GameObject RankRow()
    {
        return Prefab("RankRow", p => Add<Text>(p));
    }

    // ---- scene 0: the title ----

    static void Title()
    {
        Add<LoadMain>("LoadMain");
        // The title text sits under a separate Title object, so show labels it Title/TitleText.
        Txt("TitleText", Obj("Title"), "Touch to start");
    }

    // ---- scenes 3 and 4: the tutorials ----

    static void Tutorial(bool second)
    {
        // The tutorial player is a plain object with Animator, NavMeshAgent and Playermovement and
        // no NetworkObj, so show lists no unit lines here.
        GameObject player = Obj("Playermovement");
        Anim(player);
        Add<NavMeshAgent>(player);
        Add<Playermovement>(player);
        // The Goblin is an empty object tagged Enemy at (0, 0, 3), with no components of its own.
        At(Obj("Goblin"), 0, 3).tag = "Enemy";

        CamFollow cam = Add<CamFollow>(MainCamera("CamFollow").gameObject);
        cam.target = player.transform;

        NPCMsg npc = Add<NPCMsg>(At(Obj("NPCMsg"), 3, 5));
        npc.msgtext = Txt("NpcText", npc.gameObject);
        npc.msgArray = second
            ? new[] { "Welcome back, survivor.", "Your first game is behind you." }
            : new[] { "Hey, over here!", "Press space near an enemy to attack it." };

        TutoriQuest quest = Add<TutoriQuest>("TutoriQuest");
        quest.Winobj = Win("TalkWindow", quest.gameObject);
        quest.IDText = Txt("TalkName", quest.Winobj);
        quest.MsgText = Txt("TalkText", quest.Winobj);
        if (second)
        {
            // IDTxtArray and msgTxtArray are given the same length in each branch (7 here, 3
            // below), so each line of dialogue has a speaker name.
            quest.IDTxtArray = Arr(7, i => "Guide");
            quest.msgTxtArray = new[] { "You made it back.", "The island changes every game.", "Your level stays with you.",
                "Items do not.", "Spend iron in the shop.", "Gold buys boosts.", "Take this gold for the road." };
            // The reward sits inside TalkWindow, so it is active in the hierarchy only when both
            // TalkWindow and Reward are active, and only the second tutorial has it.
            quest.RewardObj = Win("Reward", quest.Winobj);
            Txt("RewardText", quest.RewardObj, "+9 Gold");
        }
        else
        {
            quest.IDTxtArray = Arr(3, i => "Guide");
            quest.msgTxtArray = new[] { "You woke up on a strange island.", "Gather, craft and stay warm.", "Survive longer than the others!" };
        }

        GameObject keys = Add<KeyTuto>("KeyTuto").gameObject;
        Txt("KeyText", keys, "Joystick: move   Space: attack");
    }

    // ---- scene 1: the lobby ----

    static void Lobby()
    {
        // The StartMainCam component is kept and later handed to ItemShopManager.Startmana.
        StartMainCam start = Add<StartMainCam>(MainCamera("StartMainCam").gameObject);
        Add<TrophyManager>("TrophyManager");
        SaveDataMgr save = Add<SaveDataMgr>("SaveDataMgr");
        // The lobby's SaveDataMgr gets an empty stat-text array, while the game scene gives it
        // six.
        save.StateText = new Text[0];

        LobbyMsg msg = Add<LobbyMsg>("LobbyMsg");
        msg.Msgbtn = Win("MsgBox", msg.gameObject);
        msg.msgtex = Txt("MsgText", msg.Msgbtn);

        // ResenWindow starts inactive; LobbyManager gets a reference to its object through
        // ResenWin.
        ResenWindow resen = Add<ResenWindow>("ResenWindow", null, false);
        resen.leveltext = Txt("LevelText", resen.gameObject);
        resen.BtnPricetext = Txt("PriceText", resen.gameObject);

        LobbyManager lobby = Add<LobbyManager>("LobbyManager");
        lobby.GoldText = Txt("GoldText", lobby.gameObject);
        lobby.IronText = Txt("IronText", lobby.gameObject);
        lobby.ResenWin = resen.gameObject;

        LobbyStatePrint state = Add<LobbyStatePrint>("LobbyStatePrint");
        state.LevelText = Txt("LevelText", state.gameObject);
        state.RankText = Txt("RankText", state.gameObject);
        state.ExpText = Txt("ExpText", state.gameObject);
        state.IDText = Txt("IDText", state.gameObject);
        state.ExpSlider = Add<Slider>("ExpSlider", state.gameObject);

        LobbyRankWindow ranks = Add<LobbyRankWindow>("LobbyRankWindow", null, false);
        ranks.RankPrefab = RankRow();
        ranks.RankList = Obj("RankList", ranks.gameObject).transform;
        ranks.NearRankList = Obj("NearRankList", ranks.gameObject).transform;

        CRankTitle rank = Add<CRankTitle>("CRankTitle");
        rank.DieImage = Win("DieImage", rank.gameObject);
        rank.LoadingImage = Win("Loading", rank.gameObject);
        rank.RecvCode = Txt("SaveCode", rank.gameObject);
        // CRankTitle is wired to the stat printer and the rank window created above, so those two
        // must be built first.
        rank.RankState = state;
        rank.RankLobbyWin = ranks;

        BuyStateManager buy = Add<BuyStateManager>("BuyStateManager", null, false);
        string[] stats = { "STR", "HEA", "MAN", "LUK" };
        // There is one row per stat, each with Point, Price and UpBtn children, and index i of the
        // three arrays refers to row i, as in BuyStateManager/HEA/UpBtn for i = 1.
        GameObject[] rows = Arr(4, i => Obj(stats[i], buy.gameObject));
        buy.PointText = Arr(4, i => Txt("Point", rows[i]));
        buy.PriceText = Arr(4, i => Txt("Price", rows[i]));
        // Each up button is the GameObject of a "+" text, not a Button component.
        buy.UpBtn = Arr(4, i => Txt("UpBtn", rows[i], "+").gameObject);
        buy.audio = Add<AudioSource>(buy.gameObject);

        SkinManager skins = Add<SkinManager>("SkinManager", null, false);
        SkinBuybtn skinBuy = Add<SkinBuybtn>("SkinBuybtn", null, false);
        skinBuy.priceText = Txt("PriceText", skinBuy.gameObject);
        skinBuy.audio = Add<AudioSource>(skinBuy.gameObject);
        // SkinManager and SkinBuybtn each hold a reference to the other.
        skinBuy.skinmanager = skins;
        skins.BuyWindow = skinBuy;

        Add<ItemShopManager>("ItemShopManager", null, false).Startmana = start;

        BonusGameManager bonus = Add<BonusGameManager>("BonusGameManager", null, false);
        bonus.EffectText = Txt("EffectText", bonus.gameObject);
        // Both boost buttons are the GameObjects of their texts, so show prints their labels once
        // the inactive parent is activated.
        bonus.ExpBtn = Txt("ExpBtn", bonus.gameObject, "EXP boost (8 gold)").gameObject;
        bonus.IronBtn = Txt("IronBtn", bonus.gameObject, "Iron boost (8 gold)").gameObject;

        CouponWin coupon = Add<CouponWin>("CouponWin", null, false);
        coupon.inputf = Add<InputField>("CouponInput", coupon.gameObject);

        NickSetting nick = Add<NickSetting>("NickSetting");
        nick.myInput = Add<InputField>("NickInput", nick.gameObject);

        Selectserver server = Add<Selectserver>("Selectserver");
        server.myServer = Add<Dropdown>("ServerDropdown", server.gameObject);

        SoundOnOff sound = Add<SoundOnOff>("SoundOnOff");
        sound.soundtoggle = Add<Toggle>("SoundToggle", sound.gameObject);

        InAppPurchaser iap = Add<InAppPurchaser>("InAppPurchaser");
        iap.RestoreBtn = Txt("RestoreBtn", iap.gameObject, "Restore purchases").gameObject;

        EventCashShop cash = Add<EventCashShop>("EventCashShop", null, false);
        cash.Item1Window = Win("Item1Window", cash.gameObject);
        cash.Item2Window = Win("Item2Window", cash.gameObject);
        Txt("Item1Text", cash.Item1Window, "Event gold 1");
        Txt("Item2Text", cash.Item2Window, "Event gold 2");

        GoldRewardWindow goldWin = Add<GoldRewardWindow>("GoldRewardWindow", null, false);
        goldWin.GoldText = Txt("GoldText", goldWin.gameObject);

        SceneLoader loader = Add<SceneLoader>("SceneLoader");
        // LoadingPanel starts inactive and holds the text, slider and tip that SceneLoader is
        // given.
        loader.ActiveObj = Win("LoadingPanel", loader.gameObject);
        loader.loadingText = Txt("LoadingText", loader.ActiveObj);
        loader.loadingSlider = Add<Slider>("LoadingSlider", loader.ActiveObj);
        loader.loadingTipText = Txt("TipText", loader.ActiveObj);

        Add<WebPageMove>("WebPageMove");
        // MainMenu is a separate top-level object with a Canvas, not a child of MainMenuActive.
        Add<MainMenuActive>("MainMenuActive").MainMenu = Add<Canvas>("MainMenu");
    }
}
