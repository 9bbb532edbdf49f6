/*
 * Turns log calls into timestamped text, buffers it in a shared StringBuilder and has a background
 * thread append it to a per-session file in the temp folder. Every public writer ends in
 * WriteAction, which asks counters whether to keep the entry, builds a header line plus one
 * tab-indented line per parameter, and passes it to WriteTextOnFile for timestamping and
 * buffering. The first append into an empty buffer starts a MessageManager worker. That worker
 * swaps the buffer out under a lock, writes it through GetLogFilePath, which opens a new file past
 * 6 MB, and exits once the buffer stays empty. Session counters updated by counters are reported
 * by WriteApplicationEnd.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Management;
using System.Security.Principal;
using System.Text;
using System.Threading;
using QuameTix.Common.Exceptions;
using System.Linq;

namespace QuameTix
{
    /// <summary>
    /// Our main logging tool. It writes every action into a text file in the temp folder
    /// Usage:
    /// 
    /// 1) Just use JalvirixLog.WriteAction
    ///     Example: JalvirixLog.WriteAction(ActionKind.Open,ActionType.Communication,new string[]{ "192.168.1.1" });
    /// 
    /// 2) WriteMessage, WriteWarning and WriteError format the given text and call WriteAction
    /// </summary>
    public static class JalvirixLog
    {
        /// <summary>
        /// Full path of the current log file; it stays empty until GetLogFilePath first needs a
        /// name, and is replaced whenever the file grows past the size limit.
        /// </summary>
        private static string filepathSession = "";

        /// <summary>
        /// Holds the last MessageManager created by InitializeMessageManager; each call replaces
        /// it, and earlier workers keep running until their own loop ends.
        /// </summary>
        public static JalvirixLog.MessageManager MessagesManager { get; set; }

        /// <summary>
        /// Shared buffer of formatted, timestamped text waiting to be written. Writers append to it
        /// and the worker locks it, so its length doubles as the sign that a worker still has work.
        /// </summary>
        public static System.Text.StringBuilder Messages { get; set; }

        #region public methods

        /// <summary>
        /// Separated class used as a thread for the log service
        /// </summary>
        public class MessageManager
        {
            /// <summary>
            /// Drains the buffer in batches about two seconds apart and returns once a pass ends
            /// with nothing new appended. The thread is created as a foreground thread, so the
            /// process can wait for the final batch to reach the file.
            /// </summary>
            public void Work()
            {
                // The length is read before each batch, so text appended during the sleep below
                // keeps the loop alive for one more pass.
                while (JalvirixLog.Messages.Length != 0)
                {
                    try
                    {
                        int length;
                        string sValue = "";
                        // The path is resolved before taking the lock, so checking the file size
                        // and switching files never holds up writers waiting on the buffer.
                        string logFilePath = JalvirixLog.GetLogFilePath();
                        
                        // Taking the snapshot and clearing must happen together under the lock;
                        // otherwise text appended between ToString and Clear would be dropped
                        // without ever being written.
                        lock (JalvirixLog.Messages)
                        {
                            length = JalvirixLog.Messages.Length;

                            if (length > 0)
                            {
                                sValue = JalvirixLog.Messages.ToString();
                            }
                            
                            // From here the text lives only in sValue, so if the file write fails
                            // this batch is lost; WriteLogLineOnFile ignores that failure.
                            JalvirixLog.Messages.Clear();
                        }

                        if (length > 0)
                        {
                            JalvirixLog.WriteLogLineOnFile(sValue, logFilePath);
                        }
                        
                        // Batches writes: anything logged during these two seconds is written
                        // together on the next pass, and the loop exits only after a full quiet
                        // interval.
                        System.Threading.Thread.Sleep(2000);
                    }
                    catch (System.Exception ex)
                    {
                        // The error report goes back into the same buffer, so the loop condition
                        // sees it and the worker keeps running to write it.
                        JalvirixLog.WriteError("Unable to Write Jalvirix Application Log", ex);
                    }
                }
            }
        }

        #endregion public methods

        /// <summary>
        /// Initializes the service, the messages recolector and the worker
        /// </summary>
        public static void InitializeMessageManager()
        {
            // The buffer is kept, so text appended before the worker starts is written.
            JalvirixLog.Messages = JalvirixLog.Messages ?? new System.Text.StringBuilder();
            // A new manager and thread are made on every call, so two workers can drain the same
            // buffer at once; the lock in Work keeps each batch from being written twice.
            JalvirixLog.MessagesManager = new JalvirixLog.MessageManager();
            // The thread is started without setting IsBackground, so it runs as a foreground
            // thread.
            System.Threading.Thread thread = new System.Threading.Thread(new System.Threading.ThreadStart(JalvirixLog.MessagesManager.Work));
            thread.Start();
        }
        
        /// <summary>
        /// Used only to write a text in the log file. It is attached to the given action and entity
        /// </summary>
        /// <param name="text"></param>
        /// <param name="action"></param>
        /// <param name="entity"></param>
        public static void WriteMessage(string text,
            ActionKind action = ActionKind.Undefined,
            ActionType entity = ActionType.Application)
        {
            // Each line of the text becomes a separate parameter, so a multi-line message comes
            // out as several indented log lines. Blank lines are dropped, and empty text leaves
            // only the header.
            string[] textArray = text.Split(new string[] { System.Environment.NewLine }, System.StringSplitOptions.RemoveEmptyEntries);
            JalvirixLog.WriteAction(action, entity, textArray, System.Environment.NewLine);
        }

        /// <summary>
        /// Writes a text as a failure of the given entity, like WriteWarning does for a warning.
        /// </summary>
        public static void WriteError(string text, ActionType entity)
        {
            // Only entries with ActionType.Application are counted as session exceptions by
            // counters; other entities are logged without being counted.
            string[] textArray = text.Split(new string[] { System.Environment.NewLine }, System.StringSplitOptions.RemoveEmptyEntries);
            JalvirixLog.WriteAction(ActionKind.Fail, entity, textArray, System.Environment.NewLine);
        }

        /// <summary>
        /// Same line splitting as WriteMessage, tagged as a warning so getBlockTitle labels the
        /// block WARNING.
        /// </summary>
        public static void WriteWarning(string text, ActionType entity = ActionType.Application)
        {
            string[] textArray = text.Split(new string[] { System.Environment.NewLine }, System.StringSplitOptions.RemoveEmptyEntries);
            JalvirixLog.WriteAction(ActionKind.Warning, entity, textArray, System.Environment.NewLine);
        }

        /// <summary>
        /// Specific method to write Exceptions. The formatted output from an exception object is extracted and written in the file.
        /// This way we can get a clear idea of where was the exception launched and what went wrong
        /// </summary>
        /// <param name="text"></param>
        /// <param name="ex"></param>
        public static void WriteError(string text, System.Exception ex)
        {
            // Builds one parameter per output line: the caller's text, the message, the stack
            // frames, and then one level of inner exception. Deeper inner exceptions are not
            // walked.
            List<string> list = new List<string> { };
            list.Add(text);
            if (ex != null)
            {
                list.Add(String.Format("Message: {0}", ex.Message));
                string[] stackTraceLines = null;
                if (ex.StackTrace != null)
                {
                    stackTraceLines = ex.StackTrace.Split(new string[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
                }

                if (stackTraceLines != null && stackTraceLines.Length > 0)
                {
                    list.Add("Stack:");
                    foreach (string stackLine in stackTraceLines)
                    {
                        // Each frame becomes a tab followed by a dash and the frame text, so the
                        // stack shows indented under its "Stack:" label.
                        list.Add(String.Format("{0}-{1}", '\t', stackLine));
                    }
                }

                // If ex is null, the log gets only the caller's text, still tagged as a failure
                // and counted.
                if (ex.InnerException != null)
                {
                    list.Add(String.Format("     Inner Message: {0}", ex.InnerException.Message));
                    // The inner stack is skipped when it is the same text as the outer one, so the
                    // same frames are not printed twice.
                    if (ex.InnerException.StackTrace != null && ex.StackTrace != ex.InnerException.StackTrace)
                    {
                        stackTraceLines = ex.InnerException.StackTrace.Split(new string[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
                        list.Add("       Stack:");
                        foreach (string stackLine in stackTraceLines)
                        {
                            list.Add(String.Format("     {0}-{1}", '\t', stackLine));
                        }
                    }
                }
            }

            // Always reported as Application, so every call through this overload raises
            // exceptionsDuringSession.
            JalvirixLog.WriteAction(ActionKind.Fail, ActionType.Application, list.ToArray(), System.Environment.NewLine);
        }

        /// <summary>
        /// Overloads for WriteTextOnFile to make it more user friendly. They just finish formatting the string and call the main WriteTextOnFile method
        /// </summary>
        /// <param name="text"></param>
        /// <param name="fparam1"></param>
        /// <param name="fparam2"></param>
        /// <param name="fparam3"></param>
        private static void WriteTextOnFile(string text, string fparam1, string fparam2, string fparam3)
        {
            // These overloads only fill the placeholders with string.Format and then pass the
            // result to the single-string WriteTextOnFile for timestamping and buffering.
            JalvirixLog.WriteTextOnFile(string.Format(text, fparam1, fparam2, fparam3));
        }

        private static void WriteTextOnFile(string text, string fparam1, string fparam2)
        {
            JalvirixLog.WriteTextOnFile(string.Format(text, fparam1, fparam2));
        }

        private static void WriteTextOnFile(string text, string fparam1)
        {
            JalvirixLog.WriteTextOnFile(string.Format(text, fparam1));
        }

        private static void WriteTextOnFile(string text, string[] fparams)
        {
            JalvirixLog.WriteTextOnFile(string.Format(text, fparams));
        }


        /// <summary>
        /// Writes a text as an error, wrapping it in a new exception
        /// </summary>
        /// <param name="text"></param>
        /// <param name="errorLevel"></param>
        public static void WriteError(string text, int errorLevel = 0)
        {
            // The exception is never thrown, so it has no stack trace. WriteError("x") ends up
            // logging just "Undefined" and "Message: x" under an ERROR block, and errorLevel has
            // no effect on that.
            JalvirixLog.WriteError(new System.Exception(text));
        }

        /// <summary>
        /// Uses "Undefined" as the heading line because no caller text is given.
        /// </summary>
        public static void WriteError(System.Exception ex)
        {
            JalvirixLog.WriteError("Undefined", ex);
        }

        /// <summary>
        /// The name joins the current local time to the second with the process id, for example
        /// maps_&lt;yyyyMMdd_HHmmss&gt;_session&lt;pid&gt;.log, and places the file in the user's
        /// temp folder.
        /// </summary>
        private static void generateNewfilename()
        {
            string sFilename = string.Format("maps_{0}_session{1}.log",
                DateTime.Now.ToString("yyyyMMdd_HHmmss"), Process.GetCurrentProcess().Id);
            filepathSession = string.Format("{0}\\{1}",Path.GetTempPath(),
                sFilename);
        }

        /// <summary>
        /// Returns the file to append to, starting a new file once the current one is over the
        /// limit. Integer division to whole megabytes means a file of 6.9 MB still counts as 6 and
        /// is kept; only from 7 MB (7,340,032 bytes) does the check trigger.
        /// </summary>
        private static string GetLogFilePath()
        {
            int maxFileSizeMB = 6;
            if(string.IsNullOrEmpty(filepathSession))
            {
                generateNewfilename();
            }
            string sFilepath = filepathSession;
            FileInfo fileInfo = new FileInfo(sFilepath);
            bool bExists = fileInfo.Exists;
            long size = 0;
            if (bExists)
            {
                size = fileInfo.Length / 1024 / 1024;
            }
            fileInfo = null;

            // A missing file counts as size zero, so a new session path is used as-is and
            // AppendAllText creates the file.
            if (bExists && size > maxFileSizeMB)
            {
                generateNewfilename();
                // Calls itself again so the new path goes through the same existence and size
                // check before it is returned.
                return GetLogFilePath();
            }
            
            return sFilepath;
        }

        private static void WriteLogLineOnFile(string line, string filePath)
        {
            try
            {
                // AppendAllText opens, appends and closes the file on each batch, so no handle
                // stays open between worker passes.
                System.IO.File.AppendAllText(filePath, line);
            }
            catch
            {
                //In this case we won't be able to log this action
            }
        }

        /// <summary>
        /// Gets a string with a description of the device if it is known
        /// </summary>
        /// <param name="dev"></param>
        /// <returns></returns>
        public static string[] GetDeviceInfo(DiscoveredDevice dev)
        {
            // A null device yields an empty array, so callers can pass the result straight to
            // WriteAction and get only the header line.
            List<string> info = new List<string>();
            if (dev != null)
            {
                info.Add(String.Format("COMPID: {0}", dev.compID));
                info.Add(String.Format("Gateway name: {0}", dev.gatewayName));
                info.Add(String.Format("Uptime: {0}", dev.upTime));
                info.Add(String.Format("Datetime: {0}", dev.dateTime));
                info.Add(String.Format("Port COM: {0}", dev.comPort));
                info.Add(String.Format("SerialNumber: {0}", dev.serialNumber));
                info.Add(String.Format("RTC disabled: {0}", dev.rtcDisabled));
                info.Add(String.Format("RTC battery: {0}", dev.rtcBattery));
                info.Add(String.Format("DHCP: {0}", dev.dhcp));
                info.Add(String.Format("IP: {0}", dev.ip));
                info.Add(String.Format("MAC: {0}", dev.macAddress));
                info.Add(String.Format("Net gateway: {0}", dev.netGateway));
                info.Add(String.Format("net mask: {0}", dev.netMask));
                info.Add(String.Format("Is Swap: {0}", dev.isSwap));
                info.Add(String.Format("CPUID: {0}", dev.cpuID));
                info.Add(String.Format("CFGFileDate: {0}", dev.cfgFileDate));
                info.Add(String.Format("Info: {0}", dev.deviceInfo));
                info.Add(String.Format("External changed: {0}", dev.externalChanged));
                info.Add(String.Format("XBL Errors: {0}", dev.numXBLErrors));
                info.Add(String.Format("AppVersion: {0}", dev.appVersion));
                info.Add(String.Format("AppName: {0}", dev.appName));
                info.Add(String.Format("ApplLcense: {0}", dev.appLicense));
                info.Add(String.Format("AppLicenseComment: {0}", dev.appLicenseComment));
                info.Add(String.Format("PCBId: {0}", dev.pcbID));
            }

            return info.ToArray();
        }

        /// <summary>
        /// Checks whether the current Windows identity is in the built-in Administrators role; this
        /// is reported as "Run as admin" in the startup block.
        /// </summary>
        private static bool IsAdmin()
        {
            return new WindowsPrincipal(WindowsIdentity.GetCurrent()).IsInRole(WindowsBuiltInRole.Administrator);
        }

        /// <summary>
        /// Queries WMI Win32_Processor and keeps the Manufacturer of the first instance that gives
        /// a non-empty value. If none does, it returns an empty string.
        /// </summary>
        private static string GetCPUManufacturer()
        {
            string result = String.Empty;

            ManagementClass mc = new ManagementClass("Win32_Processor");
            foreach (ManagementObject mo in mc.GetInstances())
            {
                if (result == String.Empty)
                {
                    result = mo.Properties["Manufacturer"].Value.ToString();
                }
            }

            return result;
        }

        /// <summary>
        /// Returns null when WMI reports no processor instances, and the caller then leaves the
        /// speed out of the CPU text.
        /// </summary>
        private static double? GetCpuSpeedInGHz()
        {
            double? cpuSpeed = null;
            using (var mc = new System.Management.ManagementClass("Win32_Processor"))
            {
                if (mc.GetInstances().Count > 0)
                {
                    
                    System.Management.ManagementObject mo = mc.GetInstances().OfType<System.Management.ManagementObject>().FirstOrDefault();
                    // CurrentClockSpeed is in MHz, so scaling by 0.001 gives GHz; for example 3400
                    // becomes 3.4.
                    cpuSpeed = 0.001 *Convert.ToUInt32(mo.Properties["CurrentClockSpeed"].Value);
                }
            }

            return (cpuSpeed);
        }

        /// <summary>
        /// Logs an exception that reached the top level as UnhandledFail, so counters adds it to
        /// unhandledExceptionsDuringSession instead of the ordinary exception count. Unlike
        /// WriteError it adds no caller text and no inner exception.
        /// </summary>
        public static void WriteunHandledException(System.Exception ex)
        {
            List<string> list = new List<string> { };
            list.Add(String.Format("Message: {0}", ex.Message));
            string[] stackTraceLines = ex.StackTrace.Split(new string[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
            if(stackTraceLines != null && stackTraceLines.Length > 0)
            {
                list.Add("Stack:");
                foreach (string stackLine in stackTraceLines)
                {
                    list.Add(String.Format("{0}-{1}", '\t', stackLine));
                }
            }
            JalvirixLog.WriteAction(ActionKind.UnhandledFail, ActionType.Application, list.ToArray(), System.Environment.NewLine);
        }

        /// <summary>
        /// Writes one OPEN block describing the machine and process at startup. Any failure while
        /// collecting this is reduced to a single line with the resource message and the exception
        /// text.
        /// </summary>
        public static void writeStartInfoToLog()
        {
            try
            {
                // The session counters are reset here, before anything else is logged, so
                // WriteApplicationEnd reports only what happened after this call.
                JalvirixLog.StartCounters();
                Microsoft.VisualBasic.Devices.Computer appInfo = new Microsoft.VisualBasic.Devices.Computer();
                Microsoft.VisualBasic.Devices.ComputerInfo info = appInfo.Info;
                // Byte counts are divided down to whole gigabytes with integer division, so 15.9
                // GB of RAM is reported as 15GB.
                ulong availMem = info.AvailablePhysicalMemory / 1024 / 1024 / 1024;
                ulong availVMem = info.AvailableVirtualMemory / 1024 / 1024 / 1024;
                ulong totalMem = info.TotalPhysicalMemory / 1024 / 1024 / 1024;
                ulong totalVMem = info.TotalVirtualMemory / 1024 / 1024 / 1024;

                // Passing true makes the GC try to collect before measuring; the value is in
                // kilobytes.
                long Mem = GC.GetTotalMemory(true) / 1024;

                string lang = info.InstalledUICulture.EnglishName;
                if (string.IsNullOrEmpty(lang))
                {
                    lang = info.InstalledUICulture.DisplayName;
                }

                string cpuAssemblyVersion;
                try
                {
                    var cpuSpeed = GetCpuSpeedInGHz();
                    var mfg = GetCPUManufacturer();
                    // Gives, for example, "<manufacturer> 3.4 Ghz". Trim removes the trailing
                    // space left when the speed is null and the Ghz part is empty.
                    cpuAssemblyVersion = $"{mfg} {(cpuSpeed.HasValue ? cpuSpeed + " Ghz" : "")}".Trim();
                }
                catch (Exception)
                {
                    cpuAssemblyVersion = "Not available,";
                }
            
                // Skip(1) drops the first command-line element, the program path, so only real
                // arguments are listed, joined by " | ".
                string args = String.Join(" | ", Environment.GetCommandLineArgs().Skip(1));
                if (String.IsNullOrEmpty(args))
                {
                    args = "None";
                }
                bool bAdmin = IsAdmin();
                JalvirixLog.WriteAction(ActionKind.Open, ActionType.Application, new string[]{
                String.Format("OS: {0} {1}", info.OSFullName,(System.Environment.Is64BitOperatingSystem) ? "x64" : "x86"),
                String.Format("Run as admin: {0}", bAdmin),
                String.Format("RAM/VRAM: {0}GB/{1}GB", totalMem,totalVMem),
                String.Format("Available RAM/VRAM: {0}/{1}GB", availMem,availVMem),
                String.Format("Cpu: {0} {1} cores", cpuAssemblyVersion,Environment.ProcessorCount),
                String.Format("Lang: {0}|{1}", info.InstalledUICulture.Name,lang),
                String.Format("Network: {0}", appInfo.Network.IsAvailable),
                String.Format("Ports: {0}", String.Join(", ",appInfo.Ports.SerialPortNames)),
                String.Format("Screen: {0}x{1}",appInfo.Screen.WorkingArea.Width,appInfo.Screen.WorkingArea.Height),
                String.Format("Time GMT: {0}", appInfo.Clock.GmtTime),
                String.Format("AppPath: {0}", System.Windows.Forms.Application.ExecutablePath),
                String.Format("Args: {0}", args),
                String.Format("RAM used: {0}", Mem)},
                    System.Environment.NewLine);
            }
            catch (System.Exception ex)
            {
                // Uses a space as separator, so the resource message and the exception text end up
                // on one indented line.
                JalvirixLog.WriteAction(ActionKind.Open, ActionType.Application, new string[] { QuameTix.Properties.Resources.message_errorStartInfoToLog, ex.Message }, " ");
            }
        }

        /// <summary>
        /// Close with Application matches no rule in counters, so this summary is always written
        /// and changes no counter.
        /// </summary>
        public static void WriteApplicationEnd()
        {
            JalvirixLog.WriteAction(ActionKind.Close, ActionType.Application, new string[]{
                String.Format("Unhandled exceptions: {0}", unhandledExceptionsDuringSession),
                String.Format("Exceptions: {0}", exceptionsDuringSession),
                String.Format("Devices connected: {0}", connectedDevicesDuringSession),
                String.Format("Projects opened: {0}", projectsOpenedDuringSession)},System.Environment.NewLine);
        }

        /// <summary>
        /// Only the four totals are reset; the last connected and disconnected device names keep
        /// their values.
        /// </summary>
        public static void StartCounters()
        {
            unhandledExceptionsDuringSession = 0;
            connectedDevicesDuringSession = 0;
            projectsOpenedDuringSession = 0;
            exceptionsDuringSession = 0;
        }
        #region counters -  used to ignore repeated actions and to count some numbers
        /// <summary>
        /// Session totals that counters updates and WriteApplicationEnd prints.
        /// </summary>
        private static int unhandledExceptionsDuringSession = 0;
        private static int exceptionsDuringSession = 0;
        private static int connectedDevicesDuringSession = 0;
        private static int projectsOpenedDuringSession = 0;
        /// <summary>
        /// Parameter text of the most recent logged connect and disconnect; counters uses them to
        /// drop an entry that repeats the previous one.
        /// </summary>
        private static string lastconnectedDevice;
        private static string lastdisconnectedDevice;
        /// <summary>
        /// Method that contains rules to ignore repeated actions in the log and count.
        /// </summary>
        /// <param name="action"></param>
        /// <param name="entity"></param>
        /// <returns></returns>
        private static bool counters(ActionKind action, ActionType entity, string[] parameters = null)
        {
            // Returns false to stop WriteAction from logging the entry at all, and otherwise
            // updates the totals for the action and entity pair that matched. Pairs with no rule
            // are logged unchanged.
            if (action == ActionKind.Open && entity == ActionType.Project)
            {
                projectsOpenedDuringSession += 1;
            }
            else if (action == ActionKind.UnhandledFail && entity == ActionType.Application)
            {
                unhandledExceptionsDuringSession += 1;
            }
            else if (action == ActionKind.Fail && entity == ActionType.Application)
            {
                exceptionsDuringSession += 1;
            }
            else if (action == ActionKind.Open && entity == ActionType.Communication)
            {
                // A connect whose first parameter is empty is neither counted nor logged.
                if (string.IsNullOrEmpty(parameters[0])) return false;
                // Only repeats in a row are dropped, and connects and disconnects are tracked
                // separately. For the sequence Open A, Close A, Open A, the second Open is dropped
                // and not counted, because lastconnectedDevice is still A.
                if (string.IsNullOrEmpty(lastconnectedDevice) || lastconnectedDevice != parameters[0])
                {
                    lastconnectedDevice = parameters[0];
                    connectedDevicesDuringSession += 1;
                }
                else
                    return false;
            }
            else if (action == ActionKind.Close && entity == ActionType.Communication)
            {
                // Disconnects are filtered the same way but not counted.
                if (string.IsNullOrEmpty(parameters[0])) return false;
                if (string.IsNullOrEmpty(lastdisconnectedDevice) || lastdisconnectedDevice != parameters[0])
                {
                    lastdisconnectedDevice = parameters[0];
                }
                else
                    return false;
            }
            return true;
        }
        #endregion counters

        #region test methods

        /// <summary>
        /// Logs a caught exception through WriteError and then throws a second one on purpose, so
        /// whatever top-level handler is in place can be exercised.
        /// </summary>
        public static void TestExceptions()
        {
            System.Exception demoException = null;
            try
            {
                throw new JalvirixException("exception demo ñeeeee");
            }
            catch (System.Exception ex)
            {
                demoException = ex;
            }
            if (demoException != null)
            {
                JalvirixLog.WriteError("Forced exception", demoException);
            }
            throw new JalvirixException("exception unhandlemooor");
        }

        /// <summary>
        /// Writes enough dummy lines to reach about mbToFill megabytes, so the size rollover in
        /// GetLogFilePath can be exercised.
        /// </summary>
        public static void FillFileMax(int mbToFill = 6)
        {
            // LineLen is an estimate of bytes per written line, not a measured value. For the
            // default 6: mbToFill / 4 is 1 by integer division, so 9.4 * 7 = 65.8, which
            // Convert.ToInt32 rounds to 66. Halved that is 33, plus 12 gives 45.
            int LineLen = System.Convert.ToInt32(9.4 * System.Convert.ToDouble(mbToFill + (mbToFill / 4))) / 2 + (mbToFill * 2);
            // With LineLen 45, this gives 6,291,456 / 45 = 139,810 lines.
            int lines = ((((mbToFill * 1024) * 1024) / LineLen));
            for (int i = 0; i < lines; i++)
            {
                // Each call goes through the single-string WriteTextOnFile, so every line gets a
                // timestamp and may start a worker.
                WriteTextOnFile("ayghwiefhsjkldfnhcjkldzhfkladjhklajdsñklajdklasjdklsajdklsajdklajdklsajdsklajdsklajdasklhda");
            }
        }
        #endregion test methods
        #region private methods
        /// <summary>
        /// appends a record to the global string with a timestamp
        /// </summary>
        /// <param name="text"></param>
        private static void WriteTextOnFile(string text)
        {
            System.Text.StringBuilder finalTextToWrite = new StringBuilder { };
            // Splits on the platform newline and keeps no empty entries further down, so each
            // non-empty line gets its own timestamp and a trailing newline.
            string[] linesInText = text.ToString().Split(new string[] { Environment.NewLine }, StringSplitOptions.None);
            foreach (string line in linesInText)
            {
                if (!string.IsNullOrEmpty(line))
                {
                    // Each stored line looks like "[14:05:09.123]<tab>text"; the timestamp is
                    // local time to the millisecond.
                    finalTextToWrite.AppendFormat("[{0}]{1}{2}{3}", DateTime.Now.ToString("HH:mm:ss.fff"), '\t', line, System.Environment.NewLine);
                }
            }
            // An empty buffer means no worker is draining, so a new one is started after
            // appending, to find the text there. The check and the append are not under the lock.
            bool startWorker = Messages == null || Messages.Length == 0;
            Messages = Messages ?? new System.Text.StringBuilder();
            Messages.Append(finalTextToWrite.ToString());
            if (startWorker)
            {
                InitializeMessageManager();
            }
        }


        /// <summary>
        /// Fail and UnhandledFail take priority over Warning, and anything else is labelled ACTION.
        /// HasFlag compares bits, so the result depends on the numeric values of ActionKind.
        /// </summary>
        private static string getBlockTitle(ActionKind action)
        {
            string blocktitle = "ACTION";
            if (action.HasFlag(ActionKind.Fail) || action.HasFlag(ActionKind.UnhandledFail))
            {
                blocktitle = "ERROR";
            }
            else if (action.HasFlag(ActionKind.Warning))
            {
                blocktitle = "WARNING";
            }
            return blocktitle;
        }
        #endregion private methods
        
        /// <summary>
        /// Builds a composite format string with one "\t{i}" placeholder plus the separator per
        /// parameter, and lets string.Format put the values in. For parameters {"A"} and the
        /// default separator, Open with Communication becomes "ACTION: Communication.Open" followed
        /// by a line of tab, A and a space.
        /// </summary>
        public static void WriteAction(ActionKind action, ActionType entity, string[] parameters, string parameterSeparator = " ")
        {
            // parameters is passed so the device rules can look at the first element; when
            // counters returns false nothing is formatted or buffered.
            if (counters(action, entity,parameters))
            {
                
                string blocktitle = getBlockTitle(action);
                string kindstr = System.Enum.GetName(typeof(ActionKind), action);
                string typestr = System.Enum.GetName(typeof(ActionType), entity);
                // format example: ACTION: Communication.Open 192.168.10.160:2365
                StringBuilder formattedOutput = new StringBuilder { };
                // The enum names go into the format string itself, while parameter values only
                // ever fill placeholders. Braces inside a parameter value are therefore printed
                // as-is and not parsed.
                formattedOutput.AppendFormat("{0}: {1}.{2}{3}", blocktitle, typestr, kindstr, System.Environment.NewLine);
                int i = 0;
                foreach (string p in parameters)
                {
                    // The braces are added as separate arguments so that "{i}" ends up as a
                    // literal placeholder in the text, not as part of this AppendFormat call.
                    formattedOutput.AppendFormat("{0}{1}{2}{3}{4}", '\t', "{", i, "}", parameterSeparator);
                    i += 1;
                }
                // Filling placeholders here means a null parameter prints as an empty line. The
                // result then goes through the single-string WriteTextOnFile for timestamping and
                // buffering.
                WriteTextOnFile(formattedOutput.ToString(), parameters);
            }
        }
    }
}
