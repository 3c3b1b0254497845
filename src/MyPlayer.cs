/*
 * Drives the locally owned player. Joystick input becomes navigation targets and throttled
 * position packets. A four-second survival tick drains and restores mana and cold and sends HP
 * change requests based on them. Attacks on ObjType 2 targets are limited by the equipped tool.
 * Experience gains get optional half bonuses, pass through a level threshold table and are saved.
 * Each second it also removes distant enemy-tagged objects and records in a persisted flag whether
 * HP is at or below half.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class MyPlayer : NetworkObj
{
    /// <summary>
    /// Found on the same object in Start. Slot 0 of its item info is read as the tool tier for
    /// attacks, and slot 1 as a bonus to each tick's cold change.
    /// </summary>
    public CharactorEquip myEquip;

    //마나(성냥갑사용 , 시간마다 줄여짐 , 식사시 늘림 = 총량 늘림 - 성냥갑시 떨어짐)
    public int m_Mana;
    public int m_maxMana;

    //경험치    
    public int m_Exp;
    //차가움(시간마다 내려감 , 불가에서 올림 성냥갑사용)
    public int m_MaxCold;
    public int m_Cold;

    Vector2 m_vJoyDir;
    /// <summary>
    /// While true, Update skips StickMove, so a stale stick vector cannot move the player.
    /// </summary>
    bool IsmoveEnd = false;

    float ClearuserTimer = 0;

    /// <summary>
    /// Last position sent while targeting; only x and z are compared.
    /// </summary>
    Vector3 PretransPos;

    List<int> deleteSnlist = new List<int>();

    //불이 있는가?
    public bool IsIncampFire;
    /// <summary>
    /// Read only while IsIncampFire is true; the next tick grants 3 extra mana and clears it.
    /// </summary>
    public bool IsIncampFireEat;

    float SecondTimer= 0.0f;
    
    /// <summary>
    /// Sends an equip request for slot 4 with the saved skin and starts DeadLoop every second after
    /// one second. AddExp(0) adds nothing but runs the level-up check and saves experience.
    /// </summary>
    void Start()
    {
        myEquip = GetComponent<CharactorEquip>();
        myEquip.IsMine = true;

        int Equipcostume = SecurityPlayerPrefs.GetInt("Equipskin", 0);
        CPacketSender.ITEM_EQUIP_REQ(4, (byte)Equipcostume);
        InvokeRepeating("DeadLoop", 1.0f, 1.0f);
        BattleManager.current.myPlayer.AddExp(0);
    }

    /// <summary>
    /// Refuses when the cost would leave zero or less: with 10 mana, a cost of 10 returns false and
    /// a cost of 9 leaves 1.
    /// </summary>
    public bool SpendMana(int mana)
    {
        if (m_Mana - mana <= 0)
            return false;
        SetMana(-mana);
        return true;
    }

    /// <summary>
    /// Takes a signed delta and clamps into 0..m_maxMana; SetCold does the same with m_MaxCold.
    /// </summary>
    public void SetMana(int mana)
    {
        m_Mana += mana;
        if (m_Mana < 0)
            m_Mana = 0;
        if (m_Mana > m_maxMana)
            m_Mana = m_maxMana;
    }

    public void SetCold(int Cold)
    {        
        m_Cold += Cold;
        if (m_Cold < 0)
            m_Cold = 0;
        if (m_Cold > m_MaxCold)
            m_Cold = m_MaxCold;
    }

    /// <summary>
    /// MAN 2 gives 30 + 14 = 44 max mana, and LUK 3 gives 90 + 24 = 114 max cold. Without full, the
    /// current values are not clamped to the new maxima.
    /// </summary>
    public void ManaSetting(bool full = false)
    {
        int maninc = SaveDataMgr.current.GetState( SaveDataMgr.StateID.MAN );
        m_maxMana = 30 + maninc * 7;
        
        int lukinc = SaveDataMgr.current.GetState( SaveDataMgr.StateID.LUK );
        m_MaxCold = 90 + lukinc * 8;

        if (full)
        {
            m_Cold = m_MaxCold;
            m_Mana = m_maxMana;
        }
    }

    void OnEnable()
    {
        ManaSetting(true);

        //경험치 셋팅
        m_Exp = SaveDataMgr.current.GetExp();
    }

    /// <summary>
    /// Experience needed to leave iLevel. Past 30 the default branch gives 2000 up to 35, 4000 up
    /// to 40, 7000 up to 45, then 10000. Level 0 or below also gets 2000.
    /// </summary>
    public int GetMaxExp( int iLevel )
    {
        switch (iLevel)
        {
            case 1:
                return 7;
            case 2:
                return 15;
            case 3:
                return 40;
            case 4:
                return 55;
            case 5:
                return 65;
            case 6:
                return 80;
            case 7:
                return 90;
            case 8:
                return 105;
            case 9:
                return 115;
            case 10:
                return 130;
            case 11:
                return 140;
            case 12:
                return 150;
            case 13:
                return 170;
            case 14:
                return 190;
            case 15:
                return 210;
            case 16:
                return 230;
            case 17:
                return 250;
            case 18:
                return 270;
            case 19:
                return 290;
            case 20:
                return 310;
            case 21:
                return 330;
            case 22:
                return 360;
            case 23:
                return 390;
            case 24:
                return 420;
            case 25:
                return 550;
            case 26:
                return 680;
            case 27:
                return 710;
            case 28:
                return 800;
            case 29:
                return 900;
            case 30:
                return 1000;
            default:
                if (iLevel <= 35)
                    return 2000;
                else if (iLevel <= 40)
                    return 4000;
                else if (iLevel <= 45)
                    return 7000;
                else
                    return 10000;
        }
    }

    /// <summary>
    /// Each saved flag adds half the gain, rounded: with both flags, Exp 10 adds 5 + 5 + 10 = 20.
    /// apExpEx applies only to positive gains and is cleared after one use.
    /// </summary>
    public void AddExp(int Exp)
    {        
        if (SecurityPlayerPrefs.GetInt("apExp", 0) == 1)
        {
            m_Exp += Mathf.RoundToInt(Exp * 0.5f);
        }
        if (Exp > 0 && SecurityPlayerPrefs.GetInt("apExpEx", 0) == 1)
        {
            m_Exp += Mathf.RoundToInt(Exp * 0.5f);
            SecurityPlayerPrefs.SetInt("apExpEx", 0);
        }

        m_Exp += Exp;

        // m_Level is inherited, and one call can cross several levels. At level 1 with 5 stored,
        // adding 10 gives 15, which leaves 8 at level 2, and 8 < 15 stops the loop.
        int MaxExp = GetMaxExp(m_Level);

        while (m_Exp >= MaxExp)
        {
            m_Exp = m_Exp - MaxExp;
            ++m_Level;
            SaveDataMgr.current.LevelUp( m_Level );

            InfoMsgManager.current.OnTextMsg("레벨이 올랐습니다!");
            MaxExp = GetMaxExp(m_Level);
            if (m_Exp < 0)
                m_Exp = 0;
        }
        SaveDataMgr.current.ChangeData(m_Exp);
    }


    public void AttackClick()
    {        
        FindEnemy();
    }


    public void JoyStickMove(Vector2 _direction)
    { m_vJoyDir = _direction; }

    public void MoveBegin()
    {
        Targetnull();
        IsmoveEnd = false;
    }

    /// <summary>
    /// Targeting the current position halts the agent, and the stop position is sent without
    /// throttling.
    /// </summary>
    public void MoveEnd()
    {
        Targetnull();
        IsmoveEnd = true;
        m_Nav.SetDestination(this.transform.position);
        CPacketSender.MOVING_USER_REQ_SEND(m_SN, transform.position);
    }

    /// <summary>
    /// The agent is aimed one unit ahead in the stick direction. movingtimer is shared with
    /// Update's target branch and throttles these sends to about every 0.3 seconds.
    /// </summary>
    void StickMove()
    {
        JoystickToEvents.Do(transform, Camera.main.transform, ref speed, ref direction, out vMoveDir, m_vJoyDir);
        if (vMoveDir.sqrMagnitude == 0)
            return;

        Vector3 setvec = transform.position + vMoveDir.normalized * 1.0f;

        m_Nav.SetDestination(setvec);

        vMoveDir = setvec - transform.position;
        vMoveDir.Normalize();

        if (movingtimer >= 0.3f)
        {
            movingtimer = 0.0f;
            CPacketSender.MOVING_USER_REQ_SEND(m_SN, setvec);
        }

    }
    public void att()
    {
        if (target != null)
        {
        }
    }

    public override void aniAttack(float timedelay , byte Index)
    {
        if (target != null)
        {
            NetworkObj networkobj = target.GetComponent<NetworkObj>();

            if (networkobj  == null)
                return;

            // Only ObjType 2 targets above level 2 are limited. The tool tier plus 3 is the first
            // level it cannot hit, so tier 1 allows level 3 and refuses level 4 or higher. Tier 6
            // or more reaches 9 and is rejected outright.
            if(networkobj.ObjType == 2)  //나무	
            {                
                if(networkobj.m_Level > 2)
                {
                    int Atklev = myEquip.GetItemInfo(0) + 3;
                    if (Atklev >= 9)
                    {
                        InfoMsgManager.current.OnTextMsg("올바른 장비가 아닙니다.");
                        return;
                    }
                    if (networkobj.m_Level >= Atklev)
                    {
                        InfoMsgManager.current.OnTextMsg("더 강한 도끼가 필요합니다.");
                        return;
                    }        
                }
            }
            // Index 2 is the skill: it takes 5 mana through the clamping SetMana and sends the
            // skill HP request. Other indices send the plain request.
            if (Index == 2)
            {
                SetMana(-5);
                CPacketSender.ANIMSEND_REQ_SEND(Index);
                CPacketSender.SETHP_SKILL_REQ_SEND(networkobj.GetSN());
            }
            else
            {
                CPacketSender.SETHP_REQ_SEND(networkobj.GetSN());
            }

            base.aniAttack(timedelay , Index);
        }
    }
    void testAtt()
    {
        RangeAttack();
    }

    /// <summary>
    /// Sends the count, then the serial number of each Enemy-tagged object within 2.5 units. With
    /// none in range, the count is 0.
    /// </summary>
    void RangeAttack()
    {
        Vector3 Distance = Vector3.zero;
        GameObject[] ObjStation = GameObject.FindGameObjectsWithTag("Enemy");
        float disDistance = 0.0f;
        List<int> AtkSnlist = new List<int>();
        for (int i = 0; i < ObjStation.Length; i++)
        {
            Distance = ObjStation[i].transform.position - transform.position;
            disDistance = Distance.magnitude;
            if (disDistance < 2.5f)
            {
                AtkSnlist.Add(ObjStation[i].GetComponent<NetworkObj>().GetSN());
            }
        }

        FreeNet.CPacket msg = FreeNet.CPacket.create((short)LineCrushGameServer.PROTOCOL.SETHP_RIGHT_REQ);
        msg.push(AtkSnlist.Count);
        for (int i = 0; i < AtkSnlist.Count; i++)
        {
            msg.push(AtkSnlist[i]);
        }
        CPacketSender.network_manager.send(msg);
    }
    void Update()
    {
        SecondTimer += Time.deltaTime;
        // Every four seconds, away from the fire: when IsSunMoon is true, cold drops 1; otherwise
        // cold changes by itemInfo - 5 and mana by -1. At the fire, mana gains 1 and cold gains 6
        // + itemInfo. Each tick then costs 2 more mana, so an IsSunMoon-false tick with itemInfo 2
        // nets -3 cold and -3 mana.
        if (SecondTimer >= 4.0f)
        {
            SecondTimer = 0.0f;

            int itemInfo = myEquip.GetItemInfo(1);
            if (IsIncampFire == false)
            {
                if (Weather.current.IsSunMoon)
                {
                    SetCold(-1);
                }
                else
                {
                    SetCold(-5 + itemInfo);
                    SetMana(-1);
                }
            }
            else
            {
                SetMana(1);
                SetCold(6 + itemInfo);
                if (IsIncampFireEat)
                {
                    SetMana(3);
                    IsIncampFireEat = false;
                    InfoMsgManager.current.OnTextMsg("몸이 따듯해지고 배고픔이 사라집니다.");
                }
                else
                {
                    InfoMsgManager.current.OnTextMsg("몸이 따듯해집니다.");
                }

                // Cleared here, so warmth continues only if the flag is set again before the next
                // tick.
                IsIncampFire = false;
            }

            SetMana(-2);

            if (m_Cold <= 0)
            {
                InfoMsgManager.current.OnTextMsg("너무 춥습니다.\n불이 필요합니다.");
            }
            if (m_Mana <= 0)
            {
                InfoMsgManager.current.OnTextMsg("배가 고픕니다.\n음식이 필요합니다.");
            }

            // An empty bar requests an HP loss of 1 per tick. Otherwise 1 HP is requested back
            // while HP is below maximum.
            if (m_Mana == 0 || m_Cold == 0)
            {
                CPacketSender.HPUP_REQ_REQ_SEND(-1);
            }
            else
            {
                if(objstate.GetHP() < objstate.maxHp)
                {
                    CPacketSender.HPUP_REQ_REQ_SEND(1);
                }
            }
        }

        movingtimer += Time.deltaTime;

        base.Update();

        if (target == null)
        {
            animator.SetBool("Atk", false);
            if (IsmoveEnd == false)
                StickMove();
        }
        else
        {
            // While targeting, only the position is reported, at most once a second and only if it
            // moved on the ground plane.
            if (movingtimer >= 1.0f)
            {
                movingtimer = 0.0f;

                if (PretransPos.x != transform.position.x || PretransPos.z != transform.position.z)
                {
                    CPacketSender.MOVING_USER_REQ_SEND(m_SN, transform.position);
                    PretransPos = transform.position;
                }
            }
        }

        ClearuserTimer += Time.deltaTime;
        if (ClearuserTimer >= 1.0f)
        {
            ClearuserTimer = 0.0f;
            //UserDelete
            UserDelete();
        }
    }

    /// <summary>
    /// With maxHp 100, the persisted dead flag is set once HP is 50 or less and cleared once it is
    /// 50 or more. Saving happens only when the flag changes.
    /// </summary>
    void DeadLoop()
    {
        if (SecurityPlayerPrefs.GetInt("dead", 0) == 0)
        {
            if (objstate.GetHP() <= objstate.maxHp * 0.5f)
            {
                SecurityPlayerPrefs.SetInt("dead", 1);
                SecurityPlayerPrefs.Save();
            }
        }
        else
        {
            if (objstate.GetHP() >= objstate.maxHp * 0.5f)
            {
                SecurityPlayerPrefs.SetInt("dead", 0);
                SecurityPlayerPrefs.Save();
            }
        }
    }

    // 게임중 캐릭 클리어 가시기능 추가완료
    void UserDelete()
    {          
        // Beyond 35 units every enemy-tagged object is removed; from 21 to 35 units, only those
        // with ObjType 1. Serial numbers are collected first and handed to the battle manager
        // after the scan.
        Vector3 Distance = Vector3.zero;
        GameObject[] ObjStation = GameObject.FindGameObjectsWithTag("Enemy");
        float disDistance = 0.0f;
        for (int i = 0; i < ObjStation.Length; i++)
        {
            Distance = ObjStation[i].transform.position - transform.position;
            disDistance = Distance.magnitude;
            if (disDistance > 35.0f)
            {
                deleteSnlist.Add(ObjStation[i].GetComponent<NetworkObj>().GetSN());
            }
            else if (disDistance >= 21.0f)
            {
                if (ObjStation[i].GetComponent<NetworkObj>().ObjType == 1)//나무 및 음식만 청소함
                {
                    
                    deleteSnlist.Add(ObjStation[i].GetComponent<NetworkObj>().GetSN());
                }
            }
        }

        for (int i = 0; i < deleteSnlist.Count; i++)
        {
            BattleManager.current.DeleteUser(deleteSnlist[i], false);         
        }
        deleteSnlist.Clear();
    }

}
