/*
 * Packet ids of the two servers. The game server's (LineCrushGameServer) are read by CMainTitle
 * and sent by CPacketSender; the rank server's (GameServer) are sent and read by CRankTitle.
 * A request and its reply share one id.
 */
namespace LineCrushGameServer
{
    public enum PROTOCOL : short
    {
        PROGRAM_VER_REQ = 1,
        ROOM_CONNECT_REQ,
        ROOM_CONNECT_OK,
        ROOM_CONNECT_OTHER,
        ROOM_EXIT_OTHER,
        ID_CHANGE_REQ,
        USERID_REQ,
        STATE_CHANGE_REQ,
        LEVEL_UP_REQ,
        USERINFO_REQ,
        MOVING_USER_REQ,
        MOVING_USER_ARRAY_REQ,
        ATTACKSTART_REQ,
        ANIMSEND_REQ,
        SETHP_REQ,
        SETHP_SKILL_REQ,
        SETHP_RIGHT_REQ,
        SETHP_ME_REQ,
        SETHP_ARRAY_REQ,
        HPUP_REQ,
        HPUP_REQ_REQ,
        SELF_HPDOWN_REQ,
        CREATEOBJ_REQ,
        OBJECT_DIE_REQ,
        ITEM_EQUIP_REQ,
        ITEM_EQUIP_ALL_REQ,
        CHAT_MSG_REQ,
        GAMETIME_REQ,
        USEROBJ_OUT_REQ,
        RANK_LIST_REQ,
        RANK_ME_REQ,
        SERVER_MSG_REQ,
        EXIT_GAME_REQ,
    }
}

namespace GameServer
{
    public enum PROTOCOL : short
    {
        FIRST_SN_REQ = 1,
        END_USER_REQ,
        MY_RANK_REQ,
        RANK_LIST_REQ,
        RANK_NEAR_LIST_REQ,
        REWARD_REQ,
        SAVE_USER_REQ,
        LOAD_USER_REQ,
        COUPON_REQ,
        SN_USER_BAN,
        PING_REQ,
    }
}
