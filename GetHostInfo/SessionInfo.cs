/*
 * Counts terminal service sessions through WMI for the given scope, with a null scope meaning
 * local. It returns 0 when the query fails, returns nothing, or the value cannot be parsed.
 */
using System;
using System.Management;

namespace GetHostInfo
{
    [Serializable]
    public class SessionInfo
    {
        public static int GetTotalSessions(ManagementScope scope)
        {
            var sessions = 0;
            try
            {
                var queryCollection = WMIPicker.GetQueryCollection("SELECT * FROM Win32_TerminalService", scope);
                if (queryCollection != null)
                {
                    foreach (ManagementObject manage in queryCollection)
                    {
                        if (manage["TotalSessions"] != null)
                        {
                            // One is subtracted from the reported total, so a TotalSessions of 3
                            // yields 2. If several rows exist, the last one wins.
                            sessions = int.Parse(manage["TotalSessions"].ToString()) - 1;
                        }
                        manage.Dispose();
                    }
                    queryCollection.Dispose();
                }
            }
            catch (Exception)
            {
            }
            return sessions;
        }
    }
}
