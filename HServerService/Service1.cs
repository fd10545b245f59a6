using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using System.ServiceProcess;
using GetHostInfo;
using HServer;
using HTSVIPConfigMoudle;
using RPCModule;

namespace HServerService
{
    /// <summary>
    /// HServer服务：创建主管理、存储管理和桌面目录管理，并在TCP 8080上发布远程对象
    /// （RemoteHostInfo、RemoteBackupMigration、RemoteTSVIPConfig）。
    /// </summary>
    public class Service1 : ServiceBase
    {
        /// <summary>
        /// Clients reach every published object on this fixed port. If another process holds it,
        /// creating the channel in OnStart throws.
        /// </summary>
        const int _remotingPort = 8080;

        MainManager _mainManager;
        StorageManager _storageManager;
        WellKnownFolderManager _wellKnownFolderManager;

        TcpChannel _tcpChannel;
        RemoteHostInfo _remoteHostInfo;
        RemoteBackupMigration _remoteBackupMigration;
        RemoteTSVIPConfig _remoteTSVIPConfig;

        /// <summary>
        /// Starts as an empty config, so a get before any set still returns an object, never null.
        /// </summary>
        TSVIPConfig _tsVIPConfig = new TSVIPConfig();

        public Service1()
        {
            ServiceName = "HServerService";
        }

        protected override void OnStart(string[] args)
        {
            _mainManager = new MainManager();
            _storageManager = new StorageManager(_mainManager);
            _wellKnownFolderManager = new WellKnownFolderManager(_mainManager);

            _remoteHostInfo = new RemoteHostInfo();
            _remoteBackupMigration = new RemoteBackupMigration();
            _remoteBackupMigration.MigrationEvent += _storageManager.Migration;
            _remoteBackupMigration.BackupEvent += _storageManager.Backup;
            _remoteBackupMigration.RestorepEvent += _storageManager.Restore;
            _remoteTSVIPConfig = new RemoteTSVIPConfig();
            _remoteTSVIPConfig.GetVIPConfigEvnet += OnGetVIPConfig;
            _remoteTSVIPConfig.SetVIPConfigEvent += OnSetVIPConfig;

            // The channel opens and the objects are published only after every handler is
            // attached, so no remote call finds an event without a handler.
            _tcpChannel = new TcpChannel(_remotingPort);
            ChannelServices.RegisterChannel(_tcpChannel, false);
            RemotingServices.Marshal(_remoteHostInfo, "RemoteHostInfo");
            RemotingServices.Marshal(_remoteBackupMigration, "RemoteBackupMigration");
            RemotingServices.Marshal(_remoteTSVIPConfig, "RemoteTSVIPConfig");
        }

        protected override void OnStop()
        {
            // Published objects are disconnected first and the channel is stopped and unregistered
            // next. MainManager closes last, once no remote call can reach it.
            RemotingServices.Disconnect(_remoteHostInfo);
            RemotingServices.Disconnect(_remoteBackupMigration);
            RemotingServices.Disconnect(_remoteTSVIPConfig);
            _tcpChannel.StopListening(null);
            ChannelServices.UnregisterChannel(_tcpChannel);
            _mainManager.Close();
        }

        TSVIPConfig OnGetVIPConfig()
        {
            return _tsVIPConfig;
        }

        bool OnSetVIPConfig(TSVIPConfig config)
        {
            // Keeps a new instance rather than the caller's object, and always reports success.
            _tsVIPConfig = new TSVIPConfig(config);
            return true;
        }
    }
}
