/*
 * The client link to one server (the game server the player chose, or the rank server) over TCP.
 * Addresses come from network.cfg beside the assembly, or from the file named by NETWORK_CFG.
 * A background thread connects and reads [int16 length][body] frames; it only queues. Update, on
 * the main thread, hands the queue to message_receiver: on_connected, on_recv(CPacket) per packet
 * in order, and on_Disconnected when the link drops or cannot be made. A deliberate Disconnect
 * (scene end, pause) drops what is queued and delivers nothing more.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using FreeNet;
using UnityEngine;

public class CNetworkManager : MonoBehaviour
{
    public MonoBehaviour message_receiver;

    TcpClient client;
    bool connected;
    int session;
    readonly Queue<object> events = new Queue<object>();

    public void connect()
    {
        Open("game" + SecurityPlayerPrefs.GetInt("svid", 0));
    }

    public void connectRankServer()
    {
        Open("rank");
    }

    public bool is_connected()
    {
        return connected;
    }

    public void send(CPacket msg)
    {
        if (!connected)
            return;
        try
        {
            byte[] bytes = msg.to_bytes();
            client.GetStream().Write(bytes, 0, bytes.Length);
        }
        catch (Exception) { }
    }

    public void Disconnect()
    {
        lock (events)
        {
            session++;
            events.Clear();
        }
        connected = false;
        if (client != null)
            client.Close();
        client = null;
    }

    void Open(string key)
    {
        Disconnect();
        TcpClient c = client = new TcpClient();
        int id = session;
        new Thread(() => Run(c, id, key)) { IsBackground = true }.Start();
    }

    void Run(TcpClient c, int id, string key)
    {
        try
        {
            string[] addr = Address(key).Split(':');
            c.Connect(addr[0], int.Parse(addr[1]));
            Push(id, "on_connected");
            NetworkStream stream = c.GetStream();
            byte[] head = new byte[2];
            while (true)
            {
                Read(stream, head);
                byte[] body = new byte[BitConverter.ToUInt16(head, 0)];
                Read(stream, body);
                Push(id, CPacket.from_body(body));
            }
        }
        catch (Exception) { }
        Push(id, "on_Disconnected");
    }

    static void Read(NetworkStream stream, byte[] buffer)
    {
        for (int n = 0; n < buffer.Length; )
        {
            int r = stream.Read(buffer, n, buffer.Length - n);
            if (r <= 0)
                throw new IOException("closed");
            n += r;
        }
    }

    static string Address(string key)
    {
        string path = Environment.GetEnvironmentVariable("NETWORK_CFG");
        if (string.IsNullOrEmpty(path))
            path = Path.Combine(Path.GetDirectoryName(typeof(CNetworkManager).Assembly.Location), "network.cfg");
        foreach (string line in File.ReadAllLines(path))
        {
            string[] kv = line.Split('=');
            if (kv.Length == 2 && kv[0].Trim() == key)
                return kv[1].Trim();
        }
        throw new InvalidDataException("no address " + key);
    }

    void Push(int id, object e)
    {
        lock (events)
        {
            if (id == session)
                events.Enqueue(e);
        }
    }

    void Update()
    {
        while (true)
        {
            object e;
            lock (events)
            {
                if (events.Count == 0)
                    return;
                e = events.Dequeue();
            }
            if (e is CPacket)
            {
                message_receiver.SendMessage("on_recv", e);
            }
            else
            {
                connected = (string)e == "on_connected";
                message_receiver.SendMessage((string)e);
            }
        }
    }

    void OnDestroy()
    {
        Disconnect();
    }
}
