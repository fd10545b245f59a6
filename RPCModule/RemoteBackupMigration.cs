/*
 * Exposes a .NET Remoting object (MarshalByRefObject) that passes migration, backup and restore
 * requests to whatever handlers the hosting process has subscribed. Each Start method calls its On
 * method. That method invokes the matching event and returns the handler's result, or false when
 * no handler is attached. Returning null from InitializeLifetimeService gives the object an
 * unlimited lease.
 */
using System;

namespace RPCModule
{
    public class RemoteBackupMigration:MarshalByRefObject
    {
        public delegate bool Migration(string srcDrive, string dstDrive);
        public event Migration MigrationEvent;
        bool OnMigration(string srcDrive, string dstDrive) 
        {
            bool res = false;
            if (MigrationEvent!= null)
            {
                // If several handlers are subscribed, every one of them runs, but only the last
                // handler's return value is kept.
                res = MigrationEvent(srcDrive, dstDrive);
            }
            return res;
        }

        public delegate bool Backup(string dstPersonalDrive, string dstBackupPath);
        public event Backup BackupEvent;
        public bool OnBackup(string dstPersonalDrive, string dstBackupPath) 
        {
            bool res = false;
            if (BackupEvent != null)
            {
                res = BackupEvent(dstPersonalDrive, dstBackupPath);
            }
            return res;
        }

        public delegate bool Restore(string dstPersonalDrive, string srcBackupPath);
        public event Restore RestorepEvent;
        public bool OnRestorep(string dstPersonalDrive,string srcBackupPath )
        {
            bool res = false;
            if (RestorepEvent != null)
            {
                res = RestorepEvent(dstPersonalDrive, srcBackupPath);
            }
            return res;
        }

        public override object InitializeLifetimeService()
        {
            return null;
        }

        /// <summary>
        /// These are the entry points for remote callers. OnMigration is private, so a caller can
        /// start a migration only through StartMigration.
        /// </summary>
        public bool StartMigration(string srcDrive,string dstDrive) 
        {
            return OnMigration(srcDrive, dstDrive);
        }
        public bool StartBackup(string dstPersonalDrive, string dstBackupPath) 
        {
            return OnBackup(dstPersonalDrive, dstBackupPath);
        }
        public bool StartRestore(string dstPersonalDrive,string srcBackupPath) 
        {
            return OnRestorep(dstPersonalDrive, srcBackupPath);
        }
    }
}
