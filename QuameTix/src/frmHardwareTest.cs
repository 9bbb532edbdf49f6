/*
 * Runs a device's hardware self-tests from a dialog. On load the form subscribes to the shared
 * comm object, sends "HWTEST?" and polls for up to about two seconds while InfoReceived, on the
 * comm side, turns the reply into a list of test codes. FillTestTable and CreateTestRow then build
 * one grid row per recognised code and record each matched test in _existingTests in row order.
 * The start button or a row's Go button sends START requests, and later HWTEST lines go through
 * ParseTestResult, which finds the row by its index in _existingTests. Closing by button or Escape
 * detaches the comm handlers first.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;
using QuameTix.Properties;
using SelroTor;
using MetroFramework;
using MetroFramework.Components;
using MetroFramework.Controls;
using MetroFramework.Forms;
using static System.Text.RegularExpressions.Regex;

namespace QuameTix {
    public class frmHardwareTest : MetroForm {

        /// <summary>
        /// Its AllTests catalogue is what the device's reported codes are matched against; a code
        /// not found there gets no row.
        /// </summary>
        private JalvirixHwTest _hwTest;
        private V6CommObject _mComm;
        /// <summary>
        /// Matched tests in the same order as the rows of dgv_tests, so list index i is row i; the
        /// click handler and ParseTestResult both depend on this.
        /// </summary>
        private List<HwTest> _existingTests;
        /// <summary>
        /// Raw codes from the discovery reply, including any that AllTests does not know.
        /// </summary>
        private List<string> _parsedTests;
        /// <summary>
        /// Set by Load and cleared by InfoReceived when the test list arrives; the polling loop in
        /// Load watches it.
        /// </summary>
        bool isDiscovering;
        /// <summary>
        /// Set by the start and Go handlers; nothing in this form resets it, so once set every
        /// later HWTEST line is treated as a result.
        /// </summary>
        bool isTesting;
        /// <summary>
        /// _existingTests must exist before any row is built, since CreateTestRow appends to it.
        /// </summary>
        public frmHardwareTest(V6CommObject comm, Internal_Protocol internalProt, External_Protocol externalProt) {
            Owner = Program.GetMainForm(null);
            _mComm = comm;
            _hwTest = new JalvirixHwTest(internalProt, externalProt);
            _existingTests = new List<HwTest>();
            InitializeComponent();
            //Track using CSharp Analytics
            JalvirixAnalytics.TrackScreen(Name);
        }

        /// <summary>
        /// Called from Load, after InitializeComponent has created the buttons and tooltip
        /// component.
        /// </summary>
        private void SetCustomTooltips() {
            tt_hwTest.SetToolTip(b_testStart, Resources.tooltip_b_testStart);
            tt_hwTest.SetToolTip(b_testStart, Resources.tooltip_b_testStart);
            tt_hwTest.SetToolTip(b_close, Resources.tooltip_b_close);
        }

        /// <summary>
        /// Its signature matches AddRowInDataGridView, so the method can hand itself to Invoke.
        /// </summary>
        private delegate void AddRowInDataGridViewCallback(DataGridView dgv, DataGridViewRow dgvRow);
        /// <summary>
        /// Invoke on the form marshals the call onto the UI thread when it comes from another
        /// thread.
        /// </summary>
        public void AddRowInDataGridView(DataGridView dgv, DataGridViewRow dgvRow) {
            // Invoke blocks the calling thread until the UI thread has added the row.
            if (dgv.InvokeRequired) {

                var d = new AddRowInDataGridViewCallback(AddRowInDataGridView);
                Invoke(d, dgv, dgvRow);
            } else {
                dgv.Rows.Add(dgvRow);
            }

        }

        private delegate void UpdateRowInDataGridViewCallback(DataGridView dgv, DataGridViewRow dgvRow, int index);
        /// <summary>
        /// Replaces the row at the same position so the row-to-test index mapping is kept.
        /// </summary>
        public void UpdateRowInDataGridView(DataGridView dgv, DataGridViewRow dgvRow, int rowIndex) {
            if (dgv.InvokeRequired) {

                var d = new UpdateRowInDataGridViewCallback(UpdateRowInDataGridView);
                Invoke(d, dgv, dgvRow, rowIndex);
            } else {
                // RemoveAt then Insert at the same index: with four rows and rowIndex 2, the count
                // drops to three and returns to four with the new row at position 2.
                dgv.Rows.RemoveAt(rowIndex);
                dgv.Rows.Insert(rowIndex, dgvRow);
            }

        }


        private delegate void SetControlPropertiesCallback(Control ctrl, Color backColor, bool enabled, bool visible);
        /// <summary>
        /// Sets colour, enabled and visible state together, marshalling to the UI thread the same
        /// way as the grid helpers.
        /// </summary>
        private void SetControlProperties(Control ctrl, Color backColor, bool enabled, bool visible) {

            if (ctrl.InvokeRequired)
            {

                var d = new SetControlPropertiesCallback(SetControlProperties);
                Invoke(d, ctrl, backColor, enabled, visible);
            }
            else
            {
                ctrl.BackColor = backColor;
                ctrl.Enabled = enabled;
                ctrl.Visible = visible;
            }

        }

        /// <summary>
        /// Raised by the comm object when the link drops; the null-conditional call skips
        /// Disconnect if no comm object was given.
        /// </summary>
        private void CommLossConnection(object sender, EventArgs e) {
            _mComm?.Disconnect();
        }


        /// <summary>
        /// This Split is the static Regex.Split, so one message can carry several CRLF-separated
        /// lines. Discovery keeps only the first HWTEST line. Later lines are parsed as results
        /// only once a test has been started.
        /// </summary>
        private void InfoReceived(Object s, EventArgs e) {
            // A message with no CRLF gives one element, the whole string. While discovering, the
            // first branch wins, so a HWTEST line is not read as a result until discovery has
            // ended.
            foreach (var m in Split(s.ToString(), "\r\n")) {

                if (isDiscovering && m.Contains("HWTEST")) {
                    _parsedTests = ExtractTestsFromLine(m);
                    isDiscovering = false;
                } else if (isTesting && m.Contains("HWTEST")) {
                    ParseTestResult(m);
                }

            }


        }

        /// <summary>
        /// Takes the text between the first and second colon and splits it on ';'. "HWTEST:A;B"
        /// gives ["A", "B"]. The line must contain a colon.
        /// </summary>
        List<string> ExtractTestsFromLine(string line) {
            var ans = new List<string>();

            // Text after a second colon is dropped, and "HWTEST:A;B;" also yields an empty code,
            // which gets a row only if AllTests has a test whose code is empty.
            string[] dummyArray = line.Split(':')[1].Split(';');
            foreach (var n in dummyArray) {
                ans.Add(n);
            }

            return ans;
        }

        private void FillTestTable(List<string> parsedTests) {

            // Adds rows directly without Invoke, so it has to be called on the UI thread, as Load
            // does.
            foreach (var test in parsedTests) {
                var row = CreateTestRow(test);
                if (row != null) {
                    dgv_tests.Rows.Add(row);
                }
            }

        }

        /// <summary>
        /// Returns null for a code missing from AllTests, so the device's unknown tests get no row.
        /// _existingTests gains an entry only when a row is returned, which keeps list index equal
        /// to row index.
        /// </summary>
        private DataGridViewRow CreateTestRow(string parsedTextName) {
            var row = new DataGridViewRow();
            var index = _hwTest.AllTests.FindIndex(x => x.code == parsedTextName);

            if (index == -1) return null;

            var correspondingTest = _hwTest.AllTests[index];
            _existingTests.Add(correspondingTest);

            DataGridViewCell textCell = new DataGridViewTextBoxCell();

            DataGridViewCell goButton = new DataGridViewButtonCell();
            DataGridViewProgressCell testResult = new DataGridViewProgressCell();

            //Go button
            goButton = new DataGridViewButtonCell();
            goButton.Value = "Go";
            // Cell order is Go, description, result, detail; ParseTestResult reads Cells[2] and
            // Cells[3] by these positions, and the designer columns follow the same order.
            row.Cells.Add(goButton);

            //Id
            textCell = new DataGridViewTextBoxCell();
            textCell.Value = correspondingTest.description;
            row.Cells.Add(textCell);

            //Result
            testResult = new DataGridViewProgressCell();
            testResult.ProgressBarStyle = ProgressBarStyle.Continuous;
            // A new row starts at zero progress until a result or a start request changes it.
            testResult.Value = 0;
            row.Cells.Add(testResult);

            //Time
            textCell = new DataGridViewTextBoxCell();
            textCell.Value = "";
            row.Cells.Add(textCell);


            return row;
        }

        /// <summary>
        /// Expects "HWTEST:&lt;code&gt;=&lt;status&gt;;&lt;detail&gt;". For "HWTEST:CODE=OK;text"
        /// the code is "CODE", the result is "OK;text", the status is "OK" and the detail is
        /// "text".
        /// </summary>
        void ParseTestResult(string line) {
            if (dgv_tests.InvokeRequired) {
                // Results that come after the window has closed are dropped. BeginInvoke does not
                // hold the comm object's thread, which under Mono would wait for ever on a window
                // destroyed before the call is run.
                if (IsDisposed || !IsHandleCreated) return;
                BeginInvoke(new Action<string>(ParseTestResult), line);
                return;
            }
            // From here on the code runs on the UI thread. An empty line, or one whose text before
            // the first colon is not exactly "HWTEST", is ignored.
            if (line == "" || line.Split(':')[0] != "HWTEST") return;

            // The line must have a colon and an '=' after it; the code is the text before the '='
            // and the result the text after it.
            var testCode = line.Split(':')[1].Split('=')[0];
            var result = line.Split(':')[1].Split('=')[1];

            // The index found in _existingTests is used directly as the row index; an unknown code
            // changes nothing.
            var testIndex = _existingTests.FindIndex(x => x.code == testCode);
            if (testIndex != -1) {
                var targetRow = dgv_tests.Rows[testIndex];
                var testProgressCell = (DataGridViewProgressCell)targetRow.Cells[2];

                testProgressCell.ProgressBarStyle = ProgressBarStyle.Continuous;

                //We use statuses: OK, ERR
                if (result.Split(';')[0] == "OK") {
                    testProgressCell.Value = "OK";
                    testProgressCell.ErrorText = "OK";
                    targetRow.DefaultCellStyle.BackColor = Color.YellowGreen;
                } else {
                    testProgressCell.Value = "ERR";
                    testProgressCell.ErrorText = "FAILED";
                    targetRow.DefaultCellStyle.BackColor = Color.LightCoral;
                }



                // Only the text between the first and second ';' is shown, so "OK;a;b" shows "a".
                // With no detail the cell is set to "" so an earlier run's text is not left
                // behind.
                if (result.Split(';').Length > 1) {
                    targetRow.Cells[3].Value = result.Split(';')[1];
                } else {
                    targetRow.Cells[3].Value = "";
                }


            }
        }

        private void b_scanStart_Click(object sender, EventArgs e) {
            // A single START request covers all tests, so every row is put back into the running
            // state at once.
            isTesting = true;
            // Every row is reset to white with a running marquee before the request is sent, so
            // stale results are not left showing.
            foreach (DataGridViewRow r in dgv_tests.Rows) {
                r.DefaultCellStyle.BackColor = Color.White;
                ((DataGridViewProgressCell)r.Cells[2]).ProgressBarStyle = ProgressBarStyle.Marquee;
            }
            _mComm.SendString("HWTEST:START", true);
        }

        /// <summary>
        /// The comm object is passed in from outside and outlives this form, so its events must be
        /// detached before closing.
        /// </summary>
        private void b_close_Click(object sender, EventArgs e) {
            // Both handlers are detached before Close so the comm object stops calling into a
            // closed form.
            if (_mComm != null) {
                _mComm.NewCommMessage -= InfoReceived;
                _mComm.ConnectionLoss -= CommLossConnection;
            }
            Close();
        }



        /// <summary>
        /// Only cells in a button column start a test, and RowIndex &gt;= 0 skips clicks on the
        /// column header.
        /// </summary>
        private void dgv_tests_CellContentClick(object sender, DataGridViewCellEventArgs e) {
            var dgv = (DataGridView)sender;

            //if clicked cell is a button: then it is a test request
            if (dgv.Columns[e.ColumnIndex] is DataGridViewButtonColumn && e.RowIndex >= 0) {
                //Send to interface the test code to perform
                isTesting = true;
                var i = e.RowIndex;
                dgv.Rows[e.RowIndex].DefaultCellStyle.BackColor = Color.White;
                ((DataGridViewProgressCell)dgv.Rows[e.RowIndex].Cells[2]).ProgressBarStyle = ProgressBarStyle.Marquee;
                // The row index picks the test through the row-to-list mapping; for a test code
                // "A" this sends "HWTEST:A:START".
                _mComm.SendString("HWTEST:" + _existingTests[i].code + ":START", true);
            }
        }

        private void frmHardwareTest_Load(object sender, EventArgs e) {
            // Sets the tab order of the form's controls before the form is shown.
            var tpm = new TabOrderManager(this);
            tpm.SetTabOrder();

            //Subscribe form to commObject events
            _mComm.NewCommMessage += InfoReceived;
            _mComm.ConnectionLoss += CommLossConnection;

            SetCustomTooltips();
            //Try to discover available tests
            dgv_tests.Rows.Clear();


            // A fresh list, so codes from an earlier discovery cannot remain.
            _parsedTests = new List<string>();
            // Must be true before SendString, since InfoReceived only parses the test list while
            // this flag is set.
            isDiscovering = true;

            //WE DO NOT USE WAITDATA SINCE THIS FORM IS NOT MANAGING THE APPS COMM OBJECT

            var countSeconds = 0;
            _mComm.SendString("HWTEST?", true);
            // Waits about 2 seconds (200 polls of 10 ms) for InfoReceived to clear isDiscovering.
            // This blocks the UI thread, so the reply has to be raised from another thread to
            // arrive in time.
            while (isDiscovering && countSeconds < 200) {
                countSeconds++;
                Thread.Sleep(10);
            }
            // Reaching exactly 200 means no test list came back. The handlers are detached before
            // Close so the shared comm object stops calling into this form.
            if (countSeconds == 200) {

                if (_mComm != null) {
                    _mComm.NewCommMessage -= InfoReceived;
                    _mComm.ConnectionLoss -= CommLossConnection;
                }
                // The first open form is used as the owner of the message box.
                MetroMessageBox.Show(Application.OpenForms[0], "Unable to launch the Hardware Test", "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                Close();

            }

            // On success this builds the rows from the reply; after a timeout the list is normally
            // still empty and no rows are added.
            FillTestTable(_parsedTests);


        }

        private void frmHardwareTest_KeyDown(object sender, KeyEventArgs e) {
            // KeyPreview is set, so the form sees Escape before the focused control does.
            if (e.KeyCode == Keys.Escape && e.Modifiers == Keys.None) {
                // Passes nulls because b_close_Click ignores its arguments.
                b_close_Click(null, null);
            }
        }







        #region Designer Code
        /// <summary>
        /// Disposes the designer's component container, which holds the tooltip, before the base
        /// form cleans up.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        protected internal IContainer components;
        protected internal Panel p_hardwareTest;
        protected internal Panel panel3;
        public DataGridView dgv_tests;
        protected internal DataGridViewButtonColumn dataGridViewButtonColumn1;
        protected internal Panel panel2;
        protected internal DataGridViewProgressColumn dataGridViewProgressColumn1;
        protected internal MetroToolTip tt_hwTest;
        protected internal DataGridViewButtonColumn Column2;
        protected internal DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;
        protected internal DataGridViewProgressColumn col_status;
        protected internal DataGridViewTextBoxColumn Column1;
        protected internal DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
        protected internal DataGridViewProgressColumn dataGridViewProgressColumn2;
        private MetroLabel label6;
        private MetroButton b_testStart;
        private MetroButton b_close;
        private MetroLabel label2;
        private MetroLabel label1;
        /// <summary>
        /// Builds the layout and adds four columns to dgv_tests in the order button, description,
        /// progress, detail, matching CreateTestRow. It also wires the Load, KeyDown, button Click
        /// and CellContentClick handlers and turns on KeyPreview for the Escape shortcut.
        /// </summary>
        private void InitializeComponent() {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(frmHardwareTest));
            DataGridViewCellStyle dataGridViewCellStyle1 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle2 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle3 = new DataGridViewCellStyle();
            p_hardwareTest = new Panel();
            label1 = new MetroLabel();
            panel2 = new Panel();
            label2 = new MetroLabel();
            b_close = new MetroButton();
            dgv_tests = new DataGridView();
            Column2 = new DataGridViewButtonColumn();
            dataGridViewTextBoxColumn2 = new DataGridViewTextBoxColumn();
            col_status = new DataGridViewProgressColumn();
            Column1 = new DataGridViewTextBoxColumn();
            b_testStart = new MetroButton();
            panel3 = new Panel();
            label6 = new MetroLabel();
            tt_hwTest = new MetroToolTip();
            dataGridViewButtonColumn1 = new DataGridViewButtonColumn();
            dataGridViewTextBoxColumn1 = new DataGridViewTextBoxColumn();
            dataGridViewProgressColumn2 = new DataGridViewProgressColumn();
            p_hardwareTest.SuspendLayout();
            ((ISupportInitialize)dgv_tests).BeginInit();
            SuspendLayout();
            // 
            // p_hardwareTest
            // 
            p_hardwareTest.Controls.Add(label1);
            p_hardwareTest.Controls.Add(panel2);
            p_hardwareTest.Controls.Add(label2);
            p_hardwareTest.Controls.Add(b_close);
            p_hardwareTest.Controls.Add(dgv_tests);
            p_hardwareTest.Controls.Add(b_testStart);
            p_hardwareTest.Controls.Add(panel3);
            p_hardwareTest.Controls.Add(label6);
            resources.ApplyResources(p_hardwareTest, "p_hardwareTest");
            p_hardwareTest.Name = "p_hardwareTest";
            // 
            // label1
            // 
            resources.ApplyResources(label1, "label1");
            label1.FontSize = MetroFramework.MetroLabelSize.Medium;
            label1.FontWeight = MetroFramework.MetroLabelWeight.Light;
            label1.ForeColor = Color.Black;
            label1.Name = "label1";
            // 
            // panel2
            // 
            resources.ApplyResources(panel2, "panel2");
            panel2.BackColor = Color.LightGray;
            panel2.Name = "panel2";
            // 
            // label2
            // 
            resources.ApplyResources(label2, "label2");
            label2.FontSize = MetroFramework.MetroLabelSize.Medium;
            label2.FontWeight = MetroFramework.MetroLabelWeight.Light;
            label2.ForeColor = Color.Black;
            label2.Name = "label2";
            // 
            // b_close
            // 
            b_close.BackColor = Color.FromArgb(224, 236, 224);
            b_close.ForeColor = Color.DimGray;
            resources.ApplyResources(b_close, "b_close");
            b_close.Name = "b_close";
            b_close.UseSelectable = true;
            b_close.UseVisualStyleBackColor = false;
            b_close.Click += b_close_Click;
            // 
            // dgv_tests
            // 
            dgv_tests.AllowUserToAddRows = false;
            dgv_tests.AllowUserToDeleteRows = false;
            dgv_tests.AllowUserToResizeRows = false;
            dgv_tests.BackgroundColor = Color.White;
            dgv_tests.BorderStyle = BorderStyle.None;
            dgv_tests.CellBorderStyle = DataGridViewCellBorderStyle.SingleHorizontal;
            dgv_tests.ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.Single;
            dataGridViewCellStyle1.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = SystemColors.Control;
            dataGridViewCellStyle1.Font = new Font("Segoe UI", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            dataGridViewCellStyle1.ForeColor = SystemColors.WindowText;
            dataGridViewCellStyle1.SelectionBackColor = SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = DataGridViewTriState.True;
            dgv_tests.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            resources.ApplyResources(dgv_tests, "dgv_tests");
            dgv_tests.Columns.AddRange(new DataGridViewColumn[] { Column2, dataGridViewTextBoxColumn2, col_status, Column1 });
            dataGridViewCellStyle2.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = SystemColors.Window;
            dataGridViewCellStyle2.Font = new Font("Segoe UI", 8F);
            dataGridViewCellStyle2.ForeColor = SystemColors.ControlText;
            dataGridViewCellStyle2.SelectionBackColor = SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = DataGridViewTriState.False;
            dgv_tests.DefaultCellStyle = dataGridViewCellStyle2;
            dgv_tests.EditMode = DataGridViewEditMode.EditOnEnter;
            dgv_tests.EnableHeadersVisualStyles = false;
            dgv_tests.GridColor = SystemColors.ControlLight;
            dgv_tests.Name = "dgv_tests";
            dgv_tests.RowHeadersBorderStyle = DataGridViewHeaderBorderStyle.Single;
            dataGridViewCellStyle3.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle3.BackColor = Color.White;
            dataGridViewCellStyle3.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            dataGridViewCellStyle3.ForeColor = SystemColors.WindowText;
            dataGridViewCellStyle3.SelectionBackColor = SystemColors.Highlight;
            dataGridViewCellStyle3.SelectionForeColor = SystemColors.HighlightText;
            dataGridViewCellStyle3.WrapMode = DataGridViewTriState.True;
            dgv_tests.RowHeadersDefaultCellStyle = dataGridViewCellStyle3;
            dgv_tests.RowHeadersVisible = false;
            dgv_tests.RowHeadersWidthSizeMode = DataGridViewRowHeadersWidthSizeMode.AutoSizeToAllHeaders;
            dgv_tests.RowTemplate.Height = 25;
            dgv_tests.CellContentClick += dgv_tests_CellContentClick;
            // 
            // Column2
            // 
            resources.ApplyResources(Column2, "Column2");
            Column2.Name = "Column2";
            Column2.ReadOnly = true;
            Column2.Resizable = DataGridViewTriState.False;
            Column2.SortMode = DataGridViewColumnSortMode.NotSortable;
            // 
            // dataGridViewTextBoxColumn2
            // 
            dataGridViewTextBoxColumn2.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
            resources.ApplyResources(dataGridViewTextBoxColumn2, "dataGridViewTextBoxColumn2");
            dataGridViewTextBoxColumn2.Name = "dataGridViewTextBoxColumn2";
            dataGridViewTextBoxColumn2.ReadOnly = true;
            dataGridViewTextBoxColumn2.Resizable = DataGridViewTriState.False;
            dataGridViewTextBoxColumn2.SortMode = DataGridViewColumnSortMode.NotSortable;
            // 
            // col_status
            // 
            col_status.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
            resources.ApplyResources(col_status, "col_status");
            col_status.Name = "col_status";
            col_status.ReadOnly = true;
            col_status.Resizable = DataGridViewTriState.True;
            col_status.SortMode = DataGridViewColumnSortMode.NotSortable;
            // 
            // Column1
            // 
            resources.ApplyResources(Column1, "Column1");
            Column1.Name = "Column1";
            Column1.ReadOnly = true;
            Column1.SortMode = DataGridViewColumnSortMode.NotSortable;
            // 
            // b_testStart
            // 
            b_testStart.BackColor = Color.FromArgb(224, 236, 224);
            b_testStart.ForeColor = Color.DimGray;
            resources.ApplyResources(b_testStart, "b_testStart");
            b_testStart.Name = "b_testStart";
            b_testStart.UseSelectable = true;
            b_testStart.UseVisualStyleBackColor = false;
            b_testStart.Click += b_scanStart_Click;
            // 
            // panel3
            // 
            resources.ApplyResources(panel3, "panel3");
            panel3.BackColor = Color.LightGray;
            panel3.Name = "panel3";
            // 
            // label6
            // 
            resources.ApplyResources(label6, "label6");
            label6.FontSize = MetroFramework.MetroLabelSize.Tall;
            label6.FontWeight = MetroFramework.MetroLabelWeight.Light;
            label6.ForeColor = Color.DimGray;
            label6.Name = "label6";
            // 
            // tt_hwTest
            // 
            tt_hwTest.StyleManager = null;
            // 
            // dataGridViewButtonColumn1
            // 
            resources.ApplyResources(dataGridViewButtonColumn1, "dataGridViewButtonColumn1");
            dataGridViewButtonColumn1.Name = "dataGridViewButtonColumn1";
            dataGridViewButtonColumn1.ReadOnly = true;
            dataGridViewButtonColumn1.Resizable = DataGridViewTriState.False;
            dataGridViewButtonColumn1.SortMode = DataGridViewColumnSortMode.Automatic;
            // 
            // dataGridViewTextBoxColumn1
            // 
            dataGridViewTextBoxColumn1.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
            resources.ApplyResources(dataGridViewTextBoxColumn1, "dataGridViewTextBoxColumn1");
            dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
            dataGridViewTextBoxColumn1.ReadOnly = true;
            dataGridViewTextBoxColumn1.Resizable = DataGridViewTriState.False;
            // 
            // dataGridViewProgressColumn2
            // 
            dataGridViewProgressColumn2.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
            resources.ApplyResources(dataGridViewProgressColumn2, "dataGridViewProgressColumn2");
            dataGridViewProgressColumn2.Name = "dataGridViewProgressColumn2";
            dataGridViewProgressColumn2.ReadOnly = true;
            dataGridViewProgressColumn2.Resizable = DataGridViewTriState.True;
            dataGridViewProgressColumn2.SortMode = DataGridViewColumnSortMode.Automatic;
            // 
            // frmHardwareTest
            // 
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            ControlBox = false;
            Controls.Add(p_hardwareTest);
            KeyPreview = true;
            Name = "frmHardwareTest";
            Resizable = false;
            ShadowType = MetroFramework.Forms.MetroFormShadowType.AeroShadow;
            ShowInTaskbar = false;
            SizeGripStyle = SizeGripStyle.Hide;
            Load += frmHardwareTest_Load;
            KeyDown += frmHardwareTest_KeyDown;
            p_hardwareTest.ResumeLayout(false);
            p_hardwareTest.PerformLayout();
            ((ISupportInitialize)dgv_tests).EndInit();
            ResumeLayout(false);
        }
        #endregion
    }


}
