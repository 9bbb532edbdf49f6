using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using MetroFramework;
using QuameTix.Properties;
using QuameTix.Protocols.MB.External;

namespace QuameTix.Protocols.DALI.External {
    public partial class frmExternalDali : Form {
        /// <summary>
        /// Function to save information about ECGs from the UI in
        /// Form to the port structure.
        /// </summary>
        /// <param name="portIndex">Port index, Bus.</param>
        /// <param name="selectedIndex">DALI device index.</param>
        /// <param name="ctrl">Control whose value is saved.</param>
        /// <returns>True if information is successfully saved.</returns>
        private bool SaveECGInformation(int portIndex, int selectedIndex, Control ctrl) {
            // Works on a copy and writes it back at the end, so an unchanged value returns false
            // before the list is touched and no change event fires.
            DaliEcg editedEcg = new DaliEcg(_portList[portIndex].ecgList[selectedIndex]);

            // The sender's Name picks the field, so a control must keep exactly one of these
            // names. A control with any other name matches no case, and the copy is still stored
            // and true is returned.
            switch (ctrl.Name) {
                case "tb_ecgName":
                    if (editedEcg.description == tb_ecgName.Text)
                        return false;
                    editedEcg.description = tb_ecgName.Text;
                    break;
                case "cb_ecgType":
                    if ((int)editedEcg.type == cb_ecgType.SelectedIndex)
                        return false;
                    editedEcg.type = (DaliTypeEcg)cb_ecgType.SelectedIndex;
                    break;
                // The label shows the address as text, and it is parsed back on both sides of the
                // comparison.
                case "l_shrtAddress":
                    if (editedEcg.addr == JalvirixDali.GetShortAddressFromString(l_shrtAddress.Text))
                        return false;
                    editedEcg.addr = JalvirixDali.GetShortAddressFromString(l_shrtAddress.Text);
                    break;
                case "nb_ecgMinLevel":
                    if (editedEcg.minLevel == (double)nb_ecgMinLevel.Value)
                        return false;
                    editedEcg.minLevel = (double)nb_ecgMinLevel.Value;
                    break;
                case "nb_ecgMaxLevel":
                    if (editedEcg.maxLevel == (double)nb_ecgMaxLevel.Value)
                        return false;
                    editedEcg.maxLevel = (double)nb_ecgMaxLevel.Value;
                    break;
                case "nb_ecgPowerLevel":
                    if (editedEcg.powerLevel == (double)nb_ecgPowerLevel.Value)
                        return false;
                    editedEcg.powerLevel = (double)nb_ecgPowerLevel.Value;
                    break;
                case "nb_ecgSysFail":
                    if (editedEcg.failLevel == (double)nb_ecgSysFail.Value)
                        return false;
                    editedEcg.failLevel = (double)nb_ecgSysFail.Value;
                    break;
                case "cb_ecgFadeRate":
                    if ((int)editedEcg.fadeRate == cb_ecgFadeRate.SelectedIndex)
                        return false;
                    editedEcg.fadeRate = (DaliEcgFadeRate)cb_ecgFadeRate.SelectedIndex;
                    break;
                case "cb_ecgFadeTime":
                    if ((int)editedEcg.fadeTime == cb_ecgFadeTime.SelectedIndex)
                        return false;
                    editedEcg.fadeTime = (DaliEcgFadeTime)cb_ecgFadeTime.SelectedIndex;
                    break;
                case "cb_pwrOnDisabled":
                    if (editedEcg.powerDisabled == cb_pwrOnDisabled.Checked)
                        return false;
                    editedEcg.powerDisabled = cb_pwrOnDisabled.Checked;
                    break;
                case "cb_failLvlDisabled":
                    if (editedEcg.failDisabled == cb_failLvlDisabled.Checked)
                        return false;
                    editedEcg.failDisabled = cb_failLvlDisabled.Checked;
                    break;
                case "cb_ecgDimmingCurve":
                    if ((int)editedEcg.dimmingCurve == cb_ecgDimmingCurve.SelectedIndex)
                        return false;
                    editedEcg.dimmingCurve = (DimmingCurve)cb_ecgDimmingCurve.SelectedIndex;
                    break;
                case "nb_ecgBurnTime":
                    if (editedEcg.burnInTime == (int)nb_ecgBurnTime.Value)
                        return false;
                    editedEcg.burnInTime = (int)nb_ecgBurnTime.Value;
                    break;
                // The auto burn-in state is taken from the ON radio button alone, so the OFF
                // button needs no case of its own.
                case "rb_autoBurnInON":
                    if (editedEcg.autoBurnIn == rb_autoBurnInON.Checked)
                        return false;
                    editedEcg.autoBurnIn = rb_autoBurnInON.Checked;
                    break;
                case "nb_ecgProlongTime":
                    if (editedEcg.prolongMinutes == (int)nb_ecgProlongTime.Value)
                        return false;
                    editedEcg.prolongMinutes = (int)nb_ecgProlongTime.Value;
                    break;
                case "nb_ecgDurationTest":
                    if (editedEcg.weeksDurationTest == (int)nb_ecgDurationTest.Value)
                        return false;
                    editedEcg.weeksDurationTest = (int)nb_ecgDurationTest.Value;
                    break;
                case "nb_ecgFunctionTest":
                    if (editedEcg.daysFunctionTest == (int)nb_ecgFunctionTest.Value)
                        return false;
                    editedEcg.daysFunctionTest = (int)nb_ecgFunctionTest.Value;
                    break;
                case "nb_ecgTestExecutionTout":
                    if (editedEcg.toutExecutionTest == (int)nb_ecgTestExecutionTout.Value)
                        return false;
                    editedEcg.toutExecutionTest = (int)nb_ecgTestExecutionTout.Value;
                    break;
                case "nb_ecgEmergLevel":
                    if (editedEcg.emergencyLevel == (double)nb_ecgEmergLevel.Value)
                        return false;
                    editedEcg.emergencyLevel = (double)nb_ecgEmergLevel.Value;
                    break;
                case "rb_ecgAutoTestEnabled":
                    if (editedEcg.testAvailable == rb_ecgAutoTestEnabled.Checked)
                        return false;
                    editedEcg.testAvailable = rb_ecgAutoTestEnabled.Checked;
                    break;
                case "rb_emgLevelYes":
                    if (editedEcg.emLevelAvailable == rb_emgLevelYes.Checked)
                        return false;
                    editedEcg.emLevelAvailable = rb_emgLevelYes.Checked;
                    break;
            }

            // Stored by index into the port's list, replacing the old entry rather than changing
            // it in place.
            _portList[portIndex].ecgList[selectedIndex] = editedEcg;
            return true;
        }

        /// <summary>
        /// Function to save information about Groups from the UI in
        /// Form to the port structure.
        /// </summary>
        /// <param name="portIndex">Port index, Bus.</param>
        /// <param name="selectedID">DALI group index.</param>
        private void SaveGroupInformation(int portIndex, int selectedID) {
            // No comparison is made here: the group description is always overwritten.
            DaliGroup editedGroup = new DaliGroup(_portList[portIndex].groupList[selectedID]);
            editedGroup.description = tb_groupName.Text;

            _portList[portIndex].groupList[selectedID] = editedGroup;
        }

        /// <summary>
        /// Function to load information about ECGs into the UI.
        /// </summary>
        /// <param name="selectedNode">TreeNode choosen.</param>
        /// <param name="selectedNodes">Selected nodes in the Tree.</param>
        /// <param name="portIndex">Port index, Bus.</param>
        private void LoadECGInformation(TreeNode selectedNode, List<TreeNode> selectedNodes, int portIndex) {
            b_ecgDelete.Enabled = true;
            SetHiddenPanels(p_device);

            // The node's position under its port is used as the index into ecgList, so tree order
            // and list order must match.
            int id = selectedNode.Index;

            // An address of -1 is treated as unaddressed; only then may the type be changed.
            if (_portList[portIndex].ecgList[id].addr == -1) {
                cb_ecgType.Enabled = true;
            } else {
                cb_ecgType.Enabled = false;
            }

            tb_ecgName.Text = _portList[portIndex].ecgList[id].description;
            cb_ecgType.SelectedIndex = (int)_portList[portIndex].ecgList[id].type;
            l_shrtAddress.Text = JalvirixDali.GetStringFromShortAddress(_portList[portIndex].ecgList[id].addr);
            tb_ecgPhysMinLvl.Text = _portList[portIndex].ecgList[id].physicalMin.ToString("N2");
            nb_ecgMinLevel.Value = (decimal)_portList[portIndex].ecgList[id].minLevel;
            nb_ecgMaxLevel.Value = (decimal)_portList[portIndex].ecgList[id].maxLevel;

            if (_portList[portIndex].ecgList[id].powerDisabled)
                cb_pwrOnDisabled.Checked = true;
            else
                cb_pwrOnDisabled.Checked = false;

            nb_ecgPowerLevel.Value = (decimal)_portList[portIndex].ecgList[id].powerLevel;

            if (_portList[portIndex].ecgList[id].failDisabled)
                cb_failLvlDisabled.Checked = true;
            else
                cb_failLvlDisabled.Checked = false;

            nb_ecgSysFail.Value = (decimal)_portList[portIndex].ecgList[id].failLevel;
            cb_ecgFadeRate.SelectedIndex = (int)_portList[portIndex].ecgList[id].fadeRate;
            cb_ecgFadeTime.SelectedIndex = (int)_portList[portIndex].ecgList[id].fadeTime;
            cb_ecgDimmingCurve.SelectedIndex = (int)_portList[portIndex].ecgList[id].dimmingCurve;
            nb_ecgFastFadeTRange.Value = (decimal)_portList[portIndex].ecgList[id].fadeTimeRange;

            tb_ecgMinFastFadeTime.Text = _portList[portIndex].ecgList[id].minFastFadeTime.ToString();

            nb_ecgBurnTime.Value = (decimal)_portList[portIndex].ecgList[id].burnInTime;

            if (_portList[portIndex].ecgList[id].autoBurnIn)
                rb_autoBurnInON.Checked = true;
            else
                rb_autoBurnInOFF.Checked = true;

            nb_ecgProlongTime.Value = (decimal)_portList[portIndex].ecgList[id].prolongMinutes;
            nb_ecgDurationTest.Value = (decimal)_portList[portIndex].ecgList[id].weeksDurationTest;
            nb_ecgFunctionTest.Value = (decimal)_portList[portIndex].ecgList[id].daysFunctionTest;
            nb_ecgTestExecutionTout.Value = (decimal)_portList[portIndex].ecgList[id].toutExecutionTest;

            if (_portList[portIndex].ecgList[id].testAvailable)
                rb_ecgAutoTestEnabled.Checked = true;
            else
                rb_ecgAutoTestDisabled.Checked = true;

            if (_portList[portIndex].ecgList[id].emLevelAvailable)
                rb_emgLevelYes.Checked = true;
            else
                rb_emgLevelNo.Checked = true;

            tb_ecgMinEmgLvl.Text = _portList[portIndex].ecgList[id].minEmergencyLevel.ToString("N2");
            tb_ecgMaxEmgLvl.Text = _portList[portIndex].ecgList[id].maxEmergencyLevel.ToString("N2");
            nb_ecgEmergLevel.Value = (decimal)_portList[portIndex].ecgList[id].emergencyLevel;

            // With several nodes selected, the first node's values are loaded above and are then
            // blanked wherever the others differ. Name, address, groups, scenes and clone are
            // locked, because they belong to a single device.
            if (selectedNodes.Count > 1) {
                cb_ecgType.Enabled = false;
                tb_ecgName.Enabled = false;
                tb_ecgName.Text = "-";
                l_shrtAddress.Text = "-";
                b_ecgGroups.Enabled = false;
                b_ecgScenes.Enabled = false;
                b_ecgClone.Enabled = false;
                List<DaliEcg> eSelected = new List<DaliEcg>();
                foreach (var tn in selectedNodes) {
                    eSelected.Add(_portList[portIndex].ecgList[tn.Index]);
                }
                EnablePanelsForType(eSelected);
                SetCommonECGValues(eSelected);
            } else {
                // An empty string is passed as the sender, so the type handler runs with the
                // single device's type to lay out the panels.
                cb_ecgType_SelectedIndexChanged("", new EventArgs());
                tb_ecgName.Enabled = true;
                b_ecgGroups.Enabled = true;
                b_ecgScenes.Enabled = true;
                b_ecgClone.Enabled = true;
            }
        }

        /// <summary>
        /// Set common values when there are several devices selected in the tree.
        /// </summary>
        /// <param name="ecgs">List of ECGs selected.</param>
        private void SetCommonECGValues(List<DaliEcg> ecgs) {
            // Each device is compared with the first, starting at 1. With a single device the loop
            // never runs and nothing is cleared.
            for (int i = 1; i < ecgs.Count; i++) {
                if (ecgs[i].physicalMin != ecgs[0].physicalMin)
                    tb_ecgPhysMinLvl.Text = "";
                if (ecgs[i].minLevel != ecgs[0].minLevel)
                    nb_ecgMinLevel.Text = "";
                if (ecgs[i].maxLevel != ecgs[0].maxLevel)
                    nb_ecgMaxLevel.Text = "";
                if (ecgs[i].powerLevel != ecgs[0].powerLevel)
                    nb_ecgPowerLevel.Text = "";
                if (ecgs[i].failLevel != ecgs[0].failLevel)
                    nb_ecgSysFail.Text = "";
                if (ecgs[i].fadeTime != ecgs[0].fadeTime)
                    cb_ecgFadeTime.SelectedItem = null;
                if (ecgs[i].fadeRate != ecgs[0].fadeRate)
                    cb_ecgFadeRate.SelectedItem = null;
                if (ecgs[i].prolongMinutes != ecgs[0].prolongMinutes)
                    nb_ecgProlongTime.Text = "";
                if (ecgs[i].toutExecutionTest != ecgs[0].toutExecutionTest)
                    nb_ecgTestExecutionTout.Text = "";
                // When devices differ, only the "enabled" radio is cleared, so neither option
                // shows as checked.
                if (ecgs[i].testAvailable != ecgs[0].testAvailable)
                    rb_ecgAutoTestEnabled.Checked = false;
                if (ecgs[i].weeksDurationTest != ecgs[0].weeksDurationTest)
                    nb_ecgDurationTest.Text = "";
                if (ecgs[i].daysFunctionTest != ecgs[0].daysFunctionTest)
                    nb_ecgFunctionTest.Text = "";
                if (ecgs[i].emLevelAvailable != ecgs[0].emLevelAvailable)
                    rb_emgLevelYes.Checked = false;
                if (ecgs[i].minEmergencyLevel != ecgs[0].minEmergencyLevel)
                    tb_ecgMinEmgLvl.Text = "";
                if (ecgs[i].maxEmergencyLevel != ecgs[0].maxEmergencyLevel)
                    tb_ecgMaxEmgLvl.Text = "";
                if (ecgs[i].emergencyLevel != ecgs[0].emergencyLevel)
                    nb_ecgEmergLevel.Text = "";
                if (ecgs[i].dimmingCurve != ecgs[0].dimmingCurve)
                    cb_ecgDimmingCurve.SelectedItem = null;
                if (ecgs[i].fadeTimeRange != ecgs[0].fadeTimeRange)
                    nb_ecgFastFadeTRange.Text = "";
                if (ecgs[i].minFastFadeTime != ecgs[0].minFastFadeTime)
                    tb_ecgMinFastFadeTime.Text = "";
            }
        }

        /// <summary>
        /// Shows the type panels only when all selected devices share that type.
        /// </summary>
        /// <param name="selectedECGs">List of ECGs selected.</param>
        private void EnablePanelsForType(List<DaliEcg> selectedECGs) {
            p_emergLights.Visible = false;
            p_ledModules.Visible = false;
            // The fluorescent panel is never shown again here, so it stays hidden whenever several
            // devices are selected.
            p_fluorescent.Visible = false;

            // FindIndex returns -1 only when no device has another type, so the panel shows only
            // when every device is EMERGENCY. With an empty list both panels would show.
            if (selectedECGs.FindIndex(x => x.type != DaliTypeEcg.EMERGENCY) == -1)
                p_emergLights.Visible = true;

            if (selectedECGs.FindIndex(x => x.type != DaliTypeEcg.LED) == -1)
                p_ledModules.Visible = true;
        }

        /// <summary>
        /// Sets configuration values for ports into UI for DALI configurations.
        /// </summary>
        /// <param name="portIndex">Port index selected.</param>
        private void LoadECGSummary(int portIndex) {
            SetHiddenPanels(p_port);
            // The channelID is cast to DaliPortType to get the channel's label.
            l_portDescription.Text = "Channel " + JalvirixDali.GetPortTypeString((DaliPortType)_portList[portIndex].channelID);
            cb_updateOnInit.Checked = _portList[portIndex].updateOnInit;
            cb_powerBus.Checked = _portList[portIndex].powerBus;
            cb_enableFailsafe.Checked = _portList[portIndex].enabledFailsafe;
            nb_failsafeLevel.Value = (decimal)_portList[portIndex].failSafeLevel;
            cb_failSignalMode.SelectedIndex = (int)_portList[portIndex].failSignalMode;
        }

        //Event Handlers
        //----------------------------------------------------------------
        /// <summary>
        /// Handler when ComboBox Type in a ECG is updated, it refresh the UI and adapts
        /// parameters to this.
        /// </summary>
        private void cb_ecgType_Validated(object sender, EventArgs e) {
            if (tv_devices.SelectedNode != null) {
                int selectedID = tv_devices.SelectedNode.Index;
                int portIndex = tv_devices.SelectedNode.Parent.Index;

                // Leaves without saving when the chosen type already matches, so the tree node is
                // not rebuilt.
                if (cb_ecgType.SelectedIndex == (int)_portList[portIndex].ecgList[selectedID].type)
                    return;

                bool ecgMod = SaveECGInformation(portIndex, selectedID, (Control)sender);

                // The node text is built from the stored values, after saving: "description -
                // prefix", plus " (addr)" once an address is set.
                string nodeName = _portList[portIndex].ecgList[selectedID].description + " - " +
                    JalvirixDali.GetECGTypePrefix(_portList[portIndex].ecgList[selectedID].type);

                if (_portList[portIndex].ecgList[selectedID].addr != -1) {
                    nodeName += " (" + _portList[portIndex].ecgList[selectedID].addr + ")";
                }
                UpdateDeviceTreeView(selectedID, tv_devices.SelectedNode.Parent.Index, nodeName,
                    _portList[portIndex].ecgList[selectedID].enabled);
                if (ecgMod) {
                    // This uses ModifyECGUpdate, not ModifyECG, which sets it apart from the other
                    // field edits.
                    ModifyECGUpdate(_portList[portIndex].ecgList[selectedID], new MyEventArgs(portIndex, selectedID));
                }
            }
        }

        /// <summary>
        /// Event Handler to update device information when
        /// value in UI is modified (all ECG Configurations).
        /// </summary>
        private void EcgControlValidated(object sender, EventArgs e) {
            // The change is applied to every selected device node, not only the focused one. Port
            // nodes inside the selection are skipped, and only devices that actually changed raise
            // ModifyECG.
            if (tv_devices.SelectedNode != null && tv_devices.SelectedNode.Parent != null) {
                foreach (TreeNode tn in tv_devices.SelectedNodes) {
                    if (tn.Parent != null) {
                        int portIndex = tn.Parent.Index;
                        int selectedID = tn.Index;
                        if (SaveECGInformation(portIndex, selectedID, (Control)sender)) {
                            ModifyECG(_portList[portIndex].ecgList[selectedID], new MyEventArgs(portIndex, selectedID));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Button to add a new DALI device.
        /// </summary>
        private void b_addECG_Click(object sender, EventArgs e) {
            int selectedPort = tv_devices.SelectedNode.Index;
            // The check is made before anything is added, so a batch that would pass MAX_ECG adds
            // no devices at all. For example, 60 on the port plus 5 requested with a limit of 64
            // adds none.
            if (_portList[selectedPort].ecgList.Count + nb_ecgToAdd.Value > MAX_ECG) {
                MetroMessageBox.Show(System.Windows.Forms.Application.OpenForms[0],
                        "Max ECG Devices on Port",
                        "",
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Information);

                return;
            }

            for (int i = 0; i < nb_ecgToAdd.Value; i++) {
                DaliEcg createdECG = new DaliEcg(JalvirixDali.CreateDefaultECG(_portList[selectedPort].ecgList, -1, ""));
                // The new device's idx is its list position before the Add, which keeps idx equal
                // to the list index.
                createdECG.idx = _portList[selectedPort].ecgList.Count;
                _portList[selectedPort].ecgList.Add(createdECG);
                tv_devices.Nodes[selectedPort].Nodes.Add(GetECGsTreeNode(createdECG));
                // Every added device passes true, unlike clone and delete, which mark only the
                // last one.
                CreateECG(_portList[selectedPort].ecgList.Last(), new MyEventArgs(selectedPort, true));
            }
            tv_devices.Nodes[selectedPort].ExpandAll();
        }

        /// <summary>
        /// Button to remove an existing DALI device.
        /// </summary>
        private void b_deleteECG_Click(object sender, EventArgs e) {
            DialogResult showAlert = MetroMessageBox.Show(this,
                Properties.Resources.message_deleteDev, "",
                MessageBoxButtons.YesNo, MessageBoxIcon.Question);
            // Closing the dialog (Cancel) is handled the same as No.
            if (showAlert == DialogResult.No || showAlert == DialogResult.Cancel)
                return;
            // Nodes are deleted from the highest index down, so each removal leaves the indexes of
            // the nodes still to delete unchanged. In ascending order, deleting index 1 would turn
            // index 3 into 2 and the wrong device would be taken.
            List<TreeNode> selectedNodes = tv_devices.SelectedNodes.ToList().OrderByDescending(x => x.Index).ToList();
            // If a port node is among the selection, nothing is deleted at all.
            if (selectedNodes.Any(x => x.Parent == null))
                return;
            for (int nodID = 0; nodID < selectedNodes.Count; nodID++) {
                DaliEcg eDeleted;
                int deviceSelectedID = selectedNodes[nodID].Index;
                int portIndex = selectedNodes[nodID].Parent.Index;
                eDeleted = _portList[portIndex].ecgList[deviceSelectedID];
                RemoveECGFromList(portIndex, eDeleted);
                tv_devices.Nodes[portIndex].Nodes.Remove(selectedNodes[nodID]);
                // Only the last removal passes true in the event arguments; the earlier ones pass
                // false.
                if (nodID == selectedNodes.Count - 1)
                    RemoveECG(eDeleted, new MyEventArgs(portIndex, true));
                else
                    RemoveECG(eDeleted, new MyEventArgs(portIndex, false));
            }
            tv_devices.SelectedNodes.Clear();
            // Only the first port is checked here, so the empty panel appears only when port 0 has
            // no devices left. The selection also moves to port 0's first device, whichever port
            // was edited.
            if (tv_devices.Nodes[0].Nodes.Count == 0) {
                p_device.Visible = false;
                p_devicesEmpty.Visible = true;
            } else {
                tv_devices.SelectedNode = tv_devices.Nodes[0].Nodes[0];
            }
        }

        /// <summary>
        /// Button to clone an existing device.
        /// </summary>
        private void b_ecgClone_Click(object sender, EventArgs e) {
            using (frmCloneCount frmClone = new frmCloneCount(MAX_ECG)) {
                frmClone.ShowDialog();
                if (frmClone.DialogResult == DialogResult.Cancel)
                    return;

                // The clone count goes through the same limit check as adding a device.
                int devicesToClone = frmClone.NumOfDevices;
                int portIndex = tv_devices.SelectedNode.Parent.Index;
                int deviceIndex = tv_devices.SelectedNode.Index;
                if (_portList[portIndex].ecgList.Count + devicesToClone > MAX_ECG) {
                    MetroMessageBox.Show(this, string.Format(Resources.msg_maxDALIECG, MAX_ECG.ToString()),
                                        "", MessageBoxButtons.OK, MessageBoxIcon.Information); return;
                }
                for (int i = 0; i < devicesToClone; i++) {
                    // A fresh copy of the source is taken on each pass, so each clone is made from
                    // the unchanged original. Names get the suffix _0, _1 and so on.
                    DaliEcg original = new DaliEcg(_portList[portIndex].ecgList[deviceIndex]);
                    DaliEcg cloned = new DaliEcg(JalvirixDali.CloneECG(original, _portList[portIndex].ecgList,
                        original.description + "_" + i.ToString()));
                    _portList[portIndex].ecgList.Add(cloned);
                    tv_devices.Nodes[portIndex].Nodes.Add(GetECGsTreeNode(cloned));
                    if (i == devicesToClone - 1)
                        CloneECG(_portList[portIndex].ecgList.Last(), new MyEventArgs(portIndex, true));
                    else
                        CloneECG(_portList[portIndex].ecgList.Last(), new MyEventArgs(portIndex, false));
                }
            }
        }

        /// <summary>
        /// Remove ECG from the main structure.
        /// </summary>
        /// <param name="portIndex">Selected port.</param>
        /// <param name="deletedDevice">Selected ECG.</param>
        private void RemoveECGFromList(int portIndex, DaliEcg deletedDevice) {
            // Removes by the device's stored idx, not by its tree position, so idx must equal the
            // list position. The loop below then shifts every later idx down by one to keep that
            // rule: deleting idx 2 from five devices leaves idx values 0,1,2,3.
            _portList[portIndex].ecgList.RemoveAt(deletedDevice.idx);
            for (int i = 0; i < _portList[portIndex].ecgList.Count; i++) {
                if (_portList[portIndex].ecgList[i].idx > deletedDevice.idx) {
                    DaliEcg temp = new DaliEcg(_portList[portIndex].ecgList[i]);
                    temp.idx--;
                    _portList[portIndex].ecgList[i] = temp;
                }
            }
        }

        /// <summary>
        /// Button to choose the ECG groups.
        /// </summary>
        private void b_ecgGroups_Click(object sender, EventArgs e) {
            if (tv_devices.SelectedNode != null) {
                int selectedECG = tv_devices.SelectedNode.Index;
                int portIndex = tv_devices.SelectedNode.Parent.Index;
                DaliEcg updatedECG = new DaliEcg(_portList[portIndex].ecgList[selectedECG]);
                // The old groups are copied before the dialog can change them, so the later
                // comparison sees the real earlier state.
                var previousGroups = new List<int>(updatedECG.groups);
                using (frmEcgGroups frmGroups = new frmEcgGroups(updatedECG.groups,
                        _portList[portIndex].groupList)) {
                    frmGroups.ShowDialog();
                    updatedECG.groups = frmGroups.selectedGroups;
                    // Leaves when the dialog is not confirmed or the group list is identical,
                    // element by element and in order, so reordering alone counts as a change.
                    if (frmGroups.DialogResult != DialogResult.OK ||
                        previousGroups.SequenceEqual(updatedECG.groups)) {
                        return;
                    }
                    _portList[portIndex].ecgList[selectedECG] = updatedECG;
                    ModifyECG(_portList[portIndex].ecgList[selectedECG], new MyEventArgs(portIndex, selectedECG));
                }
            }
        }

        /// <summary>
        /// Button to choose the ECG scenes.
        /// </summary>
        private void b_ecgScenes_Click(object sender, EventArgs e) {
            if (tv_devices.SelectedNode != null) {
                int selectedECG = tv_devices.SelectedNode.Index;
                int portIndex = tv_devices.SelectedNode.Parent.Index;
                DaliEcg updatedECG = new DaliEcg(_portList[portIndex].ecgList[selectedECG]);
                var previousScenes = new List<DaliScene>(updatedECG.scenes);
                using (frmEcgScenes frmScenes = new frmEcgScenes(updatedECG.scenes)) {
                    frmScenes.ShowDialog();
                    if (frmScenes.DialogResult == DialogResult.OK) {
                        updatedECG.scenes = frmScenes.selectedScenes;
                        // The scenes are stored whenever the dialog returns OK, but the change is
                        // reported only if the sequence differs.
                        _portList[portIndex].ecgList[selectedECG] = updatedECG;
                        if (!previousScenes.SequenceEqual(updatedECG.scenes)) {
                            ModifyECG(_portList[portIndex].ecgList[selectedECG], new MyEventArgs(portIndex, selectedECG));
                        }
                    }
                }
            }
        }

        //Tree Objects
        /// <summary>
        ///  This function sets all the panels to hidden except 
        ///  the one selected in the arguments
        /// </summary>
        ///  The panel of light devices is configured same as "Empty" panel
        /// <param name="panel">Panel that will be displayed to the user.</param>
        private void SetHiddenPanels(Panel panel = null) {
            if (panel != null) {
                // Every panel is placed where the empty panel sits, so they share one spot on the
                // form. Called with null, it hides all four panels.
                panel.Location = p_devicesEmpty.Location;
            }
            if (panel != p_device) {
                p_device.Visible = false;
            }
            if (panel != p_devicesEmpty) {
                p_devicesEmpty.Visible = false;
            }
            if (panel != p_group) {
                p_group.Visible = false;
            }
            if (panel != p_port) {
                p_port.Visible = false;
            }
            if (panel != null) {
                panel.Visible = true;
            }
        }

        /// <summary>
        /// Handler to update port information when modified in the UI
        /// and triggers the update event of the port.
        /// </summary>
        private void PortConfigurationChanged(object sender, EventArgs e) {
            if (tv_devices.SelectedNode != null && tv_devices.SelectedNode.Parent == null) {
                int portIndex = tv_devices.SelectedNode.Index;
                DaliPort dPort = new DaliPort(_portList[portIndex]);
                // Port fields are written back and ModifyPort raised only when at least one
                // control differs from the stored port.
                if (dPort.updateOnInit != cb_updateOnInit.Checked ||
                    dPort.powerBus != cb_powerBus.Checked ||
                    dPort.enabledFailsafe != cb_enableFailsafe.Checked ||
                    dPort.failSafeLevel != (float)nb_failsafeLevel.Value ||
                    (int)dPort.failSignalMode != cb_failSignalMode.SelectedIndex) {

                    dPort.updateOnInit = cb_updateOnInit.Checked;
                    dPort.powerBus = cb_powerBus.Checked;
                    dPort.enabledFailsafe = cb_enableFailsafe.Checked;
                    dPort.failSafeLevel = (float)nb_failsafeLevel.Value;
                    dPort.failSignalMode = (DALIFailSignalMode)cb_failSignalMode.SelectedIndex;

                    _portList[portIndex] = dPort;
                    ModifyPort(_portList[portIndex], new MyEventArgs(portIndex));
                }
            }
        }

        /// <summary>
        /// Handler to update port information when modified in the UI
        /// and triggers the update event of the signal port modifications.
        /// </summary>
        private void cb_enableFailsafe_Validated(object sender, EventArgs e) {
            if (tv_devices.SelectedNode != null && tv_devices.SelectedNode.Parent == null) {
                int portIndex = tv_devices.SelectedNode.Index;
                // The port is saved first, so FailSignalModeChanged reads the fail signal mode
                // that was just stored.
                PortConfigurationChanged(null, e);
                FailSignalModeChanged(_portList[portIndex].failSignalMode, new MyEventArgs(portIndex));
            }
        }

        /// <summary>
        /// Button to manage scenes.
        /// </summary>
        private void b_manageScenes_Click(object sender, EventArgs e) {
            int portID = tv_devices.SelectedNode.Index;
            using (frmDaliScenes frmScenes = new frmDaliScenes(_portList[portID].ecgList.ToList())) {
                // Snapshots each device's scenes before the dialog, indexed the same as the
                // dialog's list, for comparison after OK.
                var previousECGs = new List<List<DaliScene>>();
                foreach (var ecg in frmScenes.ecgList) {
                    previousECGs.Add(new List<DaliScene>(ecg.scenes));
                }
                frmScenes.ShowDialog();
                if (frmScenes.DialogResult == DialogResult.OK) {
                    DaliPort ep = new DaliPort(_portList[portID]);
                    // The port's device list is replaced by the dialog's list, but ModifyPort is
                    // raised only when some device's scenes changed.
                    ep.ecgList = frmScenes.ecgList;
                    _portList[portID] = ep;
                    bool ecgDiff = false;
                    for (int i = 0; i < frmScenes.ecgList.Count; i++) {
                        if (!frmScenes.ecgList[i].scenes.SequenceEqual(previousECGs[i])) {
                            ecgDiff = true;
                        }
                    }
                    if (ecgDiff) {
                        ModifyPort(_portList[portID], new MyEventArgs(portID));
                    }
                }
            }
        }
        /// <summary>
        /// Button to edit the port's binary inputs. On OK they are replaced and ModifyPort is
        /// always raised, whether or not anything changed.
        /// </summary>
        private void b_manageBI_Click(object sender, EventArgs e) {
            int portID = tv_devices.SelectedNode.Index;
            using (frmDaliBinaryInputs frmBI = new frmDaliBinaryInputs(
                    _portList[portID].binaryInputs.ToList(), _portList[portID].ecgList.ToList(),
                    _portList[portID].groupList.ToList())) {
                frmBI.ShowDialog();
                if (frmBI.DialogResult == DialogResult.OK) {
                    DaliPort dtemp = new DaliPort(_portList[portID]);
                    dtemp.binaryInputs = frmBI.BinaryInputs;
                    _portList[portID] = dtemp;
                    ModifyPort(_portList[portID], new MyEventArgs(portID));
                }
            }
        }
    }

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
                copy.scenes = ecg.scenes == null ? new List<DaliScene>() : ecg.scenes.ToList();
                ecgList.Add(copy);
            }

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
            dgv_scenes.EndEdit();
            List<List<DaliScene>> newScenes = new List<List<DaliScene>>();
            for (int i = 0; i < ecgList.Count; i++)
            {
                List<DaliScene> scenes = new List<DaliScene>();
                for (int s = 0; s < MAX_SCENES; s++)
                {
                    if (!TryParseLevel(dgv_scenes.Rows[i].Cells[s + 1].Value, out int percent))
                    {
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
            if (e.ColumnIndex > 0 && !TryParseLevel(e.FormattedValue, out _))
            {
                e.Cancel = true;
            }
        }

        private void b_save_Click(object sender, EventArgs e)
        {
            if (!SaveConfiguration())
            {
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

    /// <summary>
    /// Edits the binary inputs of a port, one row each: working mode, what a switch recalls
    /// (level or scene), the dimmer step and its time, the target (broadcast, a group or a unit)
    /// and the cyclic sending. BinaryInputs holds the result once the dialog closes with OK.
    /// </summary>
    public class frmDaliBinaryInputs : MetroFramework.Forms.MetroForm
    {
        private const int COL_INPUT = 0;
        private const int COL_MODE = 1;
        private const int COL_SWITCH_MODE = 2;
        private const int COL_LEVEL = 3;
        private const int COL_SCENE = 4;
        private const int COL_DIMMER_MODE = 5;
        private const int COL_TIME = 6;
        private const int COL_TARGET = 7;
        private const int COL_GROUP = 8;
        private const int COL_ADDRESS = 9;
        private const int COL_CYCLIC = 10;
        private const int COL_CYCLIC_TIME = 11;

        /// <summary>
        /// Dimmer step time in milliseconds.
        /// </summary>
        public const int MIN_TIME = 500;
        public const int MAX_TIME = 2000;

        private static readonly string[] ModeTexts = { "Disabled", "Switching", "Dimmer" };
        private static readonly string[] SwitchModeTexts = { "Level", "Scene" };
        private static readonly string[] DimmerModeTexts = { "Step Down", "Step Up" };
        private static readonly string[] TargetTexts = { "Broadcast", "Group", "Short Address" };

        private readonly List<DaliBinaryInput> _binaryInputs;

        public List<DaliBinaryInput> BinaryInputs
        {
            get { return _binaryInputs; }
        }

        public frmDaliBinaryInputs(List<DaliBinaryInput> binaryInputs, List<DaliEcg> ecgs, List<DaliGroup> groups)
        {
            InitializeComponent();

            _binaryInputs = binaryInputs.Select(x => x.CopyTo()).ToList();

            col_mode.Items.AddRange(ModeTexts);
            col_switchMode.Items.AddRange(SwitchModeTexts);
            col_dimmerMode.Items.AddRange(DimmerModeTexts);
            col_target.Items.AddRange(TargetTexts);
            for (int s = 0; s < 16; s++)
            {
                col_scene.Items.Add(s.ToString());
            }
            // Groups and units are offered by number; the port's groups 0..15 and the short
            // addresses of its units.
            foreach (DaliGroup group in groups)
            {
                col_group.Items.Add(group.index.ToString());
            }
            for (int g = 0; g < 16; g++)
            {
                if (!col_group.Items.Contains(g.ToString()))
                {
                    col_group.Items.Add(g.ToString());
                }
            }
            for (int a = 0; a <= JalvirixDali.MAX_SHORT_ADDRESS; a++)
            {
                col_address.Items.Add(a.ToString());
            }

            foreach (DaliBinaryInput bi in _binaryInputs)
            {
                dgv_inputs.Rows.Add(
                    JalvirixDali.GetBINameFromIndex(bi.index, _binaryInputs),
                    ModeTexts[Clamp((int)bi.workingMode, ModeTexts.Length)],
                    SwitchModeTexts[Clamp((int)bi.switchMode, SwitchModeTexts.Length)],
                    bi.level.ToString(),
                    Clamp(bi.scene, 16).ToString(),
                    DimmerModeTexts[Clamp((int)bi.dimmerMode, DimmerModeTexts.Length)],
                    bi.time.ToString(),
                    TargetTexts[Clamp((int)bi.targetMode, TargetTexts.Length)],
                    Clamp(bi.groupIndex, 16).ToString(),
                    Clamp(bi.shortAddress, JalvirixDali.MAX_SHORT_ADDRESS + 1).ToString(),
                    bi.cyclicSending,
                    bi.cyclicTime.ToString());
            }
        }

        private static int Clamp(int value, int count)
        {
            return value < 0 ? 0 : (value >= count ? count - 1 : value);
        }

        /// <summary>
        /// Takes the table into BinaryInputs; false (nothing taken) when a level is not 0..100,
        /// a time not 500..2000 ms or a cyclic time not a positive number of seconds.
        /// </summary>
        internal bool SaveConfiguration()
        {
            dgv_inputs.EndEdit();
            List<DaliBinaryInput> edited = new List<DaliBinaryInput>();
            for (int i = 0; i < _binaryInputs.Count; i++)
            {
                DataGridViewCellCollection cells = dgv_inputs.Rows[i].Cells;
                DaliBinaryInput bi = new DaliBinaryInput(_binaryInputs[i]);

                if (!double.TryParse(Convert.ToString(cells[COL_LEVEL].Value), out double level) || level < 0 || level > 100)
                    return false;
                if (!int.TryParse(Convert.ToString(cells[COL_TIME].Value), out int time) || time < MIN_TIME || time > MAX_TIME)
                    return false;
                if (!int.TryParse(Convert.ToString(cells[COL_CYCLIC_TIME].Value), out int cyclicTime) || cyclicTime < 1 || cyclicTime > ushort.MaxValue)
                    return false;

                bi.workingMode = (DaliBiMode)Array.IndexOf(ModeTexts, Convert.ToString(cells[COL_MODE].Value));
                bi.switchMode = (DaliBiSwitchMode)Array.IndexOf(SwitchModeTexts, Convert.ToString(cells[COL_SWITCH_MODE].Value));
                bi.dimmerMode = (DaliBiDimmerMode)Array.IndexOf(DimmerModeTexts, Convert.ToString(cells[COL_DIMMER_MODE].Value));
                bi.targetMode = (DaliBiTarget)Array.IndexOf(TargetTexts, Convert.ToString(cells[COL_TARGET].Value));
                bi.level = level;
                bi.time = time;
                bi.scene = Convert.ToInt32(cells[COL_SCENE].Value);
                bi.groupIndex = Convert.ToInt32(cells[COL_GROUP].Value);
                bi.shortAddress = Convert.ToInt32(cells[COL_ADDRESS].Value);
                bi.cyclicSending = Convert.ToBoolean(cells[COL_CYCLIC].Value);
                bi.cyclicTime = cyclicTime;
                edited.Add(bi);
            }
            _binaryInputs.Clear();
            _binaryInputs.AddRange(edited);
            return true;
        }

        private void b_save_Click(object sender, EventArgs e)
        {
            if (!SaveConfiguration())
            {
                MetroMessageBox.Show(this, "Level: 0 to 100 %. Dimmer step time: 500 to 2000 ms. Cyclic time: 1 to 65535 s.", "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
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
            this.l_inputs = new MetroFramework.Controls.MetroLabel();
            this.dgv_inputs = new System.Windows.Forms.DataGridView();
            this.col_input = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.col_mode = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.col_switchMode = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.col_level = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.col_scene = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.col_dimmerMode = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.col_time = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.col_target = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.col_group = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.col_address = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.col_cyclic = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.col_cyclicTime = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.b_save = new MetroFramework.Controls.MetroButton();
            this.b_cancel = new MetroFramework.Controls.MetroButton();
            ((System.ComponentModel.ISupportInitialize)(this.dgv_inputs)).BeginInit();
            this.SuspendLayout();
            // 
            // l_inputs
            // 
            this.l_inputs.Location = new System.Drawing.Point(23, 64);
            this.l_inputs.Name = "l_inputs";
            this.l_inputs.Size = new System.Drawing.Size(600, 23);
            this.l_inputs.Text = "Binary inputs of the channel";
            // 
            // dgv_inputs
            // 
            this.dgv_inputs.AllowUserToAddRows = false;
            this.dgv_inputs.AllowUserToDeleteRows = false;
            this.dgv_inputs.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.col_input,
            this.col_mode,
            this.col_switchMode,
            this.col_level,
            this.col_scene,
            this.col_dimmerMode,
            this.col_time,
            this.col_target,
            this.col_group,
            this.col_address,
            this.col_cyclic,
            this.col_cyclicTime});
            this.dgv_inputs.Location = new System.Drawing.Point(23, 90);
            this.dgv_inputs.Name = "dgv_inputs";
            this.dgv_inputs.RowHeadersVisible = false;
            this.dgv_inputs.Size = new System.Drawing.Size(940, 200);
            this.dgv_inputs.TabIndex = 0;
            // 
            // columns
            // 
            this.col_input.HeaderText = "Input";
            this.col_input.Name = "col_input";
            this.col_input.ReadOnly = true;
            this.col_input.Width = 50;
            this.col_mode.HeaderText = "Mode";
            this.col_mode.Name = "col_mode";
            this.col_mode.Width = 90;
            this.col_switchMode.HeaderText = "Switch";
            this.col_switchMode.Name = "col_switchMode";
            this.col_switchMode.Width = 70;
            this.col_level.HeaderText = "Level (%)";
            this.col_level.Name = "col_level";
            this.col_level.Width = 70;
            this.col_scene.HeaderText = "Scene";
            this.col_scene.Name = "col_scene";
            this.col_scene.Width = 60;
            this.col_dimmerMode.HeaderText = "Dimmer";
            this.col_dimmerMode.Name = "col_dimmerMode";
            this.col_dimmerMode.Width = 90;
            this.col_time.HeaderText = "Step time (ms)";
            this.col_time.Name = "col_time";
            this.col_time.Width = 90;
            this.col_target.HeaderText = "Target";
            this.col_target.Name = "col_target";
            this.col_target.Width = 100;
            this.col_group.HeaderText = "Group";
            this.col_group.Name = "col_group";
            this.col_group.Width = 60;
            this.col_address.HeaderText = "Short address";
            this.col_address.Name = "col_address";
            this.col_address.Width = 80;
            this.col_cyclic.HeaderText = "Cyclic";
            this.col_cyclic.Name = "col_cyclic";
            this.col_cyclic.Width = 50;
            this.col_cyclicTime.HeaderText = "Cyclic time (s)";
            this.col_cyclicTime.Name = "col_cyclicTime";
            this.col_cyclicTime.Width = 90;
            // 
            // b_save
            // 
            this.b_save.Location = new System.Drawing.Point(783, 305);
            this.b_save.Name = "b_save";
            this.b_save.Size = new System.Drawing.Size(85, 28);
            this.b_save.TabIndex = 1;
            this.b_save.Text = "Save";
            this.b_save.Click += new System.EventHandler(this.b_save_Click);
            // 
            // b_cancel
            // 
            this.b_cancel.Location = new System.Drawing.Point(878, 305);
            this.b_cancel.Name = "b_cancel";
            this.b_cancel.Size = new System.Drawing.Size(85, 28);
            this.b_cancel.TabIndex = 2;
            this.b_cancel.Text = "Cancel";
            this.b_cancel.Click += new System.EventHandler(this.b_cancel_Click);
            // 
            // frmDaliBinaryInputs
            // 
            this.ClientSize = new System.Drawing.Size(986, 353);
            this.Controls.Add(this.l_inputs);
            this.Controls.Add(this.dgv_inputs);
            this.Controls.Add(this.b_save);
            this.Controls.Add(this.b_cancel);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmDaliBinaryInputs";
            this.Resizable = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "DALI Binary Inputs";
            ((System.ComponentModel.ISupportInitialize)(this.dgv_inputs)).EndInit();
            this.ResumeLayout(false);
        }

        private MetroFramework.Controls.MetroLabel l_inputs;
        internal System.Windows.Forms.DataGridView dgv_inputs;
        private System.Windows.Forms.DataGridViewTextBoxColumn col_input;
        private System.Windows.Forms.DataGridViewComboBoxColumn col_mode;
        private System.Windows.Forms.DataGridViewComboBoxColumn col_switchMode;
        private System.Windows.Forms.DataGridViewTextBoxColumn col_level;
        private System.Windows.Forms.DataGridViewComboBoxColumn col_scene;
        private System.Windows.Forms.DataGridViewComboBoxColumn col_dimmerMode;
        private System.Windows.Forms.DataGridViewTextBoxColumn col_time;
        private System.Windows.Forms.DataGridViewComboBoxColumn col_target;
        private System.Windows.Forms.DataGridViewComboBoxColumn col_group;
        private System.Windows.Forms.DataGridViewComboBoxColumn col_address;
        private System.Windows.Forms.DataGridViewCheckBoxColumn col_cyclic;
        private System.Windows.Forms.DataGridViewTextBoxColumn col_cyclicTime;
        private MetroFramework.Controls.MetroButton b_save;
        private MetroFramework.Controls.MetroButton b_cancel;
    }
}
