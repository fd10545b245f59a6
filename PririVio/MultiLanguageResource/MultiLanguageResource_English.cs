/*
 * English error-text table with the same 20 entries in the same order as the Chinese one, so one
 * error number picks matching text in both languages.
 */
using System;
using System.Linq;

namespace PririVio.MultiLanguageResource
{
    public class MultiLanguageResource_English
    {
        /// <summary>
        /// Position is the lookup key: entry 0 doubles as the fallback text and entry 1 is success,
        /// and inserting an entry shifts every later number.
        /// </summary>
        static string[] MultiLanguageErrorString = { "Unknown cause of the error.", "success.", "An exception occurred.", "Unknown order.", "Wrong broadcast configuration command.",
                                                       "Wrong stop broadcast command.", "Stop broadcasting failed, the current broadcast session ID does not match.", "Stop broadcasting failed, did not open the radio.", "Wrong control voice command.", "The control sound failed, the channel controlling the broadcast process was empty.",
                                                       "Control sound failed, sending data failed.", "Wrong setting of broadcast parameters command.", "Set broadcast parameters failed, not broadcast.", "Set broadcast parameters failed, the current broadcast session ID does not match.", "Setting broadcast parameters failed, sending data failed.",
                                                       "This user is broadcasting:", "Failed to start broadcast process.",  "Unknown broadcast type.", "Prohibit users from broadcasting.", "Accept the null data."};
        public static string GetMultiLanguageErrorString(uint Index)
        {
            string strResult = "";
            try
            {
                // An index of 20 or more throws IndexOutOfRangeException, which the catch turns
                // into entry 0.
                strResult = MultiLanguageErrorString[Index];
            }
            catch (Exception exp)
            {
                strResult = MultiLanguageErrorString[0];
            }
            return strResult;
        }
    }
}
