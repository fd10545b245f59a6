/*
 * Moves every user's desktop folder between the system per-user Desktop folders and a custom root
 * folder on another drive, and backs those folders up to, or restores them from, a
 * password-protected zip. The chosen drive is stored as one value under a fixed HKLM key, and Init
 * reloads it when the object is constructed; an empty drive means the system default location.
 * While a custom drive is active, a stub file in the custom root is held open in _stubFileStream.
 * Personal folders are created for local and remote-domain users at startup and whenever the
 * session manager raises its add-user events.
 */
namespace HServer
{
    using Assistant;
    using Assistant.IO;
    using Assistant.Security;
    using Microsoft.Win32;
    using SessionManageModule;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;

    /// <summary>
    /// Most members read _CurrentDesktopDrive: CurrentDesktopFolder, the backup path map and the
    /// add-user handlers. Migration rewrites it before any files are copied.
    /// </summary>
    public class WellKnownFolderManager
    {
        // 目录名称设置成常量，保证这边在目录设置或迁移还原需要的时候，不会因为出现框架调整系统常量
        // 导致这里获取不到正确的目录路径
        private const string _DesktopFolderName = @"Desktop";
        private const string _UsersFolderName = @"Users";
        private const string _CustomDesktopRootFolderName = @"HClient Desktop";
        // 为了确保Users(个人桌面目录)不为空，在特殊情况下动态的创建一个桩文件在该目录下，确保系统启动的时候，UserContext计算
        // 个人桌面路径时，不会因为目录为空被移除，导致显示为default的问题
        private const string _stubFileName = "don't delete me";
        /// <summary>
        /// Paths are built as this value + @"\" + folder, so for "D:" the custom root is D:\HClient
        /// Desktop. An empty value selects the system desktops.
        /// </summary>
        private string _CurrentDesktopDrive = string.Empty;
        private MainManager _mainManage;
        /// <summary>
        /// Opened by Init or by migration to a custom drive, reopened on each change of drive, and
        /// closed when migrating back to the default.
        /// </summary>
        private FileStream _stubFileStream;
        /// <summary>
        /// Serialises every close and reopen of _stubFileStream.
        /// </summary>
        private object _studFileLock = new object();
        private const string _BackupZipPassword = "<backup-zip-password>";
        /// <summary>
        /// The handlers are attached before Init runs. Until Init loads the drive from the registry
        /// they see an empty drive and create nothing.
        /// </summary>
        public WellKnownFolderManager(MainManager mainManager)
        {
            _mainManage = mainManager;
            _mainManage.SessionManageObject.AddUserEvent += OnAddUser;
            _mainManage.SessionManageObject.AddRemoteDomainUserEvent += OnAddRemoteDomainUser;
            Init();
        }

        public string CurrentDesktopDrive
        {
            get { return _CurrentDesktopDrive; }
        }

        public string CurrentDesktopFolder
        {
            // Example: with no custom drive and SystemDrive "C:", this yields C:\Users; with drive
            // "D:" it yields D:\HClient Desktop.
            get
            {
                string path = string.Empty;
                if (string.IsNullOrEmpty(_CurrentDesktopDrive))
                {
                    path = Path.Combine(Environment.GetEnvironmentVariable("SystemDrive") + @"\", _UsersFolderName);
                }
                else
                {
                    path = Path.Combine(_CurrentDesktopDrive + @"\", _CustomDesktopRootFolderName);
                }
                return path;
            }
        }

        /// <summary>
        /// With no drive in the registry, Init only clears the drive. Otherwise it ensures the
        /// custom root and its stub exist, creates a folder for each known local and remote-domain
        /// user, and then opens the stub.
        /// </summary>
        public void Init()
        {
            _CurrentDesktopDrive = GetMigrationDriveInReg();
            if (!string.IsNullOrEmpty(_CurrentDesktopDrive))
            {
                string currentDesktopRootPath = CurrentDesktopFolder + @"\";
                // 在桌面根目录下创建桩文件防止系统移除个人桌面
                AccessControl.CreatePersonalRootFolder(currentDesktopRootPath, _stubFileName);

                var localUsers = _mainManage.SessionManageObject.GetSessionDatas();
                if (null != localUsers)
                {
                    foreach (KeyValuePair<ServerUser, SessionData> kv in localUsers)
                    {
                        ServerUser user = kv.Key;
                        AccessControl.CreatePersonalFolder(currentDesktopRootPath + user.UserName, user.UserName);
                    }
                }

                var remoteDomainUsers = _mainManage.SessionManageObject.GetRemoteDomainUsers();
                var domainName = _mainManage.SessionManageObject.DomainName;
                if (null != remoteDomainUsers)
                {
                    foreach (var u in remoteDomainUsers)
                    {
                        AccessControl.CreatePersonalFolder(currentDesktopRootPath + u + "." + domainName, domainName + @"\" + u);
                    }
                }

                lock (_studFileLock)
                {
                    string stubFilePath = Path.Combine(_CurrentDesktopDrive + @"\", _CustomDesktopRootFolderName, _stubFileName);
                    // FileMode.Open needs the stub to exist already, so this step comes after
                    // CreatePersonalRootFolder. There is no try here, so a failure here propagates
                    // out of Init and the constructor.
                    _stubFileStream = new FileStream(stubFilePath, FileMode.Open);
                }
            }
        }

        public bool Restore(string src)
        {
            return Restore(src, CurrentDesktopDrive);
        }

        /// <summary>
        /// Returns false without touching the disk when the source or the drive is empty or the zip
        /// file is absent. The one-argument overload passes CurrentDesktopDrive, so with the
        /// default location it always returns false.
        /// </summary>
        public bool Restore(string src, string dstDrive)
        {
            bool ret = false;
            if (!string.IsNullOrEmpty(src) && !string.IsNullOrEmpty(dstDrive) 
                && System.IO.File.Exists(src))
            {
                string customRootDesktopFolder = Path.Combine(dstDrive + @"\", _CustomDesktopRootFolderName);
                if (!Directory.Exists(customRootDesktopFolder))
                {
                    // The extraction target dstDrive\HClient Desktop is created first if it is
                    // missing.
                    Directory.CreateDirectory(customRootDesktopFolder);
                }
                ret = SharpZip.ExtractZipFile(src, _BackupZipPassword, customRootDesktopFolder);
            }
            return ret;
        }

        public bool Backup(string dst)
        {
            var path = GetLocalAndDomainUserDesktopFolderPath();
            return Backup(dst, path);
        }

        /// <summary>
        /// The incoming map is user key to folder path. It is inverted so that folder paths become
        /// keys, and two users sharing one folder would make Add throw.
        /// </summary>
        public bool Backup(string dst, Dictionary<string, string> dic)
        {
            bool ret = false;
            if (!string.IsNullOrEmpty(dst) && null != dic)
            {
                Dictionary<string, string> backPathMap = new Dictionary<string, string>();
                foreach (var p in dic)
                {
                    backPathMap.Add(p.Value, p.Key);
                }
                ret = SharpZip.CreateZip(dst, _BackupZipPassword, backPathMap);
            }
            return ret;
        }

        /// <summary>
        /// An empty dstDrive means a return to the system desktops. The move flag chooses between
        /// moving and copying the files.
        /// </summary>
        public bool SetMigrationDrive(string dstDrive, bool move)
        {
            var srcPath = GetLocalAndDomainUserDesktopFolderPath();
            return Migration(dstDrive, srcPath, move, string.IsNullOrEmpty(dstDrive));
        }

        /// <summary>
        /// Proceeds only in default mode, or for an existing dstDrive with a non-null map;
        /// otherwise it returns false with no state changed. The drive, stub and registry are
        /// switched first, then each user's folder is copied. It returns true even when individual
        /// copies fail.
        /// </summary>
        private bool Migration(string dstDrive, Dictionary<string, string> dic, bool move, bool bDefault)
        {
            bool ret = false;
            Dictionary<string, string> defaultDstPath = new Dictionary<string, string>();
            if (bDefault || (!string.IsNullOrEmpty(dstDrive) && Directory.Exists(dstDrive) && null != dic))
            {
                if (bDefault)
                {
                    // Clearing the drive first means CurrentDesktopFolder and the add-user
                    // handlers target the system desktops from here on.
                    _CurrentDesktopDrive = string.Empty;
                    lock (_studFileLock)
                    {
                        try
                        {
                            if (null != _stubFileStream)
                            {
                                _stubFileStream.Close();
                            }
                        }
                        catch (Exception)
                        { }
                    }

                    // 迁移到系统桌面，获取桌面用户列表
                    defaultDstPath = GetLocalAndDomainUserDefaultDesktopFolderPath();
                }
                else
                {
                    // Set before CreatePersonalRootFolder, because CurrentDesktopFolder is derived
                    // from this field.
                    _CurrentDesktopDrive = dstDrive;
                    // 在桌面根目录下创建桩文件防止系统移除个人桌面
                    AccessControl.CreatePersonalRootFolder(CurrentDesktopFolder, _stubFileName);
                    lock (_studFileLock)
                    {
                        try
                        {
                            if (null != _stubFileStream)
                            {
                                _stubFileStream.Close();
                            }
                            string stubFilePath = Path.Combine(_CurrentDesktopDrive + @"\", _CustomDesktopRootFolderName, _stubFileName);
                            _stubFileStream = new FileStream(stubFilePath, FileMode.Open);
                        }
                        catch (Exception)
                        { }
                    }
                }

                // The registry is written before any files move, so a restart part-way through
                // reloads the new drive.
                SetMigrationDriveInReg(_CurrentDesktopDrive);
                foreach (var p in dic)
                {
                    string dstPath = string.Empty;
                    if (bDefault)
                    {
                        // A user with no default Desktop entry leaves dstPath null, and that user
                        // is skipped.
                        defaultDstPath.TryGetValue(p.Key, out dstPath);
                    }
                    else
                    {
                        dstPath = Path.Combine(dstDrive + @"\", _CustomDesktopRootFolderName, p.Key);
                    }
                    if (!string.IsNullOrEmpty(dstPath))
                    {
                        // Example: "alice.corp" splits into two parts and becomes "corp\alice". A
                        // key without a dot, or with two or more dots, is passed unchanged.
                        string[] userDomainNames = p.Key.Split(new string[] { "." }, StringSplitOptions.RemoveEmptyEntries);

                        // "UserName.DomainName" ---> "DomainName\\UserName"
                        string name = p.Key;
                        if (userDomainNames.Length == 2)
                        {
                            name = userDomainNames[1] + @"\" + userDomainNames[0];
                        }
                        
                        Migration(p.Value, dstPath, move, name);
                    }
                }
                ret = true;
            }
            return ret;
        }

        /// <summary>
        /// First creates the destination folder with that user's permissions, then copies into it.
        /// Any exception yields false, and the outer Migration ignores that result.
        /// </summary>
        private bool Migration(string src, string dst, bool move, string user)
        {
            bool ret = false;
            try
            {
                AccessControl.CreatePersonalFolder(dst, user);
                ret = CopyFiles(src, dst, move);
            }
            catch (System.Exception)
            { }
            return ret;
        }

        private bool SetMigrationDriveInReg(string dstDrive)
        {
            bool ret = false;
            try
            {
                bool bDelete = false;
                if (string.IsNullOrEmpty(dstDrive))
                {
                    bDelete = true;
                }

                // The 64-bit registry view gives the same key whether the process runs as 32-bit
                // or 64-bit.
                RegistryKey hklm = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64);
                RegistryKey folderPathKey = hklm.CreateSubKey(@"SOFTWARE\Lansavel\CustomWellKnownFolderPath");
                if (null != folderPathKey)
                {                   
                    // Path
                    if (bDelete)
                    {
                        // An empty drive removes the value, and throwOnMissingValue false makes a
                        // missing value a no-op. GetMigrationDriveInReg then reads empty, which
                        // means the default location.
                        folderPathKey.DeleteValue(_DesktopFolderName, false);
                    }
                    else
                    {
                        folderPathKey.SetValue(_DesktopFolderName, dstDrive);
                    }
                    folderPathKey.Close();
                }
                hklm.Close();
            }
            catch (System.Exception)
            { }
            return ret;
        }

        /// <summary>
        /// A missing key or value, or any exception, yields an empty string and so the default
        /// location.
        /// </summary>
        private string GetMigrationDriveInReg()
        {
            string ret = string.Empty;
            try
            {
                RegistryKey hklm = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64);
                RegistryKey folderPathKey = hklm.OpenSubKey(@"SOFTWARE\Lansavel\CustomWellKnownFolderPath", false);
                if (null != folderPathKey)
                {
                    ret = folderPathKey.GetValue(_DesktopFolderName, string.Empty).ToString();
                    folderPathKey.Close();
                }
                hklm.Close();
            }
            catch (System.Exception)
            { }
            return ret;
        }

        /// <summary>
        /// Copies or moves the tree recursively. The result is true when src equals dst or when src
        /// exists and was walked, and false when src is missing or listing it throws.
        /// </summary>
        private bool CopyFiles(string src, string dst, bool move)
        {
            bool ret = false;
            try
            {
                // 拷贝文件源目录和目标目录相同，无拷贝
                if (src == dst)
                {
                    return true;
                }

                if (Directory.Exists(src))
                {
                    // 文件
                    string[] files = Directory.GetFiles(src);
                    foreach (string file in files)
                    {
                        // Per-file errors are swallowed, so a file that already exists at the
                        // destination is skipped, because CopyTo does not overwrite.
                        FileInfo fi = new FileInfo(file);
                        try
                        {
                            // 目标路径文件名
                            string dstPath = Path.Combine(dst + @"\", fi.Name);
                            // 移动
                            if (move)
                            {
                                try
                                {
                                    fi.MoveTo(dstPath);
                                }
                                catch (System.Exception)
                                {
                                    // 考虑失败后再次进行拷贝操作，保证桌面迁移成功
                                    fi.CopyTo(dstPath);
                                }
                            }
                            else
                            {
                                fi.CopyTo(dstPath);
                            }
                        }
                        catch (System.Exception)
                        { }
                    }

                    // 文件夹
                    var dirs = Directory.GetDirectories(src);
                    foreach (var d in dirs)
                    {
                        // The subfolder keeps its own name: for "C:\Users\alice\Desktop\Docs" the
                        // last segment "Docs" is used.
                        var arr = d.Split(new string[] { "\\" }, StringSplitOptions.RemoveEmptyEntries);
                        string dstPath = Path.Combine(dst + @"\", arr.Last());
                        if (!Directory.Exists(dstPath))
                        {
                            Directory.CreateDirectory(dstPath);
                        }
                        CopyFiles(d, dstPath, move);
                        if (move)
                        {
                            // 删除旧目录
                            try
                            {
                                // Directory.Delete without recursion removes the source folder
                                // only if the recursive move emptied it; anything left behind
                                // stays.
                                Directory.Delete(d);
                            }
                            catch (System.Exception)
                            { }
                        }
                    }
                    // Set even when some files or subfolders failed, since their errors were
                    // swallowed above.
                    ret = true;
                }
            }
            catch (System.Exception)
            { }
            return ret;
        }

        /// <summary>
        /// Maps each user key (a local UserName, or "user.domain" for a remote-domain user) to that
        /// user's current desktop folder. With the default location, the map comes from the session
        /// manager.
        /// </summary>
        private Dictionary<string, string> GetLocalAndDomainUserDesktopFolderPath()
        {
            Dictionary<string, string> userFolderDic = new Dictionary<string, string>();
            if (string.IsNullOrEmpty(_CurrentDesktopDrive))
            {
                userFolderDic = _mainManage.SessionManageObject.GetLocalAndDomainUserFolderPath(_DesktopFolderName);
            }
            else
            {
                // 当前在自定义目录下
                // 本地用户
                var localUsers = _mainManage.SessionManageObject.GetSessionDatas();
                if (null != localUsers)
                {
                    foreach (KeyValuePair<ServerUser, SessionData> kv in localUsers)
                    {
                        string fullPath = Path.Combine(_CurrentDesktopDrive + @"\", _CustomDesktopRootFolderName, kv.Key.UserName);
                        // Dictionary.Add throws if two sessions report the same UserName.
                        userFolderDic.Add(kv.Key.UserName, fullPath);
                    }
                }

                // 域用户
                var remoteDomainUsers = _mainManage.SessionManageObject.GetRemoteDomainUsers();
                var domainName = _mainManage.SessionManageObject.DomainName;
                if (null != remoteDomainUsers)
                {
                    foreach (var u in remoteDomainUsers)
                    {
                        string fullPath = Path.Combine(_CurrentDesktopDrive + @"\", _CustomDesktopRootFolderName, u + "." + domainName);
                        userFolderDic.Add(u + "." + domainName, fullPath);
                    }
                }
                
            }
            return userFolderDic;
        }

        private Dictionary<string, string> GetLocalAndDomainUserDefaultDesktopFolderPath()
        {
            return _mainManage.SessionManageObject.
                GetLocalAndDomainUserFolderPath(_DesktopFolderName);
        }

        /// <summary>
        /// Folders are created for new users only while a custom drive is active; the system
        /// location is left to the session manager.
        /// </summary>
        void OnAddUser(SessionData sessionData)
        {
            if (null != sessionData)
            {
                if (!string.IsNullOrEmpty(_CurrentDesktopDrive))
                {
                    // The literal "HClient Desktop" must stay equal to
                    // _CustomDesktopRootFolderName so that these folders land under
                    // CurrentDesktopFolder.
                    AccessControl.CreatePersonalFolder(_CurrentDesktopDrive + @"\" + @"HClient Desktop\" + sessionData.User.UserName, sessionData.User.UserName);
                }
            }
        }

        void OnAddRemoteDomainUser(string domainName, string userName)
        {
            if (!string.IsNullOrEmpty(domainName) && !string.IsNullOrEmpty(userName))
            {
                if (!string.IsNullOrEmpty(_CurrentDesktopDrive))
                {
                    AccessControl.CreatePersonalFolder(_CurrentDesktopDrive + @"\" + @"HClient Desktop\" + userName + "." + domainName, domainName + @"\" + userName);
                }
            }
        }
    }
}
