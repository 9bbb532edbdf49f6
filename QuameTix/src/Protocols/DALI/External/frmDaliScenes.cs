/*
 * Shows the sixteen scene levels of every unit in a grid and writes edits back into copies of the
 * units. The constructor copies the units and fills one row per unit: the first column holds the
 * description and column s + 1 holds scene s. TryParseLevel checks each cell when the user leaves
 * it, and SaveConfiguration checks every cell again. SaveConfiguration reads rows by their
 * position in ecgList, so the grid's row order must match ecgList. Save closes with OK only after
 * every cell parses, and Cancel closes without reading the grid.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using MetroFramework;

namespace QuameTix.Protocols.DALI.External
{
    /// <summary>
    /// Edits the scene levels of every unit of a port in one table: a row per unit, a column per
    /// scene, the level in percent or empty when the unit is not in that scene. It works on
    /// copies: ecgList holds the result once the dialog closes with OK, and only the units whose
    /// scenes changed get new scene lists.
    /// </summary>
    public class frmDaliScenes : MetroFramework.Forms.MetroForm
    {
        /// <summary>
        /// A DALI unit has 16 scenes (0 to 15).
        /// </summary>
        public const int MAX_SCENES = 16;

        public List<DaliEcg> ecgList;

        public frmDaliScenes(List<DaliEcg> ecgs)
        {
            InitializeComponent();

            ecgList = new List<DaliEcg>();
            foreach (DaliEcg ecg in ecgs)
            {
                DaliEcg copy = new DaliEcg(ecg);
                // Each copy gets a new list of the same scene objects, so adding or replacing
                // entries leaves the caller's list alone; a null list becomes empty so the row
                // loop can call Find on it.
                copy.scenes = ecg.scenes == null ? new List<DaliScene>() : ecg.scenes.ToList();
                ecgList.Add(copy);
            }

            // Scene columns are appended after the designer's unit column, so scene s lands at
            // column s + 1, which is the index SaveConfiguration reads.
            for (int s = 0; s < MAX_SCENES; s++)
            {
                DataGridViewTextBoxColumn column = new DataGridViewTextBoxColumn();
                column.Name = "S" + s.ToString();
                column.HeaderText = "S" + s.ToString();
                column.Width = 36;
                dgv_scenes.Columns.Add(column);
            }
            foreach (DaliEcg ecg in ecgList)
            {
                // Slot 0 holds the description and slots 1 to 16 hold scenes 0 to 15. For example,
                // a unit whose only scene is scene 2 at level 40 gets "40" in slot 3 and "" in
                // every other scene slot.
                object[] cells = new object[MAX_SCENES + 1];
                cells[0] = ecg.description;
                for (int s = 0; s < MAX_SCENES; s++)
                {
                    DaliScene scene = ecg.scenes.Find(x => x.sceneIndex == s);
                    cells[s + 1] = scene == null ? "" : scene.percent.ToString();
                }
                dgv_scenes.Rows.Add(cells);
            }
        }

        /// <summary>
        /// A scene cell holds nothing (not in the scene) or a level from 0 to 100.
        /// </summary>
        internal static bool TryParseLevel(object cellValue, out int percent)
        {
            // -1 is the result only for an empty cell. Text such as "-1" still fails the range
            // check, so -1 never comes from a parsed number.
            percent = -1;
            string text = Convert.ToString(cellValue)?.Trim() ?? "";
            if (text == "")
            {
                return true;
            }
            return int.TryParse(text, out percent) && percent >= 0 && percent <= 100;
        }

        /// <summary>
        /// Takes the table into ecgList; false (nothing taken) when a cell holds no valid level.
        /// </summary>
        internal bool SaveConfiguration()
        {
            // Commits the cell being edited, so its typed text is in Value before the rows are
            // read.
            dgv_scenes.EndEdit();
            List<List<DaliScene>> newScenes = new List<List<DaliScene>>();
            // Row i belongs to ecgList[i] because the grid was filled in that order and users can
            // neither add nor delete rows.
            for (int i = 0; i < ecgList.Count; i++)
            {
                List<DaliScene> scenes = new List<DaliScene>();
                for (int s = 0; s < MAX_SCENES; s++)
                {
                    if (!TryParseLevel(dgv_scenes.Rows[i].Cells[s + 1].Value, out int percent))
                    {
                        // Returning before the second loop leaves every unit in ecgList unchanged
                        // when any cell is invalid.
                        return false;
                    }
                    if (percent != -1)
                    {
                        scenes.Add(new DaliScene { sceneIndex = s, percent = percent, port = ecgList[i].portType });
                    }
                }
                newScenes.Add(scenes);
            }
            for (int i = 0; i < ecgList.Count; i++)
            {
                // A unit counts as unchanged when the counts are equal and each new scene matches
                // an old one by index and level. Old {S0=50, S3=20} against new {S3=20, S0=50}
                // keeps the old list, while new {S0=60} replaces it.
                bool same = ecgList[i].scenes.Count == newScenes[i].Count
                    && newScenes[i].All(n => ecgList[i].scenes.Any(o => o.sceneIndex == n.sceneIndex && o.percent == n.percent));
                if (!same)
                {
                    ecgList[i].scenes = newScenes[i];
                }
            }
            return true;
        }

        private void dgv_scenes_CellValidating(object sender, DataGridViewCellValidatingEventArgs e)
        {
            // Column 0 is the read-only unit name. Cancelling keeps the user in a scene cell until
            // its text is empty or a number from 0 to 100.
            if (e.ColumnIndex > 0 && !TryParseLevel(e.FormattedValue, out _))
            {
                e.Cancel = true;
            }
        }

        private void b_save_Click(object sender, EventArgs e)
        {
            if (!SaveConfiguration())
            {
                // The dialog stays open with ecgList as it was, so the user can correct the cell
                // and save again.
                MetroMessageBox.Show(this, "Scene levels go from 0 to 100 %.", "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }
            DialogResult = DialogResult.OK;
            Close();
        }

        private void b_cancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.l_scenes = new MetroFramework.Controls.MetroLabel();
            this.dgv_scenes = new System.Windows.Forms.DataGridView();
            this.col_unit = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.b_save = new MetroFramework.Controls.MetroButton();
            this.b_cancel = new MetroFramework.Controls.MetroButton();
            ((System.ComponentModel.ISupportInitialize)(this.dgv_scenes)).BeginInit();
            this.SuspendLayout();
            // 
            // l_scenes
            // 
            this.l_scenes.Location = new System.Drawing.Point(23, 64);
            this.l_scenes.Name = "l_scenes";
            this.l_scenes.Size = new System.Drawing.Size(660, 23);
            this.l_scenes.Text = "Scene levels in % (empty: the unit is not in the scene)";
            // 
            // dgv_scenes
            // 
            this.dgv_scenes.AllowUserToAddRows = false;
            this.dgv_scenes.AllowUserToDeleteRows = false;
            this.dgv_scenes.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.col_unit});
            this.dgv_scenes.Location = new System.Drawing.Point(23, 90);
            this.dgv_scenes.Name = "dgv_scenes";
            this.dgv_scenes.RowHeadersVisible = false;
            this.dgv_scenes.Size = new System.Drawing.Size(720, 400);
            this.dgv_scenes.TabIndex = 0;
            this.dgv_scenes.CellValidating += new System.Windows.Forms.DataGridViewCellValidatingEventHandler(this.dgv_scenes_CellValidating);
            // 
            // col_unit
            // 
            this.col_unit.HeaderText = "Unit";
            this.col_unit.Name = "col_unit";
            this.col_unit.ReadOnly = true;
            this.col_unit.Width = 120;
            // 
            // b_save
            // 
            this.b_save.Location = new System.Drawing.Point(563, 505);
            this.b_save.Name = "b_save";
            this.b_save.Size = new System.Drawing.Size(85, 28);
            this.b_save.TabIndex = 1;
            this.b_save.Text = "Save";
            this.b_save.Click += new System.EventHandler(this.b_save_Click);
            // 
            // b_cancel
            // 
            this.b_cancel.Location = new System.Drawing.Point(658, 505);
            this.b_cancel.Name = "b_cancel";
            this.b_cancel.Size = new System.Drawing.Size(85, 28);
            this.b_cancel.TabIndex = 2;
            this.b_cancel.Text = "Cancel";
            this.b_cancel.Click += new System.EventHandler(this.b_cancel_Click);
            // 
            // frmDaliScenes
            // 
            this.ClientSize = new System.Drawing.Size(766, 553);
            this.Controls.Add(this.l_scenes);
            this.Controls.Add(this.dgv_scenes);
            this.Controls.Add(this.b_save);
            this.Controls.Add(this.b_cancel);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmDaliScenes";
            this.Resizable = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "DALI Scenes";
            ((System.ComponentModel.ISupportInitialize)(this.dgv_scenes)).EndInit();
            this.ResumeLayout(false);
        }

        private MetroFramework.Controls.MetroLabel l_scenes;
        internal System.Windows.Forms.DataGridView dgv_scenes;
        private System.Windows.Forms.DataGridViewTextBoxColumn col_unit;
        private MetroFramework.Controls.MetroButton b_save;
        private MetroFramework.Controls.MetroButton b_cancel;
    }
}
