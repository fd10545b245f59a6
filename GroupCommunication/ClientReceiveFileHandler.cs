/*
 * Delegate signature for handlers receiving ClientReceiveFileEventArgs with file name, bytes and
 * sender details.
 */
using GroupCommunication.EventArgsLib;

namespace GroupCommunication
{
    public delegate void ClientReceiveFileHandler(object sender, ClientReceiveFileEventArgs e);
}
