// Another player for the game tests: a raw client of the game server (game0) built on FreeNet's CPacket.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using FreeNet;
using Xunit;
using G = LineCrushGameServer.PROTOCOL;

/// <summary>Another player: a raw client of the game server (game0) that joins a room under a name.</summary>
public class Peer : IDisposable
{
    readonly TcpClient tcp = new TcpClient();
    readonly List<byte[]> got = new List<byte[]>();
    public volatile int Sn;

    public Peer(Play play, string name, int level = 1)
    {
        tcp.Connect("127.0.0.1", play.GamePort);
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

    /// <summary>The last packet of that id received, read past its id; null if none.</summary>
    public CPacket Last(G id)
    {
        lock (got)
        {
            byte[] body = got.LastOrDefault(b => (G)BitConverter.ToInt16(b, 0) == id);
            if (body == null)
                return null;
            CPacket p = CPacket.from_body(body);
            p.pop_protocol_id();
            return p;
        }
    }

    public void Dispose()
    {
        tcp.Close();
    }
}
