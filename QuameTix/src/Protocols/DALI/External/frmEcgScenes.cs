/*
 * Lets the user pick up to sixteen scenes, indices 0 to 15, each shown as a checkbox `cb_sN`
 * paired with a percent box `nb_pN` that is visible only while the box is checked. Load copies the
 * caller's list into the controls. Save clears that same list object and rebuilds it from the
 * visible percent boxes, so the caller sees the result in the list it passed in. Cancel and Escape
 * leave the list untouched. Escape asks for confirmation only when an input changed after loading.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using QuameTix.JalvirixUtils;
using MetroFramework.Forms;

namespace QuameTix.Protocols.DALI.External
{
    public partial class frmEcgScenes : MetroForm
    {
        /// <summary>
        /// Set only by the change hook registered at the end of load; read only by the Escape
        /// handler.
        /// </summary>
        private bool formModified;
        /// <summary>
        /// Same reference as the constructor argument, so SaveConfiguration edits the caller's list
        /// in place.
        /// </summary>
        public List<DaliScene> selectedScenes;

        public frmEcgScenes(List<DaliScene> scenesInECG)
        {
            Owner = Program.GetMainForm();
            selectedScenes = scenesInECG;
            InitializeComponent();
            JalvirixAnalytics.TrackScreen(Name);
        }

        private void frmECGGroups_Load(object sender, EventArgs e)
        {
            var formController = new TabOrderManager(this);
            formController.SetTabOrder();

            // A scene index outside 0 to 15 matches no case and is skipped. It is therefore absent
            // from the list after a save. For duplicate indices, the last entry's percent wins.
            foreach (var scene in selectedScenes)
            {
                switch (scene.sceneIndex)
                {
                    case 0:
                        // Setting Checked also fires sceneCheckChanged, which shows the paired
                        // box, so the Visible line below repeats that effect.
                        cb_s0.Checked = true;
                        nb_p0.Value = scene.percent;
                        nb_p0.Visible = true;
                        break;
                    case 1:
                        cb_s1.Checked = true;
                        nb_p1.Value = scene.percent;
                        nb_p1.Visible = true;
                        break;
                    case 2:
                        cb_s2.Checked = true;
                        nb_p2.Value = scene.percent;                      
                        nb_p2.Visible = true;
                        break;
                    case 3:
                        cb_s3.Checked = true;
                        nb_p3.Value = scene.percent;                       
                        nb_p3.Visible = true;
                        break;
                    case 4:
                        cb_s4.Checked = true;
                        nb_p4.Value = scene.percent;                       
                        nb_p4.Visible = true;
                        break;
                    case 5:
                        cb_s5.Checked = true;
                        nb_p5.Value = scene.percent;                       
                        nb_p5.Visible = true;
                        break;
                    case 6:
                        cb_s6.Checked = true;
                        nb_p6.Value = scene.percent;
                        nb_p6.Visible = true;
                        break;
                    case 7:
                        cb_s7.Checked = true;
                        nb_p7.Value = scene.percent;
                        nb_p7.Visible = true;
                        break;
                    case 8:
                        cb_s8.Checked = true;
                        nb_p8.Value = scene.percent;
                        nb_p8.Visible = true;
                        break;
                    case 9:
                        cb_s9.Checked = true;
                        nb_p9.Value = scene.percent;
                        nb_p9.Visible = true;
                        break;
                    case 10:
                        cb_s10.Checked = true;
                        nb_p10.Value = scene.percent;
                        nb_p10.Visible = true;
                        break;
                    case 11:
                        cb_s11.Checked = true;
                        nb_p11.Value = scene.percent;
                        nb_p11.Visible = true;
                        break;
                    case 12:
                        cb_s12.Checked = true;
                        nb_p12.Value = scene.percent;
                        nb_p12.Visible = true;
                        break;
                    case 13:
                        cb_s13.Checked = true;
                        nb_p13.Value = scene.percent;
                        nb_p13.Visible = true;
                        break;
                    case 14:
                        cb_s14.Checked = true;
                        nb_p14.Value = scene.percent;
                        nb_p14.Visible = true;
                        break;
                    case 15:
                        cb_s15.Checked = true;
                        nb_p15.Value = scene.percent;
                        nb_p15.Visible = true;
                        break;
                }
            }

            // Registered after the controls are filled, so populating them does not count as a
            // user change.
            JalvirixUtils.CommonUtils.EventsChangedOnForm(this, InputControls_OnChange);
            formModified = false;
        }
        private void InputControls_OnChange(object sender, EventArgs e)
        {
            formModified = true;
        }

        private void b_save_Click(object sender, EventArgs e)
        {
            SaveConfiguration();
            DialogResult = DialogResult.OK;
            Close();
        }

        private void SaveConfiguration()
        {
            // The list is rebuilt from scratch. Its order follows the order of p_scenes.Controls,
            // not the scene index, e.g. nb_p0, nb_p15, nb_p10 and so on.
            selectedScenes.Clear();
            foreach (Control c in p_scenes.Controls)
            {
                // Visibility stands in for the checkbox state. An unchecked scene keeps its
                // percent value but is not saved.
                if (c.GetType() == typeof(NumericBoxEx) && c.Visible)
                {
                    NumericUpDown nbCurrent = (NumericUpDown) c;
                    // Strips the four-character "nb_p" prefix, e.g. "nb_p12" gives "12" and then
                    // 12. Renaming a box breaks this parse.
                    int nsIndex = Convert.ToInt32(nbCurrent.Name.Substring(4));
                    DaliScene newScene = new DaliScene();
                    newScene.sceneIndex = nsIndex;
                    // The cast drops any fraction, e.g. 37.6 becomes 37.
                    newScene.percent = (int)nbCurrent.Value;
                    selectedScenes.Add(newScene);
                }
            }

        }

        private void b_cancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        private void sceneCheckChanged(object sender, EventArgs e)
        {
            var currentCb = ((MetroFramework.Controls.MetroCheckBox)sender);
            // Strips "cb_s" to get the suffix, e.g. "cb_s7" gives "7", which locates nb_p7.
            // First() throws if no box with that name exists.
            var sceneIndex = currentCb.Name.Substring(4);
            var nbCurrent = (p_scenes.Controls.Find("nb_p" + sceneIndex, true).First()) as NumericUpDown;
            // Only visibility changes. The box's previous value is kept for when it is checked
            // again.
            if (currentCb.Checked)
                nbCurrent.Visible = true;
            else
                nbCurrent.Visible = false;
        }

        private void frmEcgScenes_KeyDown(object sender, KeyEventArgs e)
        {
            // KeyPreview is set on the form, so Escape arrives here even while a child control has
            // focus. Escape with any modifier held is ignored.
            if (e.KeyCode == Keys.Escape && e.Modifiers == 0)
            {
                if (formModified)
                {
                    // Choosing OK discards the changes and closes; Cancel keeps the dialog open.
                    if (MetroFramework.MetroMessageBox.Show(TopLevelControl, Properties.Resources.message_closeForm, "", MessageBoxButtons.OKCancel, MessageBoxIcon.Asterisk) == DialogResult.OK)
                    {
                        // b_cancel_Click ignores its arguments, so passing nulls is enough to
                        // close with DialogResult.Cancel.
                        b_cancel_Click(null, null);
                    }
                }
                else
                {
                    b_cancel_Click(null, null);
                }
            }
        }
    }
}
