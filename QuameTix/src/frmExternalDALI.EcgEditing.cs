/*
 * Lets a WinForms form view and edit DALI control gear (ECG) devices, groups and port options held
 * in _portList, with the tv_devices tree as the selector. A tree node's Index is used directly as
 * the index into its port's ecgList or groupList, and a top-level node's Index is the index into
 * _portList, so tree order and list order must stay aligned. Load methods copy a record into the
 * controls. Validated handlers send the edited control to SaveECGInformation, which writes one
 * field back. They then refresh the node text and raise ModifyECG, ModifyECGUpdate or ModifyPort.
 * Add, delete and the modal management dialogs change the lists and then raise CreateECG,
 * RemoveECG, ModifyPort or InitializeSinglePort.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using MetroFramework;
using QuameTix.Properties;
using MetroFramework.Components;
using MetroFramework.Forms;

namespace QuameTix
{
    public partial class frmExternalDALI : Form
    {
        /// <summary>
        /// Copies the value of one editor control into the matching field of a stored ECG, picking
        /// the field by the control's Name. Returns false as soon as the stored value already
        /// equals the control's value, so callers raise change events only on a real edit. A
        /// control name that matches no case falls through the switch and still returns true, after
        /// writing the record back unchanged.
        /// </summary>
        private bool SaveECGInformation(int portIndex, int selectedIndex, Control ctrl)
        {
            bool changes;
            // The record is read out, changed, and then written back into the list at the end of
            // the method, so the write-back must stay after the switch.
            DaliECG ecg = _portList[portIndex].ecgList[selectedIndex];
            switch (ctrl.Name)
            {
                case "tb_ecgName":
                    if (ecg.description == tb_ecgName.Text)
                        return false;
                    ecg.description = tb_ecgName.Text;
                    break;
                case "cb_ecgType":
                    // Enum fields are compared through their int value against the combo's
                    // SelectedIndex, so combo item order must match the enum's numeric order. For
                    // example, item 2 maps to the enum member with value 2.
                    if ((int)ecg.type == cb_ecgType.SelectedIndex)
                        return false;
                    ecg.type = (DALITypeECG)cb_ecgType.SelectedIndex;
                    break;
                case "l_shrtAddress":
                    if (ecg.addr != JalvirixDALI.GetShortAddressFromString(l_shrtAddress.Text))
                        return false;
                    ecg.addr = JalvirixDALI.GetShortAddressFromString(l_shrtAddress.Text);
                    break;
                case "nb_ecgMinLevel":
                    if (ecg.minLevel == (double)nb_ecgMinLevel.Value)
                        return false;
                    ecg.minLevel = (double)nb_ecgMinLevel.Value;
                    break;
                case "nb_ecgMaxLevel":
                    if (ecg.maxLevel == (double)nb_ecgMaxLevel.Value)
                        return false;
                    ecg.maxLevel = (double)nb_ecgMaxLevel.Value;
                    break;
                case "nb_ecgPowerLevel":
                    if (ecg.powerLevel == (double)nb_ecgPowerLevel.Value)
                        return false;
                    ecg.powerLevel = (double)nb_ecgPowerLevel.Value;
                    break;
                case "nb_ecgSysFail":
                    if (ecg.failLevel == (double)nb_ecgSysFail.Value)
                        return false;
                    ecg.failLevel = (double)nb_ecgSysFail.Value;
                    break;
                case "cb_ecgFadeRate":
                    if ((int)ecg.fadeRate == cb_ecgFadeRate.SelectedIndex)
                        return false;
                    ecg.fadeRate = (DALIECGFadeRate)cb_ecgFadeRate.SelectedIndex;
                    break;
                case "cb_ecgFadeTime":
                    if ((int)ecg.fadeTime == cb_ecgFadeTime.SelectedIndex)
                        return false;
                    ecg.fadeTime = (DALIECGFadeTime)cb_ecgFadeTime.SelectedIndex;
                    break;
                case "cb_pwrOnDisabled":
                    if (ecg.powerDisabled == cb_pwrOnDisabled.Checked)
                        return false;
                    ecg.powerDisabled = cb_pwrOnDisabled.Checked;
                    break;
                case "cb_failLvlDisabled":
                    if (ecg.failDisabled == cb_failLvlDisabled.Checked)
                        return false;
                    ecg.failDisabled = cb_failLvlDisabled.Checked;
                    break;
                case "cb_ecgDimmingCurve":
                    if ((int)ecg.dimmingCurve == cb_ecgDimmingCurve.SelectedIndex)
                        return false;
                    ecg.dimmingCurve = (DimmingCurve)cb_ecgDimmingCurve.SelectedIndex;
                    break;
                case "nb_ecgBurnTime":
                    // Casting the decimal spinner value to int truncates toward zero, so a value
                    // of 2.9 would be stored as 2.
                    if (ecg.burnInTime == (int)nb_ecgBurnTime.Value)
                        return false;
                    ecg.burnInTime = (int)nb_ecgBurnTime.Value;
                    break;
                // Only the ON radio button is read; the OFF button of the pair is implied by its
                // being unchecked.
                case "rb_autoBurnInON":
                    if (ecg.autoBurnIn == rb_autoBurnInON.Checked)
                        return false;
                    ecg.autoBurnIn = rb_autoBurnInON.Checked;
                    break;
                case "nb_ecgProlongTime":
                    if (ecg.prolongMinutes == (int)nb_ecgProlongTime.Value)
                        return false;
                    ecg.prolongMinutes = (int)nb_ecgProlongTime.Value;
                    break;
                case "nb_ecgDurationTest":
                    if (ecg.weeksDurationTest == (int)nb_ecgDurationTest.Value)
                        return false;
                    ecg.weeksDurationTest = (int)nb_ecgDurationTest.Value;
                    break;
                case "nb_ecgFunctionTest":
                    if (ecg.daysFunctionTest == (int)nb_ecgFunctionTest.Value)
                        return false;
                    ecg.daysFunctionTest = (int)nb_ecgFunctionTest.Value;
                    break;
                case "nb_ecgTestExecutionTout":
                    if (ecg.toutExecutionTest == (int)nb_ecgTestExecutionTout.Value)
                        return false;
                    ecg.toutExecutionTest = (int)nb_ecgTestExecutionTout.Value;
                    break;
                case "nb_ecgEmergLevel":
                    if (ecg.emergencyLevel == (double)nb_ecgEmergLevel.Value)
                        return false;
                    ecg.emergencyLevel = (double)nb_ecgEmergLevel.Value;
                    break;
                case "rb_ecgAutoTestEnabled":
                    if (ecg.testAvailable == rb_ecgAutoTestEnabled.Checked)
                        return false;
                    ecg.testAvailable = rb_ecgAutoTestEnabled.Checked;
                    break;
                case "rb_emgLevelYes":
                    if (ecg.emLevelAvailable == rb_emgLevelYes.Checked)
                        return false;
                    ecg.emLevelAvailable = rb_emgLevelYes.Checked;
                    break;
            }
            // Reached only after a case has assigned a new value or when no case matched.
            changes = true;
            _portList[portIndex].ecgList[selectedIndex] = ecg;
            return changes;
        }
        /// <summary>
        /// Writes the group-name text box into the group at selectedID. No equality check is done
        /// here; tb_groupName_Validated makes that check before calling.
        /// </summary>
        private void SaveGroupInformation(int portIndex, int selectedID)
        {
            DaliGroup dg = _portList[portIndex].groupList[selectedID];
            dg.description = tb_groupName.Text;
            _portList[portIndex].groupList[selectedID] = dg;
        }
        /// <summary>
        /// Fills the device panel from the ECG under selectedNode. When more than one node is
        /// selected, it then blanks the per-device fields and any value the ECGs do not share.
        /// </summary>
        private void LoadECGInformation(TreeNode selectedNode, List<TreeNode> selectedNodes, int portIndex)
        {
            b_ecgDelete.Enabled = true;
            SetHiddenPanels(p_device);
            // The node's position under its port node is taken as the ECG's position in ecgList.
            int ecgIndex = selectedNode.Index;
            // The type combo is editable only while the ECG has no short address, which is stored
            // as -1.
            if (_portList[portIndex].ecgList[ecgIndex].addr == -1)
                cb_ecgType.Enabled = true;
            else
                cb_ecgType.Enabled = false;
            tb_ecgName.Text = _portList[portIndex].ecgList[ecgIndex].description;
            cb_ecgType.SelectedIndex = (int)_portList[portIndex].ecgList[ecgIndex].type;
            l_shrtAddress.Text = JalvirixDALI.GetStringFromShortAddress(_portList[portIndex].ecgList[ecgIndex].addr);
            tb_ecgPhysMinLvl.Text = _portList[portIndex].ecgList[ecgIndex].physicalMin.ToString("N2");
            // NumericUpDown.Value throws ArgumentOutOfRangeException when the value falls outside
            // the control's Minimum/Maximum, so stored levels must fit the spinner ranges.
            nb_ecgMinLevel.Value = (decimal)_portList[portIndex].ecgList[ecgIndex].minLevel;
            nb_ecgMaxLevel.Value = (decimal)_portList[portIndex].ecgList[ecgIndex].maxLevel;
            if (_portList[portIndex].ecgList[ecgIndex].powerDisabled)
                cb_pwrOnDisabled.Checked = true;
            else
                cb_pwrOnDisabled.Checked = false;
            nb_ecgPowerLevel.Value = (decimal)_portList[portIndex].ecgList[ecgIndex].powerLevel;
            if (_portList[portIndex].ecgList[ecgIndex].failDisabled)
                cb_failLvlDisabled.Checked = true;
            else
                cb_failLvlDisabled.Checked = false;
            nb_ecgSysFail.Value = (decimal)_portList[portIndex].ecgList[ecgIndex].failLevel;
            cb_ecgFadeRate.SelectedIndex = (int)_portList[portIndex].ecgList[ecgIndex].fadeRate;
            cb_ecgFadeTime.SelectedIndex = (int)_portList[portIndex].ecgList[ecgIndex].fadeTime;
            cb_ecgDimmingCurve.SelectedIndex = (int)_portList[portIndex].ecgList[ecgIndex].dimmingCurve;
            nb_ecgFastFadeTRange.Value = (decimal)_portList[portIndex].ecgList[ecgIndex].fadeTimeRange;
            tb_ecgMinFastFadeTime.Text = _portList[portIndex].ecgList[ecgIndex].minFastFadeTime.ToString();
            nb_ecgBurnTime.Value = (decimal)_portList[portIndex].ecgList[ecgIndex].burnInTime;
            if (_portList[portIndex].ecgList[ecgIndex].autoBurnIn)
                rb_autoBurnInON.Checked = true;
            else
                rb_autoBurnInOFF.Checked = true;
            nb_ecgProlongTime.Value = (decimal)_portList[portIndex].ecgList[ecgIndex].prolongMinutes;
            nb_ecgDurationTest.Value = (decimal)_portList[portIndex].ecgList[ecgIndex].weeksDurationTest;
            nb_ecgFunctionTest.Value = (decimal)_portList[portIndex].ecgList[ecgIndex].daysFunctionTest;
            nb_ecgTestExecutionTout.Value = (decimal)_portList[portIndex].ecgList[ecgIndex].toutExecutionTest;
            if (_portList[portIndex].ecgList[ecgIndex].testAvailable)
                rb_ecgAutoTestEnabled.Checked = true;
            else
                rb_ecgAutoTestDisabled.Checked = true;
            if (_portList[portIndex].ecgList[ecgIndex].emLevelAvailable)
                rb_emgLevelYes.Checked = true;
            else
                rb_emgLevelNo.Checked = true;
            tb_ecgMinEmgLvl.Text = _portList[portIndex].ecgList[ecgIndex].minEmergencyLevel.ToString("N2");
            tb_ecgMaxEmgLvl.Text = _portList[portIndex].ecgList[ecgIndex].maxEmergencyLevel.ToString("N2");
            nb_ecgEmergLevel.Value = (decimal)_portList[portIndex].ecgList[ecgIndex].emergencyLevel;
            // For a multi-selection, the first node's values stay shown. Name, address, groups and
            // scenes are locked because they apply to one device only.
            if (selectedNodes.Count > 1)
            {
                cb_ecgType.Enabled = false;
                tb_ecgName.Enabled = false;
                tb_ecgName.Text = "-";
                l_shrtAddress.Text = "-";
                b_ecgGroups.Enabled = false;
                b_ecgScenes.Enabled = false;
                List<DaliECG> selectedECGs = new List<DaliECG>();
                foreach (TreeNode selNode in selectedNodes)
                {
                    // Each selected node's Index is looked up in the same port's ecgList given by
                    // portIndex, not in each node's own parent.
                    selectedECGs.Add(_portList[portIndex].ecgList[selNode.Index]);
                }
                EnablePanelsForType(selectedECGs);
                SetCommonECGValues(selectedECGs);
            }
            else
            {
                // Calls the type-change handler directly with an empty-string sender so the panels
                // match a single device's type.
                cb_ecgType_SelectedIndexChanged("", new EventArgs());
                tb_ecgName.Enabled = true;
                b_ecgGroups.Enabled = true;
                b_ecgScenes.Enabled = true;
            }
        }
        /// <summary>
        /// Compares every ECG after the first against ecgs[0] and clears the control of any field
        /// that differs. Fields that agree keep the first ECG's value loaded earlier. With ecgs
        /// minLevel 10, 10, 20, the check at i = 2 finds 20 != 10 and blanks nb_ecgMinLevel. A list
        /// of zero or one items runs no iterations.
        /// </summary>
        private void SetCommonECGValues(List<DaliECG> ecgs)
        {
            for (int i = 1; i < ecgs.Count; i++)
            {
                if (ecgs[i].physicalMin != ecgs[0].physicalMin)
                {
                    tb_ecgPhysMinLvl.Text = "";
                }
                if (ecgs[i].minLevel != ecgs[0].minLevel)
                {
                    nb_ecgMinLevel.Text = "";
                }
                if (ecgs[i].maxLevel != ecgs[0].maxLevel)
                {
                    nb_ecgMaxLevel.Text = "";
                }
                if (ecgs[i].powerLevel != ecgs[0].powerLevel)
                {
                    nb_ecgPowerLevel.Text = "";
                }
                if (ecgs[i].failLevel != ecgs[0].failLevel)
                {
                    nb_ecgSysFail.Text = "";
                }
                if (ecgs[i].fadeTime != ecgs[0].fadeTime)
                {
                    cb_ecgFadeTime.SelectedItem = null;
                }
                if (ecgs[i].fadeRate != ecgs[0].fadeRate)
                {
                    cb_ecgFadeRate.SelectedItem = null;
                }
                if (ecgs[i].prolongMinutes != ecgs[0].prolongMinutes)
                {
                    nb_ecgProlongTime.Text = "";
                }
                if (ecgs[i].toutExecutionTest != ecgs[0].toutExecutionTest)
                {
                    nb_ecgTestExecutionTout.Text = "";
                }
                if (ecgs[i].testAvailable != ecgs[0].testAvailable)
                {
                    // For a mixed value, the Enabled radio is unchecked rather than the Disabled
                    // one being checked.
                    rb_ecgAutoTestEnabled.Checked = false;
                }
                if (ecgs[i].weeksDurationTest != ecgs[0].weeksDurationTest)
                {
                    nb_ecgDurationTest.Text = "";
                }
                if (ecgs[i].daysFunctionTest != ecgs[0].daysFunctionTest)
                {
                    nb_ecgFunctionTest.Text = "";
                }
                if (ecgs[i].emLevelAvailable != ecgs[0].emLevelAvailable)
                {
                    rb_emgLevelYes.Checked = false;
                }
                if (ecgs[i].minEmergencyLevel != ecgs[0].minEmergencyLevel)
                {
                    tb_ecgMinEmgLvl.Text = "";
                }
                if (ecgs[i].maxEmergencyLevel != ecgs[0].maxEmergencyLevel)
                {
                    tb_ecgMaxEmgLvl.Text = "";
                }
                if (ecgs[i].emergencyLevel != ecgs[0].emergencyLevel)
                {
                    nb_ecgEmergLevel.Text = "";
                }
                if (ecgs[i].dimmingCurve != ecgs[0].dimmingCurve)
                {
                    cb_ecgDimmingCurve.SelectedItem = null;
                }
                if (ecgs[i].fadeTimeRange != ecgs[0].fadeTimeRange)
                {
                    nb_ecgFastFadeTRange.Text = "";
                }
                if (ecgs[i].minFastFadeTime != ecgs[0].minFastFadeTime)
                {
                    tb_ecgMinFastFadeTime.Text = "";
                }
            }
        }
        /// <summary>
        /// Shows the emergency or LED panel only when every ECG in the list has that type; a mixed
        /// selection shows neither.
        /// </summary>
        private void EnablePanelsForType(List<DaliECG> selectedECGs)
        {
            p_emergLights.Visible = false;
            p_ledModules.Visible = false;
            // The fluorescent panel is hidden here and is not shown again anywhere in this method.
            p_fluorescent.Visible = false;
            // FindIndex returns -1 when no element has a type other than EMERGENCY, which means
            // all of them are EMERGENCY. An empty list would also give -1 and would show both
            // panels.
            if (selectedECGs.FindIndex(x => x.type != DALITypeECG.EMERGENCY) == -1)
            {
                p_emergLights.Visible = true;
            }
            if (selectedECGs.FindIndex(x => x.type != DALITypeECG.LED) == -1)
            {
                p_ledModules.Visible = true;
            }
        }
        /// <summary>
        /// Shows the port panel for the port node at portIndex and loads its two option checkboxes.
        /// </summary>
        private void LoadECGSummary(int portIndex)
        {
            SetHiddenPanels(p_port);
            // The stored channelID is cast to DALIPortType to get the label text.
            l_portDescription.Text = "Channel " + JalvirixDALI.GetPortTypeString((DALIPortType)_portList[portIndex].channelID);
            cb_updateOnInit.Checked = _portList[portIndex].updateOnInit;
            cb_powerBus.Checked = _portList[portIndex].powerBus;
        }
        /// <summary>
        /// Runs when the type combo loses focus after a change. It saves the new type, then
        /// rebuilds the node label from description, type prefix and address, because the prefix
        /// depends on the type.
        /// </summary>
        private void cb_ecgType_Validated(object sender, EventArgs e)
        {
            if (tv_devices.SelectedNode != null)
            {
                int selectedECG = tv_devices.SelectedNode.Index;
                int parentIndex = tv_devices.SelectedNode.Parent.Index;
                // Skips all work when the combo still matches the stored type, so leaving the
                // control without an edit raises no events.
                if (cb_ecgType.SelectedIndex != (int)_portList[parentIndex].ecgList[selectedECG].type)
                {
                    bool modifyECG = SaveECGInformation(parentIndex, selectedECG, (Control)sender);
                    string deviceName = _portList[parentIndex].ecgList[selectedECG].description
                        + " - " + JalvirixDALI.GetECGTypePrefix(_portList[parentIndex].ecgList[selectedECG].type);
                    // An address of -1 means unaddressed, so no "(addr)" suffix is appended. An
                    // ECG at address 5 named "Hall" gets "Hall - <prefix> (5)".
                    if (_portList[parentIndex].ecgList[selectedECG].addr != -1)
                        deviceName += " (" + _portList[parentIndex].ecgList[selectedECG].addr + ")";

                    // The node's checkbox is also re-synced from the ECG's enabled flag, not only
                    // its text.
                    UpdateDeviceTreeView(selectedECG, tv_devices.SelectedNode.Parent.Index, deviceName, _portList[parentIndex].ecgList[selectedECG].enabled);

                    // ModifyECGUpdate is raised only when SaveECGInformation reported an actual
                    // change.
                    if (modifyECG)
                        ModifyECGUpdate(_portList[parentIndex].ecgList[selectedECG], new MyEventArgs(parentIndex, selectedECG));
                }
            }
        }
        /// <summary>
        /// Shared Validated handler for the editor controls. It applies the edited control's value
        /// to every selected device node, which is how a multi-selection edit reaches each ECG.
        /// </summary>
        private void EcgControlValidated(object sender, EventArgs e)
        {
            // A node without a parent is a port node, so a port selection is ignored here.
            if (tv_devices.SelectedNode != null && tv_devices.SelectedNode.Parent != null)
            {
                foreach (TreeNode selNode in tv_devices.SelectedNodes)
                {
                    int parentIndex = selNode.Parent.Index;
                    int selectedECG = selNode.Index;
                    // ModifyECG is raised per ECG and only for those whose stored value differed.
                    // With two selected ECGs where only one had a different value, a single event
                    // fires.
                    if (SaveECGInformation(parentIndex, selectedECG, (Control)sender))
                        ModifyECG(_portList[parentIndex].ecgList[selectedECG], new MyEventArgs(parentIndex, selectedECG));
                }
            }
        }
        /// <summary>
        /// Appends nb_ecgToAdd new unaddressed ECGs to the selected port and adds a tree node for
        /// each, unless the total would exceed MAX_ECG.
        /// </summary>
        private void b_addECG_Click(object sender, EventArgs e)
        {
            // The selected node is assumed to be a port node here, since its Index is used as the
            // port index.
            int parentNode = tv_devices.SelectedNode.Index;
            // The check uses the count before adding plus the requested number, so the whole batch
            // is rejected rather than partly added.
            if (_portList[parentNode].ecgList.Count + nb_ecgToAdd.Value > MAX_ECG)
            {
                MetroMessageBox.Show(Application.OpenForms[0], "Max ECG Devices on Port", "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            else
            {
                for (int i = 0; i < nb_ecgToAdd.Value; i++)
                {
                    DaliECG newECG = JalvirixDALI.CreateDefaultECG(_portList[parentNode].ecgList.Count, -1);
                    // idx is set to the ECG's position in ecgList, which RemoveECGFromList later
                    // relies on.
                    newECG.idx = _portList[parentNode].ecgList.Count;
                    _portList[parentNode].ecgList.Add(newECG);
                    tv_devices.Nodes[parentNode].Nodes.Add(GetECGsTreeNode(newECG));
                    // Only the final CreateECG call in the batch gets true in its MyEventArgs.
                    // With 3 to add, the calls carry false, false, true.
                    if (i == nb_ecgToAdd.Value - 1)
                        CreateECG(_portList[parentNode].ecgList.Last(), new MyEventArgs(parentNode, true));
                    else
                        CreateECG(_portList[parentNode].ecgList.Last(), new MyEventArgs(parentNode, false));
                }
                tv_devices.Nodes[parentNode].ExpandAll();
            }
        }
        /// <summary>
        /// After a Yes confirmation, deletes every selected ECG node from both ecgList and the
        /// tree, then reselects a device or shows the empty panel.
        /// </summary>
        private void b_deleteECG_Click(object sender, EventArgs e)
        {
            DialogResult result = MetroMessageBox.Show(this, Resources.message_deleteMBMDev, "", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
            if (result == DialogResult.No || result == DialogResult.Cancel)
                return;

            // Deleting from the highest index down keeps the lower indexes valid. With nodes 1 and
            // 3 selected, removing 3 first leaves node 1 still at position 1.
            List<TreeNode> treeNodeList = tv_devices.SelectedNodes.ToList().OrderByDescending(x => x.Index).ToList();
            for (int i = 0; i < treeNodeList.Count; i++)
            {
                DaliECG deletedECG;
                int ecgIndex = treeNodeList[i].Index;
                int parentIndex = treeNodeList[i].Parent.Index;
                deletedECG = _portList[parentIndex].ecgList[ecgIndex];
                // The list entry is removed before the tree node, while the node's Index still
                // names the right position.
                RemoveECGFromList(parentIndex, deletedECG);
                tv_devices.Nodes[parentIndex].Nodes.Remove(treeNodeList[i]);
                // As with adding, only the last RemoveECG call of the batch carries true.
                if (i == (treeNodeList.Count - 1))
                    RemoveECG(deletedECG, new MyEventArgs(parentIndex, true));
                else
                    RemoveECG(deletedECG, new MyEventArgs(parentIndex, false));
            }
            tv_devices.SelectedNodes.Clear();
            // Only the first port's children are checked. If it has none, the empty-devices panel
            // is shown; otherwise its first device becomes selected.
            if (tv_devices.Nodes[0].Nodes.Count == 0)
            {
                p_device.Visible = false;
                p_devicesEmpty.Visible = true;
            }
            else
                tv_devices.SelectedNode = tv_devices.Nodes[0].Nodes[0];
        }
        /// <summary>
        /// Removes the ECG at the position given by its idx, then shifts down by one the idx of
        /// every ECG that came after it. With idx 0 to 4 and idx 2 deleted, the former 3 and 4
        /// become 2 and 3. This relies on idx matching list position.
        /// </summary>
        private void RemoveECGFromList(int portIndex, DaliECG deletedDevice)
        {
            _portList[portIndex].ecgList.RemoveAt(deletedDevice.idx);
            for (int i = 0; i < _portList[portIndex].ecgList.Count; i++)
            {
                if (_portList[portIndex].ecgList[i].idx > deletedDevice.idx)
                {
                    // The entry is taken out, decremented and stored back, so the list holds the
                    // new idx.
                    DaliECG chg = _portList[portIndex].ecgList[i];
                    chg.idx--;
                    _portList[portIndex].ecgList[i] = chg;
                }
            }
        }
        /// <summary>
        /// Opens the group picker for the single selected ECG and stores the picked groups on it.
        /// </summary>
        private void b_ecgGroups_Click(object sender, EventArgs e)
        {
            if (tv_devices.SelectedNode != null)
            {
                int selectedECG = tv_devices.SelectedNode.Index;
                int parentIndex = tv_devices.SelectedNode.Parent.Index;
                DaliECG ecg = _portList[parentIndex].ecgList[selectedECG];
                using (frmECGGroups frm = new frmECGGroups(ecg.groups, _portList[parentIndex].groupList))
                {
                    frm.ShowDialog();
                    // selectedGroups is read after the dialog closes without checking
                    // DialogResult. The value is written back and ModifyECG is raised on every
                    // close.
                    ecg.groups = frm.selectedGroups;
                }
                _portList[parentIndex].ecgList[selectedECG] = ecg;
                ModifyECG(_portList[parentIndex].ecgList[selectedECG], new MyEventArgs(parentIndex, selectedECG));
            }
        }
        /// <summary>
        /// Same flow as the groups button, using the scene picker and the ECG's scenes.
        /// </summary>
        private void b_ecgScenes_Click(object sender, EventArgs e)
        {
            if (tv_devices.SelectedNode != null)
            {
                int selectedECG = tv_devices.SelectedNode.Index;
                int parentIndex = tv_devices.SelectedNode.Parent.Index;
                DaliECG ecg = _portList[parentIndex].ecgList[selectedECG];
                using (frmECGScenes frm = new frmECGScenes(ecg.scenes))
                {
                    frm.ShowDialog();
                    ecg.scenes = frm.selectedScenes;
                }
                _portList[parentIndex].ecgList[selectedECG] = ecg;
                ModifyECG(_portList[parentIndex].ecgList[selectedECG], new MyEventArgs(parentIndex, selectedECG));
            }
        }
        /// <summary>
        /// Moves the given panel to the empty-panel position, hides the other three of p_device,
        /// p_devicesEmpty, p_group and p_port, and shows the given one. All four share one spot on
        /// the form.
        /// </summary>
        private void SetHiddenPanels(Panel panel = null)
        {
            panel.Location = p_devicesEmpty.Location;
            if (panel != p_device)
                p_device.Visible = false;
            if (panel != p_devicesEmpty)
                p_devicesEmpty.Visible = false;
            if (panel != p_group)
                p_group.Visible = false;
            if (panel != p_port)
                p_port.Visible = false;
            if (panel != null)
                panel.Visible = true;
        }
        /// <summary>
        /// Commits the port's updateOnInit and powerBus checkboxes together when either differs
        /// from the stored port. In that case ModifyPort is raised once.
        /// </summary>
        private void cb_updateOnInit_Validated(object sender, EventArgs e)
        {
            // A node with no parent is a port node, and its Index is its position in _portList.
            if (tv_devices.SelectedNode != null && tv_devices.SelectedNode.Parent == null)
            {
                int channelID = tv_devices.SelectedNode.Index;
                DaliPort port = _portList[channelID];
                if (port.updateOnInit != cb_updateOnInit.Checked || port.powerBus != cb_powerBus.Checked)
                {
                    port.updateOnInit = cb_updateOnInit.Checked;
                    port.powerBus = cb_powerBus.Checked;
                    _portList[channelID] = port;
                    ModifyPort(_portList[channelID], new MyEventArgs(channelID));
                }
            }
        }
        /// <summary>
        /// Opens the scene manager on a new list built from the port's ECGs. The port's ecgList is
        /// replaced, and ModifyPort raised, only when the dialog returns OK.
        /// </summary>
        private void b_manageScenes_Click(object sender, EventArgs e)
        {
            int selPort = tv_devices.SelectedNode.Index;
            using (frmDALIScenes frm = new frmDALIScenes(_portList[selPort].ecgList.ToList()))
            {
                frm.ShowDialog();
                if (frm.DialogResult == DialogResult.OK)
                {
                    var port = _portList[selPort];
                    port.ecgList = frm.ecgList;
                    _portList[selPort] = port;
                    ModifyPort(_portList[selPort], new MyEventArgs(selPort));
                }
            }
        }
        /// <summary>
        /// Opens the binary-input manager with new lists of the port's inputs, ECGs and groups.
        /// Only the binary inputs are taken back, and only on OK.
        /// </summary>
        private void b_manageBI_Click(object sender, EventArgs e)
        {
            int selPort = tv_devices.SelectedNode.Index;
            using (frmDALIBinaryInputs frm = new frmDALIBinaryInputs(_portList[selPort].binaryInputs.ToList(), _portList[selPort].ecgList.ToList(), _portList[selPort].groupList.ToList()))
            {
                frm.ShowDialog();
                if (frm.DialogResult == DialogResult.OK)
                {
                    var port = _portList[selPort];
                    port.binaryInputs = frm.BinaryInputs;
                    _portList[selPort] = port;
                    ModifyPort(_portList[selPort], new MyEventArgs(selPort));
                }
            }
        }
        /// <summary>
        /// Saves an edited device name and relabels its node with the same "name - prefix (addr)"
        /// format used for type changes.
        /// </summary>
        private void tb_ecgName_Validated(object sender, EventArgs e)
        {
            if (tv_devices.SelectedNode != null && tv_devices.SelectedNode.Parent != null)
            {
                int selectedECG = tv_devices.SelectedNode.Index;
                int parentIndex = tv_devices.SelectedNode.Parent.Index;
                // Comparing first means that leaving the box unchanged raises no event.
                if (tb_ecgName.Text != _portList[parentIndex].ecgList[selectedECG].description)
                {
                    bool modifyECG = SaveECGInformation(parentIndex, selectedECG, (Control)sender);
                    string deviceName = _portList[parentIndex].ecgList[selectedECG].description
                        + " - " + JalvirixDALI.GetECGTypePrefix(_portList[parentIndex].ecgList[selectedECG].type);
                    if (_portList[parentIndex].ecgList[selectedECG].addr != -1)
                        deviceName += " (" + _portList[parentIndex].ecgList[selectedECG].addr + ")";
                    // Unlike the type handler, only the node text is set here, not its check
                    // state.
                    tv_devices.Nodes[tv_devices.SelectedNode.Parent.Index].Nodes[selectedECG].Text = deviceName;

                    if (modifyECG)
                        ModifyECGUpdate(_portList[parentIndex].ecgList[selectedECG], new MyEventArgs(parentIndex, selectedECG));
                }
            }
        }
        /// <summary>
        /// Sets the text and check state of the child node at selectedID under the port node at
        /// parentIndex.
        /// </summary>
        private void UpdateDeviceTreeView(int selectedID, int parentIndex, string newText, bool checkState)
        {
            var node = tv_devices.Nodes[parentIndex].Nodes[selectedID];
            node.Text = newText;
            node.Checked = checkState;
        }
        /// <summary>
        /// Saves a renamed group and relabels its node, syncing the check state from the group's
        /// enabled flag.
        /// </summary>
        private void tb_groupName_Validated(object sender, EventArgs e)
        {
            if (tv_devices.SelectedNode != null)
            {
                int selectedID = tv_devices.SelectedNode.Index;
                int parentIndex = tv_devices.SelectedNode.Parent.Index;
                if (tb_groupName.Text != _portList[parentIndex].groupList[selectedID].description)
                {
                    SaveGroupInformation(parentIndex, selectedID);
                    UpdateDeviceTreeView(selectedID, tv_devices.SelectedNode.Parent.Index, _portList[parentIndex].groupList[selectedID].description, _portList[parentIndex].groupList[selectedID].enabled);
                }
            }
        }
        /// <summary>
        /// Requires a connected _mComm, then runs the discovery dialog on a new list of the ports.
        /// On OK, the returned port list replaces _portList and the tree is rebuilt.
        /// </summary>
        private void b_scanDALI_Click(object sender, EventArgs e)
        {
            if (_mComm == null || !_mComm.Connected)
                MetroMessageBox.Show(this, "Not connected!", "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            else
            {
                using (frmDiscoverDALI frm = new frmDiscoverDALI(_daliComm, _portList.ToList()))
                {
                    if (frm.ShowDialog() == DialogResult.OK)
                    {
                        _portList = frm.PortList;
                        // autoCheckNode is true only while FillECGTreeView rebuilds the tree.
                        autoCheckNode = true;
                        FillECGTreeView();
                        autoCheckNode = false;
                        // Ports are reinitialized only when the discovery dialog asks for it.
                        if (frm.NeedInitializeSignals)
                            InitializePorts(_portList, e);
                    }
                }
            }
        }
        /// <summary>
        /// Clicking empty form area takes focus to the form, which lets the focused editor raise
        /// its Validated event.
        /// </summary>
        private void frmExternalDALI_MouseClick(object sender, MouseEventArgs e)
        {
            this.Focus();
        }
        /// <summary>
        /// The duration and function test intervals can be edited only while auto test is enabled.
        /// </summary>
        private void rb_ecgAutoTestEnabled_CheckedChanged(object sender, EventArgs e)
        {
            if (rb_ecgAutoTestEnabled.Checked)
            {
                nb_ecgDurationTest.Enabled = true;
                nb_ecgFunctionTest.Enabled = true;
            }
            else
            {
                nb_ecgDurationTest.Enabled = false;
                nb_ecgFunctionTest.Enabled = false;
            }
        }
        /// <summary>
        /// The emergency level can be edited only when an emergency level is marked available.
        /// </summary>
        private void rb_emgLevelYes_CheckedChanged(object sender, EventArgs e)
        {
            if (rb_emgLevelYes.Checked)
                nb_ecgEmergLevel.Enabled = true;
            else
                nb_ecgEmergLevel.Enabled = false;
        }
        /// <summary>
        /// Checking the power-on "disabled" box locks the power-on level spinner.
        /// </summary>
        private void cb_pwrOnDisabled_CheckedChanged(object sender, EventArgs e)
        {
            if (cb_pwrOnDisabled.Checked)
                nb_ecgPowerLevel.Enabled = false;
            else
                nb_ecgPowerLevel.Enabled = true;
        }
        /// <summary>
        /// Checking the failure-level "disabled" box locks the system failure level spinner.
        /// </summary>
        private void cb_failLvlDisabled_CheckedChanged(object sender, EventArgs e)
        {
            if (cb_failLvlDisabled.Checked)
                nb_ecgSysFail.Enabled = false;
            else
                nb_ecgSysFail.Enabled = true;
        }
        /// <summary>
        /// Opens the group manager on new lists of the port's ECGs and groups. On OK, both are
        /// replaced and the port is re-initialized through InitializeSinglePort rather than
        /// ModifyPort.
        /// </summary>
        private void b_manageGroups_Click(object sender, EventArgs e)
        {
            int selPort = tv_devices.SelectedNode.Index;
            using (frmDALIGroups frm = new frmDALIGroups(_portList[selPort].ecgList.ToList(), _portList[selPort].groupList.ToList()))
            {
                frm.ShowDialog();
                if (frm.DialogResult == DialogResult.OK)
                {
                    var port = _portList[selPort];
                    port.ecgList = frm.ecgList;
                    port.groupList = frm.groups;
                    _portList[selPort] = port;
                    InitializeSinglePort(_portList[selPort], new MyEventArgs(selPort, false));
                }
            }
        }
        /// <summary>
        /// Clicking the device panel moves focus to its parent, so the control being edited
        /// validates.
        /// </summary>
        private void p_device_MouseClick(object sender, MouseEventArgs e)
        {
            p_device.Parent.Focus();
        }
        /// <summary>
        /// Disposes the designer components container when disposing is true, then defers to the
        /// base Form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
