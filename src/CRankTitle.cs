/*
 * Runs the lobby's link to the rank server. It creates a CNetworkManager if none is assigned,
 * registers itself as the message receiver, and on connection sends any pending match result,
 * requests a serial number if none is stored, and asks for the player's rank. Incoming packets
 * arrive in on_recv, which pops fields in the exact order the server wrote them, stores results in
 * SecurityPlayerPrefs and then refreshes the lobby UI. Outgoing requests are built from those same
 * prefs. Boolean flags and Invoke timers limit how often rank lists, rewards and save codes can be
 * requested, and most sends depend on the stored "SN" key.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class CRankTitle : MonoBehaviour
{
    /// <summary>
    /// Set by the first instance to run Awake; later instances leave it unchanged and only log a
    /// message.
    /// </summary>
    public static CRankTitle current;

    
    
    public GameObject DieImage;

    /// <summary>
    /// Connection phase: NOT_CONNECTED on enable, CONNECTED while connecting or just after, and
    /// WAITING_MATCHING once after_connected has run.
    /// </summary>
    enum USER_STATE
    {
        NOT_CONNECTED = 0,
        CONNECTED = 1,
        WAITING_MATCHING = 2,
    };

    public CNetworkManager network_manager;
    USER_STATE user_state;
    
    
    
    public GameObject LoadingImage;

    
    public Text RecvCode;
    
    public LobbyStatePrint RankState;

    
    /// <summary>
    /// Set by the first reward request; nothing in this class clears it, so later calls only show
    /// the no-reward message.
    /// </summary>
    bool Reward;
    
    public LobbyRankWindow RankLobbyWin;
    
    
    /// <summary>
    /// Throttle flags for the two rank-list requests; each is cleared by an Invoke 120 seconds
    /// after a send.
    /// </summary>
    bool RankReq;
    bool NearRankReq;
    /// <summary>
    /// Set by the first SaveFile send; nothing in this class clears it, so later SaveFile calls
    /// send nothing.
    /// </summary>
    bool SaveCodeSend;
    
    void Awake()
    {
        if (current == null)
        {
            current = this;
        }
        else
        {
            Debug.Log("NotSingle CMainTitle");
        }
    }
    private void OnEnable()
    {
        // Creates the manager on this GameObject only when no inspector reference was given, so
        // enter and the send methods always have one to use.
        if (network_manager == null)
            network_manager = gameObject.AddComponent<CNetworkManager>();
        user_state = USER_STATE.NOT_CONNECTED;
        OnServerEnter();
    }

    public void OnServerEnter()
    {
        enter();
    }


    private void OnDisable()
    {
        network_manager.Disconnect();
    }

    public void OnDisConnectServer()
    {
        network_manager.Disconnect();
    
    }

    public void enter()
    {
        // Stops any earlier after_connected loop so that re-entering does not leave two copies
        // running.
        StopCoroutine("after_connected");
        // Must be set before connecting so that replies are routed to this instance's on_recv.
        network_manager.message_receiver = this;
        if (!network_manager.is_connected())
        {
            // Only the already-connected branch calls on_connected from here.
            user_state = USER_STATE.CONNECTED;
            network_manager.connectRankServer();
        }
        else
        {
            on_connected();
        }
    }

    public void reconnect()
    {
        network_manager.connectRankServer();
    }
    
    
    
    /// <summary>
    /// Waits for the end of one frame. On the first frame the state is CONNECTED, it switches to
    /// WAITING_MATCHING and stops itself by name, which works because on_connected starts it by
    /// string.
    /// </summary>
    IEnumerator after_connected()
    {
        yield return new WaitForEndOfFrame();
        while (true)
        {
            if (user_state == USER_STATE.CONNECTED)
            {
                user_state = USER_STATE.WAITING_MATCHING;
                StopCoroutine("after_connected");
            }



            yield return 0;

        }
    }


    public void on_connected()
    {
        user_state = USER_STATE.CONNECTED;
        
        LoadingImage.SetActive(true);

        StartCoroutine("after_connected");
        
        // Sends any stored match result first; it returns without sending when no SN is stored
        // yet.
        SEND_END_GAME_REQ();
        int SN = SecurityPlayerPrefs.GetInt("SN", 0);
        if (SN == 0)
        {
            // Asks the server to assign a serial number; the FIRST_SN_REQ case in on_recv stores
            // the reply.
            var packet = FreeNet.CPacket.create((short)GameServer.PROTOCOL.FIRST_SN_REQ);
            packet.push(SN);
            network_manager.send(packet);
        }
        
        // Runs two seconds later. SEND_MY_RANK_REQ reads SN at that moment, so an SN stored by an
        // earlier FIRST_SN_REQ reply is the one it sends.
        Invoke("SEND_MY_RANK_REQ", 2f);
    }

    public void on_Disconnected()
    {
    }

    public void on_recv(FreeNet.CPacket msg)
    {
        // Each case below pops fields in the order the server pushed them; popping one too few or
        // too many misaligns every later field.
        GameServer.PROTOCOL protocol = (GameServer.PROTOCOL)msg.pop_protocol_id();
        switch (protocol)
        {
            case GameServer.PROTOCOL.FIRST_SN_REQ:
            {
                int SN = msg.pop_int32();
                SecurityPlayerPrefs.SetInt("SN", SN);
                SecurityPlayerPrefs.Save();
            }
                break;

            case GameServer.PROTOCOL.SAVE_USER_REQ:
            {
                // The save code is only displayed. The local save is then reset, so the player
                // needs this code to restore progress through LoadFile.
                int SaveCode = msg.pop_int32();
                RecvCode.text = SaveCode.ToString();

                SaveDataMgr.current.UserReset();
                LobbyManager.current.RefreshUI();
                RankState.OnRefresh();
            }
                break;

            case GameServer.PROTOCOL.LOAD_USER_REQ:
            {
                int Load = msg.pop_int32();

                // Zero means the load failed; the other fields are then not popped.
                if (Load == 0)
                {
                    LobbyMsg.current.OnTextMsg("Load Failed!");
                }
                else
                {
                    int SN = msg.pop_int32();
                    int LV = msg.pop_int32();
                    int Iron = msg.pop_int32();
                    int Gold = msg.pop_int32();

                    int TrophyPoint = msg.pop_int32();
                    int Skin = msg.pop_int32();
                    
                    int STR = msg.pop_int32();
                    int HEA = msg.pop_int32();
                    int MAN = msg.pop_int32();
                    int LUK = msg.pop_int32();
                    // LV 0 is raised to 1 so that POINT, computed as LV - 1, is never negative;
                    // for example, LV 5 gives 4 points.
                    if (LV == 0)
                    {
                        LV = 1;
                    }
                    
                    SecurityPlayerPrefs.SetInt("SN", SN);
                    
                    SecurityPlayerPrefs.SetInt("LV", LV);
                    // The base stats are reset to 1, while the server's stat values are kept under
                    // the P-prefixed keys below.
                    SecurityPlayerPrefs.SetInt("STR", 1);
                    SecurityPlayerPrefs.SetInt("INT", 1);
                    SecurityPlayerPrefs.SetInt("DEX", 1);
                    SecurityPlayerPrefs.SetInt("HEA", 1);
                    SecurityPlayerPrefs.SetInt("MAN", 1);
                    SecurityPlayerPrefs.SetInt("LUK", 1);
                    SecurityPlayerPrefs.SetInt("Iron", Iron);
                    SecurityPlayerPrefs.SetInt("Gold", Gold);
                    
                    SecurityPlayerPrefs.SetInt("POINT", LV - 1);
                    
                    SecurityPlayerPrefs.SetInt("TrophyPoint", TrophyPoint);
                    SecurityPlayerPrefs.SetInt("SkinIndex", Skin);

                    SecurityPlayerPrefs.SetInt("Equipskin", 0);
                    
                    SecurityPlayerPrefs.SetInt("PSTR", STR);
                    SecurityPlayerPrefs.SetInt("PHEA", HEA);
                    SecurityPlayerPrefs.SetInt("PMAN", MAN);
                    SecurityPlayerPrefs.SetInt("PLUK", LUK);
                    
                    SecurityPlayerPrefs.Save();
                    LobbyManager.current.RefreshUI();
                    LobbyMsg.current.OnTextMsg("Load Complate!");

                    RankState.OnRefresh();
                }
            }
                break;

            case GameServer.PROTOCOL.RANK_LIST_REQ:
            {
                RankLobbyWin.ClearRank();
                string ID = "???";
                int LV = 0;
                int Iron = 0;
                int Gold = 0;
                int TR = 0;
                
                // A value of 1 means the requesting player's own block comes before the list; any
                // other value means it is absent.
                byte isOwn = msg.pop_byte();

                if (isOwn == 1)
                {
                    int MyRank = msg.pop_int32();
                    ID = msg.pop_string();
                    LV = msg.pop_int32();
                    Iron = msg.pop_int32();
                    Gold = msg.pop_int32();
                    TR = msg.pop_int32();
                    // The server sends a zero-based rank, so 0 is shown as rank 1.
                    RankLobbyWin.SetMyPlayer(MyRank + 1, ID, LV, Iron, Gold, TR);
                }

                int RankCnt = msg.pop_int32();
                for (int i = 0; i < RankCnt; i++)
                {
                    ID = msg.pop_string();
                    LV = msg.pop_int32();
                    Iron = msg.pop_int32();
                    Gold = msg.pop_int32();
                    TR = msg.pop_int32();
                    
                    // Other players are numbered by their position in the list, starting at 1.
                    RankLobbyWin.SetOther(i + 1, ID, LV, Iron, Gold, TR);
                }
            }
                break;


            case GameServer.PROTOCOL.REWARD_REQ:
            {
                byte get = msg.pop_byte();
                
                if (get == 1)
                {
                    int Rank = msg.pop_int32();
                    int GetExp = msg.pop_int32();
                    int GetGold = msg.pop_int32();
                    
                    // Reward amounts are added to the stored totals; for example, Gold 200 plus
                    // GetGold 50 stores 250.
                    int Exp = SecurityPlayerPrefs.GetInt("EXP", 0);
                    SecurityPlayerPrefs.SetInt("EXP", Exp + GetExp);
                    
                    int Gold = SecurityPlayerPrefs.GetInt("Gold", 0);
                    SecurityPlayerPrefs.SetInt("Gold", Gold + GetGold);
                    LobbyMsg.current.OnTextMsg("RANK : " + Rank + "\nEXP +" + GetExp + "\nGold +" + GetGold);
                    SecurityPlayerPrefs.Save();
                    LobbyManager.current.RefreshUI();
                }
                else
                {
                    LobbyMsg.current.OnTextMsg("There is no reward to receive.");
                }
                
            }
                break;

            case GameServer.PROTOCOL.PING_REQ:
            {
                
            }
                break;

            case GameServer.PROTOCOL.MY_RANK_REQ:
            {
                int myRank = msg.pop_int32();
                // Converted from zero-based to the displayed rank (0 becomes 1) before RankUpdate
                // reads it from prefs.
                myRank += 1;
                SecurityPlayerPrefs.SetInt("MyRank", myRank);
                SecurityPlayerPrefs.Save();
                RankState.RankUpdate();
            }
                break;

            case GameServer.PROTOCOL.RANK_NEAR_LIST_REQ:
            {
                RankLobbyWin.ClearNearRank();
                string ID = "???";
                int LV = 0;
                int Iron = 0;
                int Gold = 0;
                int TR = 0;
                // Stays 0 when the own block is absent, which selects the RankCnt - i branch
                // below.
                int myRank = 0;
                byte isOwn = msg.pop_byte();

                if (isOwn == 1)
                {
                    myRank = msg.pop_int32();
                    ID = msg.pop_string();
                    LV = msg.pop_int32();
                    Iron = msg.pop_int32();
                    Gold = msg.pop_int32();
                    TR = msg.pop_int32();
                    RankLobbyWin.NearSetMyPlayer(myRank + 1, ID, LV, Iron, Gold, TR);
                }

                int RankCnt = msg.pop_int32();
                for (int i = 0; i < RankCnt; i++)
                {
                    ID = msg.pop_string();
                    LV = msg.pop_int32();
                    Iron = msg.pop_int32();
                    Gold = msg.pop_int32();
                    TR = msg.pop_int32();
                    // The last argument counts down from the list size when the zero-based own
                    // rank is 10 or less; for example, RankCnt 5 gives 5, 4, 3, 2, 1. Otherwise it
                    // counts down from myRank; for example, myRank 15 gives 15, 14, 13.
                    if (myRank <= 10)
                    {
                        RankLobbyWin.NearSetOther(i + 1, ID, LV, Iron, Gold, TR, RankCnt-i);
                    }
                    else
                    {
                        RankLobbyWin.NearSetOther(i + 1, ID, LV, Iron, Gold, TR, myRank-i);
                    }
                }
            }
                break;

            case GameServer.PROTOCOL.SN_USER_BAN:
            {
                // A ban clears the local save data and refreshes every lobby view before the
                // player is told.
                SaveDataMgr.current.UserReset();
                LobbyManager.current.RefreshUI();
                RankState.OnRefresh();
                LobbyMsg.current.OnTextMsg("Suspended account");
            }
                break;
            
            case GameServer.PROTOCOL.COUPON_REQ:
            {
                byte complate = msg.pop_byte();
                // Zero means the coupon was already used. Otherwise 88 gold is added and CouponS
                // records the redemption locally.
                if (complate == 0)
                {
                    LobbyMsg.current.OnTextMsg("This coupon has already been used.");
                }
                else
                {
                    LobbyMsg.current.OnTextMsg("received 88 gold.");
                    int gold = SecurityPlayerPrefs.GetInt("Gold", 0);
                    SecurityPlayerPrefs.SetInt("Gold", gold + 88);
                    SecurityPlayerPrefs.SetInt("CouponS", 1);
                    SecurityPlayerPrefs.Save();
                    LobbyManager.current.RefreshUI();
                }
            }
                break;
        }
    }



    public void SEND_REWARD_REQ()
    {
        int kSN = SecurityPlayerPrefs.GetInt("SN", 0);
        // Without a server-assigned SN, nothing is sent.
        if (kSN == 0)
        {
            return;
            
        }
        if (!Reward)
        {
            var packet = FreeNet.CPacket.create((short)GameServer.PROTOCOL.REWARD_REQ);
            packet.push(kSN);
            network_manager.send(packet);

            Reward = true;
        }
        else
        {
            LobbyMsg.current.OnTextMsg("There is no reward to receive.");
        }
        
    }


    public void SEND_END_GAME_REQ()
    {
        int SN = SecurityPlayerPrefs.GetInt("SN", 0);
        if (SN == 0)
        {
            return;
            
        }
        // A nonzero Rating is sent as is. If it is zero, a positive ClashRating is used instead
        // and also added to Iron; for example, ClashRating 30 with Iron 100 stores Iron 130 and
        // sends 30.
        int Rating = SecurityPlayerPrefs.GetInt("Rating", 0);

        if (Rating == 0)
        {
            if (SecurityPlayerPrefs.GetInt("ClashRating", 0) > 0)
            {
                Rating = SecurityPlayerPrefs.GetInt("ClashRating", 0);

                int myIron = SecurityPlayerPrefs.GetInt("Iron", 0);
                myIron += Rating;
                SecurityPlayerPrefs.SetInt("Iron", myIron);
                SecurityPlayerPrefs.SetInt("ClashRating", 0);

                // LobbyManager.current may be null here, in which case the refresh is skipped.
                if (LobbyManager.current != null)
                {
                    LobbyManager.current.RefreshUI();
                }
                
            }
            else
            {
                // With neither value set, there is no result to report.
                return;
            }
        }
        var packet = FreeNet.CPacket.create((short)GameServer.PROTOCOL.END_USER_REQ);
        packet.push(SN);
        packet.push(SecurityPlayerPrefs.GetString("ID", "???"));
        packet.push(Rating);
        packet.push(SecurityPlayerPrefs.GetInt("Kills", 0));
        packet.push(SecurityPlayerPrefs.GetInt("LV", 1));
        network_manager.send(packet);

        // Cleared after sending so the same result is not sent again on the next connection.
        SecurityPlayerPrefs.SetInt("Rating", 0);
        SecurityPlayerPrefs.SetInt("Kills", 0);
        SecurityPlayerPrefs.SetInt("ClashRating", 0);
        
    }
    
    
    
    void DisActiveRankReq()
    {
        RankReq = false;
    }
    
    
    
    public void SEND_RANK_LIST_REQ()
    {
        if (!RankReq)
        {
            int kSN = SecurityPlayerPrefs.GetInt("SN", 0);
            var packet = FreeNet.CPacket.create((short)GameServer.PROTOCOL.RANK_LIST_REQ);
            packet.push(kSN);
            network_manager.send(packet);
            
            
            RankReq = true;
            // Reopens the request after 120 seconds; calls made in between are dropped and get no
            // reply.
            Invoke("DisActiveRankReq", 120f);
        }
    }
    
    
    void DisActiveNearRankReq()
    {
        NearRankReq = false;
    }
    
    public void SEND_RANK_NEAR_LIST_REQ()
    {
        if (!NearRankReq)
        {
            int kSN = SecurityPlayerPrefs.GetInt("SN", 0);
            var packet = FreeNet.CPacket.create((short)GameServer.PROTOCOL.RANK_NEAR_LIST_REQ);
            packet.push(kSN);
            network_manager.send(packet);
            
            
            NearRankReq = true;
            Invoke("DisActiveNearRankReq", 120f);
        }
    }

    public void SEND_MY_RANK_REQ()
    {
        // Sends the SN even when it is 0.
        int kSN = SecurityPlayerPrefs.GetInt("SN", 0);
        var packet = FreeNet.CPacket.create((short)GameServer.PROTOCOL.MY_RANK_REQ);
        packet.push(kSN);
        network_manager.send(packet);
    }


    public void SaveFile()
    {
        if (SecurityPlayerPrefs.GetInt("SN", 0) == 0)
        {
            return;
        }
        
        if (!SaveCodeSend)
        {
            SaveCodeSend = true;
            var packet = FreeNet.CPacket.create((short)GameServer.PROTOCOL.SAVE_USER_REQ);
            // The fields are pushed in the same order in which the LOAD_USER_REQ case of on_recv
            // reads them, so the two must change together.
            packet.push(SecurityPlayerPrefs.GetInt("SN", 0));
            packet.push(SecurityPlayerPrefs.GetInt("LV", 1));
            packet.push(SecurityPlayerPrefs.GetInt("Iron", 0));
            packet.push(SecurityPlayerPrefs.GetInt("Gold", 0));
            packet.push(SecurityPlayerPrefs.GetInt("TrophyPoint", 0));
            packet.push(SecurityPlayerPrefs.GetInt("SkinIndex", 0));
            
            packet.push(SecurityPlayerPrefs.GetInt("PSTR", 0));
            packet.push(SecurityPlayerPrefs.GetInt("PHEA", 0));
            packet.push(SecurityPlayerPrefs.GetInt("PMAN", 0));
            packet.push(SecurityPlayerPrefs.GetInt("PLUK", 0));
            network_manager.send(packet);
        }
        else
        {
            
        }
    }

    public void LoadFile(int saveCode)
    {
        var packet = FreeNet.CPacket.create((short)GameServer.PROTOCOL.LOAD_USER_REQ);
        // The reply is handled by the LOAD_USER_REQ case of on_recv.
        packet.push(saveCode);
        network_manager.send(packet);
    }

    public void CouponComplate()
    {
            var packet = FreeNet.CPacket.create((short)GameServer.PROTOCOL.COUPON_REQ);
            // Only the SN is sent; the reply is handled by the COUPON_REQ case.
            packet.push(SecurityPlayerPrefs.GetInt("SN", 0));
            network_manager.send(packet);
    }

    void OnApplicationPause(bool pause)
    {
        // Disconnects on pause. Resuming does nothing here, so reconnecting needs OnServerEnter or
        // reconnect.
        if (pause)
        {
            network_manager.Disconnect();
        }
        else
        {
            
        }
    }
}
