/*
 * Delegate signature for handlers receiving ClientReceiveMesageEventArgs with message name, bytes
 * and parsed fields.
 */
using GroupCommunication.EventArgsLib;

namespace GroupCommunication
{
    public delegate void ClientReceiveMessageHander(object sender, ClientReceiveMesageEventArgs e);
}
