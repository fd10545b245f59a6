/*
 * Holds a pipe name, a command text and arguments, and joins them into one delimited string.
 */
namespace HServer
{
    internal class PipeData
    {
        public string PipeName = string.Empty;//管道名
        public string CmdText = string.Empty;
        public string Arguments = string.Empty;


        public PipeData()
        {
        }

        public PipeData(string pipeName , string cmdText , string arguments)
        {
            PipeName = pipeName;
            CmdText = cmdText;
            Arguments = arguments;
        }

        /// <summary>
        /// Joins the three fields with '|', so ("p", "run", "-x") gives "p|run|-x".
        /// </summary>
        public string Combine()
        {
            return PipeName + "|" + CmdText + "|" + Arguments;
        }
    }
}
