/*
 * Delegate signature for handlers receiving ClientCutConnectionEventArgs with an endpoint, cut
 * time and reason.
 */
using GroupCommunication.EventArgsLib;

namespace GroupCommunication
{
    public delegate void ClientCutConnectionEventHAndler(object sender, ClientCutConnectionEventArgs e);
}
