/*
 * Delegate signature for handlers receiving ClientConnectedEventArgs with an endpoint and
 * connection time.
 */
using GroupCommunication.EventArgsLib;

namespace GroupCommunication
{
    public delegate void ClientConnectedEventArgsHandler(object sender, ClientConnectedEventArgs e);
}
