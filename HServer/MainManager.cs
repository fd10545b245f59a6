using DataBaseManage;
using SessionManageModule;

namespace HServer
{
    /// <summary>
    /// 服务的主管理对象：数据库（HServer）及会话管理
    /// </summary>
    public class MainManager
    {
        public readonly DataBaseInterface DataBaseInterfaceObject;

        public readonly SessionManage SessionManageObject;

        public MainManager()
        {
            DataBaseInterfaceObject = new DataBaseInterface("HServer");
            // The session manager shares this database object, so Close here also ends the
            // database it uses.
            SessionManageObject = new SessionManage(DataBaseInterfaceObject);
        }

        public void Close()
        {
            DataBaseInterfaceObject.DataBaseInterfaceClose();
        }
    }
}
