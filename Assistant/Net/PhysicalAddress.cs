using System.Text.RegularExpressions;

namespace Assistant.Net
{
    public class PhysicalAddress
    {
        /// <summary>
        /// Whether mac is written as six hexadecimal pairs joined by ':', e.g. "00:1A:2B:3C:4D:5E".
        /// </summary>
        public static bool ValidPhysicalAddress(string mac)
        {
            // Hyphen-separated forms such as "00-1A-2B-3C-4D-5E", and null, give false.
            return mac != null && Regex.IsMatch(mac, "^[0-9A-Fa-f]{2}(:[0-9A-Fa-f]{2}){5}$");
        }
    }
}
