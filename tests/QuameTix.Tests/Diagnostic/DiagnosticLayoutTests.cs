/*
 * Drives frmMain's diagnostic dock panel and signal grid through reflection: Member reads a field
 * or calls a method by name, and Set writes a private field. The first test runs the form on its
 * own STA thread and loads dock layouts one after another while a second thread writes lines into
 * the console, then checks that nothing hangs and that lines arrive. The second opens a project
 * through MainJobsTests, shows a hidden signal column through the column chooser, saves, and
 * checks that the column is still visible after reopening.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using MetroFramework.Controls;
using QuameTix.Forms.Controls;
using QuameTix.JalvirixUtils;
using QuameTix.Projects;
using QuameTix.Tests.Start;
using WeifenLuo.WinFormsUI.Docking;
using Xunit;

namespace QuameTix.Tests.Diagnostic
{
    /// <summary>
    /// The diagnostic panel of frmMain: its layouts switched (as frmView and the toolbox presets
    /// do) while the device's lines reach the console.
    /// </summary>
    [Collection("WinForms")]
    public class DiagnosticLayoutTests
    {
        /// <summary>
        /// Fields are tried first, so a field wins over a method of the same name; otherwise the
        /// first method with that name and as many parameters as there are arguments is invoked,
        /// and First throws if there is none.
        /// </summary>
        private static object Member(object o, string name, params object[] args)
        {
            const BindingFlags all = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;
            FieldInfo field = o.GetType().GetField(name, all);
            if (field != null) return field.GetValue(o);
            return o.GetType().GetMethods(all).First(m => m.Name == name && m.GetParameters().Length == args.Length).Invoke(o, args);
        }

        private static void Set(object o, string name, object value)
        {
            // Only non-public instance fields are looked up; for a missing name GetField returns
            // null and the SetValue call throws.
            o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(o, value);
        }

        [Fact]
        public void A_layout_switch_with_a_filled_console_completes_and_the_console_reads_on()
        {
            Exception failure = null;
            int lines = 0;
            // WinForms controls need a single-threaded apartment, so the form lives on its own STA
            // background thread; exceptions are caught there and rethrown on the test thread as
            // the inner exception.
            var ui = new Thread(() =>
            {
                try
                {
                    var parser = new ProjectParser();
                    Project_Error error;
                    Assert.True(parser.InitializeProject(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "templates", "KNX - DALI.tmpl"), out error, false), "project");
                    using (var main = new frmMain(new string[0]))
                    {
                        // The parsed template project and a log in the temp folder are written
                        // straight into frmMain's private fields before the form is shown.
                        Set(main, "mProject", parser.Project);
                        Set(main, "mLog", new SelroTorLog(Path.GetTempPath(), "dock-test", "KNX", "DALI"));
                        main.Show();
                        // The test host has no entry assembly, whose folder frmMain reads the layouts
                        // from: the panels are made by LoadDefaultLayout, the layouts loaded here as
                        // SetDiagnosticLayout loads them.
                        Member(main, "LoadDefaultLayout");
                        var panel = (DockPanel)Member(main, "p_diagnostic");
                        var contents = (DeserializeDockContent)Delegate.CreateDelegate(typeof(DeserializeDockContent), main, "GetContentFromPersistString");
                        // Each switch first detaches all five diagnostic forms from the panel and
                        // closes the documents, so that LoadFromXml starts from an empty panel and
                        // docks them again through GetContentFromPersistString.
                        Action<string> setLayout = layout =>
                        {
                            foreach (string form in new[] { "_frmDiagnosticBox", "_frmDiagnosticConsole", "_frmDiagnosticExternal", "_frmDiagnosticInternal", "_frmDiagnosticSignals" })
                                ((DockContent)Member(main, form)).DockPanel = null;
                            Member(main, "CloseAllDocuments");
                            panel.LoadFromXml(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "layouts", layout), contents);
                        };
                        setLayout("layout.xml");
                        // The diagnostic page shown, as with a project open.
                        ((TabControl)Member(main, "ct_mainControlTab")).SelectedTab = (TabPage)Member(main, "tp_diagnosticTab");
                        // Every control from the panel up to the form is made visible, so the
                        // console is actually laid out and drawn during the switches.
                        for (Control c = panel; c != main; c = c.Parent)
                            c.Visible = true;
                        // DoEvents with short sleeps pumps the message queue, letting pending
                        // layout and painting run between steps.
                        for (int i = 0; i < 10; i++) { Application.DoEvents(); Thread.Sleep(20); }
                        var console = (frmDiagnosticConsole)Member(main, "_frmDiagnosticConsole");
                        // The writes run on a background thread while the layouts switch on this
                        // UI thread; with a pause of at least 1 ms after each line, 1500 lines
                        // span the switches.
                        var device = new Thread(() =>
                        {
                            // The link's reader, writing each line the device sends.
                            for (int i = 0; i < 1500; i++)
                            {
                                console.WriteInformation("> INFO:LINE:" + i, false);
                                Thread.Sleep(1);
                            }
                        }) { IsBackground = true };
                        device.Start();
                        foreach (string layout in new[] { "layout_1.xml", "layout_2.xml", "layout_3.xml", "layout.xml", "layout_4.xml", "layout_5.xml", "layout.xml" })
                        {
                            setLayout(layout);
                            for (int i = 0; i < 10; i++) { Application.DoEvents(); Thread.Sleep(20); }
                        }
                        // Join waits up to 30 seconds for the writer; the UI thread is then pumped
                        // again so that queued lines can reach the list box before it is counted.
                        Assert.True(device.Join(30000), "the console's lock stayed held");
                        for (int i = 0; i < 20; i++) { Application.DoEvents(); Thread.Sleep(20); }
                        lines = ((DiagnosticListBox)Member(console, "lb_consoleInfo")).Items.Count;
                    }
                }
                catch (Exception e)
                {
                    failure = e;
                }
            }) { IsBackground = true };
            ui.SetApartmentState(ApartmentState.STA);
            ui.Start();
            Assert.True(ui.Join(90000), "the layout switch hung");
            if (failure != null)
                throw new Exception("failed", failure);
            Assert.True(lines > 0);
        }

        [Fact]
        public void A_column_shown_with_the_diagnostic_column_chooser_is_shown_again_when_the_project_is_opened_again()
        {
            using (MainJobsTests jobs = new MainJobsTests())
            {
                string path = jobs.FromTemplate("Modbus Slave - KNX");
                frmMain main = jobs.Open(path);
                var signals = (frmDiagnosticSignals)Member(main, "_frmDiagnosticSignals");
                // The second common column of the chooser, hidden in a new project.
                DataGridViewColumn column = signals.dgv_signals.Columns[(int)Member(signals, "_firstCols") + 2];
                string name = column.Name;
                Assert.False(column.Visible);
                // The dialog handler is registered before the edit button is clicked and is active
                // only inside this using block; it ticks the second check box and clicks OK.
                using (new MainJobsTests.Dialogs().On<frmSignalsConfiguration>(f =>
                {
                    ((List<KeyValuePair<MetroCheckBox, DataGridViewColumn>>)Member(f, "_checks"))[1].Key.Checked = true;
                    MainJobsTests.Click(f, "b_ok_Click");
                }))
                {
                    MainJobsTests.Click(signals, "b_editCols_Click");
                }
                Assert.True(column.Visible);
                // The project is saved through the toolbar handler, and WaitSignals returns before
                // the same path is opened again.
                MainJobsTests.Click(main, "ts_save_Click");
                MainJobsTests.WaitSignals(main);

                frmMain reopened = jobs.Open(path);
                var again = (frmDiagnosticSignals)Member(reopened, "_frmDiagnosticSignals");
                // The reopened grid is searched by column name, not by position.
                Assert.True(again.dgv_signals.Columns[name].Visible);
            }
        }
    }
}
