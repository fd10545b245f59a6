using System;
using System.Collections.Generic;
using SystemConfigurationModule;
using SystemConfigurationModule.配置项;

namespace Examples
{
    // 003 configuration items that install, uninstall and diagnose.
    //   mono Examples.exe SystemConfiguration autorun <install|uninstall|diagnose> <program> [command]
    //   mono Examples.exe SystemConfiguration file <path> <md5>
    //   mono Examples.exe SystemConfiguration firewall <install|diagnose>
    //   mono Examples.exe SystemConfiguration patch <KB...> | network | service <name> <install|diagnose>
    public static class SystemConfigurationExample
    {
        public static void Run(string[] args)
        {
            Item item = null;
            // Only autorun and firewall take a step argument. File, patch and network always
            // diagnose.
            string step = "diagnose";
            switch (args[0])
            {
                case "autorun": item = new AutoRunItem(args[2], false, args.Length > 3 ? args[3] : ""); step = args[1]; break;
                case "file": item = new FileItem(args[1], args[2]); break;
                case "firewall": item = new FirewallItem(); step = args[1]; break;
                // Every argument after "patch": "patch KB1 KB2" gives [KB1, KB2].
                case "patch": item = new PatchItem(new List<string>(args).GetRange(1, args.Length - 1)); break;
                case "network": item = new NetworkItem(); break;
            }
            SystemConfigurationModule.配置项.接口.IResult result;
            // An unknown first word also lands here, with args[1] taken as the service name.
            if (item == null)
            {
                // ServiceItem is not an Item, but has the same three steps.
                ServiceItem service = new ServiceItem(args[1]);
                step = args[2];
                // Any step other than install or uninstall runs Diagnose, here and for items.
                result = step == "install" ? service.Install() : step == "uninstall" ? service.Uninstall() : service.Diagnose();
            }
            else
            {
                result = step == "install" ? item.Install() : step == "uninstall" ? item.Uninstall() : item.Diagnose();
            }
            // State is shown only when it is not null.
            Console.WriteLine(args[0] + " " + step + ": " + (result.Success ? "success" : "failure") + (result.State != null ? " (" + result.State + ")" : ""));
        }
    }
}
