namespace SystemConfigurationModule
{
    /// <summary>
    /// Base for every configuration item; each step it does not override returns a Result with
    /// Success false and a null State, so an unsupported step never reports success.
    /// </summary>
    public abstract class Item : IInstallItem, IUninstallItem, IDiagnosisItem ,IItem
    {
        protected ItemType _type;  //配置项类型

        public ItemType ItemType
        { get { return _type; } }

        public virtual 配置项.接口.IResult Install()
        {
            return new SystemConfigurationModule.配置项.Result();
        }

        public virtual 配置项.接口.IResult Uninstall()
        {
            return new SystemConfigurationModule.配置项.Result();
        }

        public virtual 配置项.接口.IResult Diagnose()
        {
            return new SystemConfigurationModule.配置项.Result();
        }
    }
}
