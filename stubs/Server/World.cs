// Stand-in for the game's game server (LineCrushGameServer.PROTOCOL): one world per game address,
// with monsters (spawn type 0), connected players (1), field objects (2) and user objects (3)
// around the start point (0, 0). Replies carry the fields in the order CMainTitle pops them.
using System;
using System.Collections.Generic;
using System.Linq;
using FreeNet;
using G = LineCrushGameServer.PROTOCOL;

public class Unit
{
    public int Sn, Type, Kind, Lv, MaxHp, Hp, Target = -1, Bonus;
    public float X, Z, OX, OZ;
    public string Name;
    public Link Link;
    public byte[] Equip = new byte[5];
    public int[] State = new int[6];
    public double Joined, Died = -1;
    public bool HpSet;
}

public class World
{
    // The units at the start: spawn type, kind, level, x, z. Monster kinds 0..5 are levels 1..6;
    // field object kinds are what hitting them gives (ObjectState.hitItemType): 0 leaf, 1 branch,
    // 2 stone, 3 gold, 4 diamond, 5 amethyst.
    static readonly int[,] Start =
    {
        { 2, 0, 1, 3, 4 }, { 2, 0, 1, -4, 3 }, { 2, 1, 1, 5, -3 }, { 2, 1, 2, -6, -5 },
        { 2, 1, 3, 8, 8 }, { 2, 1, 4, -9, 9 }, { 2, 2, 3, 12, 0 }, { 2, 3, 4, -12, -2 },
        { 2, 4, 5, 0, 14 }, { 2, 5, 6, 0, -16 },
        { 0, 0, 1, 14, 6 }, { 0, 0, 1, -14, 8 }, { 0, 1, 2, 18, -8 }, { 0, 2, 3, -18, -12 },
        { 0, 3, 4, 22, 18 }, { 0, 4, 5, -24, 22 }, { 0, 5, 6, 30, -25 },
    };
    static readonly string[] Monsters = { "Goblin", "Orc", "Ogre", "Troll", "Golem", "Dragon" };
    static readonly string[] Fields = { "Bush", "Tree", "Rock", "Gold Vein", "Diamond Vein", "Amethyst Vein" };
    const float Near = 35f;
    const int HpStep = 5;

    readonly StandIn server;
    readonly string where;
    readonly Dictionary<int, Unit> units = new Dictionary<int, Unit>();
    readonly List<Unit> players = new List<Unit>();
    readonly List<KeyValuePair<double, Unit>> dead = new List<KeyValuePair<double, Unit>>();
    int nextSn;

    public World(StandIn server, string where, int index)
    {
        this.server = server;
        this.where = where;
        nextSn = index * 10000 + 1;
        for (int i = 0; i < Start.GetLength(0); i++)
        {
            int type = Start[i, 0], kind = Start[i, 1], lv = Start[i, 2];
            Add(new Unit
            {
                Type = type, Kind = kind, Lv = lv, MaxHp = type == 0 ? 30 * lv : 10 + 10 * lv,
                OX = Start[i, 3], OZ = Start[i, 4], Name = type == 0 ? Monsters[kind] : Fields[kind],
            });
        }
    }

    /// <summary>Gives the unit a new serial, full HP and its place of origin.</summary>
    Unit Add(Unit u)
    {
        u.Sn = nextSn++;
        u.Hp = u.MaxHp;
        u.X = u.OX;
        u.Z = u.OZ;
        u.Target = -1;
        units[u.Sn] = u;
        return u;
    }

    void ToAll(CPacket p, Unit except = null)
    {
        foreach (Unit u in players)
            if (u != except)
                u.Link.Send(p);
    }

    static float Dist(Unit a, float x, float z)
    {
        return (float)Math.Sqrt((a.X - x) * (a.X - x) + (a.Z - z) * (a.Z - z));
    }

    /// <summary>MOVING_USER_ARRAY_REQ of the units within 35 of the player, itself and monsters
    /// busy with a target left out.</summary>
    void SendNear(Unit me)
    {
        List<object> f = new List<object>();
        foreach (Unit u in units.Values)
        {
            if (u != me && Dist(u, me.X, me.Z) < Near && (u.Type != 0 || u.Target < 0))
                f.AddRange(new object[] { u.Sn, u.X, u.Z });
        }
        f.Insert(0, f.Count / 3);
        me.Link.Send(StandIn.Pk(G.MOVING_USER_ARRAY_REQ, f.ToArray()));
    }

    int Points(Unit p)
    {
        return p.Bonus + (int)(((p.Died >= 0 ? p.Died : server.Now()) - p.Joined) / 5);
    }

    public void OnRecv(Link link, CPacket msg)
    {
        G id = (G)msg.pop_protocol_id();
        Unit me = link.Me;
        if (id == G.PROGRAM_VER_REQ)
        {
            int version = msg.pop_int32();
            server.Say(where + ": program version " + version + (version == server.Version ? " accepted" : " refused"));
            link.Send(StandIn.Pk(id, (byte)(version == server.Version ? 1 : 0)));
            return;
        }
        if (id == G.ROOM_CONNECT_REQ)
        {
            if (me != null)
                return;
            me = link.Me = Add(new Unit
            {
                Type = 1, Lv = 1, MaxHp = 100, Name = "Player", Link = link, Joined = server.Now(),
                OX = 2 * (players.Count % 4),
            });
            players.Add(me);
            server.Say(where + ": join sn " + me.Sn);
            link.Send(StandIn.Pk(G.ROOM_CONNECT_OK, me.Sn));
            link.Send(StandIn.Pk(G.GAMETIME_REQ, server.Clock()));
            ToAll(StandIn.Pk(G.ROOM_CONNECT_OTHER, me.Sn, me.Lv, me.MaxHp, me.X, me.Z), me);
            SendNear(me);
            return;
        }
        if (me == null)
            return;
        bool alive = units.ContainsKey(me.Sn);
        switch (id)
        {
            case G.ID_CHANGE_REQ:
                me.Name = msg.pop_string();
                me.Lv = msg.pop_int32();
                server.Say(where + ": sn " + me.Sn + " is " + me.Name);
                ToAll(StandIn.Pk(G.USERID_REQ, me.Sn, me.Name));
                break;
            case G.STATE_CHANGE_REQ:
                {
                    for (int i = 0; i < 6; i++)
                        me.State[i] = msg.pop_int32();
                    // Health (the fourth value) sets the maximum HP by the stats sent at join; the
                    // client learns it only when it makes the unit, so a later change counts from
                    // the next game.
                    if (me.HpSet)
                        break;
                    me.HpSet = true;
                    me.Hp = me.MaxHp = 100 + 10 * me.State[3];
                }
                break;
            case G.LEVEL_UP_REQ:
                me.Lv = msg.pop_int32();
                break;
            case G.USERINFO_REQ:
                {
                    Unit u;
                    if (!units.TryGetValue(msg.pop_int32(), out u))
                        break;
                    link.Send(StandIn.Pk(id, u.Sn, u.Type, u.Kind, u.Lv, u.X, u.Z, u.MaxHp, u.Hp));
                    if (u.Type != 1)
                        break;
                    // The name and the equipment follow, now that the asker has the unit.
                    link.Send(StandIn.Pk(G.USERID_REQ, u.Sn, u.Name));
                    if (u != me)
                        link.Send(StandIn.Pk(G.ITEM_EQUIP_ALL_REQ, u.Sn, u.Equip[0], u.Equip[1], u.Equip[2], u.Equip[3], u.Equip[4]));
                }
                break;
            case G.MOVING_USER_REQ:
                msg.pop_int32();
                me.X = msg.pop_float();
                me.Z = msg.pop_float();
                if (alive)
                    ToAll(StandIn.Pk(id, me.Sn, me.X, me.Z), me);
                break;
            case G.ATTACKSTART_REQ:
                ToAll(StandIn.Pk(id, me.Sn, msg.pop_int32()), me);
                break;
            case G.ANIMSEND_REQ:
                ToAll(StandIn.Pk(id, me.Sn, msg.pop_byte()), me);
                break;
            case G.CHAT_MSG_REQ:
                ToAll(StandIn.Pk(id, me.Sn, msg.pop_string()), me);
                break;
            case G.ITEM_EQUIP_REQ:
                {
                    byte point = msg.pop_byte(), index = msg.pop_byte();
                    if (point < 5)
                        me.Equip[point] = index;
                    ToAll(StandIn.Pk(id, me.Sn, point, index));
                }
                break;
            case G.SETHP_REQ:
            case G.SETHP_SKILL_REQ:
                if (alive)
                    Hit(me, new List<int> { msg.pop_int32() }, id == G.SETHP_SKILL_REQ);
                break;
            case G.SETHP_RIGHT_REQ:
                {
                    List<int> targets = new List<int>();
                    for (int n = msg.pop_int32(); n > 0; n--)
                        targets.Add(msg.pop_int32());
                    if (alive)
                        Hit(me, targets, false);
                }
                break;
            case G.SETHP_ME_REQ:
            case G.HPUP_REQ_REQ:
                {
                    if (!alive)
                        break;
                    Unit by = me;
                    int change = msg.pop_int32();
                    if (id == G.SETHP_ME_REQ)
                    {
                        // A monster hits for 3 per level.
                        if (!units.TryGetValue(change, out by))
                            break;
                        change = -3 * Math.Max(1, by.Lv);
                    }
                    else
                        change = Math.Sign(change) * HpStep;
                    me.Hp = Math.Max(0, Math.Min(me.MaxHp, me.Hp + change));
                    ToAll(StandIn.Pk(G.HPUP_REQ, me.Sn, me.Hp));
                    if (me.Hp == 0)
                        Die(me, by);
                }
                break;
            case G.SELF_HPDOWN_REQ:
                {
                    Unit u;
                    if (!units.TryGetValue(msg.pop_int32(), out u) || u.Type != 3)
                        break;
                    u.Hp = Math.Max(0, u.Hp - 1);
                    ToAll(StandIn.Pk(G.SETHP_REQ, u.Sn, u.Hp));
                    if (u.Hp == 0)
                        Die(u, me);
                }
                break;
            case G.CREATEOBJ_REQ:
                {
                    // Campfires (the only user objects the game makes) are level 7 and burn
                    // down one HP each time a player warms up at them.
                    Unit u = Add(new Unit { Type = 3, Kind = msg.pop_int32(), Lv = 7, MaxHp = 10, Name = "Campfire", OX = me.X, OZ = me.Z });
                    server.Say(where + ": sn " + me.Sn + " made object " + u.Sn + " of kind " + u.Kind);
                    ToAll(StandIn.Pk(G.MOVING_USER_ARRAY_REQ, 1, u.Sn, u.X, u.Z));
                }
                break;
            case G.GAMETIME_REQ:
                link.Send(StandIn.Pk(id, server.Clock()));
                break;
            case G.EXIT_GAME_REQ:
                Leave(link, true);
                break;
        }
    }

    /// <summary>Damage by the attacker's strength (doubled by the skill); monsters hit turn on
    /// their attacker; everyone gets the new HP; units at 0 HP die.</summary>
    void Hit(Unit by, List<int> targets, bool skill)
    {
        int damage = (5 + 2 * by.State[0]) * (skill ? 2 : 1);
        List<Unit> hit = new List<Unit>();
        foreach (int sn in targets)
        {
            Unit u;
            if (!units.TryGetValue(sn, out u) || hit.Contains(u))
                continue;
            hit.Add(u);
            u.Hp = Math.Max(0, u.Hp - damage);
            if (u.Type == 0)
            {
                u.Target = by.Sn;
                ToAll(StandIn.Pk(G.ATTACKSTART_REQ, u.Sn, by.Sn));
            }
        }
        if (hit.Count == 1)
            ToAll(StandIn.Pk(G.HPUP_REQ, hit[0].Sn, hit[0].Hp));
        else if (hit.Count > 1)
        {
            List<object> f = new List<object> { hit.Count };
            foreach (Unit u in hit)
                f.AddRange(new object[] { u.Sn, u.Hp });
            ToAll(StandIn.Pk(G.SETHP_ARRAY_REQ, f.ToArray()));
        }
        foreach (Unit u in hit)
            if (u.Hp == 0)
                Die(u, by);
    }

    void Die(Unit u, Unit killer)
    {
        units.Remove(u.Sn);
        server.Say(where + ": " + u.Name + " (sn " + u.Sn + ") killed by " + killer.Name + " (sn " + killer.Sn + ")");
        ToAll(StandIn.Pk(G.OBJECT_DIE_REQ, u.Sn, killer.Sn));
        if (u.Type != 3)
            ToAll(StandIn.Pk(G.SERVER_MSG_REQ, killer.Name, u.Name));
        if (u.Type == 0 || u.Type == 2)
            dead.Add(new KeyValuePair<double, Unit>(server.Now() + server.Respawn, u));
        if (u.Type == 1)
            u.Died = server.Now();
        if (killer.Type == 1 && killer != u)
            killer.Bonus += u.Type == 1 ? 30 : u.Type == 0 ? 5 * u.Lv : 0;
        foreach (Unit m in units.Values)
            if (m.Target == u.Sn)
                m.Target = -1;
    }

    /// <summary>A player leaves: by EXIT_GAME_REQ (ROOM_EXIT_OTHER to the others) or by a closed
    /// link (USEROBJ_OUT_REQ to the others).</summary>
    public void Leave(Link link, bool exit)
    {
        Unit me = link.Me;
        if (me == null)
            return;
        link.Me = null;
        units.Remove(me.Sn);
        players.Remove(me);
        foreach (Unit m in units.Values)
            if (m.Target == me.Sn)
                m.Target = -1;
        server.Say(where + ": sn " + me.Sn + (exit ? " exits" : " is gone"));
        ToAll(StandIn.Pk(exit ? G.ROOM_EXIT_OTHER : G.USEROBJ_OUT_REQ, me.Sn));
    }

    /// <summary>Once a second: respawns; every 2 s each player gets the units near it; every 3 s
    /// the in-game ranks (points: one per 5 s alive, 5 per monster level killed, 30 a player).</summary>
    public void Tick(int ticks)
    {
        double now = server.Now();
        foreach (KeyValuePair<double, Unit> d in dead.Where(d => d.Key <= now).ToList())
        {
            dead.Remove(d);
            Add(d.Value);
        }
        if (ticks % 2 == 0)
        {
            foreach (Unit m in units.Values)
            {
                Unit t;
                if (m.Target >= 0 && (!units.TryGetValue(m.Target, out t) || Dist(t, m.OX, m.OZ) >= 15f))
                    m.Target = -1;
            }
            foreach (Unit p in players)
                if (units.ContainsKey(p.Sn))
                    SendNear(p);
        }
        if (ticks % 3 == 0)
        {
            List<Unit> order = players.OrderByDescending(Points).ThenBy(p => p.Sn).ToList();
            List<object> f = new List<object> { Math.Min(10, order.Count) };
            foreach (Unit p in order.Take(10))
                f.AddRange(new object[] { p.Name, Points(p), p.X, p.Z });
            CPacket list = StandIn.Pk(G.RANK_LIST_REQ, f.ToArray());
            for (int i = 0; i < order.Count; i++)
            {
                order[i].Link.Send(list);
                order[i].Link.Send(StandIn.Pk(G.RANK_ME_REQ, (short)(i + 1), (short)order.Count, Points(order[i])));
            }
        }
    }
}
