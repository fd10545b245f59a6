namespace SystemConfigurationModule.配置项
{
    /// <summary>
    /// State stays null unless the two-argument constructor is used; the parameterless one leaves
    /// Success false.
    /// </summary>
    public class Result:接口.IResult
    {
        private object _userStateObject = null;
        private bool _success;

        public object State
        {
            get
            {
                return _userStateObject;
            }
        }

        public bool Success
        {
            get { return _success; }
        }

        public Result()
        { }

        public Result(bool success)
        {
            _success = success;
        }
        public Result(bool success, object stateObject)
            : this(success)
        {
            _userStateObject = stateObject;
        }

    }
}
