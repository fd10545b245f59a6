/*
 * A plain holder for four drive-related strings, with no behavior.
 */
namespace ValraNia
{
    /// <summary>
    /// 个人驱动器信息类
    /// </summary>
    class PersonalDriverData
    {
        public string driver;
        public string srcDeviceName;
        public string SymLinkTargetDeviceName;
        public string DosDeviceName;
    }
}
