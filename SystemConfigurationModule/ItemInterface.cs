namespace SystemConfigurationModule
{ 
    /// <summary>
    /// 安装配置项接口
    /// </summary>
    interface IInstallItem
    {
        /// <summary>
        /// 安装配置
        /// </summary>
        /// <returns>安装配置执行结果</returns>
        配置项.接口.IResult Install();
    }

    /// <summary>
    /// 卸载配置项接口
    /// </summary>
    interface IUninstallItem
    {
        /// <summary>
        /// 卸载配置
        /// </summary>
        /// <returns>卸载配置执行结果</returns>
        配置项.接口.IResult Uninstall();
    }

    /// <summary>
    /// 诊断配置项接口
    /// </summary>
    interface IDiagnosisItem
    {
        /// <summary>
        /// 诊断配置
        /// </summary>
        /// <returns>诊断配置执行结果</returns>
        配置项.接口.IResult Diagnose();
    }
}
