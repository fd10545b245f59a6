/*
 * One named field of a message: a name string and a content string, stored exactly as given,
 * including null, and replaceable after construction.
 */
namespace GroupCommunication
{
    public class MsgField
    {
        private string _strFieldName;
        private string _strFieldContent;
        public MsgField(string strName, string strContent)
        {
            this._strFieldName = strName;
            this._strFieldContent = strContent;
        }
        public string FieldName
        {
            get { return _strFieldName; }
            set { _strFieldName = value; }
        }
        public string FieldContent
        {
            get { return _strFieldContent; }
            set { _strFieldContent = value; }
        }
        /// <summary>
        /// 获取消息字段有效内容长度
        /// </summary>
        public int GetLength()
        {
            // This counts UTF-16 characters, not encoded bytes, so content "中" gives 1 here but
            // takes 3 bytes in UTF-8. Null content throws NullReferenceException.
            return this._strFieldContent.Length;
        }
    }
}
