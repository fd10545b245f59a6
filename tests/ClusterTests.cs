using ClusterManageModule;
using Xunit;

namespace Tests
{
    public class ClusterTests
    {
        // ClusterData built from text parses "address:port" and takes each role by its enum name,
        // other text falling to eHead; a copy has its own endpoint; GetShowString names the server
        // by host name, then MAC, then IP address, else "unknown".
        [Fact]
        public void ClusterDataParsesTextCopiesItsEndpointAndNamesItself()
        {
            var node = new ClusterData("00:1A:2B:3C:4D:5E", "node1", "127.0.0.5:8080", "eNode", "admin", "pw");
            // Both values are compared in one array, so a failure shows the endpoint text and the
            // mode together.
            Assert.Equal(new object[] { "127.0.0.5:8080", ClusterMode.eNode }, new object[] { node.Iep.ToString(), node.Cm });
            // "node" is not an enum name ("eNode" is), so the role falls to eHead.
            Assert.Equal(ClusterMode.eHead, new ClusterData("", "", "127.0.0.5:8080", "node").Cm);
            Assert.Equal(ClusterMode.eDeputy, new ClusterData("", "", "127.0.0.5:8080", "eDeputy").Cm);

            var copy = new ClusterData(node);
            // The copy's port changes while the original stays at 8080, so the two never share one
            // endpoint.
            copy.Iep.Port = 9090;
            Assert.Equal(8080, node.Iep.Port);

            Assert.Equal("node1", copy.GetShowString());
            copy.HostName = "";
            Assert.Equal("00:1A:2B:3C:4D:5E", copy.GetShowString());
            // A null MAC is skipped like an empty host name.
            copy.Mac = null;
            Assert.Equal("127.0.0.5", copy.GetShowString());
            copy.Iep = null;
            Assert.Equal("unknown", copy.GetShowString());
        }
    }
}
