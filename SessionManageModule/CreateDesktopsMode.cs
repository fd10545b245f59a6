namespace SessionManageModule
{
    //用户名生成方式
    public enum CreateUserNameMode
    {
        Auto,
        Custom
    }

    //密码生成方式
    public enum CreatePasswordMode
    {
        /// <summary>
        /// Auto is 0 in both enums, so it is the default value.
        /// </summary>
        Auto,
        Custom,
        EqualUserName
    }
}
