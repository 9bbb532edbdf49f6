/*
 * Checks frmMain's status strip after a project is put into its private mProject field by
 * reflection. The first test runs the config-form setup, lays out the strip and measures the two
 * protocol labels. The second test starts a signals grid reload and records which thread changes
 * the signals counter label. Member reads a field, or invokes the first method with the given name
 * and argument count.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace QuameTix.Tests.Start
{
    /// <summary>The status bar names both protocols of the project frmMain opened.</summary>
    [Collection("WinForms")]
    public class StatusBarTests
    {
        private static object Member(object o, string name, params object[] args)
        {
            const BindingFlags all = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;
            FieldInfo field = o.GetType().GetField(name, all);
            if (field != null) return field.GetValue(o);
            return o.GetType().GetMethods(all).First(m => m.Name == name && m.GetParameters().Length == args.Length).Invoke(o, args);
        }

        [Fact]
        public void After_opening_a_project_the_status_bar_shows_both_protocol_names_in_full()
        {
            using (var main = new frmMain(new string[0]))
            {
                IntPtr handle = main.Handle;
                typeof(frmMain).GetField("mProject", BindingFlags.NonPublic | BindingFlags.Instance)
                    .SetValue(main, ProjectFiles.New("BACnet Server - Modbus Master"));
                Assert.True((bool)Member(main, "InitializeConfigForms"));
                Control strip = (Control)Member(main, "flowLayoutPanel1");
                // Forcing a layout makes the label sizes and positions current before they are
                // compared with the strip.
                strip.PerformLayout();

                foreach (string name in new[] { "l_subExternalName", "l_subInternalName" })
                {
                    Label label = (Label)Member(main, name);
                    Assert.EndsWith(name == "l_subExternalName" ? "Modbus Master" : "BACnet Server", label.Text);
                    // One line, whole, inside the strip: a narrower label wraps the name out of sight.
                    Assert.True(label.Width >= label.PreferredWidth, name + " cuts its text");
                    Assert.True(label.Bottom <= strip.ClientSize.Height && label.Right <= strip.ClientSize.Width, name + " is outside the status strip");
                }
            }
        }

        [Fact]
        public void A_grid_reload_writes_the_signals_counter_on_the_window_thread()
        {
            using (var main = new frmMain(new string[0]))
            {
                IntPtr handle = main.Handle;
                typeof(frmMain).GetField("mProject", BindingFlags.NonPublic | BindingFlags.Instance)
                    .SetValue(main, ProjectFiles.New("BACnet Server - Modbus Master"));
                Label counter = (Label)Member(main, "l_signalsCounter");
                int window = System.Threading.Thread.CurrentThread.ManagedThreadId;
                var writers = new System.Collections.Generic.List<int>();
                // Both events are raised on whichever thread sets the property, so the recorded
                // ids show where each write happened.
                counter.ForeColorChanged += (s, e) => writers.Add(System.Threading.Thread.CurrentThread.ManagedThreadId);
                counter.TextChanged += (s, e) => writers.Add(System.Threading.Thread.CurrentThread.ManagedThreadId);

                // As the program joins it: the project asks for a reload, which runs on a worker thread.
                Member(main, "UpdateSignalsGridView", "", EventArgs.Empty);
                var watch = System.Diagnostics.Stopwatch.StartNew();
                // Waits, pumping messages, until the counter shows zero signals and the window
                // reports it can take updates again. It fails after 15 seconds.
                while (!counter.Text.StartsWith("0 / ") || !(bool)Member(main, "isReadyForUpdate"))
                {
                    Assert.True(watch.ElapsedMilliseconds < 15000, "the reload did not end");
                    Application.DoEvents();
                    System.Threading.Thread.Sleep(10);
                }
                // About 600 ms more of pumping lets any write still queued for the window arrive
                // and be recorded.
                for (int i = 0; i < 60; i++) { Application.DoEvents(); System.Threading.Thread.Sleep(10); }

                Assert.NotEmpty(writers);
                // Any write made on the worker would add a different thread id and fail here.
                Assert.All(writers, thread => Assert.Equal(window, thread));
            }
        }
    }
}
