/*
 * Appends timestamped text lines to a per-process session log file in the temp directory.
 * WriteMessage is the public entry point and funnels into WriteTextOnFile, which asks
 * GetLogFilePath for the current file, splits the text into lines, stamps each non-empty one and
 * appends them all in one write. The session path lives in a static field that is created on first
 * use and replaced once the file grows past the size limit.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Security.Principal;
using System.Text;

namespace SelroTor
{
    public static class JalvirixLog
    {
        private static string filepathSession = "";
        public static void WriteMessage(string text)
        {
            String endOfLine = "";
            // Text ending in CRLF gets a visible marker, because the empty piece after a trailing
            // line break is dropped below and would otherwise leave no trace.
            if (text.EndsWith("\r\n"))
            {
                endOfLine = " [EndOfLine]";
            }
            WriteTextOnFile(text+endOfLine);

        }
        private static void WriteTextOnFile(string text, string fparam1, string fparam2, string fparam3)
        {
            WriteTextOnFile(string.Format(text, fparam1, fparam2, fparam3));
        }

        private static void WriteTextOnFile(string text, string fparam1, string fparam2)
        {
            WriteTextOnFile(string.Format(text, fparam1, fparam2));
        }
        private static void WriteTextOnFile(string text, string fparam1)
        {
            WriteTextOnFile(string.Format(text, fparam1));
        }

        private static void WriteTextOnFile(string text, string[] fparams)
        {
            WriteTextOnFile(string.Format(text, fparams));
        }

        private static void generateNewfilename()
        {
            // The name combines the current time to the second with the process id, so separate
            // processes write to separate files.
            string filename = String.Format("maps_{0}_IC_session{1}.log", DateTime.Now.ToString("yyyyMMdd_HHmmss"), Process.GetCurrentProcess().Id);
            filepathSession = String.Format("{0}\\{1}", Path.GetTempPath(), filename);
        }
        private static String GetLogFilePath()
        {
            int MAX_LOGFILE_SIZE_MB = 6;
            if (string.IsNullOrEmpty(filepathSession))
            {
                    generateNewfilename();
            }

            string filepath = filepathSession;
            FileInfo logfileinfo = new FileInfo(filepath);
            bool fileExists = logfileinfo.Exists;
            long filesizeMB = 0;
            
            if (fileExists)
            {
                // Integer division truncates, so a 6.9 MB file counts as 6 and rotation starts
                // only at 7 MB (7,340,032 bytes gives 7 > 6).
                filesizeMB = logfileinfo.Length / 1024 / 1024;
            }
            logfileinfo = null;
            if (fileExists && filesizeMB > MAX_LOGFILE_SIZE_MB )
            {
                generateNewfilename();
                return GetLogFilePath();
            }

            return filepath;
        }
        private static void WriteLogLineOnFile(StringBuilder line, string filePath)
        {
            try
            {
                // Exceptions from the append are swallowed so that a failed write does not reach
                // the caller.
                File.AppendAllText(filePath, line.ToString());


            }
            catch
            {
            }
        }
        private static bool IsAdmin()
        {

            WindowsIdentity identity = WindowsIdentity.GetCurrent();
            if (null != identity)
            {
                WindowsPrincipal principal = new WindowsPrincipal(identity);
                if (principal.IsInRole(WindowsBuiltInRole.Administrator))
                    return true;
            }
            return false;
        }


        private static void WriteTextOnFile(string text)
        {
            string filepath = GetLogFilePath();

            StringBuilder lgLine = new StringBuilder();

            string[] lines = text.Split(new string[] { Environment.NewLine }, StringSplitOptions.None);
            foreach(string line in lines)
            {

                // Empty pieces, such as the one after a trailing newline, are skipped and produce
                // no log line.
                if (!String.IsNullOrEmpty(line))
                {
                    lgLine.AppendFormat("[{0}]{1}{2}{3}", DateTime.Now.ToString("HH:mm:ss.fff"), '\t', line, Environment.NewLine);
                }
            }
            
            WriteLogLineOnFile(lgLine, filepath);
        }     
    }
}
