public static partial class NetCode
{
    /// <summary>
    /// vc指令
    /// </summary>
    public enum CMD_SEND
    {
        
        /// <summary>
        /// Account requests use 0x201 to 0x20d, but 0x203 has no member. Values are explicit, so
        /// reordering these lines does not change them.
        /// </summary>
        USER_LOGIN = 0x201,
        USER_LOGOUT = 0x202,
        USER_FIND_PWD = 0x204,
        USER_GET_PLAYER = 0x205,
        USER_SET_PLY_NAME = 0x206,
        USER_UPD_PLY_ITEM = 0x207,
        USER_QUERY_ITEM_PROP = 0x208,
        USER_UPD_PLY_EQP = 0x209,
        USER_REQUEST_MALL_ITEMS = 0x20a,
        USER_BUY_ITEM = 0x20b,
        USER_SET_PLAYER = 0x20c,
        USER_DEL_ITEM = 0x20d,
        
        
        /// <summary>
        /// Game requests run without gaps from 0x1000 to 0x104f; the numbers must match the
        /// server's, so new codes go at the end.
        /// </summary>
        USER_MASTER_BASE = 0x1000,
        /// <summary>
        /// Each following code is the base plus an offset; for example, USER_REGISTER is 0x1000 +
        /// 2.
        /// </summary>
        USER_HEART_BEAT = 0x1001,
        USER_REGISTER = 0x1002,
        USER_MASTER_LOGIN = 0x1003,
        USER_MASTER_LOGOUT = 0x1004,
        USER_MASTER_PAUSED = 0x1005,
        USER_MASTER_JOIN_ROOM = 0x1006,
        USER_MASTER_QUICK_JOIN_ROOM = 0x1007,
        USER_EXIT_ROOM = 0x1008,
        USER_ENTER_SCENE = 0x1009,
        USER_MOVE_START = 0x100a,
        USER_MOVE_END = 0x100b,
        USER_AIM_ROT = 0x100c,
        USER_ONE_SHOOT = 0x100d,
        USER_BOMB_EXPLODE = 0x100e,
        USER_PLY_RESPAWN = 0x100f,
        USER_USE_BONUSBOX = 0x1010,
        USER_COLLIDE_LANDMINE = 0x1011,
        USER_EQUIP_ITEM = 0x1012,
        USER_CHANGE_AVATAR = 0x1013,
        USER_USE_ACTBAR = 0x1014,
        USER_USE_LANDMINE = 0x1015,
        USER_REQ_SVR_INFO = 0x1016,
        USER_REQ_ROOM_LIST = 0x1017,
        USER_REQ_MY_ITEMS = 0x1018,
        USER_REQ_SHOP = 0x1019,
        USER_REQ_SHOP_BUY = 0x101a,
        USER_ABANDON_ITEMS = 0x101b,
        USER_REQ_IPHONE_STORE = 0x101c,
        USER_REQ_FIND_PASS = 0x101d,
        USER_ISTORE_BUY_OK = 0x101e,
        USER_REQ_TOP10 = 0x101f,
        USER_RANK_PROMO = 0x1020,
        USER_CHAT_MSG = 0x1021,
        USER_MASTER_AUTH = 0x1022,
        USER_MASTER_RELAY = 0x1023,
        USER_MASTER_CREATE_ROOM = 0x1024,
        USER_MASTER_EXIT_ROOM = 0x1025,
        USER_MASTER_KICK_ROOM_PLY = 0x1026,
        USER_SMS_BUY_MONEY = 0x1027,
        /// <summary>
        /// From here most names drop the USER_ prefix, but the sequence carries on at 0x1028.
        /// </summary>
        CHANGE_PASSWORD = 0x1028,
        QUICK_JOIN_ROOM_TEAM = 0x1029,//快速进入战场 团队生存
        QUICK_JOIN_ROOM_DIE = 0x102a,//快速进入战场 死亡竞赛
        USER_MSGBROAD = 0x102b,
        USER_MAINTAIN = 0x102c,//维持三秒不被踢出
        CHECK_CLIENT = 0x102d,//检验客户端合法
		USER_SET_DIRVER = 0x102e,
		USER_SIGN_IN = 0x102f,
		SIGNINS = 0x1030,
        REQ_PARTS = 0x1031,//请求已购买的配件
        REQ_BUY_PART = 0x1032,//请求购买配件
        REQ_USE_PART = 0x1033,//请求使用配件
        REQ_CHANGENAME = 0x1034,//请求名称修改
		REQ_TANK_ATTRIBUTE = 0x1035,//请求属性修改
		/// <summary>
		/// An uppercase X, as in 0X1036, is the same hex literal form as 0x.
		/// </summary>
		TANK_COLLISION = 0X1036,//车辆碰撞
		GOLD_TO_MONEY = 0x1037,//金币兑换战币
		SHOP_BUY_GROUP=0X1038,//组合装
		/// <summary>
		/// The name is spelt with a lowercase l after CREATE_, and references must use that exact
		/// spelling.
		/// </summary>
		CREATE_lEGION = 0x1039,
		GET_LEGION = 0x103a,
		GET_LEGION_LIST = 0x103b,
		GET_LEGION_TOP = 0x103c,
		JOIN_LEGION = 0x103d,
		OUT_LEGION = 0x103e,
		KICK_LEGION = 0x103f,
		DELETE_LEGION = 0X1040,
		APPLY_LEGION = 0x1041,
		GET_TOJOIN_LIST = 0x1042,
		GET_GEREN_TOP = 0x1043,
		GET_GEREN_ZJ = 0x1044,
		CHANGE_BULLET_TYPE = 0x1045,
        ENTER_CHATROOM = 0x1046,
        REQ_PART_ATTRIBUTE = 0x1047,//请求获取配件属性
		REQ_ROOM_INFO=0x1048,//请求etc房间显示信息
		REQ_INFO_ACTIVE=0x1049,//请求etc活动信息
		REQ_INFO_NEWS=0x104a,//请求et研究院新闻
        SWITCHTURRET = 0x104b,//切换炮台
        /// <summary>
        /// These room codes extend the run at 0x104c to 0x104e instead of sitting with the earlier
        /// USER_MASTER_ codes at 0x1003 to 0x1026.
        /// </summary>
        USER_MASTER_ROOM_STAT_CHANGE = 0x104c,
        USER_MASTER_DESTROY_ROOM = 0x104d,//房主离开，销房
        USER_MASTER_REQ_ROOM_LIST = 0x104e,//有人进出，自动请求眼睛房间数据
        /// <summary>
        /// This is the last code at 0x104f; counting from the base 0x1000, the range holds 80
        /// values.
        /// </summary>
        USER_BUY_RELIVE = 0x104f,
    }
}
