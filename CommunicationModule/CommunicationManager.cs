/*
 * Listens for TCP connections on every local interface at the given port, accepting them
 * asynchronously one at a time. Each client's bytes are read in small chunks into its own
 * StateObject. When a read finds nothing more waiting, the collected bytes go to the handlers
 * registered through Delegates. Init must be called to start, and each accept callback starts the
 * next accept.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using LogHelper;

namespace CommunicationModule
{
    public class CommunicationManager
    {
        const int _MaxBackLog = 1000;
        int _port;

        public CommunicationManager(int port)
        {
            _port = port;
        }

        public bool Init()
        {
            bool bRet = false;
            try
            {
                TcpListener listener = new TcpListener(IPAddress.Any, _port);
                listener.Start(_MaxBackLog);
                // The listener is passed as the async state so OnConnect can end this accept and
                // start the next one.
                listener.BeginAcceptTcpClient(OnConnect, listener);
                bRet = true;
            }
            catch (System.Exception e)
            {
                Logger.WriteErrorLog(e);
            }
            return bRet;
        }

        private void OnConnect(IAsyncResult ar)
        {
            TcpListener listener = (TcpListener)ar.AsyncState;
            try
            {
                try
                {
                    TcpClient client = listener.EndAcceptTcpClient(ar);
                    NetworkStream networkStream = client.GetStream();
                    if (networkStream.CanRead)
                    {
                        StateObject stateObject = new StateObject();
                        stateObject.client = client;
                        networkStream.BeginRead(stateObject.buffer, 0, stateObject.buffer.Length, OnReadData, stateObject);
                    }
                }
                catch (System.Exception e)
                {
                    Logger.WriteErrorLog(e);
                }
                // This sits outside the inner try, so a failure with one client still leaves the
                // server accepting new connections.
                listener.BeginAcceptTcpClient(OnConnect, listener);
            }
            catch (System.Exception e)
            {
                Logger.WriteErrorLog(e);
            }
        }

        private void OnReadData(IAsyncResult ar)
        {
            StateObject stateObject = ar.AsyncState as StateObject;
            try
            {
                NetworkStream networkStream = stateObject.client.GetStream();
                int readBytes = networkStream.EndRead(ar);
                // A full read appends the whole buffer. A shorter read is trimmed first: for
                // example, 4 bytes read into the 10-byte buffer appends only those 4, not 6 stale
                // bytes.
                if (readBytes == stateObject.buffer.Length)
                {
                    stateObject.data.AddRange(stateObject.buffer);
                }
                else
                {
                    byte[] tempBuffer = new byte[readBytes];
                    Array.Copy(stateObject.buffer, tempBuffer, readBytes);
                    stateObject.data.AddRange(tempBuffer);
                }

                // Reusing the same buffer is fine here because its contents were already copied
                // into data above.
                if (networkStream.DataAvailable)
                {
                    networkStream.BeginRead(stateObject.buffer, 0, stateObject.buffer.Length, OnReadData, stateObject);
                }
                else
                {
                    Delegates.CompletelyReceiveData(stateObject);
                }
            }
            catch (System.Exception e)
            {
                Logger.WriteErrorLog(e);
                // A failed read closes this client, and its partial data is never dispatched.
                stateObject.client.Close();
            }
        }
    }
}
