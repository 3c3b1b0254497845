/*
 * Keeps one client link to the game server for the scene, reads every incoming packet in on_recv
 * and turns each into calls on the battle, inventory, rank, quest, weather and message managers.
 * OnEnable adds the network component and calls enter, which either connects or, if already
 * connected, runs on_connected. on_connected sends the version request; a matching version leads
 * to a room request, and joining the room leads to name, state and own-unit requests. Update
 * watches the link every frame and, after a drop, shows the loading image and schedules a return
 * to the main screen unless the link comes back first. The userInfoSendSN list is shared by the
 * movement cases and the USERINFO_REQ case, so a unit the client does not know is requested only
 * once until its info arrives.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using FreeNet;

public class CMainTitle : MonoBehaviour
{
    /// <summary>
    /// Connection progress of this client: enter sets CONNECTED before connecting, and
    /// after_connected later moves it to WAITING_MATCHING.
    /// </summary>
    private enum USER_STATE
    {
        NOT_CONNECTED,    // 네트워크 미연결 상태
        CONNECTED,        // 네트워크 연결 상태
        WAITING_MATCHING, // 대전 매칭 대기 중인 상태
    }

    /// <summary>
    /// Static instance set by the first Awake; any later instance leaves it unchanged and only
    /// logs.
    /// </summary>
    public static CMainTitle current;
    public GameObject DieImage;

    /// <summary>
    /// Assigned in OnEnable by adding a component to this GameObject; every other method here
    /// assumes it is already set.
    /// </summary>
    public CNetworkManager network_manager;

    [SerializeField]
    private USER_STATE user_state;

    /// <summary>
    /// True from the moment a lost connection is noticed until Update sees the link again; while it
    /// is true, neither Update nor on_Disconnected schedules another return to the main screen.
    /// </summary>
    private bool msgserver;
    public GameObject LoadingImage;

    /// <summary>
    /// Serial numbers whose USERINFO request has been sent but not yet answered; UserInfoReq adds
    /// to it and the USERINFO_REQ case removes from it.
    /// </summary>
    List<int> userInfoSendSN = new List<int>();

    void Awake()
    {
        // Only the first instance registers itself, so every caller of current reaches that one
        // object.
        if (current == null)
            current = this;
        else
            Debug.Log("NotSingle CMainTitle");
    }

    void OnEnable()
    {
        if (this.network_manager == null)
            this.network_manager = gameObject.AddComponent<CNetworkManager>();

        // State is reset before enter, which sets CONNECTED again when it has to open a new
        // connection.
        this.user_state = USER_STATE.NOT_CONNECTED;
        OnServerEnter();
    }
    public void OnServerEnter()
    {
        this.enter();
    }
    void OnDisable()
    {
        // Closes the link whenever this object is disabled, so a later OnEnable starts from an
        // unconnected state.
        this.network_manager.Disconnect();
    }

    public void OnDisConnectServer()
    {
        this.network_manager.Disconnect();
    }
    public void enter()
    {
        // Stops a pending after_connected by name, which works because on_connected starts it by
        // name, so repeated calls never leave two copies running.
        this.StopCoroutine("after_connected");

        this.network_manager.message_receiver = this;
        // When already connected, the post-connect steps run at once, so calling enter again still
        // resends the version request.
        if (false == this.network_manager.is_connected())
        {
            this.user_state = USER_STATE.CONNECTED;
            this.network_manager.connect();
        }
        else
        {
            this.on_connected();
        }

    }

    public void reconnect()
    {
        this.network_manager.connect();
    }

    IEnumerator after_connected()
    {
        // Waits one end of frame, then checks the state once per frame; on seeing CONNECTED it
        // moves to WAITING_MATCHING and stops itself by name.
        yield return new WaitForEndOfFrame();

        while (true)
        {
            if (this.user_state == USER_STATE.CONNECTED)
            {
                this.user_state = USER_STATE.WAITING_MATCHING;
                this.StopCoroutine("after_connected");
            }

            yield return 0;
        }
    }


    /// <summary>
    /// Reacts only to changes of the link: the first frame without a connection shows the loading
    /// image and schedules loadfaileInvoke in 5 seconds, and the first frame with the link back
    /// hides the image and cancels it. For example, a drop at 0 s with the link back at 3 s never
    /// leaves the scene, while a drop lasting 5 s goes to the main screen.
    /// </summary>
    void Update()
    {

        if (network_manager.is_connected() == false)
        {
            if (msgserver == false)
            {
                msgserver = true;

                LoadingImage.SetActive(true);
                Invoke("loadfaileInvoke", 5);

            }
        }
        else
        {
            if (msgserver == true)
            {
                msgserver = false;
                LoadingImage.SetActive(false);
                CancelInvoke("loadfaileInvoke");
            }
        }
    }

    /// <summary>
    /// Scheduled by Update, on_Disconnected and OpenURLdelay; CancelInvoke in Update removes every
    /// pending call by this name.
    /// </summary>
    void loadfaileInvoke()
    {
        LoadMain.GoMain();
    }


    /// <summary>
    /// Linear search over the pending list, which holds each serial at most once because
    /// UserInfoReq checks before adding.
    /// </summary>
    bool userlistFind(int sn)
    {
        for (int i = 0; i < userInfoSendSN.Count; i++)
        {
            if (userInfoSendSN[i] == sn)
                return true;
        }

        return false;
    }

    /// <summary>
    /// Removes only the first match; serials that were never requested, such as the player's own,
    /// leave the list unchanged.
    /// </summary>
    void userlistdelete(int sn)
    {
        for (int i = 0; i < userInfoSendSN.Count; i++)
        {
            if (userInfoSendSN[i] == sn)
            {
                userInfoSendSN.RemoveAt(i);
                break;
            }
        }
    }

    /// <summary>
    /// Asks for a unit's info only if no request is pending for it and it is within 35 units of the
    /// player on the ground plane. Packet positions always have y at 0, and the player's y is
    /// zeroed too. Example: player at (10,5,0) gives MePos (10,0,0); a unit at (40,0,0) is 30 away
    /// and is requested, while one at (50,0,0) is 40 away and is neither sent nor recorded, so a
    /// later move retries it. Before the player exists, every unknown unit is requested.
    /// </summary>
    void UserInfoReq(int SN, Vector3 Pos)
    {
        if (!userlistFind(SN))
        {
            Vector3 MePos = Vector3.zero;
            if (BattleManager.current.myPlayer != null)
            {
                MePos = BattleManager.current.myPlayer.transform.position;
                MePos.y = 0.0f;
            }
            if (BattleManager.current.myPlayer == null || Vector3.Distance(Pos, MePos) < 35.0f)
            {
                CPacketSender.USERINFO_REQ_SEND(SN);
                userInfoSendSN.Add(SN);
            }
        }
    }


    /// <summary>
    /// 서버와의 연결이 성공되었을 때 호출됩니다.
    /// </summary>
    public void on_connected()
    {
        // msgserver is left as it is here; Update clears it and cancels the pending return on its
        // next connected frame.
        this.user_state = USER_STATE.CONNECTED;
        LoadingImage.SetActive(false);

        this.StartCoroutine("after_connected");

        // The reply arrives in on_recv as PROGRAM_VER_REQ and decides whether the client joins a
        // room.
        CPacketSender.PROGRAM_VER_REQ_SEND();
    }

    /// <summary>
    /// Follows the same steps as Update but with a 3-second delay; because it sets msgserver,
    /// Update will not add a second 5-second return for the same drop.
    /// </summary>
    public void on_Disconnected()
    {
        if (msgserver == false)
        {
            msgserver = true;

            LoadingImage.SetActive(true);
            Invoke("loadfaileInvoke", 3);
        }
    }

    /// <summary>
    /// Opens a Google Play store page, then returns to the main screen 3 seconds later.
    /// </summary>
    void OpenURLdelay()
    {
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.Jalnemex.ProductName");

        Invoke("loadfaileInvoke", 3);
    }

    /// <summary>
    /// Reads the protocol id first and then pops the fields in the exact order the server wrote
    /// them, since each pop moves forward through the packet. Any protocol id without a case is
    /// ignored.
    /// </summary>
    public void on_recv(CPacket msg)
    {
        switch ((LineCrushGameServer.PROTOCOL)msg.pop_protocol_id())
        {
            case LineCrushGameServer.PROTOCOL.PROGRAM_VER_REQ:
                {
                    byte value1 = msg.pop_byte();
                    // A value of 1 means the versions match, and the client asks to join room 0.
                    // Any other value shows the message, opens the store page 4 seconds later, and
                    // leaves for the main screen 3 seconds after that.
                    if (value1 == 1)
                    {
                        CPacketSender.ROOM_CONNECT_REQ_SEND(0);
                    }
                    else
                    {
                        InfoMsgManager.current.OnTextMsg("Client version does not match the game server version");
                        Invoke("OpenURLdelay", 4);
                    }
                }
                break;

            case LineCrushGameServer.PROTOCOL.ROOM_CONNECT_OK:
                {
                    // The name change is sent before the packet is read; the serial then becomes
                    // m_MySN, and requesting info for that serial spawns the player through the
                    // USERINFO_REQ case.
                    CPacketSender.ID_CHANGE_REQ_SEND(SaveDataMgr.current.GetName(), SaveDataMgr.current.GetLevel());
                    BattleManager.current.m_MySN = msg.pop_int32();
                    SaveDataMgr.current.SendState();
                    CPacketSender.USERINFO_REQ_SEND(BattleManager.current.m_MySN);
                }
                break;

            case LineCrushGameServer.PROTOCOL.USERINFO_REQ:
                {
                    int sn = 0;
                    int spawntype = 0;//0몬스터 1유저 2필드오브젝트 3유저오브젝트
                    int unitkind = 0;
                    Vector3 pos = Vector3.zero;

                    sn = msg.pop_int32();

                    // Clears the pending mark before spawning, so the same serial can be requested
                    // again if the unit later disappears.
                    userlistdelete(sn);

                    spawntype = msg.pop_int32();
                    unitkind = msg.pop_int32();
                    int lv = msg.pop_int32();
                    pos.x = msg.pop_float();
                    pos.z = msg.pop_float();
                    int maxhp = msg.pop_int32();
                    int hp = msg.pop_int32();


                    // Spawn kinds other than 0 to 3 still have all their fields read but spawn
                    // nothing.
                    if (spawntype == 1)
                    {
                        BattleManager.current.AddPlayer(sn, unitkind, lv, maxhp, pos, hp);
                    }
                    else if (spawntype == 0)
                    {
                        BattleManager.current.AddMonster(sn, unitkind, lv, maxhp, pos, hp);
                    }
                    else if (spawntype == 2)
                    {
                        BattleManager.current.AddObject(sn, unitkind, lv, maxhp, pos, hp);
                    }
                    else if (spawntype == 3)
                    {
                        BattleManager.current.AddUserObject(sn, unitkind, lv, maxhp, pos, hp);
                    }
                }
                break;

            case LineCrushGameServer.PROTOCOL.CHAT_MSG_REQ:
                {
                    int sn = msg.pop_int32();
                    string chatStr = msg.pop_string();

                    NetworkObj TargetObj = BattleManager.current.FindUser(sn);

                    // A chat line for a unit that is not present locally is dropped.
                    if (TargetObj != null)
                    {
                        TargetObj.GetComponent<Chatting>().SetMsg(chatStr);
                    }
                }
                break;


            case LineCrushGameServer.PROTOCOL.ATTACKSTART_REQ:
                {
                    int sn = msg.pop_int32();
                    int targetsn = msg.pop_int32();

                    NetworkObj me = BattleManager.current.FindUser(sn);
                    if (me != null)
                    {
                        // A negative target serial clears the target; a target serial that is not
                        // found locally leaves the previous target unchanged.
                        if (targetsn < 0)
                        {
                            me.target = null;
                        }
                        else
                        {
                            NetworkObj target = BattleManager.current.FindUser(targetsn);
                            if (target != null)
                            {
                                me.target = target.transform;
                            }
                        }
                    }
                }
                break;

            case LineCrushGameServer.PROTOCOL.OBJECT_DIE_REQ:
                {
                    int sn = msg.pop_int32();
                    int killersn = msg.pop_int32();

                    // Nothing happens, including rewards, unless the dying unit is known locally;
                    // a known unit is always deleted at the end with true, whether it is the
                    // player or not.
                    NetworkObj TargetObj = BattleManager.current.FindUser(sn);
                    if (TargetObj != null)
                    {
                        if (sn == BattleManager.current.m_MySN)
                        {
                            SetdieImage();
                        }
                        else
                        {
                            if (killersn == BattleManager.current.m_MySN)
                            {
                                // Rewards apply only when the player is the killer and the
                                // target's ObjType is 0 or 1.
                                if (TargetObj.ObjType == 0 || TargetObj.ObjType == 1)
                                {
                                    if (TargetObj.ObjType == 1)
                                    {
                                        RankManager.current.Kill += 1;

                                        QuestManager.current.ProphyRewardComplate(15);
                                        // ObjType 1 targets of level 5 or more add twice the
                                        // level's max experience: for level 6 the gain is 2 *
                                        // GetMaxExp(6), and the base gain below adds 30 more.
                                        if (TargetObj.m_Level >= 5)
                                        {
                                            int MaxExp = BattleManager.current.myPlayer.GetMaxExp(TargetObj.m_Level);
                                            int AddValue = MaxExp * 2;
                                            BattleManager.current.myPlayer.AddExp(AddValue);
                                        }
                                    }
                                    // Base experience of 5 per target level, added after any
                                    // bonus, applies to both types; for example a level 3 target
                                    // gives 15.
                                    BattleManager.current.myPlayer.AddExp(5 * TargetObj.m_Level);
                                    if (TargetObj.ObjType == 0)
                                    {//몬스터
                                        // Raw meat equals the target level; levels 1 to 6 each add
                                        // their own fixed extra reward. For example, a level 4
                                        // kill gives 20 base experience, 4 meat, 15 diamonds, 1
                                        // amethyst and 30 more experience.
                                        if (TargetObj.m_Level > 0)
                                        {
                                            InvenManager.current.GetItem(itemSlot.ITEMTYPE.RAWMEAT, TargetObj.m_Level);
                                        }

                                        if (TargetObj.m_Level == 1)
                                        {
                                            InvenManager.current.GetItem(itemSlot.ITEMTYPE.GOBLIN, 1);

                                            TipListManager.current.SetTipIndex(5);
                                        }
                                        if (TargetObj.m_Level == 2)
                                        {
                                            InvenManager.current.GetItem(itemSlot.ITEMTYPE.ORC, 1);
                                        }
                                        if (TargetObj.m_Level == 3)
                                        {
                                            InvenManager.current.GetItem(itemSlot.ITEMTYPE.OGRE, 1);
                                        }
                                        if (TargetObj.m_Level == 4)
                                        {
                                            InvenManager.current.GetItem(itemSlot.ITEMTYPE.DIAMOND, 15);
                                            InvenManager.current.GetItem(itemSlot.ITEMTYPE.AMETHYST, 1);
                                            BattleManager.current.myPlayer.AddExp(30);
                                            QuestManager.current.ProphyRewardComplate(16);
                                        }
                                        if (TargetObj.m_Level == 5)
                                        {
                                            InvenManager.current.GetItem(itemSlot.ITEMTYPE.AMETHYST, 35);
                                            BattleManager.current.myPlayer.AddExp(60);
                                            QuestManager.current.ProphyRewardComplate(18);
                                        }
                                        if (TargetObj.m_Level == 6)
                                        {
                                            InvenManager.current.GetItem(itemSlot.ITEMTYPE.GOLD, 40);
                                            QuestManager.current.ProphyRewardComplate(17);
                                        }
                                    }

                                }
                            }
                        }
                        BattleManager.current.DeleteUser(sn, true);
                    }
                }
                break;

            case LineCrushGameServer.PROTOCOL.SETHP_REQ:
                {
                    int sn = msg.pop_int32();
                    int hp = msg.pop_int32();

                    NetworkObj TargetObj = BattleManager.current.FindUser(sn);
                    if (TargetObj != null)
                    {
                        // HP is set directly without the damage effect that HPUP_REQ plays, except
                        // that ObjType 3 units at level 7 also get nonEffectDamageApply.
                        TargetObj.objstate.SetHP(hp);
                        if (TargetObj.ObjType == 3 && TargetObj.m_Level == 7)
                        {
                            TargetObj.objstate.nonEffectDamageApply();
                        }
                    }
                }
                break;
            case LineCrushGameServer.PROTOCOL.HPUP_REQ:
                {
                    int sn = msg.pop_int32();
                    int hp = msg.pop_int32();

                    NetworkObj TargetObj = BattleManager.current.FindUser(sn);
                    if (TargetObj != null)
                    {
                        // SetHP only queues the new HP, which DamageApply shows; GetHP still reads
                        // the HP shown before, so a drop (80 to 60) calls DamageApply(2), while an
                        // equal or higher value (60 to 60) calls DamageApply(3).
                        TargetObj.objstate.SetHP(hp);
                        if (TargetObj.objstate.GetHP() > hp)
                        {
                            TargetObj.objstate.DamageApply(2);
                        }
                        else
                        {
                            TargetObj.objstate.DamageApply(3);
                        }
                    }
                }
                break;
            case LineCrushGameServer.PROTOCOL.GAMETIME_REQ:
                {
                    int time = msg.pop_int32();


                    // Overwrites the weather timer with the server value each time.
                    Weather.current.GameTimer = time;
                }
                break;
            case LineCrushGameServer.PROTOCOL.SETHP_ARRAY_REQ:
                {
                    int cnt = msg.pop_int32();
                    int sn;
                    int hp;

                    // Every pair is popped even when its unit is unknown, so later pairs stay
                    // aligned; a count of zero or less reads nothing more.
                    for (int i = 0; i < cnt; i++)
                    {
                        sn = msg.pop_int32();
                        hp = msg.pop_int32();

                        NetworkObj TargetObj = BattleManager.current.FindUser(sn);
                        if (TargetObj != null)
                        {
                            TargetObj.objstate.SetHP(hp);
                            if (TargetObj.objstate.GetHP() > hp)
                            {
                                TargetObj.objstate.DamageApply(2);
                            }
                            else
                            {
                                TargetObj.objstate.DamageApply(3);
                            }
                        }
                    }
                }
                break;
            case LineCrushGameServer.PROTOCOL.ANIMSEND_REQ:
                {
                    int sn = msg.pop_int32();
                    byte Ani = msg.pop_byte();

                    // Animations with value 0 and those for the player's own serial are ignored.
                    if (Ani != 0 && sn != BattleManager.current.m_MySN)
                    {
                        NetworkObj user = BattleManager.current.FindUser(sn);
                        if (user != null)
                        {
                            user.SetAtkAnim(Ani);

                        }
                    }
                }
                break;

            case LineCrushGameServer.PROTOCOL.ROOM_CONNECT_OTHER:
                {
                    Vector3 playerPosition = Vector3.zero;
                    int playerSN = msg.pop_int32();
                    int playerlevel = msg.pop_int32();
                    int maxhp = msg.pop_int32();
                    playerPosition.x = msg.pop_float();
                    playerPosition.z = msg.pop_float();
                }
                break;
            case LineCrushGameServer.PROTOCOL.ROOM_EXIT_OTHER:// 서버에서 누가나갔다고 넘겨주고있다
                {
                    int playerSN = msg.pop_int32();

                    // Departure passes false to DeleteUser, while deaths in OBJECT_DIE_REQ pass
                    // true.
                    BattleManager.current.DeleteUser(playerSN, false);
                }
                break;

            case LineCrushGameServer.PROTOCOL.MOVING_USER_ARRAY_REQ:
                {
                    int cnt = msg.pop_int32();

                    // Each entry is a serial and an x,z position; known units move, and unknown
                    // ones go to UserInfoReq with the reported position for its distance check.
                    for (int i = 0; i < cnt; i++)
                    {
                        int sn = msg.pop_int32();
                        Vector3 movePosition = Vector3.zero;
                        movePosition.x = msg.pop_float();
                        movePosition.z = msg.pop_float();

                        NetworkObj TargetObj = BattleManager.current.FindUser(sn);

                        if (TargetObj != null)
                        {
                            TargetObj.PosMove(movePosition);
                        }
                        else
                        {
                            UserInfoReq(sn,movePosition);
                        } 
                    }


                }
                break;
            // 상대방 캐릭터의 이동
            case LineCrushGameServer.PROTOCOL.MOVING_USER_REQ:
                {
                    // The lookup can come before the floats because FindUser does not read the
                    // packet.
                    int sn = msg.pop_int32();
                    Vector3 movePosition = Vector3.zero;
                    NetworkObj TargetObj = BattleManager.current.FindUser(sn);

                    movePosition.x = msg.pop_float();
                    movePosition.z = msg.pop_float();

                    if (TargetObj != null)
                    {
                        TargetObj.PosMove(movePosition);
                        // Unlike the array form, a single move also cancels a removal started by
                        // USEROBJ_OUT_REQ.
                        TargetObj.DestroyMeCancel();
                    }
                    else
                    {
                        UserInfoReq(sn, movePosition);
                    } 

                }
                break;

            case LineCrushGameServer.PROTOCOL.ITEM_EQUIP_REQ:
                {
                    int sn = msg.pop_int32();
                    byte equipPoint = msg.pop_byte();
                    byte itemIndex = msg.pop_byte();

                    NetworkObj TargetObj = BattleManager.current.FindUser(sn);

                    if (TargetObj != null)
                    {
                        CharactorEquip charactorEquip = TargetObj.GetComponent<CharactorEquip>();

                        if (charactorEquip != null)
                        {
                            charactorEquip.OnUpdateItem(equipPoint, itemIndex);
                        }
                    }
                }
                break;

            case LineCrushGameServer.PROTOCOL.ITEM_EQUIP_ALL_REQ:
                {
                    int sn = msg.pop_int32();
                    // All five bytes are popped before any lookup, so the early breaks leave no
                    // fields unread; byte n goes to equip point n - 1.
                    byte value1 = msg.pop_byte();
                    byte value2 = msg.pop_byte();
                    byte value3 = msg.pop_byte();
                    byte value4 = msg.pop_byte();
                    byte value5 = msg.pop_byte();

                    NetworkObj TargetObj = BattleManager.current.FindUser(sn);
                    if (TargetObj == null)
                        break;
                    CharactorEquip charactorEquip = TargetObj.GetComponent<CharactorEquip>();
                    if (charactorEquip == null)
                        break;

                    charactorEquip.OnUpdateItem(0, value1);
                    charactorEquip.OnUpdateItem(1, value2);
                    charactorEquip.OnUpdateItem(2, value3);
                    charactorEquip.OnUpdateItem(3, value4);
                    charactorEquip.OnUpdateItem(4, value5);
                }
                break;

            case LineCrushGameServer.PROTOCOL.USERID_REQ:
                {
                    int sn = msg.pop_int32();
                    string ID = msg.pop_string();

                    NetworkObj TargetObj = BattleManager.current.FindUser(sn);
                    if (TargetObj != null)
                    {
                        Chatting chatting = TargetObj.GetComponent<Chatting>();
                        // Name and label are updated together, and only when the unit has a
                        // Chatting component.
                        if (chatting != null)
                        {
                            TargetObj.objstate.UnitName = ID;
                            chatting.SetID(ID);
                        }
                    }
                }
                break;

            case LineCrushGameServer.PROTOCOL.USEROBJ_OUT_REQ:
                {
                    int sn = msg.pop_int32();

                    NetworkObj TargetObj = BattleManager.current.FindUser(sn);
                    if (TargetObj != null)
                    {
                        // Starts a removal that a later MOVING_USER_REQ for the same unit can
                        // cancel.
                        TargetObj.DestroyMeStart();
                    }
                }
                break;

            case LineCrushGameServer.PROTOCOL.RANK_LIST_REQ:
                {
                    int Count = msg.pop_int32();

                    string Name = string.Empty;
                    int Point = 0;

                    // Each entry holds a name, point, x and y; the rank is the entry's position
                    // plus one, and the enemy map is cleared before being refilled.
                    if (RankManager.current != null)
                    {
                        RankManager.current.ClearRank();

                        if (mapPrinter.current != null)
                        {
                            mapPrinter.current.EnemyMapClear();
                        }
                        for (int i = 0; i < Count; i++)
                        {
                            Name = msg.pop_string();
                            Point = msg.pop_int32();
                            Vector2 Pos;
                            Pos.x = msg.pop_float();
                            Pos.y = msg.pop_float();
                            RankManager.current.AddRank(i+1,Name,Point);
                            if (mapPrinter.current != null)
                            {
                                // The first entry is always put on the map; later ones only if
                                // their point is at least RankManager.current.Point minus 50. For
                                // example, with 200 an entry of 160 is shown and one of 140 is
                                // not.
                                if (i == 0)
                                {
                                    mapPrinter.current.EnemyMapSetting(i, Pos);
                                }
                                else
                                {
                                    if (RankManager.current != null)
                                    {
                                        if (Point >= RankManager.current.Point - 50)
                                        {
                                            mapPrinter.current.EnemyMapSetting(i, Pos);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                break;

            case LineCrushGameServer.PROTOCOL.RANK_ME_REQ:
                {
                    // The two 16-bit fields and then the 32-bit one must match the widths the
                    // server writes.
                    short rank = msg.pop_int16();
                    short total = msg.pop_int16();
                    int point = msg.pop_int32();
                    RankManager.current.MyRank(rank, total, point);
                    if (mapPrinter.current != null)
                        mapPrinter.current.MySpot(rank - 1);
                }
                break;

            case LineCrushGameServer.PROTOCOL.SERVER_MSG_REQ:
                {
                    // The killer's name comes first, then the name of the unit that died.
                    string killer = msg.pop_string();
                    string dieMan = msg.pop_string();
                    InfoMsgManager.current.DieMsg(killer,dieMan);
                }
                break;
        }
    }

    public void SetdieImage()
    {
        // Only ever turns the image on; nothing in this class turns it off.
        if (DieImage.activeSelf == false)
        {
            DieImage.SetActive(true);
        }
    }
    void OnApplicationPause(bool pause)
    {
        // On pause the link is closed; after resuming, Update finds no connection and shows
        // loading, then returns to the main screen after 5 seconds unless the link returns.
        if (pause)
        {
            SetdieImage();
            this.network_manager.Disconnect();

        }
    }
}
