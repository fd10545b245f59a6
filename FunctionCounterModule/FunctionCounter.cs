/*
 * Counts how often each name is reported, buffers the counts in a static in-memory table, and
 * regularly folds them into an XML file in the user's application data. Init(true) must run first,
 * because Increase and Save do nothing until then; Init also starts a background thread that calls
 * Save once a minute. Save adds each buffered count to the Count attribute of the Function element
 * with the same Name, appends elements for new names, writes the file and empties the table. Read
 * returns the file's nonzero totals, and Clear sets the file's counts to zero.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Xml;

namespace FunctionCounterModule
{
    /// <summary>
    /// Keeps per-name usage counts in memory and merges them into Feedback.xml under the Vnopn
    /// folder in the user's application data. The lock keeps Increase from changing the table while
    /// Save merges and empties it.
    /// </summary>
    public class FunctionCounter
    {
        /// <summary>
        /// Increments made since the last successful Save, keyed by name; only Increase and Save
        /// touch it, and both do so under locker.
        /// </summary>
        static Dictionary<string, ulong> FunctionTables = new Dictionary<string, ulong>();
        static string XmlFileName = "Feedback.xml";
        static object locker = new object();              //Save、Increase与Clear函数用到
        /// <summary>
        /// Gate for Increase and Save, false until Init(true), so no counts are collected or
        /// written before then; Read and Clear do not check it.
        /// </summary>
        static bool Enable = false;
        /// <summary>
        /// Milliseconds between background saves, so 60000 gives one save per minute.
        /// </summary>
        const int BackSaveInterval = 60000;
        static Thread BackSaveThread = null;

        public static void Init(bool enable)
        {
            Enable = enable;
            if (Enable)
            {
                BackSaveThread = new Thread(BackSaveThreadCallback);
                // A background thread does not keep the process alive, so the endless save loop
                // ends when the application exits.
                BackSaveThread.IsBackground = true;
                BackSaveThread.Start();
            }
        }

        private static void BackSaveThreadCallback()
        {
            // The sleep comes before the save, so the first write happens one interval after Init.
            while (true)
            {
                Thread.Sleep(BackSaveInterval);
                Save();
            }
        }

        public static void Save()
        {
            if (Enable)
            {
                //线程加锁锁定：FunctionTables中的数据，保证不会将置零的数据保存下来
                lock (locker)
                {
                    // With nothing buffered there is nothing to merge, so the file is neither
                    // created nor opened.
                    if (FunctionTables.Count > 0)
                    {
                        try
                        {
                            //先检查用于保存的xml文件是否存在，不存在则创建
                            string dir = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + @"\Vnopn" + @"\";
                            // CreateXml, Read and Clear build the same path; all four must agree
                            // for the counts to land in one file.
                            string path = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + @"\Vnopn" + @"\" + FunctionCounter.XmlFileName;
                            if (!File.Exists(path))
                            {
                                if (!Directory.Exists(dir))
                                {
                                    Directory.CreateDirectory(dir);
                                }
                                // An empty file is created and its handle closed at once, so
                                // CreateXml can then overwrite it with the skeleton document.
                                FileStream fileStream = File.Create(path);
                                fileStream.Close();
                                // The root/FunctionTable skeleton written here is what the Load
                                // and SelectSingleNode calls below expect.
                                CreateXml();
                            }
                            //然后获取统计到的新的计数并将计数加到xml中的共享变量中
                            try
                            {
                                XmlDocument document = new XmlDocument();
                                document.Load(path);
                                XmlNode root = document.SelectSingleNode("root");
                                XmlNode node = root.SelectSingleNode("FunctionTable");
                                XmlNodeList functionNodes = node.ChildNodes;
                                foreach (KeyValuePair<string, ulong> keyValue in FunctionTables)
                                {
                                    bool IsNewNode = true;
                                    // Each buffered name scans the existing elements in order, and
                                    // the first element whose Name matches takes the increment.
                                    foreach (Object obj in functionNodes)
                                    {
                                        // The cast expects every child of FunctionTable to be an
                                        // element; any exception here is caught below before the
                                        // save, so the table stays buffered for the next attempt.
                                        XmlElement element = (XmlElement)obj;
                                        if (element.GetAttribute("Name") == keyValue.Key)       //相同的函数名，更新次数
                                        {
                                            string countString = element.GetAttribute("Count");
                                            // A missing or empty Count takes the buffered value as
                                            // it is: Count "" with 4 buffered becomes "4".
                                            if (!string.IsNullOrEmpty(countString))
                                            {
                                                // Non-numeric text makes Convert throw, which skips
                                                // the save and the Clear, so the increments wait for
                                                // the next Save.
                                                ulong count = Convert.ToUInt64(countString);
                                                count = count + keyValue.Value;
                                                element.SetAttribute("Count", count.ToString());
                                            }
                                            else
                                            {
                                                element.SetAttribute("Count", keyValue.Value.ToString());
                                            }
                                            IsNewNode = false;
                                            break;
                                        }
                                    }
                                    if (IsNewNode)  //新的函数名，添加新节点
                                    {
                                        XmlElement functionElement = document.CreateElement("Function");
                                        XmlAttribute nameAttribute = document.CreateAttribute("Name");
                                        nameAttribute.Value = keyValue.Key;
                                        XmlAttribute countAttribute = document.CreateAttribute("Count");
                                        countAttribute.Value = keyValue.Value.ToString();
                                        functionElement.Attributes.Append(nameAttribute);
                                        functionElement.Attributes.Append(countAttribute);
                                        node.AppendChild(functionElement);
                                    }
                                }
                                // The in-memory counts are emptied once the file is saved, so
                                // each save adds only the increments made since the previous save
                                // and the file keeps the running total. Example: file Count 5 plus
                                // 3 in memory gives 8 in the file and an empty table.
                                document.Save(path);
                                // Reached only when document.Save succeeded, so a failure at any
                                // earlier step keeps the buffered increments.
                                FunctionTables.Clear();
                            }
                            catch(Exception e) { }
                        }
                        catch(Exception e) { }
                    }
                }
            }
        }

        /// <summary>
        /// Writes a declaration, a root element and an empty FunctionTable, replacing whatever is
        /// at the path; Save calls it only when the file did not exist.
        /// </summary>
        static private void CreateXml()
        {
            XmlDocument document = new XmlDocument();
            XmlDeclaration declaration = document.CreateXmlDeclaration("1.0", "utf-8", null);
            XmlNode root = document.CreateElement("root");
            XmlNode node = document.CreateElement("FunctionTable");
            root.AppendChild(node);
            document.AppendChild(root);
            // Inserting before DocumentElement puts the declaration ahead of root as the
            // document's first node.
            document.InsertBefore(declaration, document.DocumentElement);
            string path = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + @"\Vnopn" + @"\" + FunctionCounter.XmlFileName;
            document.Save(path);
            Console.WriteLine("已保存Xml文档");
        }

        /// <summary>
        /// Null or empty names are ignored; the first call for a name stores 1 and each later call
        /// adds 1, so three calls for "Open" buffer 3 until the next Save.
        /// </summary>
        public static void Increase(string functionName)
        {
            if (Enable && !string.IsNullOrEmpty(functionName))
            {
                //线程加锁锁定：FunctionTables中的数据，保证不会将置零的数据保存下来
                lock (locker)
                {
                    if (FunctionTables.ContainsKey(functionName))
                    {
                        FunctionTables[functionName]++;
                    }
                    else
                    {
                        FunctionTables.Add(functionName, 1);
                    }
                }
            }
        }

        /// <summary>
        /// Returns totals from the file only, so increments still buffered in memory are not
        /// included; a missing file gives an empty dictionary.
        /// </summary>
        public static Dictionary<string, ulong> Read()
        {
            Dictionary<string, ulong> result = new Dictionary<string, ulong>();
            try
            {
                string path = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + @"\Vnopn" + @"\" + FunctionCounter.XmlFileName;
                if (File.Exists(path))
                {
                    XmlDocument document = new XmlDocument();
                    document.Load(path);
                    XmlNode root = document.SelectSingleNode("root");
                    XmlNode node = root.SelectSingleNode("FunctionTable");
                    XmlNodeList functionNodes = node.ChildNodes;
                    foreach (Object obj in functionNodes)
                    {
                        XmlElement element = (XmlElement)obj;
                        string functionName, functionCount_Xml;
                        functionName = element.GetAttribute("Name");
                        if (!string.IsNullOrEmpty(functionName))
                        {
                            functionCount_Xml = element.GetAttribute("Count");
                            // An absent Count reads as an empty string, which makes Convert throw;
                            // the catch then returns the entries gathered so far.
                            ulong functionCount = Convert.ToUInt64(functionCount_Xml);
                            // Zero counts are left out, so names reset by Clear drop out of the
                            // result until a later Save adds to them again.
                            if (functionCount != 0)
                            {
                                // Two elements with the same Name make Add throw, and the catch
                                // returns the entries gathered before the duplicate.
                                result.Add(functionName, functionCount);
                            }
                        }
                    }
                }
            }
            catch (Exception e) { }
            return result;
        }

        /// <summary>
        /// Zeroes the counts in the file but keeps the elements, so later saves add onto 0; the
        /// in-memory table is untouched, so pending increments still reach the file on the next
        /// Save.
        /// </summary>
        public static void Clear()
        {
            // Holding locker keeps Save from merging into the file while it is being zeroed and
            // rewritten.
            lock (locker)
            {
                try
                {
                    string path = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + @"\Vnopn" + @"\" + FunctionCounter.XmlFileName;
                    if (File.Exists(path))
                    {
                        XmlDocument document = new XmlDocument();
                        document.Load(path);
                        XmlNode root = document.SelectSingleNode("root");
                        XmlNode node = root.SelectSingleNode("FunctionTable");
                        XmlNodeList functionNodes = node.ChildNodes;
                        foreach (Object obj in functionNodes)
                        {
                            XmlElement element = (XmlElement)obj;
                            string functionName;
                            functionName = element.GetAttribute("Name");
                            if (!string.IsNullOrEmpty(functionName))
                            {
                                // Elements without a Name keep their Count, matching Read, which
                                // skips them anyway.
                                element.SetAttribute("Count", "0");
                            }
                        }
                        document.Save(path);
                    }
                }
                catch (Exception e) { }
            }
        }
    }
}
