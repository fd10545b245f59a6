namespace SystemConfigurationModule.配置项.接口
{
    /// <summary>
    /// 配置执行结果返回值接口
    /// </summary>
    public interface IResult
    {
        /// <summary>
        /// 返回配置真正执行结果的属性
        /// </summary>
        object State { get; }

        /// <summary>
        /// 返回配置执行结果进行成功是还是不成功的属性
        /// </summary>
        bool Success { get; }
    }
}
