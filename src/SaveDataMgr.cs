/*
 * Holds the player's level, experience, points and six stats, loaded from SecurityPlayerPrefs, and
 * turns them into the totals sent to the server. Awake registers the single instance and counts
 * trophy bonuses. When stat texts are assigned, it also applies the equipped skin's multipliers,
 * reads the purchased upgrades and loads the saved values. A total combines the base stat scaled
 * by the skin multiplier, the trophy count and a quarter of the purchased upgrade level. Totals
 * are rebuilt and sent through CPacketSender when a point is spent or SendState is called, while
 * level ups, experience changes and resets write straight to the store.
 */
using UnityEngine;
using UnityEngine.UI;
public class SaveDataMgr : MonoBehaviour {
	private int m_Level;
	private int m_Exp;
    private int m_Gold;
    private int m_Gem;
    private int m_Point;
	private string m_Name;
    public static SaveDataMgr current;
    public Text[] StateText;
    public Text PointText;

    /// <summary>
    /// Stat order used to index every six-slot array below. INT and DEX receive no skin, trophy or
    /// upgrade values anywhere in this class.
    /// </summary>
    public enum StateID
    {
        STR =0,
        INT,
        DEX,
        HEA,
        MAN,
        LUK
    }
    /// <summary>
    /// Trophy bonus per stat, rebuilt by TrophyState; it is public, so other code can read or
    /// overwrite it.
    /// </summary>
    public int[] m_Trophystate = new int[6];

    /// <summary>
    /// Totals last computed by TotalStateUpdate. GetState and the packets read this array, so it is
    /// current only after that call.
    /// </summary>
    private int[] m_TotalState = new int[6];

    /// <summary>
    /// Base stats raised with points, skin multipliers and purchased upgrade levels, each kept in
    /// StateID order.
    /// </summary>
    private int[] m_state = new int[6];
    private float[] m_Skinstate = new float[6];
    private int[] m_Addstate = new int[6];

    public string GetName()
    {
        return m_Name;
    }
    public int GetLevel()
    {
        return m_Level;
    }
    public int GetExp()
    {
        return m_Exp;
    }
    /// <summary>
    /// Copies the four upgrade levels that BuyStateManager writes into their StateID slots. INT and
    /// DEX have no purchased upgrade and are set to 0.
    /// </summary>
    void AddState()
    {
        m_Addstate[0] = SecurityPlayerPrefs.GetInt("PSTR", 0);
        m_Addstate[1] = 0;
        m_Addstate[2] = 0;
        m_Addstate[3] = SecurityPlayerPrefs.GetInt("PHEA", 0);
        m_Addstate[4] = SecurityPlayerPrefs.GetInt("PMAN", 0);
        m_Addstate[5] = SecurityPlayerPrefs.GetInt("PLUK", 0);
    }

    /// <summary>
    /// Sets the STR, HEA, MAN and LUK multipliers for a skin index. Indexes outside 0 to 14 get the
    /// same 0.5 set as skin 0, and slots 1 and 2 are never written.
    /// </summary>
    public void SkinState(int skinIndex)
    {
               switch (skinIndex)
        {
            case 0:
                m_Skinstate[0] = 0.5f;
                m_Skinstate[3] = 0.5f;
                m_Skinstate[4] = 0.5f;
                m_Skinstate[5] = 0.5f;
                break;
            case 1:
                m_Skinstate[0] = 0.7f;
                m_Skinstate[3] = 0.7f;
                m_Skinstate[4] = 0.4f;
                m_Skinstate[5] = 0.4f;
                break;
            case 2:
                m_Skinstate[0] = 0.6f;
                m_Skinstate[3] = 0.6f;
                m_Skinstate[4] = 0.6f;
                m_Skinstate[5] = 0.6f;
                break;
            case 3:
                m_Skinstate[0] = 0.8f;
                m_Skinstate[3] = 0.8f;
                m_Skinstate[4] = 0.4f;
                m_Skinstate[5] = 0.6f;
                break;
            case 4:
                m_Skinstate[0] = 1f;
                m_Skinstate[3] = 0.6f;
                m_Skinstate[4] = 0.6f;
                m_Skinstate[5] = 0.6f;
                break;
            case 5:
                m_Skinstate[0] = 0.7f;
                m_Skinstate[3] = 1.2f;
                m_Skinstate[4] = 0.5f;
                m_Skinstate[5] = 0.6f;
                break;
            case 6:
                m_Skinstate[0] = 0.7f;
                m_Skinstate[3] = 0.7f;
                m_Skinstate[4] = 0.9f;
                m_Skinstate[5] = 0.9f;
                break;
            case 7:
                m_Skinstate[0] =1f;
                m_Skinstate[3] = 1f;
                m_Skinstate[4] = 0.7f;
                m_Skinstate[5] = 0.7f;
                break;
            case 8:
                m_Skinstate[0] = 0.9f;
                m_Skinstate[3] = 0.9f;
                m_Skinstate[4] = 0.9f;
                m_Skinstate[5] = 0.9f;
                break;
            case 9:
                m_Skinstate[0] = 0.8f;
                m_Skinstate[3] = 1.2f;
                m_Skinstate[4] = 0.9f;
                m_Skinstate[5] = 0.9f;
                break;
            case 10:
                m_Skinstate[0] = 1f;
                m_Skinstate[3] = 1f;
                m_Skinstate[4] = 1f;
                m_Skinstate[5] = 1f;
                break;
            case 11:
                m_Skinstate[0] = 1f;
                m_Skinstate[3] = 1f;
                m_Skinstate[4] = 1.1f;
                m_Skinstate[5] = 1.1f;
                break;
            case 12:
                m_Skinstate[0] = 1f;
                m_Skinstate[3] = 1f;
                m_Skinstate[4] = 1.2f;
                m_Skinstate[5] = 1.2f;
                break;
            case 13:
                m_Skinstate[0] = 1.5f;
                m_Skinstate[3] = 1.3f;
                m_Skinstate[4] = 0.9f;
                m_Skinstate[5] = 0.9f;
                break;
            case 14:
                m_Skinstate[0] = 1.1f;
                m_Skinstate[3] = 1.1f;
                m_Skinstate[4] = 1.3f;
                m_Skinstate[5] = 1.3f;
                break;
            default:
                m_Skinstate[0] = 0.5f;
                m_Skinstate[3] = 0.5f;
                m_Skinstate[4] = 0.5f;
                m_Skinstate[5] = 0.5f;
                break;
        }
    }

    /// <summary>
    /// Only STR is halved before its multiplier, and only STR gets a flat +1. Example: STR 10 with
    /// skin 4, no trophies and PSTR 9 gives 1 + round(5 * 1.0) + 0 + 9/4 = 1 + 5 + 0 + 2 = 8.
    /// Mathf.RoundToInt rounds halves to even, so STR 5 halves to 2.5 and becomes 2. The upgrade
    /// term uses integer division, so only every fourth purchased level counts.
    /// </summary>
    void TotalStateUpdate()
    {
        for (int i = 0; i < 6; i++)
        {
            if (i == 0)
            {
                m_TotalState[i] = 1 + Mathf.RoundToInt(Mathf.RoundToInt(m_state[i] * 0.5f) * m_Skinstate[i]) + m_Trophystate[i] + (m_Addstate[i] / 4);
            }
            else {
                m_TotalState[i] = Mathf.RoundToInt(m_state[i] * m_Skinstate[i]) + m_Trophystate[i] + (m_Addstate[i] / 4);
            }

        }
    }
	
	/// <summary>
	/// Maps each trophy index from 0 to 18 to the stat it raises; any other index falls back to
	/// STR.
	/// </summary>
	public StateID GetStateUp(int Index)
	{
		switch(Index)
		{
			case 0:
				return StateID.LUK;
				
			case 1:
				return StateID.STR;
				
			case 2:
				return StateID.MAN;
				
			case 3:
				return StateID.HEA;
				
			case 4:
				return StateID.LUK;
				
			case 5:
				return StateID.STR;
				
			case 6:
				return StateID.MAN;
				
			case 7:
				return StateID.HEA;
				
			case 8:
				return StateID.STR;
				
			case 9:
				return StateID.STR;
				
			case 10:
				return StateID.HEA;
				
			case 11:
				return StateID.LUK;
				
			case 12:
				return StateID.STR;
				
			case 13:
				return StateID.MAN;
				
			case 14:
				return StateID.HEA;
				
			case 15:
				return StateID.LUK;
				
			case 16:
				return StateID.MAN;
				
			case 17:
				return StateID.HEA;
				
			case 18:
				return StateID.STR;
			default:
				return StateID.STR;
		}
		
	}
	
	/// <summary>
	/// Zeroes the trophy bonuses, then adds one to the mapped stat for each index 0 to 18 that
	/// TrophyManager reports. It reads TrophyManager.current, so that instance must exist before
	/// this Awake runs.
	/// </summary>
	void TrophyState()
	{
		for(int i=0;i<6;i++)
		{
			m_Trophystate[i] = 0;
		}
		
		for(int i=0 ; i < 19;i++)
		{
			if( TrophyManager.current.CheckData(i) )
			{
				switch(GetStateUp(i))
				{
					case StateID.STR:
						m_Trophystate[0]++;
						break;
					case StateID.HEA:
						m_Trophystate[3]++;
						break;
					case StateID.MAN:
						m_Trophystate[4]++;
						break;
					case StateID.LUK:
						m_Trophystate[5]++;
						break;
						
				}
			}
		}
		
	}
	
	/// <summary>
	/// Trophy bonuses are counted for every instance. The rest of the loading is skipped when no
	/// stat texts are assigned, and such an instance also skips saving in OnDisable.
	/// </summary>
	void Awake()
	{
		if(current == null)
		{
			current = this;
		}else
		{
			Debug.LogError("Not Single SaveDataMgr");
		}
		
		TrophyState();
        if (StateText.Length == 0) return;
        int Index = SecurityPlayerPrefs.GetInt("Equipskin", 0);
        SkinState(Index);
        AddState();
        // Totals are not computed here; they stay zero until SendState or SetStateUp runs
        // TotalStateUpdate.
        LoadDataAll();
    }
    /// <summary>
    /// Recomputes the totals from the current arrays before sending, so it includes any skin change
    /// made through SkinState since loading.
    /// </summary>
    public void SendState()
    {
        TotalStateUpdate();
        CPacketSender.STATE_CHANGE_REQ_SEND(m_TotalState);
    }

    void LoadDataAll()
    {
        m_Name = SecurityPlayerPrefs.GetString("ID", "???");
        m_Level = SecurityPlayerPrefs.GetInt("LV", 1);
        m_Exp = SecurityPlayerPrefs.GetInt("EXP", 0);
        m_Gold = SecurityPlayerPrefs.GetInt("Gold", 0);
        m_Gem = SecurityPlayerPrefs.GetInt("GEM", 0);
        m_Point = SecurityPlayerPrefs.GetInt("POINT", 0);
        m_state[0] = SecurityPlayerPrefs.GetInt("STR", 1);
        m_state[1] = SecurityPlayerPrefs.GetInt("INT", 1);
        m_state[2] = SecurityPlayerPrefs.GetInt("DEX", 1);
        m_state[3] = SecurityPlayerPrefs.GetInt("HEA", 1);
        m_state[4] = SecurityPlayerPrefs.GetInt("MAN", 1);
        m_state[5] = SecurityPlayerPrefs.GetInt("LUK", 1);

        int StateSum = 0;
        for (int i = 0; i < m_state.Length; i++)
        {
            StateSum += m_state[i];
        }
        
        // At level 1, stats that do not sum to one per stat trigger StatecClear. With the level at
        // 1, that call only zeroes EXP and the dead flag.
        if(m_Level==1 && StateSum!=m_state.Length)
        {
            StatecClear();
        }
        TextAllUpdate();
    }

    /// <summary>
    /// Sets experience to 0. Above level 1, it also cuts the level to 60 percent, rounded, resets
    /// all six stored stats to 1 and gives one point per level above 1. Example: level 12 becomes
    /// round(7.2) = 7, with 6 points.
    /// </summary>
    public void StatecClear()
    {
        SecurityPlayerPrefs.SetInt("EXP", 0);
        m_Exp = 0;
        int Level = SecurityPlayerPrefs.GetInt("LV", 1);
        if (Level > 1)
        {
            Level = Mathf.RoundToInt(Level * 0.6f);
            m_Level = Level;
            m_Point = Level - 1;

            SecurityPlayerPrefs.SetInt("LV", Level);
            SecurityPlayerPrefs.SetInt("STR", 1);
            SecurityPlayerPrefs.SetInt("INT", 1);
            SecurityPlayerPrefs.SetInt("DEX", 1);
            SecurityPlayerPrefs.SetInt("HEA", 1);
            SecurityPlayerPrefs.SetInt("MAN", 1);
            SecurityPlayerPrefs.SetInt("LUK", 1);
            SecurityPlayerPrefs.SetInt("POINT", Level - 1);
            SecurityPlayerPrefs.Save();
        }
        SecurityPlayerPrefs.SetInt("dead", 0);

    }

    /// <summary>
    /// Writes starting values for level, stats, currencies, points, skins and purchased upgrades,
    /// then updates only the level, experience and points held in memory. The stat arrays and texts
    /// keep their old values.
    /// </summary>
    public void UserReset()
    {
        SecurityPlayerPrefs.SetInt("LV", 1);
        SecurityPlayerPrefs.SetInt("STR", 1);
        SecurityPlayerPrefs.SetInt("INT", 1);
        SecurityPlayerPrefs.SetInt("DEX", 1);
        SecurityPlayerPrefs.SetInt("HEA", 1);
        SecurityPlayerPrefs.SetInt("MAN", 1);
        SecurityPlayerPrefs.SetInt("LUK", 1);
        SecurityPlayerPrefs.SetInt("Iron", 0);
        SecurityPlayerPrefs.SetInt("Gold", 0);
        SecurityPlayerPrefs.SetInt("POINT", 0);
        SecurityPlayerPrefs.SetInt("TrophyPoint", 0);
        SecurityPlayerPrefs.SetInt("SkinIndex", 0);
        SecurityPlayerPrefs.SetInt("Equipskin", 0);
        SecurityPlayerPrefs.SetInt("PSTR", 0);
        SecurityPlayerPrefs.SetInt("PHEA", 0);
        SecurityPlayerPrefs.SetInt("PMAN", 0);
        SecurityPlayerPrefs.SetInt("PLUK", 0);
        SecurityPlayerPrefs.SetInt("EXP", 0);
        SecurityPlayerPrefs.Save();
        m_Level = 1;
        m_Exp = 0;
        m_Point = 0;
    }
	
	/// <summary>
	/// Returns the last computed total; before TotalStateUpdate has run, every slot is 0.
	/// </summary>
	public int GetState(StateID ID)
	{
		
		return m_TotalState[(int)ID];
	}

    /// <summary>
    /// Translates a stored stat key into its StateID slot; unknown names give -1.
    /// </summary>
    public int GetIndex(string name)
    {
        switch(name)
        {
            case "STR":
                return (int)StateID.STR;
            case "INT":
                return (int)StateID.INT;
            case "DEX":
                return (int)StateID.DEX;
            case "HEA":
                return (int)StateID.HEA;
            case "MAN":
                return (int)StateID.MAN;
            case "LUK":
                return (int)StateID.LUK;

        }
        return -1;
    }
	
	/// <summary>
	/// Each label shows the base stat followed by a bonus in green rich-text tags: trophies plus a
	/// quarter of the purchased upgrade level, without the skin multiplier. Example: STR 3 with one
	/// trophy and PSTR 8 shows "3 &lt;color=green&gt;+3&lt;/color&gt;".
	/// </summary>
	public void TextAllUpdate()
	{
        for (int i = 0; i < 6; i++)
        {

            // StateText must hold at least six entries, but any entry may be null, in which case
            // that stat is skipped.
            if(StateText[i]==null) continue;
            if(m_Trophystate[i]!= 0 )
            {
                StateText[i].text = m_state[i] + " <color=green>+"+(m_Trophystate[i]+(m_Addstate[i]/4))+"</color>";
            }else
            {
                StateText[i].text = m_state[i] + " <color=green>+"+((m_Addstate[i] / 4)+"</color>");
            }

            
        }
        PointText.text = m_Point.ToString();
        // When a battle player exists, it also calls ManaSetting(false) on it.
        if (BattleManager.current != null )
        {
            if(BattleManager.current.myPlayer != null)
            {
                BattleManager.current.myPlayer.ManaSetting(false);
            }
        }
    }

    /// <summary>
    /// Spends one point on the named stat. The new value is the stored value plus one, not m_state
    /// plus one, and it is written back together with the point count. The totals are recomputed
    /// and sent between the label's bare-number update and TextAllUpdate's full rewrite.
    /// </summary>
    public void SetStateUp(string name)
    {
        int Index = GetIndex(name);
        // With no points left, the call does nothing.
        if (m_Point >= 1)
        {
            
            m_Point--;
            m_state[Index] = SecurityPlayerPrefs.GetInt(name, 1) + 1;
            SecurityPlayerPrefs.SetInt(name, m_state[Index]);
            SecurityPlayerPrefs.SetInt("POINT", m_Point);
            SecurityPlayerPrefs.Save();
            StateText[Index].text = m_state[Index].ToString();
            TotalStateUpdate();
            CPacketSender.STATE_CHANGE_REQ_SEND(m_TotalState);

            TextAllUpdate();
        }
    }
	
	/// <summary>
	/// Stores experience in memory and under EXP; unlike LevelUp, it does not call Save.
	/// </summary>
	public void ChangeData(int Exp)
	{
		m_Exp = Exp;
		SecurityPlayerPrefs.SetInt("EXP",m_Exp);
	}
	
	
	
	/// <summary>
	/// Sets the level to the given value but always adds exactly one point, so jumping several
	/// levels in one call still grants only one. The texts are refreshed before the values are
	/// written, saved and sent.
	/// </summary>
	public void LevelUp(int level)
	{
		m_Level = level;
		m_Point +=1;
		
		TextAllUpdate();
		
		
		SecurityPlayerPrefs.SetInt("POINT",m_Point);
		SecurityPlayerPrefs.SetInt("LV",level);
		SecurityPlayerPrefs.Save();
		
		CPacketSender.LEVEL_UP_REQ_SEND(m_Level);
	}
	
	/// <summary>
	/// Writes the name, level, experience and points back; stats and currencies are written by the
	/// methods that change them.
	/// </summary>
	void SaveData()
	{
		SecurityPlayerPrefs.SetString("ID",m_Name);
		SecurityPlayerPrefs.SetInt("LV",m_Level);
		SecurityPlayerPrefs.SetInt("EXP",m_Exp);
		SecurityPlayerPrefs.SetInt("POINT",m_Point);
		SecurityPlayerPrefs.Save();
	}
	
	/// <summary>
	/// Instances without stat texts never ran LoadDataAll, so their name and level are still
	/// defaults; returning early keeps those defaults from being written over the store.
	/// </summary>
	void OnDisable()
	{
        if (StateText.Length == 0) return;
        SaveData();
    }


}
