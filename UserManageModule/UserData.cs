/*
 * Holds one account's name and password together with two flags, logged-in and allocated. Both
 * flags start false and change only through the Update methods or the property setters, and the
 * ToString helpers turn each flag into fixed English display text. UserControl builds instances
 * from enumerated Windows accounts, and UserDataBsae builds them from database rows.
 */
namespace UserManageModule
{
    //数据对象
    public class UserData
    {
        /// <summary>
        /// UserDataBsae uses this value as the key in its WHERE conditions when a record is deleted
        /// or updated.
        /// </summary>
        private string _userName;
        public string UserName
        {
            get
            {
                return _userName;
            }
            set
            {
                _userName = value;
            }
        }

        /// <summary>
        /// UserDataBsae stores this value as a quoted column value.
        /// </summary>
        private string _password;
        public string Password
        {
            get
            {
                return _password;
            }
            set
            {
                _password = value;
            }
        }

        /// <summary>
        /// UserDataBsae neither writes nor reads this value, so it exists only in memory.
        /// </summary>
        private bool _userLoginState;
        public bool UserLoginState
        {
            get
            {
                return _userLoginState;
            }
            set
            {
                _userLoginState = value;
            }
        }

        private bool _userAllocationState;
        public bool UserAllocationState
        {
            get
            {
                return _userAllocationState;
            }
            set
            {
                _userAllocationState = value;
            }
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="strUserName">用户名</param>
        /// <param name="strPassword">密码</param>
        public UserData(string strUserName, string strPassword)
        {
            this.UserName = strUserName;
            this.Password = strPassword;
            // Every new instance starts not logged in and unallocated, including instances loaded
            // from the database.
            this.UserLoginState = false;
            this.UserAllocationState = false;
        }

        /// <summary>
        /// 更新用户使用状态
        /// </summary>
        /// <param name="isLogin">是否登陆</param>
        public void UpdateUserLoginState(bool isLogin)
        {
            this.UserLoginState = isLogin;
        }

        /// <summary>
        /// 更新用户分配状态
        /// </summary>
        /// <param name="isAllocation">是否分配</param>
        public void UpdateUserAllocationState(bool isAllocation)
        {
            this.UserAllocationState = isAllocation;
        }

        /// <summary>
        /// 用户登陆状态转成字符
        /// </summary>
        /// <returns>登陆状态；登陆（Logined），未登陆（Not Logined）</returns>
        public string UserLoginStateToString()
        {
            // true gives "Logined" and false gives "Not Logined"; no other text is produced.
            if (UserLoginState)
            {
                return "Logined";
            }
            return "Not Logined";
        }

        /// <summary>
        /// 用户分配状态转成字符
        /// </summary>
        /// <returns>分配状态；已经分配（Assigned），未分配（Unassigned）</returns>
        public string UserAllocationStateToString()
        {
            // true gives "Assigned" and false gives "Unassigned".
            if (UserAllocationState)
            {
                return "Assigned";
            }
            return "Unassigned";
        }
    }
}
