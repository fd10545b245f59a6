/*
 * Delegate signature for handlers receiving LoseConnectFalseEventArgs with an endpoint and lose
 * time.
 */
using GroupCommunication.EventArgsLib;

namespace GroupCommunication
{
    public delegate void ClientConnectionFalseHandler(object sender, LoseConnectFalseEventArgs e);
}
