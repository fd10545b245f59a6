using System.Collections.Generic;
using GroupCommunication;
using Xunit;

namespace Tests
{
    public class GroupCommunicationTests
    {
        // A frame built from fields parses back into the same fields.
        [Fact]
        public void FrameBuiltFromFieldsParsesBack()
        {
            var built = new MsgFields(new List<MsgField> { new MsgField("Cmd", "Login"), new MsgField("User", "stu01") });
            // The built frame text goes back in through the string constructor.
            var parsed = new MsgFields(built.MsgFileldbuffer).MsgFileldList;
            Assert.Equal(new[] { "Cmd=Login", "User=stu01" }, parsed.ConvertAll(f => f.FieldName + "=" + f.FieldContent));
        }

        [Fact]
        public void TextWithoutFrameMarkersGivesNoFields()
        {
            // Field-shaped text without the frame's own markers gives an empty list, not an error.
            Assert.Empty(new MsgFields("<$FIELD$Cmd$ $Login$/FIELD$>").MsgFileldList);
        }
    }
}
