/*
 * Describes one cluster member: its identity and address, its mode in Cm, status flags, account
 * and host details, and nested storage, activation and VIP settings. The constructors build a
 * member either from typed values or from text, where the text form parses "address:port" and a
 * mode name. Both forms start a member as Online and RunningEnvironmentOk with Logon false, and
 * give it an empty StorageConfiguration. The storage, activation and VIP getters return new
 * objects built from the stored ones, while their setters keep the reference passed in. The copy
 * constructor reads through those getters, so it receives fresh objects and a rebuilt IPEndPoint.
 */
using System;
using System.Net;
using HTSVIPConfigMoudle;
using KeygenClientModule;

namespace ClusterManageModule
{
    public class ClusterData
    {
        #region Private Member Variables

        private string _mac;
        private IPEndPoint _iep;
        private ClusterMode _cm;
        private bool _online;
        private bool _logon;
        private bool _runningEnvironmentOk;
        private string _strHostName;
        private string _strAccountUserName;
        private string _strAccountUserPassword;
        /// <summary>
        /// Null only after copying from a null ClusterData. Even then, StorageConfigurationData
        /// returns an empty configuration, because the StorageConfiguration copy constructor treats
        /// null as empty.
        /// </summary>
        private StorageConfiguration _StorageConfigurationData;
        /// <summary>
        /// Created at declaration, so every constructor, including a copy from null, leaves an
        /// instance here.
        /// </summary>
        private ActivationData _activationData = new ActivationData();
        private string _strOSName;
        private string _strDomainName;
        private string _strRemoteDesktopUsersGroupName;
        private string _strAdministratorsGroupName;
        private string _strDekstopLocationDrive;
        /// <summary>
        /// Also created at declaration. No constructor except the copy constructor replaces it.
        /// </summary>
        private TSVIPConfig _VIPConfig = new TSVIPConfig();

        #endregion

        #region Public Instance Properties & Property-like Methods & Indexers

        public string Mac
        {
            get { return _mac; }
            set { _mac = value; }
        }

        public IPEndPoint Iep
        {
            get { return _iep; }
            set { _iep = value; }
        }

        public ClusterMode Cm
        {
            get { return _cm; }
            set { _cm = value; }
        }

        public bool Online
        {
            get { return _online; }
            set { _online = value; }
        }

        public bool Logon
        {
            get { return _logon; }
            set { _logon = value; }
        }

        public bool RunningEnvironmentOk
        {
            get { return _runningEnvironmentOk; }
            set { _runningEnvironmentOk = value; }
        }

        public string HostName
        {
            get { return _strHostName; }
            set { _strHostName = value; }
        }

        public string AccountUserName
        {
            get { return _strAccountUserName; }
            set { _strAccountUserName = value; }
        }

        public string AccountUserPassword
        {
            get { return _strAccountUserPassword; }
            set { _strAccountUserPassword = value; }
        }

        /// <summary>
        /// Each read builds a new StorageConfiguration with copied lists. For example,
        /// data.StorageConfigurationData.AllDrives.Add("E:") changes only that copy, so a changed
        /// configuration must be assigned back through the setter.
        /// </summary>
        public StorageConfiguration StorageConfigurationData
        {
            get { return new StorageConfiguration(_StorageConfigurationData); }
            set { _StorageConfigurationData = value; }
        }

        public ActivationData ActivationData
        {
            get { return new ActivationData(_activationData); }
            set { _activationData = value; }
        }

        public string OSName
        {
            get { return _strOSName; }
            set { _strOSName = value; }
        }

        public string DomainName
        {
            get { return _strDomainName; }
            set { _strDomainName = value; }
        }

        public string RemoteDesktopUsersGroupName
        {
            get { return _strRemoteDesktopUsersGroupName; }
            set { _strRemoteDesktopUsersGroupName = value; }
        }

        public string AdministratorsGroupName
        {
            get { return _strAdministratorsGroupName; }
            set { _strAdministratorsGroupName = value; }
        }

        public string DesktopLocationDrive
        {
            get { return _strDekstopLocationDrive; }
            set { _strDekstopLocationDrive = value; }
        }

        public TSVIPConfig VIPConfig
        {
            get { return new TSVIPConfig(_VIPConfig); }
            set { _VIPConfig = value; }
        }
        #endregion

        #region Constructors & Finalizer

        /// <summary>
        /// The fourth argument is a ClusterMode, so this resolves to the IPEndPoint overload. The
        /// result has a null Iep, Cm set to eNone, and empty strings.
        /// </summary>
        public ClusterData()
            : this("", "", null, ClusterMode.eNone, "", "")
        {
        }

        public ClusterData(string strMac, string strHostName, IPEndPoint iep, ClusterMode cm)
            : this(strMac, strHostName, iep, cm, "", "")
        {
        }

        public ClusterData(string strMac, string strHostName, string strIep, string strCm)
            : this(strMac, strHostName, strIep, strCm, "", "")
        {
        }

        public ClusterData(string strMac, string strHostName, string strIep, string strCm, string strAUser, string strAPassword)
        {
            _mac = strMac;
            _iep = new IPEndPoint(IPAddress.Parse(strIep.Split(':')[0]), int.Parse(strIep.Split(':')[1]));
            // Each role is recognised by its enum name. Any other text leaves _cm at the default of
            // 0, which is eHead.
            if (strCm == ClusterMode.eHead.ToString())
            {
                _cm = ClusterMode.eHead;
            }
            else if (strCm == ClusterMode.eNode.ToString())
            {
                _cm = ClusterMode.eNode;
            }
            else if (strCm != null && Enum.IsDefined(typeof(ClusterMode), strCm))
            {
                _cm = (ClusterMode)Enum.Parse(typeof(ClusterMode), strCm);
            }
            _online = true;
            _logon = false;
            _runningEnvironmentOk = true;
            _strHostName = strHostName;
            _strAccountUserName = strAUser;
            _strAccountUserPassword = strAPassword;
            // _activationData and _VIPConfig are left as the instances created at declaration.
            _StorageConfigurationData = new StorageConfiguration();
        }

        public ClusterData(string strMac, string strHostName, IPEndPoint iep, ClusterMode cm, string strAUser, string strAPassword)
        {
            _mac = strMac;
            _iep = iep;
            _cm = cm;
            _online = true;
            _logon = false;
            _runningEnvironmentOk = true;
            _strHostName = strHostName;
            _strAccountUserName = strAUser;
            _strAccountUserPassword = strAPassword;
            _StorageConfigurationData = new StorageConfiguration();
        }

        /// <summary>
        /// With null Data nothing is assigned: Cm stays 0 (eHead), Online is false, the strings are
        /// null and the storage field is null.
        /// </summary>
        public ClusterData(ClusterData Data)
        {
            if (Data != null)
            {
                _mac = Data.Mac;
                // The endpoint is rebuilt from the address bytes and the port, so the copy shares
                // no IPEndPoint or IPAddress object with the source.
                _iep = Data.Iep != null ? new IPEndPoint(new IPAddress(Data.Iep.Address.GetAddressBytes()), Data.Iep.Port) : null;
                _cm = Data.Cm;
                _online = Data.Online;
                _logon = Data.Logon;
                _runningEnvironmentOk = Data._runningEnvironmentOk;
                _strHostName = Data.HostName;
                _strAccountUserName = Data.AccountUserName;
                _strAccountUserPassword = Data.AccountUserPassword;
                // Going through the getters gives the copy its own StorageConfiguration lists and
                // new activation and VIP objects.
                _StorageConfigurationData = Data.StorageConfigurationData;
                _activationData = Data.ActivationData;
                _strOSName = Data.OSName;
                _strDomainName = Data.DomainName;
                _strRemoteDesktopUsersGroupName = Data.RemoteDesktopUsersGroupName;
                _strAdministratorsGroupName = Data.AdministratorsGroupName;
                _strDekstopLocationDrive = Data.DesktopLocationDrive;
                _VIPConfig = Data.VIPConfig;
            }
        }
        #endregion

        #region Public Instance Methods

        /// <summary>
        /// Picks the first non-empty value among host name, MAC and IP address. For example, an
        /// empty host name with Mac "AA-BB" gives "AA-BB", and when all three are missing it gives
        /// "unknown". The port is never included.
        /// </summary>
        public string GetShowString()
        {
            string showString = "unknown";
            if (!string.IsNullOrEmpty(_strHostName))
            {
                showString = _strHostName;
            }
            else if (!string.IsNullOrEmpty(_mac))
            {
                showString = _mac;
            }
            else if (_iep != null)
            {
                showString = _iep.Address.ToString();
            }
            return showString;
        }
        #endregion
    }
}
