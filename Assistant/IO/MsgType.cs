namespace Assistant.IO
{
    /// <summary>
    /// Type of a message written to a SharedFileMapping. The numbers are those of the reader's
    /// ValraNia.MsgType (WhetherAcceptBroadcast = 4, SpecifyUserWhetherAcceptBroadcast = 5,
    /// StopBroadcast = 6).
    /// </summary>
    public enum MsgType
    {
        UserBroadcastAllowUserRefuse = 4,
        UserSpecifyUserBroadcastAllowUserRefuse = 5,
        StopBroadcast = 6
    }
}
