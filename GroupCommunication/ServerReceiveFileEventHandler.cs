/*
 * Delegate signature for handlers receiving ServerReceiveFileEventArgs with file name, bytes, time
 * and a check flag.
 */
using GroupCommunication.EventArgsLib;

namespace GroupCommunication
{
    public delegate void ServerReceiveFileEventHandler(object sender, ServerReceiveFileEventArgs e);
}
