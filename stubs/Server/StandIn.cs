// Stand-in for the game's two servers, which the project does not hold: the rank server
// (GameServer.PROTOCOL, talked to by CRankTitle in the lobby) and the game server
// (LineCrushGameServer.PROTOCOL, talked to by CMainTitle and CPacketSender in the game).
// One program listens at the three addresses of network.cfg (rank, game0, game1; the environment
// variable NETWORK_CFG or --config names another file). Each game address has a world of its own.
// Options: --version N (the game server's program version), --ban SN[,SN] (banned serials),
// --time SECONDS (where the 360-second day clock starts), --respawn SECONDS (monsters and field
// objects come back after this). State is kept in memory only.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using FreeNet;
using R = GameServer.PROTOCOL;

/// <summary>One client link; Me is its player in a game world.</summary>
public class Link
{
    public TcpClient Tcp;
    public World World;
    public Unit Me;
    public bool BanSent;

    public void Send(CPacket p)
    {
        byte[] b = p.to_bytes();
        try { Tcp.GetStream().Write(b, 0, b.Length); } catch (Exception) { Tcp.Close(); }
    }
}

public class StandIn
{
    public int Version = 1;
    public HashSet<int> Bans = new HashSet<int>();
    public float TimeStart;
    public float Respawn = 20f;
    public readonly object Gate = new object();
    public TextWriter Log;
    readonly Stopwatch clock = Stopwatch.StartNew();
    readonly List<TcpListener> listeners = new List<TcpListener>();
    readonly List<Link> links = new List<Link>();
    readonly List<World> worlds = new List<World>();
    readonly Timer timer;
    int ticks;

    // Rank server state.
    class Ranked { public int Sn, Lv, Points, Kills, Games; public string Name; }
    readonly Dictionary<int, Ranked> ranked = new Dictionary<int, Ranked>();
    readonly HashSet<int> rewarded = new HashSet<int>(), coupons = new HashSet<int>();
    readonly Dictionary<int, int[]> saves = new Dictionary<int, int[]>();
    readonly Random random = new Random();
    int lastSn;

    public static void Main(string[] args)
    {
        new StandIn(args, Console.Out);
        Thread.Sleep(Timeout.Infinite);
    }

    public StandIn(string[] args, TextWriter log)
    {
        Log = log;
        string cfg = Environment.GetEnvironmentVariable("NETWORK_CFG");
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            string v = args[i + 1];
            switch (args[i])
            {
                case "--version": Version = int.Parse(v); break;
                case "--ban": foreach (string s in v.Split(',')) Bans.Add(int.Parse(s)); break;
                case "--time": TimeStart = float.Parse(v, System.Globalization.CultureInfo.InvariantCulture); break;
                case "--respawn": Respawn = float.Parse(v, System.Globalization.CultureInfo.InvariantCulture); break;
                case "--config": cfg = v; break;
                default: throw new ArgumentException("unknown option " + args[i]);
            }
        }
        if (string.IsNullOrEmpty(cfg))
            cfg = Path.Combine(AppContext.BaseDirectory, "network.cfg");
        foreach (string line in File.ReadAllLines(cfg))
        {
            string[] kv = line.Split('=');
            if (line.TrimStart().StartsWith("#") || kv.Length != 2)
                continue;
            string name = kv[0].Trim(), addr = kv[1].Trim();
            int colon = addr.LastIndexOf(':');
            IPAddress ip;
            if (!IPAddress.TryParse(addr.Substring(0, colon), out ip))
                ip = IPAddress.Loopback;
            World world = name == "rank" ? null : new World(this, name + " " + addr, worlds.Count);
            if (world != null)
                worlds.Add(world);
            TcpListener listener = new TcpListener(ip, int.Parse(addr.Substring(colon + 1)));
            listener.Start();
            listeners.Add(listener);
            Say("listening: " + name + " " + addr);
            new Thread(() => Accept(listener, world, name + " " + addr)) { IsBackground = true }.Start();
        }
        timer = new Timer(_ => Tick(), null, 1000, 1000);
    }

    public void Stop()
    {
        timer.Dispose();
        lock (Gate)
        {
            foreach (TcpListener l in listeners) l.Stop();
            foreach (Link l in links) l.Tcp.Close();
        }
    }

    public void Say(string line)
    {
        lock (Log) { Log.WriteLine(line); Log.Flush(); }
    }

    /// <summary>The day clock in whole seconds, 0 to 359.</summary>
    public int Clock()
    {
        return (int)((TimeStart + clock.Elapsed.TotalSeconds) % 360.0);
    }

    public double Now() { return clock.Elapsed.TotalSeconds; }

    void Accept(TcpListener listener, World world, string where)
    {
        while (true)
        {
            TcpClient tcp;
            try { tcp = listener.AcceptTcpClient(); } catch (Exception) { return; }
            tcp.NoDelay = true;
            tcp.SendTimeout = 5000;
            Link link = new Link { Tcp = tcp, World = world };
            lock (Gate) links.Add(link);
            Say(where + ": connect from " + tcp.Client.RemoteEndPoint);
            new Thread(() => Serve(link, where)) { IsBackground = true }.Start();
        }
    }

    void Serve(Link link, string where)
    {
        try
        {
            Stream s = link.Tcp.GetStream();
            byte[] head = new byte[2];
            while (ReadAll(s, head))
            {
                byte[] body = new byte[BitConverter.ToUInt16(head, 0)];
                if (!ReadAll(s, body))
                    break;
                lock (Gate)
                {
                    try
                    {
                        CPacket p = CPacket.from_body(body);
                        if (link.World == null) OnRank(link, p); else link.World.OnRecv(link, p);
                    }
                    catch (Exception e) { Say(where + ": bad packet: " + e.Message); }
                }
            }
        }
        catch (Exception) { }
        lock (Gate)
        {
            links.Remove(link);
            if (link.World != null) link.World.Leave(link, false);
        }
        link.Tcp.Close();
        Say(where + ": disconnect");
    }

    static bool ReadAll(Stream s, byte[] buf)
    {
        for (int got = 0, n; got < buf.Length; got += n)
            if ((n = s.Read(buf, got, buf.Length - got)) <= 0)
                return false;
        return true;
    }

    void Tick()
    {
        lock (Gate)
        {
            ticks++;
            foreach (World w in worlds)
                w.Tick(ticks);
        }
    }

    /// <summary>A packet with its fields pushed in order, by their types.</summary>
    public static CPacket Pk(object id, params object[] fields)
    {
        CPacket p = CPacket.create(Convert.ToInt16(id));
        foreach (object f in fields)
        {
            switch (f)
            {
                case int i: p.push(i); break;
                case short h: p.push(h); break;
                case byte b: p.push(b); break;
                case float x: p.push(x); break;
                case string t: p.push(t); break;
            }
        }
        return p;
    }

    // ---- Rank server ----

    List<Ranked> Standing()
    {
        return ranked.Values.OrderByDescending(r => r.Points).ThenBy(r => r.Sn).ToList();
    }

    static object[] Row(Ranked r)
    {
        return new object[] { r.Name, r.Lv, r.Points, r.Kills, r.Games };
    }

    void OnRank(Link link, CPacket msg)
    {
        R id = (R)msg.pop_protocol_id();
        if (id == R.FIRST_SN_REQ)
        {
            do lastSn++; while (Bans.Contains(lastSn));
            Say("rank: new serial " + lastSn);
            link.Send(Pk(id, lastSn));
            return;
        }
        if (id == R.PING_REQ)
            return;
        if (id == R.LOAD_USER_REQ)
        {
            int[] kept;
            if (!saves.TryGetValue(msg.pop_int32(), out kept))
                link.Send(Pk(id, 0));
            else
                link.Send(Pk(id, new object[] { 1 }.Concat(kept.Cast<object>()).ToArray()));
            return;
        }
        // Every other request starts with the player's serial.
        int sn = msg.pop_int32();
        if (Bans.Contains(sn))
        {
            if (!link.BanSent)
                link.Send(Pk(R.SN_USER_BAN));
            link.BanSent = true;
            return;
        }
        List<Ranked> standing = Standing();
        int place = standing.FindIndex(r => r.Sn == sn);
        Ranked me = place < 0 ? null : standing[place];
        switch (id)
        {
            case R.END_USER_REQ:
                {
                    if (me == null)
                        ranked[sn] = me = new Ranked { Sn = sn };
                    me.Name = msg.pop_string();
                    me.Points += msg.pop_int32();
                    me.Kills += msg.pop_int32();
                    me.Lv = msg.pop_int32();
                    me.Games++;
                    Say("rank: result of " + sn + " " + me.Name + ", points " + me.Points);
                }
                break;
            case R.MY_RANK_REQ:
                link.Send(Pk(id, place));
                break;
            case R.RANK_LIST_REQ:
            case R.RANK_NEAR_LIST_REQ:
                {
                    // The top list is places 0..9; the near list is the ten places above the
                    // player, nearest first (the top ten, tenth first, for a player in the top
                    // eleven), as CRankTitle numbers its rows.
                    List<Ranked> rows = standing.Take(10).ToList();
                    if (id == R.RANK_NEAR_LIST_REQ)
                    {
                        int end = Math.Max(place, 10);
                        rows = standing.Skip(end - 10).Take(10).Reverse().ToList();
                    }
                    List<object> f = new List<object> { (byte)(me == null ? 0 : 1) };
                    if (me != null)
                    {
                        f.Add(place);
                        f.AddRange(Row(me));
                    }
                    f.Add(rows.Count);
                    foreach (Ranked r in rows)
                        f.AddRange(Row(r));
                    link.Send(Pk(id, f.ToArray()));
                }
                break;
            case R.REWARD_REQ:
                {
                    // No result, no reward; a reward is given once.
                    if (me == null || !rewarded.Add(sn))
                    {
                        link.Send(Pk(id, (byte)0));
                        break;
                    }
                    int rank = place + 1;
                    int gold = Math.Max(10, 110 - 10 * rank);
                    link.Send(Pk(id, (byte)1, rank, gold * 2, gold));
                }
                break;
            case R.SAVE_USER_REQ:
                {
                    int[] kept = new int[10];
                    kept[0] = sn;
                    for (int i = 1; i < 10; i++)
                        kept[i] = msg.pop_int32();
                    int code;
                    do code = random.Next(100000, 1000000); while (saves.ContainsKey(code));
                    saves[code] = kept;
                    Say("rank: saved " + sn + " as " + code);
                    link.Send(Pk(id, code));
                }
                break;
            case R.COUPON_REQ:
                link.Send(Pk(id, (byte)(coupons.Add(sn) ? 1 : 0)));
                break;
        }
    }
}
