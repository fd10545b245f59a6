/*
 * Converts between a list of MsgField pairs and one UTF-8 buffer. In the buffer, the fields sit
 * between STR_START and STR_END, and each is written as STR_FIELD_START, name, STR_BLANK, content,
 * STR_FIELD_END. Each constructor fills both views: from bytes or a string it keeps the buffer and
 * parses the list, and from a list it keeps the list and builds the buffer. For example, the
 * single pair a/1 becomes $MSGFILED_SAT:$<$FIELD$a$ $1$/FIELD$>$:MSGFILED_END$, which is 52 bytes.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace GroupCommunication
{
    public class MsgFields
    {
        public const string STR_START = "$MSGFILED_SAT:$";
        public const string STR_END = "$:MSGFILED_END$";
        public const string STR_BLANK = "$ $";
        public const string STR_FIELD_START = "<$FIELD$";
        public const string STR_FIELD_END = "$/FIELD$>";

        private List<MsgField> _list;
        private byte[] _msgFileldbuffer;
        public byte[] MsgFileldbuffer
        {
            get { return _msgFileldbuffer; }
            set { _msgFileldbuffer = value; }
        }
        public List<MsgField> MsgFileldList
        {
            get { return _list; }
            set { _list = value; }
        }

        public MsgFields(byte[] bytes)
        {
            _msgFileldbuffer = bytes;

            string strMsgList = Encoding.UTF8.GetString(bytes);

            InitListsWithStr(strMsgList);
        }
        public MsgFields(string str)
        {
            _msgFileldbuffer = Encoding.UTF8.GetBytes(str);
            InitListsWithStr(str);
        }
        /// <summary>
        /// A null or empty list leaves both the list and the buffer null, so readers of either
        /// property must handle null.
        /// </summary>
        public MsgFields(List<MsgField> list)
        {
            if (list != null && list.Count > 0)
            {
                _list = list;
                InitBufferWithList(list);
            }
        }
        /// <summary>
        /// This always starts with a new empty list, so input without the markers, or with bad
        /// ones, yields an empty list rather than null. Parsing stops at the first field it cannot
        /// read and keeps the fields already added.
        /// </summary>
        private void InitListsWithStr(string str)
        {
            _list = new List<MsgField>();

            //初始索引指针为0
            int startIndex = str.IndexOf(STR_START, 0);
            if (startIndex == -1)
            {
                return;
            }
            int endIndex = str.IndexOf(STR_END, startIndex);
            if (startIndex == -1 || endIndex == -1 || endIndex < startIndex)
            {
                return;
            }

            //msg区域开始索引值与末尾索引值正确,则开始解析区域
            int fieldIndex = STR_START.Length;
            int blankIndex = fieldIndex;

            string fieldName = string.Empty;
            string fieldContent = string.Empty;

            do
            {
                startIndex = str.IndexOf(STR_FIELD_START, fieldIndex);
                if (startIndex == -1)
                {
                    break;
                }
                blankIndex = str.IndexOf(STR_BLANK, startIndex);
                fieldIndex = str.IndexOf(STR_FIELD_END, startIndex);

                if (startIndex == -1 || fieldIndex == -1 || blankIndex == -1 || fieldIndex < startIndex || blankIndex < startIndex || fieldIndex < blankIndex)
                {
                    break;
                }

                // The name runs to the first STR_BLANK after the field start, and the content runs
                // to the first STR_FIELD_END, so a name must not contain "$ $" and content must
                // not contain "$/FIELD$>". For a/1, the field starts at 15, the blank is at 24 and
                // the end is at 28, giving name "a" and content "1".
                fieldName = str.Substring(startIndex + STR_FIELD_START.Length, blankIndex - startIndex - STR_FIELD_START.Length);
                fieldContent = str.Substring(blankIndex + STR_BLANK.Length, fieldIndex - blankIndex - STR_BLANK.Length);

                _list.Add(new MsgField(fieldName, fieldContent));

                // This steps past the field end marker. The loop ends when it lands exactly on
                // STR_END, as 28 + 9 = 37 does in the example. Otherwise the next search finds
                // either another field or nothing and breaks.
                fieldIndex = fieldIndex + STR_FIELD_END.Length;

            }
            while (fieldIndex != endIndex);

        }
        /// <summary>
        /// This makes two passes over the list. The first pass sums the UTF-8 byte lengths to size
        /// the array exactly, and the second copies the same encodings in order. Both passes must
        /// build the identical field string, or the copies will not match the allocated size.
        /// </summary>
        private void InitBufferWithList(List<MsgField> list)
        {
            //计算消息字段整体长度
            int iMsgFiledLength = 0;

            byte[] strStart = Encoding.UTF8.GetBytes(STR_START);
            byte[] strEnd = Encoding.UTF8.GetBytes(STR_END);

            iMsgFiledLength += strStart.Length;
            iMsgFiledLength += strEnd.Length;

            foreach (MsgField item in list)
            {
                // Lengths are counted in UTF-8 bytes, not characters, so non-ASCII text is sized
                // correctly. For a/1 the total is 15 + 15 + 22 = 52.
                iMsgFiledLength += Encoding.UTF8.GetBytes(STR_FIELD_START + item.FieldName + STR_BLANK + item.FieldContent + STR_FIELD_END).Length;
            }

            _msgFileldbuffer = new byte[iMsgFiledLength];

            // The same counter is reused as the write offset for the copy pass.
            iMsgFiledLength = 0;

            Buffer.BlockCopy(strStart, 0, _msgFileldbuffer, iMsgFiledLength, strStart.Length);
            iMsgFiledLength += strStart.Length;
            foreach (MsgField item in list)
            {
                // A null name or content is written as empty, because string concatenation treats
                // null as an empty string.
                byte[] msgbytes = Encoding.UTF8.GetBytes(STR_FIELD_START + item.FieldName + STR_BLANK + item.FieldContent + STR_FIELD_END);
                Buffer.BlockCopy(msgbytes, 0, _msgFileldbuffer, iMsgFiledLength, msgbytes.Length);
                iMsgFiledLength += msgbytes.Length;
            }
            Buffer.BlockCopy(strEnd, 0, _msgFileldbuffer, iMsgFiledLength, strEnd.Length);
        }
    }
}
