namespace SystemConfigurationModule
{
    /// <summary>
    /// 系统配置项类型
    /// </summary>
    public enum ItemType { Undefine, AutoRun, Service };

    /// <summary>
    /// 配置项接口
    /// </summary>
    public interface IItem
    {
        /// <summary>
        /// 获取配置项类型的属性
        /// </summary>
        ItemType ItemType { get; }
    }
}
