using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Linq;

namespace Examples
{
    // 019 DataBaseManage.DataBaseInterface (password "-") and 015 DatabaseModule.DatabaseInterface
    // (with a password) on <name>.db beside the program. Values are quoted by the caller, conditions are SQL.
    //   mono Examples.exe DataBase <name> <password|-> <table> create <column>...   (new table; the caller's setup)
    //   ... add <column=value>... | find <column,...> [condition] | update <column=value> <condition>
    //   ... remove <condition> | clear
    public static class DataBaseExample
    {
        public static void Run(string[] args)
        {
            // "-" selects DataBaseManage.DataBaseInterface, which takes no password; any other
            // value selects DatabaseModule.DatabaseInterface with that password.
            string name = args[0], password = args[1] == "-" ? null : args[1], table = args[2], command = args[3];
            if (command == "create")
            {
                // The create command opens SQLite directly, not through either interface. The
                // password is appended only when one is given.
                using (var connection = new SQLiteConnection("Data Source =" + System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, name + ".db")
                    + (password == null ? "" : ";password=" + password)))
                {
                    connection.Open();
                    // Every column is TEXT. For example, "t create a b" runs "CREATE TABLE t (a
                    // TEXT, b TEXT)".
                    new SQLiteCommand("CREATE TABLE " + table + " (" + string.Join(", ", args.Skip(4).Select(c => c + " TEXT")) + ")", connection).ExecuteNonQuery();
                }
                Console.WriteLine("created " + table);
                return;
            }
            // The two classes share these members by name only.
            dynamic db = password == null ? (object)new DataBaseManage.DataBaseInterface(name) : new DatabaseModule.DatabaseInterface(name, password);
            // add takes every argument after the command as column=value; update all but its last (the condition).
            var values = args.Skip(4).Take(command == "add" ? args.Length : command == "update" ? args.Length - 5 : 0).Select(a => a.Split(new[] { '=' }, 2))
                .ToDictionary(p => p[0], p => "'" + p[1].Replace("'", "''") + "'");
            // For "update t a=1 b=2 id='3'" args has 7 entries, so 2 pairs are taken. Splitting
            // stops at the first '=', so a value may hold '='. O'Neil becomes 'O''Neil'. A
            // repeated column makes ToDictionary throw. The values are empty for remove, clear and
            // find, and an unknown command prints nothing.
            switch (command)
            {
                case "add": Console.WriteLine("add: " + db.AddData(table, values)); break;
                case "update": Console.WriteLine("update: " + db.UpdateData(table, values, args[args.Length - 1])); break;
                case "remove": Console.WriteLine("remove: " + db.RemoveData(table, args[4])); break;
                case "clear": Console.WriteLine("clear: " + db.Clear(table)); break;
                case "find":
                    // Columns are comma-separated, and the condition is null when it is left out.
                    List<Dictionary<string, string>> rows = db.FindData(table, args[4].Split(',').ToList(), args.Length > 5 ? args[5] : null);
                    if (rows == null) { Console.WriteLine("find failed"); break; }
                    foreach (var row in rows) Console.WriteLine(string.Join("  ", row.Select(p => p.Key + "=" + p.Value)));
                    Console.WriteLine(rows.Count + " row(s)");
                    break;
            }
            // Members of a dynamic are bound at run time, so a member missing from one class
            // throws only when its command runs.
            db.DataBaseInterfaceClose();
        }
    }
}
