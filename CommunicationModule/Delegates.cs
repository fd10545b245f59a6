/*
 * Holds one process-wide multicast delegate of handlers that receive each completed StateObject.
 * Handlers are appended under GlobalLocker, and CompletelyReceiveData calls them all in the order
 * they were registered. It does nothing if none were added.
 */
using System;

namespace CommunicationModule
{
    public class Delegates
    {
        public delegate void CompletelyReceiveDataDelegate(StateObject state);

        internal static CompletelyReceiveDataDelegate GlobalCompletelyReceiveDataDelegates;

        internal static System.Object GlobalLocker = new object();

        public static void AppendGlobalCompletelyReceiveDataHandler(CompletelyReceiveDataDelegate completelyReceiveDataDelegate)
        {
            lock (GlobalLocker)
            {
                if (GlobalCompletelyReceiveDataDelegates == null)
                {
                    GlobalCompletelyReceiveDataDelegates = completelyReceiveDataDelegate;
                }
                else
                {
                    // Combining builds a new multicast delegate, so the lock stops two concurrent
                    // appends from losing one handler.
                    GlobalCompletelyReceiveDataDelegates = GlobalCompletelyReceiveDataDelegates + completelyReceiveDataDelegate;
                }
            }
        }

        public static void CompletelyReceiveData(StateObject state)
        {
            if (GlobalCompletelyReceiveDataDelegates != null)
            {
                GlobalCompletelyReceiveDataDelegates(state);
            }
        }
    }
}
