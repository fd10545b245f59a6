/*
 * Two-state broadcast status plus the kinds of broadcast request.
 */
namespace PririVio {
    enum BroadcastStatus {
        Idle = 0,
        Active = 1,
    }

    enum BroadcastType {
        /// <summary>
        /// Unknown is zero, so an unset BroadcastType field reads as Unknown.
        /// </summary>
        Unknown = 0,
        Broadcast = 1,
        SpecifyTerminalBroadcast = 2,  			// 指定终端发送
        UserBroadcast = 3,						// 适配器发送
        UserSpecifyUserBroadcast = 4			// 适配器指定用户发送
    }
}
