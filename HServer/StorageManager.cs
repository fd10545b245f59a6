/*
 * Keeps the lists of drive roots used for per-user personal areas and for shared areas, mirrors
 * them as value names under a machine-wide registry key, and prepares per-user folders with access
 * rules. The constructor subscribes to the session module's new-user events, then runs Init, which
 * reads fixed non-system drives and replays both registry lists through the two setters. The
 * setters diff a requested list against the current one and pass the differences to the Add and
 * Delete methods. Those methods update the list, the registry and, for personal drives, an open
 * stub-file handle. Migration, Backup and Restore work on the per-user folders under a drive's
 * personal root.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Assistant;
using Assistant.IO;
using Assistant.Security;
using Microsoft.Win32;
using SessionManageModule;

namespace HServer
{
    public class StorageManager
    {
        #region 变量

        /// <summary>
        /// Drive roots such as "D:" that hold a personal area. The new-user handlers loop over it
        /// to create folders.
        /// </summary>
        List<string> _personalDrivers;

        List<string> _sharedDrivers;

        List<string> _allDrivers;

        readonly MainManager _mainManage;

        const string personalFolderName = @"HClient personal";

        /// <summary>
        /// Name of the stub file kept in each personal root. AddPersonalDrivers opens it and keeps
        /// it open while the drive stays listed.
        /// </summary>
        const string stubFileName = @"don't delete me";

        /// <summary>
        /// Open stub-file handles keyed by drive root. An entry exists only while the drive is
        /// listed and the open succeeded. DeletePersonalDrivers closes the handle and drops the
        /// entry.
        /// </summary>
        readonly Dictionary<string, FileStream> _personalDriverSutbFileStream; 

        /// <summary>
        /// Archive password used by Backup when zipping and by Restore when extracting, so an
        /// archive made by one opens with the other.
        /// </summary>
        const string _BackupZipPassword = "BACKUP_ZIP_PASSWORD";
        #endregion

        /// <summary>
        /// The getter hands out the live list, so the Add and Delete methods change state by
        /// mutating it directly. The setter stores a copy and turns null into an empty list.
        /// </summary>
        public List<string> PersonalDrivers
        {
            get { return _personalDrivers; }
            set
            {
                if (value != null)
                {
                    _personalDrivers = new List<string>(value);
                }
                else
                {
                    _personalDrivers = new List<string>();
                }
            }
        }

        public List<string> SharedDrivers
        {
            get { return _sharedDrivers; }
            set
            {
                if (value != null)
                {
                    _sharedDrivers = new List<string>(value);
                }
                else
                {
                    _sharedDrivers = new List<string>();
                }
            }
        }

        public List<string> AllDrivers
        {
            get { return _allDrivers; }
            set
            {
                if (value != null)
                {
                    _allDrivers = new List<string>(value);
                }
                else
                {
                    _allDrivers = new List<string>();
                }
            }
        }

        public StorageManager(MainManager mainManage)
        {
            this._personalDrivers = new List<string>();
            this._sharedDrivers = new List<string>();
            this._allDrivers = new List<string>();
            this._personalDriverSutbFileStream = new Dictionary<string, FileStream>();

            this._mainManage = mainManage;
            //注册添加新用户的事件
            this._mainManage.SessionManageObject.AddUserEvent += OnAddUser;
            this._mainManage.SessionManageObject.AddRemoteDomainUserEvent += OnAddRemoteDomainUser;
            // Runs after both subscriptions, so users added from now on get folders on every
            // personal drive, while existing users get theirs through SetPersonalDrivers here.
            Init();
        }

        /// <summary>
        /// Always returns true, because the setters swallow their own failures.
        /// </summary>
        public bool Init()
        {
            AllDrivers = GetAllDrivers();
            // PersonalDrivers and SharedDrivers are still empty at construction, so every drive
            // read from the registry counts as newly added and goes through the Add methods.
            SetPersonalDrivers(GetPersonalDriversInRegistry());
            SetSharedlDrivers(GetSharedDriversInRegistry());

            return true;
        }

        /// <summary>
        /// Prepares folders on every requested drive, not just the new ones, then applies the
        /// difference to the stored list and the registry. Returns true only when at least one
        /// drive was added or removed. Null input, identical input or an exception gives false.
        /// </summary>
        public bool SetPersonalDrivers(List<string> drivers)
        {
            bool isSucc = false;
            try
            {
                if (drivers == null)
                {
                    return isSucc;
                }
                //设置文件夹及子文件夹访问权限
                foreach (var person in drivers)
                {
                    var personalFolderPath = person + @"\" + personalFolderName + @"\";
                    // Creates the personal root and its stub file before any user folder goes
                    // under it.
                    AccessControl.CreatePersonalRootFolder(personalFolderPath, StorageManager.stubFileName);
                    
                    //变量本地用户
                    var users = _mainManage.SessionManageObject.GetSessionDatas();
                    if (users != null)
                    {
                        foreach (var user in users)
                        {
                            var userName = user.Key.UserName;
                            // Each local session user gets a folder named by account and granted
                            // to that account.
                            AccessControl.CreatePersonalFolder(personalFolderPath+userName, userName);
                        }
                    }
                    //变量域用户
                    var domainUsers =_mainManage.SessionManageObject.GetRemoteDomainUsers();
                    var domainName = _mainManage.SessionManageObject.DomainName;
                    if (domainUsers != null)
                    {
                        foreach (var domainUser in domainUsers)
                        {
                            // Domain users get a folder named user.domain, so alice in CORP gives
                            // "alice.CORP", granted to the account CORP\alice.
                            AccessControl.CreatePersonalFolder(personalFolderPath + domainUser + "." + domainName, domainName + "\\" + domainUser);
                        }
                    }

                    //设置文件夹图标
                    Folder.SetFolderIcon(personalFolderPath,
                        System.Environment.CurrentDirectory + @"\ico\" + @"folder ico.icl", 0);
                }

                //计算本次新增的个人区盘符和删除的个人区盘符
                var deleteDrivers = new List<string>();
                // Diff against the current list: current [D:, E:] and request [E:, F:] give
                // addDrivers [F:] and deleteDrivers [D:].
                var addDrivers = new List<string>();
                foreach (var newDrive in drivers)
                {
                    if (!this.PersonalDrivers.Contains(newDrive))
                    {
                        addDrivers.Add(newDrive);
                    }
                }
                foreach (var perDrive in this.PersonalDrivers)
                {
                    if (!drivers.Contains(perDrive))
                    {
                        deleteDrivers.Add(perDrive);
                    }
                }

                //更新个人区配置信息
                if (addDrivers.Count > 0 || deleteDrivers.Count > 0) // 当输入完全一样时 不变动
                {
                    // The add pass writes the whole current list to the registry, including drives
                    // about to be removed, so the delete pass that follows is what clears those
                    // values.
                    this.AddPersonalDrivers(addDrivers);
                    this.DeletePersonalDrivers(deleteDrivers);
                    isSucc = true;
                }
            }
            catch
            {
                
            }

            return isSucc;
        }

        /// <summary>
        /// Uses the same diff as SetPersonalDrivers but prepares no folders. Returns true only when
        /// the shared list actually changed, and false for null input, identical input or an
        /// exception.
        /// </summary>
        public bool SetSharedlDrivers(List<string> drivers)
        {
            bool isSuccess = false;
            try
            {
                if (drivers == null)
                {
                    return isSuccess;
                }

                //计算本次新增的共享区盘符和删除的共享区盘符
                var deleteDrivers = new List<string>();
                var addDrivers = new List<string>();
                foreach (var newDrive in drivers)
                {
                    if (!this.SharedDrivers.Contains(newDrive))
                    {
                        addDrivers.Add(newDrive);
                    }
                }
                foreach (var perDrive in this.SharedDrivers)
                {
                    if (!drivers.Contains(perDrive))
                    {
                        deleteDrivers.Add(perDrive);
                    }
                }

                //更新共享区配置信息
                if (addDrivers.Count > 0 || deleteDrivers.Count > 0) // 当输入完全一样时 不变动
                {
                    this.AddSharedDrivers(addDrivers);
                    this.DeleteSharedDrivers(deleteDrivers);
                    isSuccess = true;
                }
            }
            catch
            {
               
            }

            return isSuccess;
        }

        #region 添加

        /// <summary>
        /// Appends drives not already listed and opens each drive's stub file once, then writes
        /// every current personal drive to the registry. Null input does nothing.
        /// </summary>
        public void AddPersonalDrivers(List<string> drivers)
        {
            if (drivers == null)
            {
                return;
            }

            try
            {
                foreach (var drive in drivers)
                {
                    if (!this.PersonalDrivers.Contains(drive))
                    {
                        this.PersonalDrivers.Add(drive);
                    }
                    if (!_personalDriverSutbFileStream.ContainsKey(drive))
                    {
                        try
                        {
                            // FileStream(path, FileMode.Open) asks for read/write access and
                            // shares only reading, so while this handle lives other processes
                            // cannot delete or write the stub. If the stub is missing, the drive
                            // stays listed without a handle.
                            var stream =
                                new FileStream(Path.Combine(drive + @"\", personalFolderName, stubFileName),
                                    FileMode.Open);
                            _personalDriverSutbFileStream.Add(drive, stream);
                        }
                        catch (Exception){}
                    }
                }

                // Writes the full list, not only the additions, so existing values are simply set
                // again.
                AddPersonalDriversInRegistry(this.PersonalDrivers);
            }
            catch
            {
                
            }
        }

        /// <summary>
        /// Removes each given drive from the list, closes and forgets its stub handle, then deletes
        /// only those drives' registry values.
        /// </summary>
        public void DeletePersonalDrivers(List<string> drivers)
        {
            if (drivers == null)
            {
                return;
            }

            try
            {
                foreach (var drive in drivers)
                {
                    this.PersonalDrivers.Remove(drive);
                    FileStream stream;
                    if(_personalDriverSutbFileStream.TryGetValue(drive, out stream))
                    {
                        try
                        {
                            stream.Close();
                        }
                        catch (Exception) { }
                        _personalDriverSutbFileStream.Remove(drive);
                    }
                }
                
                DeletePersonalDriversInRegistry(drivers);
            }
            catch
            {
                
            }
        }

        public void AddSharedDrivers(List<string> drivers)
        {
            if (drivers == null)
            {
                return;
            }

            try
            {
                foreach (var drive in drivers)
                {
                    if (!this.SharedDrivers.Contains(drive))
                    {
                        this.SharedDrivers.Add(drive);
                    }
                }
                
                // As with personal drives, the whole shared list is written back.
                AddSharedDriversInRegistry(this.SharedDrivers);
            }
            catch
            {
                
            }
        }

        public void DeleteSharedDrivers(List<string> drivers)
        {
            if (drivers == null)
            {
                return;
            }

            try
            {
                foreach (var drive in drivers)
                {
                    this.SharedDrivers.Remove(drive);
                }

                // Only the drives passed in lose their registry values.
                DeleteSharedDriversInRegistry(drivers);
            }
            catch
            {
                
            }
        }
        #endregion

        public bool Migration(string srdDrive, string dstDrive)//source person driver ,target persondrive
        {
            var sourceDirs = GetLocalAndDomainUserPersonalFolderPath(srdDrive);

            foreach (var pair in sourceDirs)
            {
                // The literal root folder name here matches personalFolderName.
                var dst = dstDrive + @"\HClient personal\" + pair.Key;
                var spilt = pair.Key.Split(new string[] { "." }, StringSplitOptions.RemoveEmptyEntries);
                var user = string.Empty;
                //如果是本地用户
                if (spilt.Length == 1)
                {
                    user = spilt[0];
                }
                else if (spilt.Length == 2)
                {
                    user = spilt[1] + @"\" + spilt[0];
                }
                if (!string.IsNullOrEmpty(user))
                {
                    Migration(pair.Value, dst, true, user);
                }
            }
            
            return true;
        }

        /// <summary>
        /// 备份个人区（含域和本地用户）到指定路径
        /// </summary>
        /// <param name="dstPersonalDrive">待备份的个人区盘符</param>
        /// <param name="dstBackupPath">备份存储目录</param>
        /// <returns></returns>
        public bool Backup(string dstPersonalDrive, string dstBackupPath)//backup user personaldrive
        {
            // The map lists folders for every known user, whether or not each folder exists on
            // that drive.
            var sourceDirs = GetLocalAndDomainUserPersonalFolderPath(dstPersonalDrive);
            return Backup(dstBackupPath, sourceDirs);
        }

        /// <summary>
        /// 从指定目录还原个人区备份至指定盘符处
        /// </summary>
        /// <param name="dstPersonalDrive">待还原到的个人区盘符</param>
        /// <param name="srcBackupPath">备份目录</param>
        /// <returns></returns>
        public bool Restore(string dstPersonalDrive, string srcBackupPath)
        {
            bool isSuccess = false;
            // The backup must be an existing file. A missing archive path or drive gives false
            // without touching the disk.
            if (string.IsNullOrEmpty(srcBackupPath) || string.IsNullOrEmpty(dstPersonalDrive) || !System.IO.File.Exists(srcBackupPath))
            {
                return isSuccess;
            }

            var destPath = Path.Combine(new string[] { dstPersonalDrive + @"\", personalFolderName });
            if (!Directory.Exists(destPath))
            {
                // The extraction target is the drive's personal root, created if needed.
                Directory.CreateDirectory(destPath);
            }
            isSuccess = SharpZip.ExtractZipFile(srcBackupPath, _BackupZipPassword, destPath);
            if (isSuccess)
            {
                // After a successful extraction, each top-level folder is granted to the account
                // its name encodes, using the same one-or-two-part rule as Migration. Folders with
                // other name shapes are left as extracted.
                var filedirs = Directory.GetDirectories(destPath);
                foreach (var filedir in filedirs)
                {
                    var spilt = Path.GetFileName(filedir).Split(new string[] { "." }, StringSplitOptions.RemoveEmptyEntries);
                    //如果是本地用户
                    if (spilt.Length == 1)
                    {
                        AccessControl.CreatePersonalFolder(filedir, spilt[0]);
                    }
                    else if (spilt.Length == 2)
                    {
                        AccessControl.CreatePersonalFolder(filedir, spilt[1] + @"\" + spilt[0]);
                    }
                }
            }
            return isSuccess;
        }

        /// <summary>
        /// Creates the destination folder for the user before copying, then returns the CopyFiles
        /// result. Any exception gives false.
        /// </summary>
        bool Migration(string src, string dst, bool move, string user)
        {
            bool isSuccess = false;

            try
            {
                AccessControl.CreatePersonalFolder(dst, user);
                isSuccess = CopyFiles(src, dst, move);
            }
            catch (Exception)
            {
                
            }
            
            return isSuccess;
        }

        /// <summary>
        /// Recursively copies or moves the contents of src into dst. Returns true at once when src
        /// and dst are the same string, false when src is missing, and otherwise true once the walk
        /// finishes. Failures on single files are skipped, so true does not mean every file
        /// arrived.
        /// </summary>
        bool CopyFiles(string src, string dst, bool move)
        {
            bool isSuccess = false;
            try
            {
                if (src == dst)
                {
                    return true;
                }
                if (Directory.Exists(src))
                {
                    var files = Directory.GetFiles(src);
                    foreach (var file in files)
                    {
                        var fileInfo = new FileInfo(file);
                        try
                        {
                            var dstFile = Path.Combine(dst + @"\", fileInfo.Name);
                            if (move)
                            {
                                try
                                {
                                    // If the move throws, a copy is tried, which leaves the source
                                    // file in place. CopyTo without overwrite throws when dstFile
                                    // already exists, and that file is then skipped.
                                    fileInfo.MoveTo(dstFile);
                                }
                                catch (Exception)
                                {
                                    fileInfo.CopyTo(dstFile);
                                }
                            }
                            else
                            {
                                fileInfo.CopyTo(dstFile);
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }
                    //迁移文件夹
                    var dirs = Directory.GetDirectories(src);
                    foreach (var dir in dirs)
                    {
                        // The last path segment is the subfolder name, so D:\a\b gives b.
                        var srcDirs = dir.Split(new[] { "\\" }, StringSplitOptions.RemoveEmptyEntries);
                        var dstNewPath = Path.Combine(dst + @"\", srcDirs.Last());
                        if (!Directory.Exists(dstNewPath))
                        {
                            Directory.CreateDirectory(dstNewPath);
                        }
                        CopyFiles(dir, dstNewPath, move);
                        //迁移时删除空目录
                        if (move)
                        {
                            try
                            {
                                // A non-recursive Delete succeeds only if the moves emptied the
                                // folder. A folder with leftovers stays, and the error is ignored.
                                Directory.Delete(dir);
                            }
                            catch (Exception)
                            {
                            }
                        }
                    }

                    isSuccess = true;
                }
            }
            catch (Exception)
            {
                
            }
            return isSuccess;
        }

        /// <summary>
        /// Returns false for an empty dst or a null map. Inverts the map so the zip helper receives
        /// the folder path as key and the folder name as value.
        /// </summary>
        bool Backup(string dst, Dictionary<string, string> dic)//backup absolutePath
        {
            var isSuccess = false;
            if (string.IsNullOrEmpty(dst) || dic == null)
            {
                return isSuccess;
            }

            var src = new Dictionary<string, string>();
            foreach (var pair in dic)
            {
                src.Add(pair.Value, pair.Key);
            }

            isSuccess = SharpZip.CreateZip(dst, _BackupZipPassword, src);
            return isSuccess;
        }

        /// <summary>
        /// Maps each folder name to its full path under the drive's personal root, for every
        /// session user and every remote domain user. For example, D: and alice give alice -&gt;
        /// D:\&lt;personal root&gt;\alice. Paths are built whether or not the folders exist.
        /// </summary>
        private Dictionary<string, string> GetLocalAndDomainUserPersonalFolderPath(string drive)
        {
            var dic = new Dictionary<string, string>();
            //变量本地用户
            var users = _mainManage.SessionManageObject.GetSessionDatas();
            if (users != null)
            {
                foreach (var user in users)
                {
                    var userName = user.Key.UserName;
                    var path = Path.Combine(new string[] { drive + @"\", personalFolderName, userName });
                    dic.Add(user.Key.UserName, path);
                }
            }
            //变量域用户
            var domainUsers = _mainManage.SessionManageObject.GetRemoteDomainUsers();
            var domainName = _mainManage.SessionManageObject.DomainName;
            if (domainUsers != null)
            {
                foreach (var domainUser in domainUsers)
                {
                    var path = Path.Combine(new string[] { drive + @"\", personalFolderName, domainUser + "." + domainName });
                    dic.Add(domainUser + "." + domainName, path);
                }
            }

            return dic;
        }

        #region 静态方法
        /// <summary>
        /// 获取所有物理磁盘 不包含系统盘
        /// </summary>
        /// <returns></returns>
        public static List<string> GetAllDrivers()
        {
            var allDriverLetter = new List<string>();
            try
            {
                // Root of the Windows folder, such as "C:\", which is compared with each drive
                // root to leave out the system drive.
                string windowName = Environment.GetFolderPath(Environment.SpecialFolder.Windows); //得到Windows目录的完整路径
                windowName = Path.GetPathRoot(windowName); //得到Windows的根目录
                foreach (var driInfo in DriveInfo.GetDrives())
                {
                    //非系统盘
                    if (driInfo.IsReady && driInfo.DriveType == DriveType.Fixed && driInfo.RootDirectory.ToString() != windowName)
                    {
                        // Keeps only ready fixed drives. Remove(2) trims the root "D:\" to "D:",
                        // the form used in every list and registry value name.
                        allDriverLetter.Add(driInfo.RootDirectory.ToString().Remove(2));
                    }
                }
            }
            catch
            {
            }
            
            return allDriverLetter;
        }

        /// <summary>
        /// Drive roots are the value names of the Personal key, and their data is unused. The
        /// 64-bit view is opened explicitly so a 32-bit process sees the same key. A missing key or
        /// any error gives an empty list.
        /// </summary>
        public static List<string> GetPersonalDriversInRegistry()
        {
            var personalDrivers = new List<string>();
            try
            {
                var localMachine = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64);
                var personalDriver = localMachine.OpenSubKey(@"SOFTWARE\Lansavel\Storage Configuration\Personal");
                if (null != personalDriver)
                {
                    personalDrivers.AddRange(personalDriver.GetValueNames());
                    // Drops the empty name of the default value if the key has one.
                    personalDrivers.Remove("");
                    personalDriver.Close();
                }
                localMachine.Close();
            }
            catch
            {
                
            }
            
            return personalDrivers;
        }

        /// <summary>
        /// Same reading rules as GetPersonalDriversInRegistry, for the Shared key.
        /// </summary>
        public static List<string> GetSharedDriversInRegistry()
        {
            var sharedDrivers = new List<string>();
            try
            {
                var localMachine = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64);
                if (null != localMachine)
                {
                    var sharedDriver = localMachine.OpenSubKey(@"SOFTWARE\Lansavel\Storage Configuration\Shared");
                    if (null != sharedDriver)
                    {
                        sharedDrivers.AddRange(sharedDriver.GetValueNames());
                        sharedDrivers.Remove("");
                        sharedDriver.Close();
                    }

                    localMachine.Close();
                }
            }
            catch
            {
                
            }
            
            return sharedDrivers;
        }

        /// <summary>
        /// CreateSubKey opens or creates the key, and each drive becomes a value name with empty
        /// data. Returns false only when the registry work throws. Null input counts as success.
        /// </summary>
        public static bool AddSharedDriversInRegistry(List<string> drivers)
        {
            if (null == drivers)
            {
                return true;
            }

            try
            {
                var localMachine = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64);
                var sharedDriver = localMachine.CreateSubKey(@"SOFTWARE\Lansavel\Storage Configuration\Shared");
                foreach (var driver in drivers)
                {
                    sharedDriver.SetValue(driver, "");
                }
                sharedDriver.Close();
                localMachine.Close();
            }
            catch
            {
                return false;
            }


            return true;
        }

        /// <summary>
        /// Same as AddSharedDriversInRegistry, for the Personal key.
        /// </summary>
        public static bool AddPersonalDriversInRegistry(List<string> drivers)
        {

            if (null == drivers)
            {
                return true;
            }

            try
            {

                var localMachine = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64);
                var personalDriver = localMachine.CreateSubKey(@"SOFTWARE\Lansavel\Storage Configuration\Personal");
                foreach (var driver in drivers)
                {
                    personalDriver.SetValue(driver, "");
                }
                personalDriver.Close();
                localMachine.Close();
            }
            catch
            {
                return false;
            }


            return true;
        }

        /// <summary>
        /// DeleteValue(name, false) ignores names that are absent. Errors are swallowed, and the
        /// method returns true whatever happens.
        /// </summary>
        public static bool DeleteSharedDriversInRegistry(List<string> drivers)
        {
            if (null == drivers)
            {
                return true;
            }

            try
            {
                var localMachine = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64);
                var sharedDriver = localMachine.OpenSubKey(@"SOFTWARE\Lansavel\Storage Configuration\Shared", true);
                foreach (var driver in drivers)
                {
                    sharedDriver.DeleteValue(driver, false);
                }
                sharedDriver.Close();
                localMachine.Close();
            }
            catch
            {
            }


            return true;
        }

        /// <summary>
        /// Same as DeleteSharedDriversInRegistry, for the Personal key.
        /// </summary>
        public static bool DeletePersonalDriversInRegistry(List<string> drivers)
        {
            if (null == drivers)
            {
                return true;
            }

            try
            {
                var localMachine = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64);
                var personalDriver = localMachine.OpenSubKey(@"SOFTWARE\Lansavel\Storage Configuration\Personal", true);                 
                foreach (var driver in drivers)
                {
                    personalDriver.DeleteValue(driver, false);
                }
                personalDriver.Close();
                localMachine.Close();
            }
            catch
            {
            }


            return true;
        }
        #endregion

        #region 事件
        /// <summary>
        /// Gives a newly added session user a folder on each current personal drive, named and
        /// granted as in SetPersonalDrivers. A null session is ignored.
        /// </summary>
        private void OnAddUser(SessionData sessionData)
        {
            if (sessionData != null)
            {
                foreach (var dirve in _personalDrivers)
                {
                    AccessControl.CreatePersonalFolder(
                        dirve + @"\HClient personal\" + sessionData.User.UserName,
                        sessionData.User.UserName);
                }
            }
        }

        private void OnAddRemoteDomainUser(string domainName, string userName)
        {
            if (!string.IsNullOrEmpty(domainName) && !string.IsNullOrEmpty(userName))
            {
                foreach (var dirve in _personalDrivers)
                {
                    AccessControl.CreatePersonalFolder(
                        dirve + @"\HClient personal\" + userName + "." + domainName,
                        domainName + @"\" + userName);
                }
            }
        }

        #endregion

    }
}
