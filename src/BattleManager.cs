/*
 * The game scene's units by serial. The Add methods make a unit from the prefab for its spawn type
 * (0 monster, 1 player, 2 field object, 3 user object) and kind; the player whose serial is m_MySN
 * comes from the own-player prefab, becomes myPlayer and is followed by CamFollow. Monsters, other
 * players and field objects are tagged "Enemy", what the player can attack.
 */
using System.Collections.Generic;
using UnityEngine;

public class BattleManager : MonoBehaviour
{
    public static BattleManager current;

    public GameObject MyPlayerPrefab;
    public GameObject PlayerPrefab;
    public GameObject[] MonsterPrefabs;
    public GameObject[] ObjectPrefabs;
    public GameObject[] UserObjectPrefabs;

    public int m_MySN = -1;
    public MyPlayer myPlayer;

    Dictionary<int, NetworkObj> users = new Dictionary<int, NetworkObj>();

    void Awake()
    {
        if (current == null)
            current = this;
    }

    public void AddPlayer(int sn, int kind, int lv, int maxhp, Vector3 pos, int hp)
    {
        Add(1, sn == m_MySN ? MyPlayerPrefab : PlayerPrefab, sn, lv, maxhp, pos, hp);
    }

    public void AddMonster(int sn, int kind, int lv, int maxhp, Vector3 pos, int hp)
    {
        Add(0, Pick(MonsterPrefabs, kind), sn, lv, maxhp, pos, hp);
    }

    public void AddObject(int sn, int kind, int lv, int maxhp, Vector3 pos, int hp)
    {
        Add(2, Pick(ObjectPrefabs, kind), sn, lv, maxhp, pos, hp);
    }

    public void AddUserObject(int sn, int kind, int lv, int maxhp, Vector3 pos, int hp)
    {
        Add(3, Pick(UserObjectPrefabs, kind), sn, lv, maxhp, pos, hp);
    }

    static GameObject Pick(GameObject[] prefabs, int kind)
    {
        if (prefabs == null || kind < 0 || kind >= prefabs.Length)
            return null;
        return prefabs[kind];
    }

    void Add(int type, GameObject prefab, int sn, int lv, int maxhp, Vector3 pos, int hp)
    {
        if (prefab == null || FindUser(sn) != null)
            return;

        GameObject obj = Instantiate(prefab);
        obj.transform.position = pos;
        NetworkObj unit = obj.GetComponent<NetworkObj>();
        unit.SetSN(sn);
        unit.ObjType = type;
        unit.m_Level = lv;
        unit.originPos = pos;
        obj.GetComponent<ObjectState>().InitMaxHP(hp, maxhp);
        users[sn] = unit;

        if (type == 1 && sn == m_MySN)
        {
            myPlayer = obj.GetComponent<MyPlayer>();
            if (CamFollow.current != null)
                CamFollow.current.target = obj.transform;
        }
        else if (type != 3)
        {
            obj.tag = "Enemy";
        }
    }

    public NetworkObj FindUser(int sn)
    {
        NetworkObj unit;
        users.TryGetValue(sn, out unit);
        return unit;
    }

    /// <summary>
    /// Removes the unit and destroys its object. myPlayer keeps its reference (it then compares
    /// equal to null), so its serial can still be read.
    /// </summary>
    public void DeleteUser(int sn, bool die)
    {
        NetworkObj unit;
        if (!users.TryGetValue(sn, out unit))
            return;
        users.Remove(sn);
        if (unit != null)
            Destroy(unit.gameObject);
    }
}
