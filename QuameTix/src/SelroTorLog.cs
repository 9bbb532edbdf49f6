/*
 * Buffers log text for three channels (console, internal and external) and writes it to
 * timestamped files in a folder named after the execution path and the process id. AppendLog only
 * appends to an in-memory StringBuilder under that builder's lock. A background thread drains each
 * buffer every half second and hands the text to WriteLog, which stamps each non-empty line and
 * appends it to the channel's current file, after possibly rolling that file over by size or day.
 * The constructor creates this thread without starting it, so InitializeLogWriter must be called
 * before anything reaches disk. SaveAutoLogInformation later zips the folder's files, matching
 * temp-folder logs and two optional extra files into zipFilePath.
 */
using QuameTix.Properties;
using Microsoft.Win32.SafeHandles;
using System;
using System.IO;
using System.Text;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Threading;

namespace QuameTix
{
    /// <summary>
    /// Class for managing multiple logs at once, Console, Internal and External log.
    /// </summary>
    public class SelroTorLog
    {
        #region MAPS Variables
        /// <summary>
        /// Maximum file size per log file in Mbytes.
        /// </summary>
        public const long MAX_FILE_SIZE = 20; //Max file size in Mbytes.
        /// <summary>
        /// Maximum number of days before creating a new log file.
        /// </summary>
        public const long MAX_FILE_DAYS = 1;

        public bool isAutoLogMode;
        public DateTime autoLogInitialized;
        /// <summary>
        /// The constructor creates this thread unstarted. InitializeLogWriter replaces it with a
        /// new, started thread that runs WriterThread.
        /// </summary>
        public Thread logWriterThread;
        /// <summary>
        /// WriterThread tests this flag at the top of each pass, so setting it ends the loop after
        /// the current pass and its 500 ms sleep.
        /// </summary>
        public bool stopLogThread;
        /// <summary>
        /// Pending text for each channel. AppendLog fills these builders and WriterThread empties
        /// them, and each builder is its own lock object, so both sides must lock the same
        /// instance.
        /// </summary>
        public StringBuilder s_console;
        public StringBuilder s_internal;
        public StringBuilder s_external;
        /// <summary>
        /// changeWritingMode sets these as WriteLog begins a channel, leaving only that channel
        /// true. They are cleared when the write finishes, or all at once when it fails.
        /// </summary>
        public bool isWritingConsole;
        public bool isWritingInternal;
        public bool isWritingExternal;
        #endregion MAPS Variables

        #region Private Variables
        /// <summary>
        /// Current file for each channel. InitializeLogFiles sets these paths, and
        /// CheckLogFileRestrictions replaces one when its file rolls over.
        /// </summary>
        private string consolePath = "";
        private string internalPath = "";
        private string externalPath = "";
        /// <summary>
        /// The per-process folder path ends in a backslash, so file names are appended to it
        /// directly.
        /// </summary>
        private string _logPath = "";
        private string _projectName = "";
        private Mutex m_console = new Mutex();
        private Mutex m_internal = new Mutex();
        private Mutex m_external = new Mutex();

        /// <summary>
        /// Name of the internal log file.
        /// </summary>
        private string _internalName;
        /// <summary>
        /// Name of the external log file.
        /// </summary>
        private string _externalName;

        /// <summary>
        /// Archive target for SaveAutoLogInformation, which deletes any file already there. This
        /// class leaves it empty unless a caller assigns it.
        /// </summary>
        public string zipFilePath = "";
        #endregion Private Variables

        /// <summary>
        /// Builds the folder path as &lt;executionPath&gt;\JalvirixLog_&lt;pid&gt;\, for example
        /// JalvirixLog_4120 for process 4120. It stores the names, creates the buffers and computes
        /// the three file paths.
        /// </summary>
        public SelroTorLog(string executionPath, string projectName, string internalName, string externalName)
        {
            string sessionId = Convert.ToString(System.Diagnostics.Process.GetCurrentProcess().Id);

            _logPath = string.Format(@"{0}\JalvirixLog_{1}\", executionPath, sessionId);

            if (!Directory.Exists(_logPath))
            {
                Directory.CreateDirectory(_logPath);
            }

            this._projectName = projectName;
            this._internalName = internalName;
            this._externalName = externalName;
            this.logWriterThread = new Thread(WriterThread);
            this.s_console = new StringBuilder();
            this.s_internal = new StringBuilder();
            this.s_external = new StringBuilder();
            // InitializeLogFiles deletes and recreates the folder, so anything left there by an
            // earlier process with the same id is removed.
            this.InitializeLogFiles();
        }

        /// <summary>
        /// Deletes the log folder recursively, recreates it and computes fresh paths. No file
        /// exists until the first write, because File.AppendAllText creates it on demand.
        /// </summary>
        public void InitializeLogFiles()
        {
            if (Directory.Exists(this._logPath))
            {
                Directory.Delete(this._logPath, true);
            }

            Directory.CreateDirectory(this._logPath);

            consolePath = InitializeThisLogFile(LogType.CONSOLE);
            internalPath = InitializeThisLogFile(LogType.INTERNAL);
            externalPath = InitializeThisLogFile(LogType.EXTERNAL);
        }

        /// <summary>
        /// Builds
        /// &lt;logPath&gt;&lt;project&gt;_&lt;yyyyMMdd&gt;_&lt;channel&gt;_&lt;HHmmss&gt;.log from
        /// the current time. The name always ends in a six-digit time plus ".log", ten characters
        /// that ApplyRestrictions cuts off when it renames the file.
        /// </summary>
        private string InitializeThisLogFile(LogType type)
        {
            DateTime now = DateTime.Now;
            string path = string.Format(@"{0}{1}_{2}_", _logPath, this._projectName, now.ToString("yyyyMMdd"));
            switch (type)
            {
                case LogType.CONSOLE:
                    path += "console";
                    break;
                case LogType.INTERNAL:
                    path += _internalName;
                    break;
                case LogType.EXTERNAL:
                    path += _externalName;
                    break;
            }
            path += string.Format("_{0}.log", now.ToString("HHmmss"));
            return path;
        }

        /// <summary>
        /// Marks only the given channel as writing and clears the other two. With reset, all three
        /// end up false, which WriteLog uses after a failure.
        /// </summary>
        private void changeWritingMode(LogType type, bool reset = false)
        {
            if (type == LogType.CONSOLE)
            {
                isWritingConsole = true;
                isWritingExternal = false;
                isWritingInternal = false;
            }
            else if (type == LogType.INTERNAL)
            {
                isWritingInternal = true;
                isWritingExternal = false;
                isWritingConsole = false;
            }
            else if (type == LogType.EXTERNAL)
            {
                isWritingExternal = true;
                isWritingInternal = false;
                isWritingConsole = false;
            }

            if (reset)
            {
                isWritingConsole = false;
                isWritingInternal = false;
                isWritingExternal = false;
            }
        }

        /// <summary>
        /// Write a log entry on text file, each non-empty line prefixed with a timestamp.
        /// </summary>
        /// <param name="text">Log text to add on log file.</param>
        /// <param name="type">Type of log to write.</param>
        public void WriteLog(string text, LogType type)
        {
            changeWritingMode(type);

            try
            {
                // Runs first, so a size or day rollover updates the channel's path before
                // GetFilePath reads it.
                CheckLogFileRestrictions(type);

                StringBuilder line = new StringBuilder();
                // AppendLog ends entries with \r\n, which equals Environment.NewLine on Windows.
                // Text ending in a newline leaves an empty final segment that the check below
                // skips. Each line reads DateTime.Now separately, so stamps within one batch can
                // differ.
                foreach (string singleLine in text.ToString().Split(new string[] { Environment.NewLine }, StringSplitOptions.None))
                {
                    if (singleLine != "")
                    {
                        line.AppendFormat("{0} - {1}" + Environment.NewLine, DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss.ffff"), singleLine);
                    }
                }
                string filePath = GetFilePath(type);

                WriteLogLineOnFile(line, filePath);

                if (type == LogType.CONSOLE)
                {
                    isWritingConsole = false;
                }
                else if (type == LogType.INTERNAL)
                {
                    isWritingInternal = false;
                }
                else if (type == LogType.EXTERNAL)
                {
                    isWritingExternal = false;
                }
            }
            catch (Exception e)
            {
                // The batch is not retried after this. WriterThread has already cleared it from
                // its buffer, so the text is lost.
                JalvirixLog.WriteError("Unable to write log on file. Error: " + e.StackTrace, JalvirixUtils.LogEntity.SelroTorLog);

                changeWritingMode(type, true);
            }
        }

        /// <summary>
        /// Prefixes "&gt; " for text from the device and "&lt; " otherwise, then appends the entry
        /// plus CRLF to the channel buffer. Nothing reaches disk until WriterThread's next pass,
        /// and an unknown type is ignored.
        /// </summary>
        public void AppendLog(string text, LogType type, bool fromDevice)
        {
            if (fromDevice)
            {
                text = "> " + text;
            }
            else
            {
                text = "< " + text;
            }

            switch (type)
            {
                case LogType.CONSOLE:
                    lock (s_console)
                    {
                        this.s_console.Append(string.Format("{0}\r\n", text));
                    }
                    break;
                case LogType.INTERNAL:
                    lock (s_internal)
                    {
                        this.s_internal.Append(string.Format("{0}\r\n", text));
                    }
                    break;
                case LogType.EXTERNAL:
                    lock (s_external)
                    {
                        this.s_external.Append(string.Format("{0}\r\n", text));
                    }
                    break;
            }
        }
        #region Restrictions
        /// <summary>
        /// The result of ApplyRestrictions is stored back in the channel's path field, so later
        /// writes follow the rollover.
        /// </summary>
        private void CheckLogFileRestrictions(LogType type)
        {
            switch (type)
            {
                case LogType.CONSOLE:
                    consolePath = ApplyRestrictions(consolePath, LogType.CONSOLE);
                    break;
                case LogType.INTERNAL:
                    internalPath = ApplyRestrictions(internalPath, LogType.INTERNAL);
                    break;
                case LogType.EXTERNAL:
                    externalPath = ApplyRestrictions(externalPath, LogType.EXTERNAL);
                    break;
            }
        }

        /// <summary>
        /// Sizes are compared in kilobytes. The limit is 20 × 1024 = 20480 KB, and fileSize is the
        /// file length divided by 1024, so a file of 20 MB or more rolls over. A missing file keeps
        /// size 0 and info null, so both checks are skipped and the path is returned unchanged.
        /// </summary>
        private string ApplyRestrictions(string path, LogType type)
        {
            FileInfo info = null;
            long maxFileSize = MAX_FILE_SIZE * 1024;
            long fileSize = 0;

            string newPath = "";

            if (File.Exists(path))
            {
                try
                {
                    info = new FileInfo(path);
                    fileSize = info.Length / 1024;
                }
                catch (Exception e)
                {
                    JalvirixLog.WriteError(string.Format("Error on ApplyRestrictions: Obtaining {0} length", info == null ? "file" : info.Name), e);
                }
            }

            if (fileSize >= maxFileSize)
            {
                // Drops the trailing HHmmss.log (10 characters) and appends the current time, so
                // ..._console_093015.log becomes ..._console_101200.log. If that name already
                // exists, for instance a rollover within the same second, the existing file is
                // renamed with ".old" appended.
                String ddmm = path.Substring(0, (path.Length - 4) - 6);
                newPath = string.Format("{0}{1}.log", ddmm, DateTime.Now.ToString("HHmmss"));
                if (File.Exists(newPath))
                {
                    try
                    {
                        File.Move(newPath, newPath + ".old");
                    }
                    catch (Exception e)
                    {
                        JalvirixLog.WriteError("Error on ApplyRestrictions: moving " + newPath, e);
                    }
                }

                path = newPath;
            }
            else if (!object.Equals(null, info))
            {
                // A new path with today's date and time is chosen when the file's creation
                // day-of-year differs from today's.
                if (info.CreationTime.DayOfYear != DateTime.Now.DayOfYear)
                {
                    path = InitializeThisLogFile(type);
                }
            }
            return path;
        }
        #endregion Restrictions

        /// <summary>
        /// Write a line on the given log file
        /// </summary>
        /// <param name="line">The line to write</param>
        /// <param name="filePath">the path to write the line</param>
        private void WriteLogLineOnFile(StringBuilder line, string filePath)
        {
            // Recreates the folder if it has been removed since startup, because
            // File.AppendAllText creates the file but not its directory.
            if (!Directory.Exists(_logPath))
            {
                Directory.CreateDirectory(_logPath);
            }

            //Add text to the log file
            File.AppendAllText(filePath, line.ToString());
        }

        /// <summary>
        /// An unknown type yields null, which makes the later File.AppendAllText throw inside
        /// WriteLog's try block.
        /// </summary>
        private string GetFilePath(LogType type)
        {
            string path;

            switch (type)
            {
                case LogType.CONSOLE:
                    path = consolePath;
                    break;
                case LogType.INTERNAL:
                    path = internalPath;
                    break;
                case LogType.EXTERNAL:
                    path = externalPath;
                    break;
                default:
                    path = null;
                    break;
            }

            return path;
        }

        /// <summary>
        /// Finds files named maps_&lt;yyyyMMdd&gt;_*_session&lt;pid&gt;.log at the top level of the
        /// temp folder, for today and this process only. Returns null if the temp folder does not
        /// exist.
        /// </summary>
        private FileInfo[] getMapsLogFilePath()
        {
            string today = DateTime.Now.ToString("yyyyMMdd");
            string sessionId = Convert.ToString(System.Diagnostics.Process.GetCurrentProcess().Id);
            string matcherString = string.Format("maps_{0}_*_session{1}.log", today, sessionId);

            string tempPath = Path.GetTempPath();

            if (Directory.Exists(tempPath))
            {
                DirectoryInfo di = new DirectoryInfo(tempPath);
                return di.GetFiles(matcherString, SearchOption.TopDirectoryOnly);
            }

            return null;
        }

        /// <summary>
        /// Collects everything at the top level of the log folder, plus the project and xbl files
        /// if they exist, and archives them. It then deletes those two source files. The deletions
        /// come after CreateZipFile, so a failure while archiving throws before anything is
        /// removed.
        /// </summary>
        internal void SaveAutoLogInformation(string projectPath, string xblPath)
        {
            foreach (FileInfo f in getMapsLogFilePath())
            {
                if (f.Exists)
                {
                    try
                    {
                        // A copy failure, such as a file of the same name already in the log
                        // folder, is ignored, so the remaining files are still copied.
                        f.CopyTo(string.Format(@"{0}\{1}", _logPath, f.Name));
                    }
                    catch
                    {

                    }
                }
            }

            DirectoryInfo info = new DirectoryInfo(_logPath);
            FileInfo[] files = info.GetFiles();

            List<FileInfo> filesToAdd = new List<FileInfo>();

            foreach (FileInfo arch in files)
                filesToAdd.Add(arch);

            if (projectPath != null)
            {
                if (File.Exists(projectPath))
                {
                    filesToAdd.Add(new FileInfo(projectPath));
                }
            }

            if (xblPath != null)
            {
                if (File.Exists(xblPath))
                {
                    filesToAdd.Add(new FileInfo(xblPath));
                }
            }

            CreateZipFile(zipFilePath, filesToAdd);

            if (projectPath != null)
            {
                if (File.Exists(projectPath))
                {
                    File.Delete(projectPath);
                }
            }
            if (xblPath != null)
            {
                if (File.Exists(xblPath))
                {
                    File.Delete(xblPath);
                }
            }
        }

        /// <summary>
        /// Copies each file into a staging subfolder and zips that folder, so the archive is flat
        /// with one entry per file name. Two inputs with the same name make File.Copy throw.
        /// </summary>
        private void CreateZipFile(string zipFileName, List<FileInfo> filesToZip)
        {
            if (File.Exists(zipFileName))
                File.Delete(zipFileName);

            string tempPath = _logPath + @"\temp\";

            Directory.CreateDirectory(tempPath);

            foreach (FileInfo fileToZip in filesToZip)
            {
                File.Copy(fileToZip.FullName, tempPath + fileToZip.Name);
            }

            System.IO.Compression.ZipFile.CreateFromDirectory(tempPath, zipFileName);

            // Deletes the staging folder and its copies. The archive and the original files
            // remain.
            Directory.Delete(tempPath, true);
        }

        /// <summary>
        /// Each pass takes a snapshot of a buffer and clears it inside the lock, then writes
        /// outside the lock, so AppendLog callers never wait on disk I/O. The channels are drained
        /// in order (console, internal, external), and then the thread sleeps 500 ms.
        /// </summary>
        private void WriterThread()
        {
            while (!this.stopLogThread)
            {
                try
                {
                    int len;
                    string ln = "";

                    lock (s_console)
                    {
                        len = s_console.Length;
                        if (len > 0)
                            ln = s_console.ToString();
                        s_console.Clear();
                    }

                    // ln is reassigned only when len > 0, and the write uses the same test, so
                    // text from an earlier channel is never written again.
                    if (len > 0)
                    {
                        WriteLog(ln, LogType.CONSOLE);
                    }

                    lock (s_internal)
                    {
                        len = s_internal.Length;
                        if (len > 0)
                            ln = s_internal.ToString();
                        s_internal.Clear();
                    }

                    if (len > 0)
                    {
                        WriteLog(ln, LogType.INTERNAL);
                    }

                    lock (s_external)
                    {
                        len = s_external.Length;
                        if (len > 0)
                            ln = s_external.ToString();
                        s_external.Clear();
                    }

                    if (len > 0)
                    {
                        WriteLog(ln, LogType.EXTERNAL);
                    }

                    Thread.Sleep(500);
                }
                catch (Exception e)
                {
                    // An exception skips that pass's sleep, so the loop starts its next pass at
                    // once.
                    JalvirixLog.WriteError("Unable to Write Jalvirix Application Log", e);
                }
            }
        }

        /// <summary>
        /// Aborts a running writer unless an abort is already pending, then starts a new
        /// WriterThread. stopLogThread is not reset here, so if it is already true the new thread
        /// exits on its first check.
        /// </summary>
        internal void InitializeLogWriter()
        {
            if (this.logWriterThread.IsAlive && this.logWriterThread.ThreadState != System.Threading.ThreadState.AbortRequested)
                this.logWriterThread.Abort();
            this.logWriterThread = new Thread(WriterThread);
            this.logWriterThread.Start();
        }

        /// <summary>
        /// Public wrappers that forward unchanged to the kernel32 CreateFile and GetFileSizeEx
        /// functions. The managed enum arguments are marshalled as 32-bit unsigned values.
        /// </summary>
        public static class NativeMethods
        {
            /// <summary>
            /// SetLastError lets a caller read the Win32 error code with Marshal.GetLastWin32Error
            /// after a failed open.
            /// </summary>
            [DllImport("kernel32.dll", EntryPoint = "CreateFile", CharSet = CharSet.Auto, SetLastError = true)]
            private static extern SafeFileHandle _createFile(string lpFileName,
                [MarshalAs(UnmanagedType.U4)] FileAccess dwDesiredAccess,
                [MarshalAs(UnmanagedType.U4)] FileShare dwShareMode,
                IntPtr lpSecurityAttributes,
                [MarshalAs(UnmanagedType.U4)] FileMode dwCreationDisposition,
                [MarshalAs(UnmanagedType.U4)] FileAttributes dwFlagsAndAttributes,
                IntPtr hTemplateFile);

            /// <summary>
            /// GetFileSizeEx returns the size in bytes through the out parameter, and its return
            /// value reports success.
            /// </summary>
            [DllImport("kernel32.dll", EntryPoint = "GetFileSizeEx")]
            private static extern bool _getFileSizeEx(IntPtr hFile, out long lpFileSize);

            public static SafeFileHandle CreateFile(string lpFileName,
                [MarshalAs(UnmanagedType.U4)] FileAccess dwDesiredAccess,
                [MarshalAs(UnmanagedType.U4)] FileShare dwShareMode,
                IntPtr lpSecurityAttributes,
                [MarshalAs(UnmanagedType.U4)] FileMode dwCreationDisposition,
                [MarshalAs(UnmanagedType.U4)] FileAttributes dwFlagsAndAttributes,
                IntPtr hTemplateFile)
            {
                return _createFile(lpFileName, dwDesiredAccess, dwShareMode, lpSecurityAttributes, dwCreationDisposition, dwFlagsAndAttributes, hTemplateFile);
            }

            public static bool GetFileSizeEx(IntPtr hFile, out long lpFileSize)
            {
                return _getFileSizeEx(hFile, out lpFileSize);
            }
        }
    }
}
