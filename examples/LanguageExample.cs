using System;
using ConfigurationManager;
using DataBaseManage;
using LanguageManage;

namespace Examples
{
    // 008 Language gives the text of LanguageData (HServer.db) in the language that 016
    // Configuration reads from cfg.ini beside the program; other cfg.ini settings read and written.
    //   mono Examples.exe Language <English|Chinese|-> [English text]...   (- keeps cfg.ini's language)
    //   mono Examples.exe Language cfg <section> <key> [value]
    public static class LanguageExample
    {
        public static void Run(string[] args)
        {
            // The cfg commands open no database.
            if (args[0] == "cfg")
            {
                // WriteIniDataString writes only into an existing cfg.ini; SetLanguage creates it.
                if (args.Length > 3) Console.WriteLine("write: " + Configuration.WriteIniDataString(args[1], args[2], args[3]));
                // "(none)" is printed when the section or key is absent.
                Console.WriteLine("[" + args[1] + "] " + args[2] + " = " + Configuration.ReadIniDataString(args[1], args[2], "(none)"));
                return;
            }
            DataBaseInterface db = new DataBaseInterface("HServer");
            Language language = new Language(db);
            if (args[0] != "-")
            {
                // Case-sensitive: only English or Chinese as LanguageEnum names them.
                LanguageEnum chosen = (LanguageEnum)Enum.Parse(typeof(LanguageEnum), args[0]);
                Console.WriteLine("SetLanguage " + Language.ShowString(chosen) + ": " + language.SetLanguage(chosen));
                // InitLanguages runs after SetLanguage, so the lookups below use the chosen
                // language. With "-", neither is called.
                language.InitLanguages(chosen);
            }
            Console.WriteLine("cfg.ini Language = " + Configuration.GetLanguage() + ", SoftwareVersion = " + Configuration.GetSoftwareVersion()
                + ", TerminalType = " + Configuration.GetTerminalType());
            // The loop starts at 1 because args[0] is the language.
            for (int i = 1; i < args.Length; i++)
            {
                string text;
                // MapLanguages is keyed by the English text.
                Console.WriteLine(args[i] + " -> " + (Language.MapLanguages.TryGetValue(args[i], out text) ? text : "(not in LanguageData)"));
            }
            db.DataBaseInterfaceClose();
        }
    }
}
