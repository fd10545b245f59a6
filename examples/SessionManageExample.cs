using System;
using System.Collections.Generic;
using DataBaseManage;
using LanguageManage;
using SessionManageModule;

namespace Examples
{
    // 027 SessionManage as a caller holds it: the local users of HServer.db's SessionData table, the
    // domain of this machine's sessions (the first domain other than the machine's name) with its
    // users, and both kinds' folder paths (%SystemDrive%\Users\<user or user.domain>\<folder>); and
    // the desktop-creation rules with their preview and error text (texts from LanguageData in
    // cfg.ini's language). Off Windows the sessions are the wtsapi32 stand-in's list
    // $WINSTUBS_DIR/sessions, e.g. a domain user's line
    //   2:tea01:SCHOOL:Active:RDP-Tcp#1:127.0.0.3:1700000000
    // The console writes the SessionData rows; add one with the sqlite3 tool:
    //   sqlite3 HServer.db "INSERT INTO SessionData (ServerUser, UserName, Password, Description, Subjection, LastName, FirstName, TerminalMac, IsAdmin) VALUES ('SRV1stu01', 'stu01', 'pw1', '', 'SRV1', 'Li', 'Lei', '', 'False')"
    //   mono Examples.exe SessionManage users [folder name, default Desktop]
    //   mono Examples.exe SessionManage rule <count> <prefix> <postfix> <width> <start> <password>
    public static class SessionManageExample
    {
        public static void Run(string[] args)
        {
            DataBaseInterface db = new DataBaseInterface("HServer");
            new Language(db);
            // Any word other than users or rule just closes the database.
            switch (args[0])
            {
                case "users":
                    SessionManage manage = new SessionManage(db);
                    foreach (var user in manage.GetSessionDatas())
                        Console.WriteLine("SessionData " + user.Key.UserName + " of " + user.Key.Subjection + " (password '" + user.Value.User.Password + "', admin " + user.Value.User.IsAdmin + ")");
                    Console.WriteLine("domain '" + manage.DomainName + "', users: " + string.Join(", ", manage.GetRemoteDomainUsers()));
                    // The folder name defaults to Desktop.
                    foreach (KeyValuePair<string, string> path in manage.GetLocalAndDomainUserFolderPath(args.Length > 1 ? args[1] : "Desktop"))
                        Console.WriteLine("folder of " + path.Key + ": " + path.Value);
                    break;
                case "rule":
                    // "rule 5 stu x 2 1 pw" gives count 5, prefix stu, postfix x, width "2", start
                    // "1" and password pw. Only the count is parsed here.
                    CreateDesktopsConfiguration configuration = new CreateDesktopsConfiguration
                    {
                        createDesktops_UserNameRule = new CreateDesktops_UserNameRule(int.Parse(args[1]), args[2], args[3], args[4], args[5]),
                        createDesktops_Passsword = new CreateDesktops_PassswordRule(true, args[6])
                    };
                    // The lines of InvalidTip are joined with "; " onto one console line.
                    Console.WriteLine("preview: " + configuration.createDesktops_UserNameRule.Preview + "\ninvalid: " + configuration.InvalidTip.Replace("\r\n", "; "));
                    // The start number, parsed here, is passed as the number of the first user, so
                    // it must be an integer.
                    Console.WriteLine("first user name: " + configuration.createDesktops_UserNameRule.GetUserName(int.Parse(args[5])));
                    break;
            }
            // Closed on every path, including an unknown word.
            db.DataBaseInterfaceClose();
        }
    }
}
