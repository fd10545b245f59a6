using System;
using System.Collections.Generic;
using DataBaseManage;
using LanguageManage;
using SessionManageModule;

namespace Examples
{
    // J11: 027 sessions (SessionControl, internal to 027, reached by reflection; off Windows the
    // wtsapi32 stand-in's list $WINSTUBS_DIR/sessions), the SessionData table of HServer.db and the
    // desktop-creation rules with their preview (texts from LanguageData in cfg.ini's language).
    //   mono Examples.exe SessionManage list | logoff <id> | disconnect <id> | message <id> <title> <text>
    //   mono Examples.exe SessionManage users | adduser <name> <password> <terminal mac> | removeuser <terminal mac> <name>
    //   mono Examples.exe SessionManage rule <count> <prefix> <postfix> <width> <start> <password>
    public static class SessionManageExample
    {
        public static void Run(string[] args)
        {
            DataBaseInterface db = new DataBaseInterface("HServer");
            new Language(db);
            Type controlType = typeof(SessionManage).Assembly.GetType("SessionManageModule.SessionControl");
            object control = Activator.CreateInstance(controlType);
            Type bsaeType = typeof(SessionManage).Assembly.GetType("SessionManageModule.SessionDataBsae");
            object bsae = Activator.CreateInstance(bsaeType, db);
            switch (args[0])
            {
                case "list":
                    var sessions = new Dictionary<string, Dictionary<string, WTSessionInfo>>();
                    controlType.GetMethod("ListSessions").Invoke(control, new object[] { Environment.MachineName, sessions });
                    foreach (var domain in sessions)
                        foreach (WTSessionInfo s in domain.Value.Values)
                            Console.WriteLine("session " + s.SessionId + "  " + domain.Key + "\\" + s.UserName + "  " + s.ConnectState + "  client " + s.ClientName);
                    break;
                case "logoff":
                case "disconnect":
                    string method = args[0] == "logoff" ? "LogoffSession" : "DisconnectSession";
                    Console.WriteLine(args[0] + ": " + controlType.GetMethod(method).Invoke(control, new object[] { null, int.Parse(args[1]) }));
                    break;
                case "message":
                    Console.WriteLine("message: " + controlType.GetMethod("SendMessage").Invoke(control,
                        new object[] { null, int.Parse(args[1]), new List<string> { args[2], args[3] } }));
                    break;
                case "adduser": Console.WriteLine("add: " + bsaeType.GetMethod("AddSessionData").Invoke(bsae, new object[] { new UserData(args[1], args[2], "", args[3]) })); break;
                case "removeuser": Console.WriteLine("remove: " + bsaeType.GetMethod("RemoveSessionData").Invoke(bsae, new object[] { args[1], args[2] })); break;
                case "rule":
                    CreateDesktopsConfiguration configuration = new CreateDesktopsConfiguration
                    {
                        createDesktops_UserNameRule = new CreateDesktops_UserNameRule(int.Parse(args[1]), args[2], args[3], args[4], args[5]),
                        createDesktops_Passsword = new CreateDesktops_PassswordRule(true, args[6])
                    };
                    Console.WriteLine("preview: " + configuration.createDesktops_UserNameRule.Preview + "\ninvalid: " + configuration.InvalidTip.Replace("\r\n", "; "));
                    Console.WriteLine("first user name: " + configuration.createDesktops_UserNameRule.GetUserName(int.Parse(args[5])));
                    break;
            }
            if (args[0] == "users" || args[0] == "adduser" || args[0] == "removeuser")
            {
                foreach (var user in new SessionManage(db).GetSessionDatas())
                    Console.WriteLine("SessionData " + user.Key.UserName + " on " + user.Key.Subjection + " (password '" + user.Value.User.Password + "')");
            }
            db.DataBaseInterfaceClose();
        }
    }
}
