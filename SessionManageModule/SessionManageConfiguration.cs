/*
 * Holds session settings; the user panel stays disabled unless set.
 */
namespace SessionManageModule
{
    public class SessionManageConfiguration
    {
        public bool EnableUserPanel = false;
    }
}
