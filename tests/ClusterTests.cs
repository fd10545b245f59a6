using System;
using System.IO;
using System.Net;
using ClusterManageModule;
using Xunit;

namespace Tests
{
    public class ClusterTests
    {
        // J18: a server record written through ClusterDataBase (internal to 001, so reached by
        // reflection) reads back from the ClusterData table with its fields.
        [Fact]
        public void ClusterDataWrittenThroughClusterDataBaseReadsBack()
        {
            var db = TestDb.CopyOfHServerDb("J18Cluster");
            Type type = typeof(ClusterData).Assembly.GetType("ClusterManageModule.ClusterDataBase");
            object clusterDataBase = Activator.CreateInstance(type, db);
            var written = new ClusterData("00:1A:2B:3C:4D:5E", "node1", new IPEndPoint(IPAddress.Parse("127.0.0.5"), 8080),
                ClusterMode.eNode, "admin", "pw'1");

            Assert.True((bool)type.GetMethod("AddClusterData").Invoke(clusterDataBase, new object[] { written }));
            var read = (ClusterData)type.GetMethod("GetClusterDataByMac").Invoke(clusterDataBase, new object[] { "00:1A:2B:3C:4D:5E" });

            Assert.Equal(new object[] { "node1", "127.0.0.5:8080", ClusterMode.eNode, "admin", "pw'1" },
                new object[] { read.HostName, read.Iep.ToString(), read.Cm, read.AccountUserName, read.AccountUserPassword });
            db.DataBaseInterfaceClose();
        }
    }
}
