using System;
using System.IO;
using DataBaseManage;

namespace Tests
{
    static class TestDb
    {
        // A fresh copy of the suite's built HServer.db under the given name, opened as <name>.db.
        public static DataBaseInterface CopyOfHServerDb(string name)
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            // Overwrite replaces a copy left by an earlier run.
            File.Copy(Path.Combine(dir, "HServer.db"), Path.Combine(dir, name + ".db"), true);
            // Opened by name, without ".db".
            return new DataBaseInterface(name);
        }
    }
}
