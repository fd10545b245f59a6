namespace SessionManageModule
{
    //用户数据（SessionData表的一行）
    public class UserData
    {
        private string _userName;
        private string _password;
        private string _description;
        private string _subjection;
        private string _lastName;
        private string _firstName;
        private bool _isAdmin;

        public string UserName
        {
            get { return this._userName; }
        }

        public string Password
        {
            get { return this._password; }
        }

        public string Description
        {
            get { return this._description; }
        }

        public string Subjection
        {
            get { return this._subjection; }
        }

        public string LastName
        {
            get { return this._lastName; }
        }

        public string FirstName
        {
            get { return this._firstName; }
        }

        public bool IsAdmin
        {
            get { return this._isAdmin; }
        }

        /// <summary>
        /// Leaves LastName and FirstName as empty strings and IsAdmin as false, so this overload
        /// never yields null for those three.
        /// </summary>
        public UserData(string strUserName, string strPassword, string strDescription, string strSubjection)
            : this(strUserName, strPassword, strDescription, strSubjection, string.Empty, string.Empty, false)
        {
        }

        public UserData(string strUserName, string strPassword, string strDescription, string strSubjection,
            string strLastName, string strFirstName, bool isAdmin)
        {
            // No property has a setter, so these values are fixed for the object's lifetime. Null
            // arguments are stored as given, not replaced.
            this._userName = strUserName;
            this._password = strPassword;
            this._description = strDescription;
            this._subjection = strSubjection;
            this._lastName = strLastName;
            this._firstName = strFirstName;
            this._isAdmin = isAdmin;
        }
    }
}
