/*
 * Runs a WQL query and hands back its result collection for callers to iterate. It is the single
 * entry point all WMI reads in the project go through.
 */
using System;
using System.Management;

namespace GetHostInfo
{
    class WMIPicker
    {
        /// <summary>
        /// A null scope uses the searcher's default scope on the local machine. Any exception while
        /// building or running the query returns null, which some callers check and others leave to
        /// their own catch.
        /// </summary>
        public static ManagementObjectCollection GetQueryCollection(string statement, ManagementScope scope)
        {
            ManagementObjectCollection queryCollection = null;
            try
            {
                var objectQuery = new ObjectQuery(statement);
                ManagementObjectSearcher moSearcher = null;

                if (scope != null)
                {
                    moSearcher = new ManagementObjectSearcher(scope, objectQuery);
                }
                else
                {
                    moSearcher = new ManagementObjectSearcher(objectQuery);
                }

                // The searcher is disposed as soon as Get returns. The caller owns the returned
                // collection and disposes it when it is done.
                using (moSearcher)
                {
                    queryCollection = moSearcher.Get();
                }
            }
            catch (Exception)
            {
            }

            return queryCollection;
        }
    }
}
