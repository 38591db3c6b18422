public static partial class NetCode
{
    /// <summary>
    /// Relay codes run from 0x1 to 0x22 with no gaps. Zero is not a member, so a
    /// default-initialised value matches no name.
    /// </summary>
    public enum CMD_RELAY
    {
        //Master  
        RELAY_ROOM_PLY_INFO = 0x1,
        RELAY_ROOM_HOST_INFO = 0x2,
        RELAY_ROOM_NEW_FACTION = 0x3,
        RELAY_ROOM_NEW_STATUS = 0x4,
        RELAY_ROOM_NEW_MAPID = 0x5,
        //Game
        RELAY_GAME_NEW_PLAYER = 0x6,
        /// <summary>
        /// Game codes continue the same sequence from 0x6 instead of restarting, so room and game
        /// messages share one number space.
        /// </summary>
        RELAY_GAME_MOVE_UPDATE = 0x7,
        RELAY_GAME_MOVE_STOP = 0x8,
        RELAY_GAME_JUMP_START = 0x9,
        RELAY_GAME_JUMP_END = 0xa,
        RELAY_GAME_TELEPORT = 0xb,
        RELAY_GAME_THROW_BOMB = 0xc,
        RELAY_GAME_BOMB_STATE = 0xd,
        RELAY_GAME_MAKE_DMG = 0xe,
        RELAY_GAME_CHANGE_WPN = 0xf,

        RELAY_GAME_START_FIRE = 0x10,
        RELAY_GAME_STOP_FIRE = 0x11,
        RELAY_GAME_PLAYER_HURT = 0x12,
        RELAY_GAME_PLAYER_RESPAWN = 0x13,

        RELAY_GAME_DROP_WEAPON = 0x14,
        RELAY_GAME_PICK_WEAPON = 0x15,
        RELAY_GAME_RELOAD_START = 0x16,
        //Game:charge
        RELAY_ASSAULT_START = 0x17,
        //Game:lieren feibiao,jianshe,fanhui
        RELAY_HIT_BACK = 0x18,
        RELAY_GAME_PLAY_FIRE_AUDIO = 0x19,
        /*添加判断跑动状态*/
        RELAY_GAME_RUN_START = 0x1a,
        RELAY_GAME_RUN_STOP = 0x1b,
        /*添加判断状态处理空中摔落状态 */
        RELAY_GAME_GROUNDED = 0x1c,
        RELAY_GAME_FIX_POS = 0x1d,
        RELAY_GAME_FIRE = 0x1e,
        RELAY_GAME_EXPLOSION = 0x1f,
        RELAY_GAME_PLY_DEAD = 0x20,
        /// <summary>
        /// This member (0x21) is separate from RELAY_GAME_PLAYER_RESPAWN (0x13); the two names
        /// carry different numbers.
        /// </summary>
        RELAY_GAME_PLY_RESPAWN = 0x21,
        /// <summary>
        /// New codes go after 0x22 so that existing numbers stay unchanged.
        /// </summary>
        RELAY_GAME_PLY_JOINED = 0x22,
    }
}
