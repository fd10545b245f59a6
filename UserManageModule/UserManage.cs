/*
 * Keeps an in-memory list of user accounts consistent with the system accounts reached through
 * UserControl and with the stored records in UserDataBsae, and applies batch add, delete and
 * password changes on a background thread. SetGolbalLogs must run before UserManageInit, which
 * hands the log object to UserControl, reconciles the three sources and starts the thread once.
 * RemoteUserFunc only enqueues work into one of three synchronized queues and signals an event.
 * The thread then drains them one item per queue per pass and raises BatchEndEvent after each item
 * it applies. The list is shared between threads and guarded by locking the list instance itself.
 */
using System;
using System.Threading;
using System.Collections;
using System.Runtime.InteropServices;
using System.Collections.Generic;


namespace UserManageModule
{
    public class UserManage
    {
        /// <summary>
        /// Checked only by the batch thread before an add; the accounts UserManageInit creates are
        /// not counted against it.
        /// </summary>
        public readonly int MaxUserCount = 100; 
        private readonly UserDataBsae _userDataBsae;
        private readonly UserControl _userControl;
        private readonly Thread _batchThread;
        /// <summary>
        /// Starts unsignaled, so the batch thread blocks until StartTask signals queued work.
        /// </summary>
        private readonly ManualResetEvent _mreWaitTask=new ManualResetEvent(false);
        /// <summary>
        /// UserManageInit replaces this with a fresh list. Every lock is taken on whatever instance
        /// the field holds at that moment.
        /// </summary>
        private List<UserData> _userDatas;
        /// <summary>
        /// The queues are synchronized because callers enqueue on their own threads while the batch
        /// thread dequeues. Add and edit queues hold UserData objects; the delete queue holds user
        /// names.
        /// </summary>
        private readonly Queue _addRemoteUserQueue;
        private readonly Queue _delRemoteUserQueue;
        private readonly Queue _editRemoteUserQueue;
        private Logs.GlobalLogs globalLogs;
        /// <summary>
        /// Read by the batch thread only after it wakes from the event. If it is parked with the
        /// event reset, clearing this alone does not wake it.
        /// </summary>
        private bool _runThread;
        
        
        public delegate void BatchEnd();

        public UserManage(DataBaseManage.DataBaseInterface dataBaseInterface)
        {
            _userDataBsae=new UserDataBsae(dataBaseInterface);
            _userControl=new UserControl();
            _userDatas=new List<UserData>();
            _addRemoteUserQueue=Queue.Synchronized(new Queue());
            _delRemoteUserQueue=Queue.Synchronized(new Queue());
            _editRemoteUserQueue=Queue.Synchronized(new Queue());
            _runThread = true;
            // Only created here; UserManageInit starts it.
            _batchThread =new Thread(BatchThreadFunction);
        }

        public bool UserManageInit()
        {
           // Passes whatever SetGolbalLogs stored, so null reaches UserControl if that call was
           // not made first.
           _userControl.SetGolbalLogs(globalLogs);
           
            var remoteUserDataList=_userControl.GetRemoteUserInfo();
            var localUserDataList=_userDataBsae.GetAllUserData();
            
            foreach (var userData in localUserDataList)
            {
                // The list being enumerated is not changed here; only the stored copy loses the
                // entry, so the loop below still sees it and must skip it.
                if (userData.UserName == string.Empty || userData.Password==string.Empty)
                {
                    _userDataBsae.RemoveUserData(userData.UserName);
                 
                }
            }
            // A stored record with a name and password but no matching system account is recreated
            // on the system with the stored password.
            foreach (var localUserData in localUserDataList)
            {
                var match = false;
                foreach (var remoteUserData in remoteUserDataList)
                {
                    if (remoteUserData.UserName == localUserData.UserName)
                    {
                        match = true;
                        break;
                    }
                }
                if (match == false && localUserData.UserName != string.Empty && localUserData.Password != string.Empty)
                {
                    // Anything added to the list here is replaced by the reassignment of
                    // _userDatas further down.
                    if(AddRemoteUserData(localUserData))_userDatas.Add(localUserData);
                }
            }
            
            //有账户名不匹配密码的情况,补全密码
            remoteUserDataList.Clear();
            // Read again so accounts created just above are included. A system account with no
            // password gets the stored one, or "" if there is no record with that name.
            remoteUserDataList=_userControl.GetRemoteUserInfo();
            foreach (var remoteUserData in remoteUserDataList)
            {
                if(remoteUserData.Password==null  || remoteUserData.Password==string.Empty)
                {  
                    remoteUserData.Password="";
                    foreach (var localUserData in localUserDataList)
                    {
                        if (localUserData.UserName == remoteUserData.UserName)
                        {
                            remoteUserData.Password = localUserData.Password;
                            break;
                        }
                    }
                }
            }
            //更新
            _userDatas = remoteUserDataList;
            // A system account with no stored record is saved with an empty password. A later
            // password change for it therefore goes through EditRemoteUserData's empty-password
            // branch.
            foreach (var remoteUserData in remoteUserDataList)
            {
                var match = false;
                foreach (var localUserData in localUserDataList)
                {
                    if (remoteUserData.UserName == localUserData.UserName)
                    {
                        match = true;
                        break;
                    }
                }
                if (match == false)
                {
                    var localUserData=new UserData(remoteUserData.UserName,"");
                    _userDataBsae.AddUserData(localUserData);
                }
            }
            
            try
            {
                // A background thread does not keep the process alive. Start throws on a second
                // call, so calling Init again redoes the reconciliation and then returns false.
                _batchThread.IsBackground = true;
                _batchThread.Start();
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        public void UserManageClose()
        {
            _runThread = false;
            try
            {
                // Waits up to 500 ms. A thread parked in WaitOne never sees _runThread, so it
                // reaches Abort; any exception from Join or Abort is swallowed by the catch.
                if (!_batchThread.Join(500))  _batchThread.Abort();
                Console.Out.Write("UserManageClose()\n");
            }
            catch (Exception)
            {
                return;
            }
            Console.Out.Write("UserManageClose()\n");
        }

        public event BatchEnd BatchEndEvent;

        /// <summary>
        /// Runs on the batch thread, once per applied item, not once per RemoteUserFunc call.
        /// </summary>
        private void OnBatchEndEvent()
        {
            if (BatchEndEvent != null)
                BatchEndEvent();
        }

        /// <summary>
        /// Each pass takes at most one item from each queue, in the order add, delete, edit. A
        /// continue skips the rest of that pass, but the event stays set, so the other queues are
        /// served on the next pass.
        /// </summary>
        private void BatchThreadFunction()
        {
            while (_runThread)
            {
                _mreWaitTask.WaitOne();
                // The event is reset only after the queues are found empty; WaitTask looks again
                // after the reset, so a Set arriving between the check and the reset is not lost.
                if (_addRemoteUserQueue.Count == 0 && _delRemoteUserQueue.Count == 0 &&
                    _editRemoteUserQueue.Count == 0) WaitTask();
                else
                {
                    if (_addRemoteUserQueue.Count > 0)                                             //添加
                    {
                        var addData = (UserData) _addRemoteUserQueue.Dequeue();
                        // The item is already dequeued, so once the list holds 100 or more entries
                        // further add requests are dropped with no event raised.
                        if (addData == null || _userDatas.Count>=MaxUserCount) continue;
                        AddRemoteUserData(addData);
                        OnBatchEndEvent();
                    }
                    if (_delRemoteUserQueue.Count > 0)                                            //删除
                    {
                        string delName = (string) _delRemoteUserQueue.Dequeue();
                        if (delName == string.Empty) continue;
                        DelRemoteUserData(delName);
                        OnBatchEndEvent();
                    }
                    if (_editRemoteUserQueue.Count > 0)                                           //修改
                    {
                        var editData = (UserData) _editRemoteUserQueue.Dequeue();
                        if (editData == null) continue; 
                        EditRemoteUserData(editData);
                        OnBatchEndEvent();
                    }
                }
            }
        }
        
        public void SetGolbalLogs(Logs.GlobalLogs g)
        {
            this.globalLogs = g;
        }

        /// <summary>
        /// Returns true as soon as the items are queued, before any work runs. Results are only
        /// visible later through BatchEndEvent and the list.
        /// </summary>
        public bool RemoteUserFunc(BatchOperationEnum boe,List<UserData>userDatas)
        {
            if (userDatas == null || userDatas.Count==0) return false;
            switch (boe)
            {
                case BatchOperationEnum.AddRemoteUser:              //账户批量添加
                    foreach (var userData in userDatas)
                    {
                        _addRemoteUserQueue.Enqueue(userData);
                    }
                    StartTask();			  
                    break;
                case BatchOperationEnum.ChangeRemoteUserPassword:                             //账户批量修改密码
                    foreach (var userData in userDatas)
                    {
                        _editRemoteUserQueue.Enqueue(userData);
                    }
                    StartTask();
                    break;
                case BatchOperationEnum.RemoveRemoteUser:                             //账户批量删除
                    foreach (var userData in userDatas)
                    {
                        _delRemoteUserQueue.Enqueue(userData.UserName);
                    }
                    StartTask();
                    break;
            }
            return true;
        }
        /// <summary>
        /// Returns the live list that the batch thread modifies under lock on this same instance;
        /// callers that enumerate it should take that lock.
        /// </summary>
        public List<UserData> GetAllUserData()
        {
            return _userDatas;
        }

        /// <summary>
        /// Returns the instance held in the list, so changes to it affect the shared state. Returns
        /// null when the name is empty or not found.
        /// </summary>
        public UserData GetUserDataWithName(string strName)
        {
            UserData userData = null;
            GetRemoteUserDataWithName(strName, out userData);
            return userData;
        }
        
        private void StartTask()
        {
            _mreWaitTask.Set();
        }
        
        /// <summary>
        /// Resets first and then checks the queues again. Work enqueued just before the reset
        /// re-signals the event instead of being missed.
        /// </summary>
        private void WaitTask()
        {
            _mreWaitTask.Reset();
            if (_addRemoteUserQueue.Count > 0 || _delRemoteUserQueue.Count > 0 ||
                _editRemoteUserQueue.Count > 0) _mreWaitTask.Set();
        }

        private bool GetRemoteUserDataWithName(string strName,out UserData ud)
        {
            ud = null;
            //本地列表里面没有那就算了
            if (_userDatas == null || strName == string.Empty) return false;
            lock (_userDatas)
            {
                foreach (UserData userData in _userDatas)
                {
                    if (strName == userData.UserName)
                    {
                        ud = userData;
                        break;
                    }
                }
            }
            if(ud==null)return false;
            return true;
        }

        /// <summary>
        /// Order is system account, then stored record, then list. Returns false only for null
        /// input or a name already in the list; it still returns true when UserControl fails to
        /// create the account and nothing is stored.
        /// </summary>
        private bool AddRemoteUserData(UserData userData)
        {
            if (userData == null)return false;
            //系统里面没有才添加
            UserData ud = null;
            if (GetRemoteUserDataWithName(userData.UserName, out ud) == false)
            {
                if (_userControl.AddRemoteUser(userData.UserName, userData.Password))
                {
                    _userDataBsae.AddUserData(userData);
                    lock (_userDatas) _userDatas.Add(userData);
                }
            }
            else
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// The profile path is looked up with the stored password before the account is removed. If
        /// RemoveRemoteUser then fails, the profile is already gone while the record and list entry
        /// remain. Returns true whenever the name was found.
        /// </summary>
        private bool DelRemoteUserData(string strName)
        {
            UserData delUserData = null;
            if (GetRemoteUserDataWithName(strName, out delUserData))
            {
                //先删除帐户配置文件
                DeleteUserProfile(delUserData);
                //再删除帐户
                if (_userControl.RemoveRemoteUser(strName))
                {
                    _userDataBsae.RemoveUserData(strName);
                    //从集合中删除
                    lock (_userDatas)
                    {
                        foreach (UserData userData in _userDatas)
                        {
                            if (strName == userData.UserName)
                            {
                                _userDatas.Remove(userData);
                                break;
                            }
                        }
                    }
                }
            }
            else
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// With a stored password, the change goes through ChangeRemoteUserPassword, which is given
        /// the old password. With an empty stored password it goes through UserSetInfo with the
        /// name passed twice. Either way it returns true once the user is found, even if the change
        /// fails.
        /// </summary>
        private bool EditRemoteUserData(UserData userData)  
        {
            if (userData == null)return false;
            UserData storedUserData = null;
            if (GetRemoteUserDataWithName(userData.UserName, out storedUserData))
            {
                if (storedUserData.Password != string.Empty)                                                 //非空密码的情况
                {
                    //一定要密码和用户名都匹配才更改，这样可以防止别人知道用户名就乱改密码
                     if (_userControl.ChangeRemoteUserPassword(storedUserData.UserName, storedUserData.Password, userData.Password))
                     {
                         _userDataBsae.UpdateUserData(userData);
                         lock (_userDatas)
                         {
                             foreach (UserData data in _userDatas)
                             {
                                 if (storedUserData.UserName == data.UserName)
                                 {
                                     data.Password = userData.Password;
                                     break;
                                 }
                             }
                         }
                     }
                }
                else 
                {
                    //修改空密码
                    if(_userControl.UserSetInfo(storedUserData.UserName, storedUserData.UserName, userData.Password, ""))
                    {
                        _userDataBsae.UpdateUserData(userData);
                        lock (_userDatas)
                        {
                            foreach (UserData data in _userDatas)
                            {
                                if (storedUserData.UserName == data.UserName)
                                {
                                    data.Password = userData.Password;
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns false for null input or when no profile path is found; otherwise it returns
        /// DeleteFile's result, which DelRemoteUserData ignores.
        /// </summary>
        private bool DeleteUserProfile(UserData userData)
        {
            if (userData != null)
            {
                string profilePath=_userControl.GetUserProfilePath(userData.UserName, userData.Password);
                if (profilePath != null)
                {
                   return Assistant.IO.File.DeleteFile(profilePath);    
                }
            }
            else
            {
                return false;
            }
            return false;
        }
    }
}
