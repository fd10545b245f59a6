using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using Xunit;

namespace Tests
{
    public class DataBaseTests
    {
        private static readonly string Dir = AppDomain.CurrentDomain.BaseDirectory;
        private static readonly List<string> Fields = new List<string> { "UserName", "Password" };

        private static Dictionary<string, string> Row(string userName, string password)
        {
            // Values are SQL literals and carry their own single quotes.
            return new Dictionary<string, string> { { "UserName", "'" + userName + "'" }, { "Password", "'" + password + "'" } };
        }

        // 015 and 019 share these members by name only, so the steps take them as delegates.
        private static void AddUpdateFindRemoveClear(Func<string, Dictionary<string, string>, bool> add,
            Func<string, Dictionary<string, string>, string, bool> update,
            Func<string, List<string>, string, List<Dictionary<string, string>>> find,
            Func<string, string, bool> remove, Func<string, bool> clear)
        {
            // The && stops at the first failed add.
            Assert.True(add("UserData", Row("stu01", "a")) && add("UserData", Row("stu02", "b")));
            Assert.True(update("UserData", new Dictionary<string, string> { { "Password", "'c'" } }, "UserName = 'stu01'"));
            // Rows come back as column-to-text maps, and the quotes are gone from what is read.
            Assert.Equal("c", find("UserData", Fields, "UserName = 'stu01'")[0]["Password"]);
            Assert.True(remove("UserData", "UserName = 'stu01'"));
            // A null condition selects every row; only stu02 is left after the remove.
            Assert.Equal("stu02", Assert.Single(find("UserData", Fields, null))["UserName"]);
            Assert.True(clear("UserData"));
            // After Clear the table still exists, so find gives an empty list, not null.
            Assert.Empty(find("UserData", Fields, null));
            // Plain text, not a quoted SQL string, is stored as it is.
            Assert.True(add("UserData", new Dictionary<string, string> { { "UserName", "stu03" }, { "Password", "it's" } }));
            // The apostrophe must also come back unchanged through update, not only through add.
            Assert.True(update("UserData", new Dictionary<string, string> { { "Password", "it's new" } }, "UserName = 'stu03'"));
            Assert.Equal("it's new", Assert.Single(find("UserData", Fields, null))["Password"]);
        }

        // 019 adds, finds, updates, removes and clears rows in a copy of the built HServer.db.
        [Fact]
        public void DataBaseInterfaceWorksOnHServerDb()
        {
            // A named copy keeps the rows added here out of HServer.db itself.
            var db = TestDb.CopyOfHServerDb("DataBasePlain");
            AddUpdateFindRemoveClear(db.AddData, db.UpdateData, db.FindData, db.RemoveData, db.Clear);
            db.DataBaseInterfaceClose();
        }

        // 015 does the same on a password-encrypted file, which does not read without it.
        [Fact]
        public void DatabaseInterfaceWorksOnEncryptedFile()
        {
            // Removes any file left from an earlier run, so CREATE TABLE starts on a new file.
            File.Delete(Path.Combine(Dir, "DatabaseCipher.db"));
            // password=pw encrypts the new file; DatabaseInterface below is given the same
            // password.
            using (var connection = new SQLiteConnection("Data Source =" + Path.Combine(Dir, "DatabaseCipher.db") + ";password=pw"))
            {
                connection.Open();
                new SQLiteCommand("CREATE TABLE UserData (UserName TEXT, Password TEXT)", connection).ExecuteNonQuery();
            }
            var db = new DatabaseModule.DatabaseInterface("DatabaseCipher", "pw");
            AddUpdateFindRemoveClear(db.AddData, db.UpdateData, db.FindData, db.RemoveData, db.Clear);
            db.DataBaseInterfaceClose();

            var withoutPassword = new DatabaseModule.DatabaseInterface("DatabaseCipher", null);
            // Without the password the read fails, and FindData gives null rather than an empty
            // list.
            Assert.Null(withoutPassword.FindData("UserData", Fields, null));
            withoutPassword.DataBaseInterfaceClose();
        }
    }
}
