/*
 * Appends timestamped lines to a text file for each day under UpdateLog in the startup folder,
 * encoded as GB2312, and also offers a SHA-1 hex digest helper. The writer is opened once, by the
 * static constructor, or later by Sw if that first open failed. Later lines keep going to the file
 * of the day the writer was opened.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;

namespace updater.Common
{
    public class Logger
    {
        private static StreamWriter _sw;

        public static StreamWriter Sw
        {
            get
            {
                if (_sw == null)
                {
                    InitLogFile();
                }
                return _sw;
            }
            set { _sw = value; }
        }

        static Logger()
        {
            //初始化日志文件
            InitLogFile();  
        }


        /// <summary>
        /// Any failure is swallowed and _sw stays null, so the next access to Sw tries to open the
        /// file again.
        /// </summary>
        private static void InitLogFile()
        {
            try
            {
                string logDirectory = Application.StartupPath + "\\UpdateLog";
                string textFilePath = String.Format("{0}\\{1:yyyyMMdd}.txt", logDirectory, DateTime.Today);
                if (!Directory.Exists(logDirectory))
                {
                    Directory.CreateDirectory(logDirectory);
                }
                _sw = new StreamWriter(textFilePath, true, Encoding.GetEncoding("GB2312"));
            }
            catch
            {
                
            }
        }

        /// <summary>
        /// Hashes the text's bytes, taken in the system default code page, with SHA-1 and returns
        /// 40 uppercase hex digits. BitConverter gives pairs such as "0A-1B", and the dashes are
        /// removed.
        /// </summary>
        public static string GetSign(string sign)
        {
            byte[] bs = Encoding.Default.GetBytes(sign);
            bs = new SHA1CryptoServiceProvider().ComputeHash(bs);
            return BitConverter.ToString(bs).Replace("-", "");
        }

        /// <summary>
        /// Writes the current local time in brackets, then the text and a line break. It flushes so
        /// the line reaches disk at once, and any error is ignored.
        /// </summary>
        public static void WriteLog(string logstr)
        {
            try
            {
                Sw.Write(String.Format("[{0}]", DateTime.Now));
                Sw.WriteLine(logstr);
                Sw.Flush();
            }
            catch { }
        }
    }
}
