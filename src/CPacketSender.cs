/*
 * The game's requests to the game server, one method per request: each pushes its arguments in
 * order under the protocol id its name gives and sends it on CMainTitle.current's link (nothing is
 * sent when there is no game link, as in the lobby).
 */
using FreeNet;
using UnityEngine;
using LineCrushGameServer;

public static class CPacketSender
{
    /// <summary>The client's program version, which the game server compares.</summary>
    public const int PROGRAM_VER = 1;

    /// <summary>
    /// Gives null when CMainTitle.current is null, and then Send drops the packet without any
    /// error; a manager that exists but is not connected also drops it inside its own send.
    /// </summary>
    public static CNetworkManager network_manager
    {
        get { return CMainTitle.current != null ? CMainTitle.current.network_manager : null; }
    }

    static CPacket Create(PROTOCOL id)
    {
        return CPacket.create((short)id);
    }

    static void Send(CPacket msg)
    {
        if (network_manager != null)
            network_manager.send(msg);
    }

    /// <summary>
    /// Builds a packet with the protocol id followed by exactly one int, so every request below
    /// that goes through here carries a single int field.
    /// </summary>
    static void SendInt(PROTOCOL id, int value)
    {
        CPacket msg = Create(id);
        msg.push(value);
        Send(msg);
    }

    public static void PROGRAM_VER_REQ_SEND() { SendInt(PROTOCOL.PROGRAM_VER_REQ, PROGRAM_VER); }
    public static void ROOM_CONNECT_REQ_SEND(int room) { SendInt(PROTOCOL.ROOM_CONNECT_REQ, room); }
    public static void LEVEL_UP_REQ_SEND(int level) { SendInt(PROTOCOL.LEVEL_UP_REQ, level); }
    public static void USERINFO_REQ_SEND(int sn) { SendInt(PROTOCOL.USERINFO_REQ, sn); }
    public static void ATTACKSTART_REQ_SEND(int targetsn) { SendInt(PROTOCOL.ATTACKSTART_REQ, targetsn); }
    public static void SETHP_REQ_SEND(int targetsn) { SendInt(PROTOCOL.SETHP_REQ, targetsn); }
    public static void SETHP_SKILL_REQ_SEND(int targetsn) { SendInt(PROTOCOL.SETHP_SKILL_REQ, targetsn); }
    public static void SETHP_ME_REQ_SEND(int attackersn) { SendInt(PROTOCOL.SETHP_ME_REQ, attackersn); }
    public static void HPUP_REQ_REQ_SEND(int value) { SendInt(PROTOCOL.HPUP_REQ_REQ, value); }
    public static void SELF_HPDOWN_REQ_SEND(int sn) { SendInt(PROTOCOL.SELF_HPDOWN_REQ, sn); }
    public static void CREATEOBJ_REQ_SEND(int kind) { SendInt(PROTOCOL.CREATEOBJ_REQ, kind); }
    /// <summary>
    /// These two requests carry only the protocol id, with no fields after it.
    /// </summary>
    public static void GAMETIME_REQ_SEND() { Send(Create(PROTOCOL.GAMETIME_REQ)); }
    public static void EXIT_GAME_REQ_SEND() { Send(Create(PROTOCOL.EXIT_GAME_REQ)); }

    /// <summary>
    /// The name goes in before the level; the fields are written in push order, so this order must
    /// match what the server reads.
    /// </summary>
    public static void ID_CHANGE_REQ_SEND(string name, int level)
    {
        CPacket msg = Create(PROTOCOL.ID_CHANGE_REQ);
        msg.push(name);
        msg.push(level);
        Send(msg);
    }

    /// <summary>
    /// Always pushes exactly six ints, state[0] to state[5]: entries past index 5 are ignored, and
    /// an array shorter than six throws before anything is sent.
    /// </summary>
    public static void STATE_CHANGE_REQ_SEND(int[] state)
    {
        CPacket msg = Create(PROTOCOL.STATE_CHANGE_REQ);
        for (int i = 0; i < 6; i++)
            msg.push(state[i]);
        Send(msg);
    }

    /// <summary>
    /// Only the x and z of the position are sent, as floats after the serial; the y value never
    /// leaves the client.
    /// </summary>
    public static void MOVING_USER_REQ_SEND(int sn, Vector3 pos)
    {
        CPacket msg = Create(PROTOCOL.MOVING_USER_REQ);
        msg.push(sn);
        msg.push(pos.x);
        msg.push(pos.z);
        Send(msg);
    }

    /// <summary>
    /// The animation goes out as a single byte, so values above 255 cannot be expressed.
    /// </summary>
    public static void ANIMSEND_REQ_SEND(byte anim)
    {
        CPacket msg = Create(PROTOCOL.ANIMSEND_REQ);
        msg.push(anim);
        Send(msg);
    }

    /// <summary>
    /// Two single-byte fields, equip point first and then item index.
    /// </summary>
    public static void ITEM_EQUIP_REQ(byte equipPoint, byte itemIndex)
    {
        CPacket msg = Create(PROTOCOL.ITEM_EQUIP_REQ);
        msg.push(equipPoint);
        msg.push(itemIndex);
        Send(msg);
    }

    public static void CHAT_MSG_REQ_SEND(string chat)
    {
        CPacket msg = Create(PROTOCOL.CHAT_MSG_REQ);
        msg.push(chat);
        Send(msg);
    }
}
