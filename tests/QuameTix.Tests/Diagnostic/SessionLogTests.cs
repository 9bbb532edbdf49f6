using System;
using System.IO;
using System.Reflection;
using System.Threading;
using Xunit;

namespace QuameTix.Tests.Diagnostic
{
    /// <summary>
    /// The program's session log, which the log capture zips: entries written apart, each after
    /// the writer before it has emptied the buffer and ended.
    /// </summary>
    public class SessionLogTests
    {
        [Fact]
        public void Entries_written_seconds_apart_all_reach_the_session_log()
        {
            string id = Guid.NewGuid().ToString("N");
            for (int i = 1; i <= 3; i++)
            {
                JalvirixLog.WriteMessage("entry " + i + " " + id);
                // The writer drains the buffer every 2 s and ends once it finds it empty.
                Thread.Sleep(4500);
            }
            string path = (string)typeof(JalvirixLog).GetField("filepathSession", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            string log = File.ReadAllText(path);
            for (int i = 1; i <= 3; i++)
                Assert.Contains("entry " + i + " " + id, log);
        }
    }
}
