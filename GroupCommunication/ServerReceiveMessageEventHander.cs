/*
 * Delegate signature for handlers receiving ServerReceiveMessageEventArgs with message name, bytes
 * and parsed fields.
 */
using GroupCommunication.EventArgsLib;

namespace GroupCommunication
{
    public delegate void ServerReceiveMessageEventHander(object sender, ServerReceiveMessageEventArgs e);
}
