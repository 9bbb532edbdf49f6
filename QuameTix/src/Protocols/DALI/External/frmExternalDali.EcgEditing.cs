/*
 * Edits the DALI equipment (ECGs), groups and port settings shown in the form's device tree,
 * keeping the tree and the per-port data in _portList in step. Top-level tree nodes are ports and
 * their children are devices, so a node's Index is used directly as the port index or the ecgList
 * index. Load methods copy stored values into the panel controls. Validated and click handlers
 * read the controls back, build a new DaliEcg or DaliPort from the stored one, change the edited
 * fields and write it into the same slot. They then raise ModifyECG, ModifyPort, CreateECG,
 * RemoveECG or CloneECG so the rest of the program sees the change. Tree order, ecgList order and
 * each ECG's idx must agree for all these index lookups to hit the right device.
 */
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
            // Works on a DaliEcg built from the stored entry; the list slot is only overwritten at
            // the end, so an early return for an unchanged value leaves the stored entry as it
            // was.
            DaliEcg editedEcg = new DaliEcg(_portList[portIndex].ecgList[selectedIndex]);

            // The edited control is identified by its Name string, so a control whose name is not
            // listed matches no case: no field changes, yet the entry is still written back and
            // true is returned.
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
                // The label text is parsed back into a numeric short address with
                // GetShortAddressFromString, the reverse of GetStringFromShortAddress used when
                // loading, and compared in that numeric form.
                case "l_shrtAddress":
                    if (editedEcg.addr == JalvirixDali.GetShortAddressFromString(l_shrtAddress.Text))
                        return false;
                    editedEcg.addr = JalvirixDali.GetShortAddressFromString(l_shrtAddress.Text);
                    break;
                // NumericUpDown values are decimal and are converted to double before comparing
                // and storing, so equality is judged on the converted value.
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
                // Integer fields take the decimal value through an (int) cast, which truncates:
                // 12.7 would be stored as 12, and whole-number controls give the same number.
                case "nb_ecgBurnTime":
                    if (editedEcg.burnInTime == (int)nb_ecgBurnTime.Value)
                        return false;
                    editedEcg.burnInTime = (int)nb_ecgBurnTime.Value;
                    break;
                // For the ON/OFF radio pairs only the ON button is read: an unchecked ON button is
                // saved as false whichever button holds the check.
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

            // Reached only when the edited field really changed, or the control name was not
            // listed; callers treat true as the cue to raise their modify event.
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
            // Unlike SaveECGInformation there is no change check and no event here: the group name
            // from tb_groupName is written back on every call.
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
            // Fills the device panel from the clicked node's ECG, then adjusts it when several
            // devices are selected.
            b_ecgDelete.Enabled = true;
            SetHiddenPanels(p_device);

            // The clicked node's position under its port is the ecgList index, so tree order must
            // match list order.
            int id = selectedNode.Index;

            // Only an ECG without a short address (-1) may have its type changed; for addressed
            // devices the type combo is locked.
            if (_portList[portIndex].ecgList[id].addr == -1) {
                cb_ecgType.Enabled = true;
            } else {
                cb_ecgType.Enabled = false;
            }

            // Every field is first filled from the clicked device; for a multi-selection the block
            // at the end overwrites name and address with "-" and blanks the fields that differ
            // among the selected devices.
            tb_ecgName.Text = _portList[portIndex].ecgList[id].description;
            cb_ecgType.SelectedIndex = (int)_portList[portIndex].ecgList[id].type;
            l_shrtAddress.Text = JalvirixDali.GetStringFromShortAddress(_portList[portIndex].ecgList[id].addr);
            tb_ecgPhysMinLvl.Text = _portList[portIndex].ecgList[id].physicalMin.ToString("N2");
            // Assigning NumericUpDown.Value outside the control's Minimum..Maximum throws
            // ArgumentOutOfRangeException, so stored levels must lie inside the ranges set on
            // these controls.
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
            nb_ecgFastFadeTRange.Value = _portList[portIndex].ecgList[id].fadeTimeRange;

            tb_ecgMinFastFadeTime.Text = _portList[portIndex].ecgList[id].minFastFadeTime.ToString();

            nb_ecgBurnTime.Value = _portList[portIndex].ecgList[id].burnInTime;

            // Each ON/OFF pair is set through whichever button matches the stored flag, so the
            // opposite button shows the false state.
            if (_portList[portIndex].ecgList[id].autoBurnIn)
                rb_autoBurnInON.Checked = true;
            else
                rb_autoBurnInOFF.Checked = true;

            nb_ecgProlongTime.Value = _portList[portIndex].ecgList[id].prolongMinutes;
            nb_ecgDurationTest.Value = _portList[portIndex].ecgList[id].weeksDurationTest;
            nb_ecgFunctionTest.Value = _portList[portIndex].ecgList[id].daysFunctionTest;
            nb_ecgTestExecutionTout.Value = _portList[portIndex].ecgList[id].toutExecutionTest;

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

            // With more than one device selected, type, name, groups, scenes and clone are
            // disabled and name and address show "-"; panels and shared values are then derived
            // from the whole selection.
            if (selectedNodes.Count > 1) {
                cb_ecgType.Enabled = false;
                tb_ecgName.Enabled = false;
                tb_ecgName.Text = "-";
                l_shrtAddress.Text = "-";
                b_ecgGroups.Enabled = false;
                b_ecgScenes.Enabled = false;
                b_ecgClone.Enabled = false;
                List<DaliEcg> eSelected = new List<DaliEcg>();
                // Every selected node's Index is looked up in this portIndex's list, the port of
                // the clicked node.
                foreach (var tn in selectedNodes) {
                    eSelected.Add(_portList[portIndex].ecgList[tn.Index]);
                }
                EnablePanelsForType(eSelected);
                SetCommonECGValues(eSelected);
            } else {
                // With a single device, the type combo's SelectedIndexChanged handler is invoked
                // directly, with an empty string as sender.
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
            // Each device from the second one on is compared with the first, and a control keeps
            // its loaded value only when all devices agree. Example: minLevel 10, 10, 25: at i = 2
            // the values differ and the min level box is blanked. With zero or one device the loop
            // does nothing.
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
                // For a yes/no pair, disagreement unchecks the enabled/yes button; the opposite
                // button is not touched here.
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
                // Only the fields compared above are reconciled; others, such as powerDisabled,
                // failDisabled and autoBurnIn, keep the values loaded from the clicked device.
                if (ecgs[i].minFastFadeTime != ecgs[0].minFastFadeTime)
                    tb_ecgMinFastFadeTime.Text = "";
            }
        }

        /// <summary>
        /// Shows the type panels only when all selected devices share that type.
        /// </summary>
        /// <param name="selectedECGs">List of ECGs selected.</param>
        private void EnablePanelsForType(List<DaliEcg> selectedECGs) {
            // All three type panels are hidden first; p_fluorescent is not shown again by this
            // method.
            p_emergLights.Visible = false;
            p_ledModules.Visible = false;
            p_fluorescent.Visible = false;

            // FindIndex returns -1 when no device has a different type, meaning all are EMERGENCY;
            // an empty list also gives -1, so both panels would be shown.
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
            // Shows the port panel and copies the port's settings into its controls.
            SetHiddenPanels(p_port);
            // channelID is cast to DaliPortType to get the channel's display text.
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
            // Acts only when a device node is selected; port nodes are the ones without a parent.
            if (tv_devices.SelectedNode != null && tv_devices.SelectedNode.Parent != null) {
                int selectedID = tv_devices.SelectedNode.Index;
                int portIndex = tv_devices.SelectedNode.Parent.Index;

                // Returning here when the type is unchanged leaves the tree label and the events
                // untouched.
                if (cb_ecgType.SelectedIndex == (int)_portList[portIndex].ecgList[selectedID].type)
                    return;

                bool ecgMod = SaveECGInformation(portIndex, selectedID, (Control)sender);

                // The node label is rebuilt as "description - type prefix", with " (address)"
                // appended only for addressed devices; description "Hall" at address 5 gives "Hall
                // - <prefix> (5)".
                string nodeName = _portList[portIndex].ecgList[selectedID].description + " - " +
                    JalvirixDali.GetECGTypePrefix(_portList[portIndex].ecgList[selectedID].type);

                if (_portList[portIndex].ecgList[selectedID].addr != -1) {
                    nodeName += " (" + _portList[portIndex].ecgList[selectedID].addr + ")";
                }
                UpdateDeviceTreeView(selectedID, tv_devices.SelectedNode.Parent.Index, nodeName,
                    _portList[portIndex].ecgList[selectedID].enabled);
                // The tree label is refreshed in every case that gets past the type check, but
                // ModifyECGUpdate is raised only if SaveECGInformation reported a change.
                if (ecgMod) {
                    ModifyECGUpdate(_portList[portIndex].ecgList[selectedID], new MyEventArgs(portIndex, selectedID));
                }
            }
        }

        /// <summary>
        /// Event Handler to update device information when
        /// value in UI is modified (all ECG Configurations).
        /// </summary>
        private void EcgControlValidated(object sender, EventArgs e) {
            // The edited control's value is applied to every selected device node, so a
            // multi-selection edit sets the same value on all of them; selected port nodes are
            // skipped.
            if (tv_devices.SelectedNode != null && tv_devices.SelectedNode.Parent != null) {
                foreach (TreeNode tn in tv_devices.SelectedNodes) {
                    if (tn.Parent != null) {
                        int portIndex = tn.Parent.Index;
                        int selectedID = tn.Index;
                        // Only devices whose stored value differs raise ModifyECG; devices already
                        // holding the value send no event.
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
            // The selected node must be a port node here, since its Index is taken as the port
            // index.
            int selectedPort = tv_devices.SelectedNode.Index;
            // Capacity check on the total after adding: with MAX_ECG - 2 devices already present,
            // asking for 3 is refused and nothing is added, while 2 is accepted.
            if (_portList[selectedPort].ecgList.Count + nb_ecgToAdd.Value > MAX_ECG) {
                MetroMessageBox.Show(System.Windows.Forms.Application.OpenForms[0],
                        "Max ECG Devices on Port",
                        "",
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Information);

                return;
            }

            for (int i = 0; i < nb_ecgToAdd.Value; i++) {
                // Each new device is created by CreateDefaultECG from the existing list, address
                // -1 and an empty name. idx is set to the list count before Add, so it equals the
                // device's list position.
                DaliEcg createdECG = new DaliEcg(JalvirixDali.CreateDefaultECG(_portList[selectedPort].ecgList, -1, ""));
                createdECG.idx = _portList[selectedPort].ecgList.Count;
                _portList[selectedPort].ecgList.Add(createdECG);
                tv_devices.Nodes[selectedPort].Nodes.Add(GetECGsTreeNode(createdECG));
                // CreateECG is raised once per device with true as the flag, unlike delete and
                // clone, which pass true only for their last device.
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
            if (showAlert == DialogResult.No || showAlert == DialogResult.Cancel)
                return;
            // Nodes are handled in descending Index order so removing one device never shifts the
            // index of one still to be removed; selected 1 and 3 are handled as 3, then 1.
            List<TreeNode> selectedNodes = tv_devices.SelectedNodes.ToList().OrderByDescending(x => x.Index).ToList();
            // If any port node is in the selection the whole delete is abandoned, even though the
            // user already confirmed.
            if (selectedNodes.Any(x => x.Parent == null))
                return;
            for (int nodID = 0; nodID < selectedNodes.Count; nodID++) {
                DaliEcg eDeleted;
                int deviceSelectedID = selectedNodes[nodID].Index;
                int portIndex = selectedNodes[nodID].Parent.Index;
                eDeleted = _portList[portIndex].ecgList[deviceSelectedID];
                // RemoveECGFromList removes by the ECG's idx, not by the node index, so the two
                // must agree.
                RemoveECGFromList(portIndex, eDeleted);
                tv_devices.Nodes[portIndex].Nodes.Remove(selectedNodes[nodID]);
                // Only the last removal passes true in MyEventArgs; earlier ones pass false.
                if (nodID == selectedNodes.Count - 1)
                    RemoveECG(eDeleted, new MyEventArgs(portIndex, true));
                else
                    RemoveECG(eDeleted, new MyEventArgs(portIndex, false));
            }
            tv_devices.SelectedNodes.Clear();
            // Only the first port's children are checked: with none left the empty panel is shown,
            // otherwise that port's first device is selected.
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
                // Only a Cancel result aborts; any other dialog result goes on to clone.
                if (frmClone.DialogResult == DialogResult.Cancel)
                    return;

                int devicesToClone = frmClone.NumOfDevices;
                int portIndex = tv_devices.SelectedNode.Parent.Index;
                int deviceIndex = tv_devices.SelectedNode.Index;
                // Same capacity rule as adding: the count after cloning may not exceed MAX_ECG,
                // otherwise nothing is cloned.
                if (_portList[portIndex].ecgList.Count + devicesToClone > MAX_ECG) {
                    MetroMessageBox.Show(this, string.Format(Resources.msg_maxDALIECG, MAX_ECG.ToString()),
                                        "", MessageBoxButtons.OK, MessageBoxIcon.Information); return;
                }
                for (int i = 0; i < devicesToClone; i++) {
                    // The source is rebuilt from the stored device on each pass, and
                    // JalvirixDali.CloneECG receives the current list, which grows by one each
                    // time. Clones are named after the source with a running suffix: "Lamp" cloned
                    // 3 times gives "Lamp_0", "Lamp_1", "Lamp_2".
                    DaliEcg original = new DaliEcg(_portList[portIndex].ecgList[deviceIndex]);
                    DaliEcg cloned = new DaliEcg(JalvirixDali.CloneECG(original, _portList[portIndex].ecgList,
                        original.description + "_" + i.ToString()));
                    _portList[portIndex].ecgList.Add(cloned);
                    tv_devices.Nodes[portIndex].Nodes.Add(GetECGsTreeNode(cloned));
                    // Only the final clone's CloneECG event gets true; the others get false.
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
            // Precondition: each entry's idx equals its list position. Removing at idx shifts
            // later entries down one place, so their idx is lowered to match: with idx 0..4 and 2
            // deleted, the old 3 and 4 become 2 and 3.
            _portList[portIndex].ecgList.RemoveAt(deletedDevice.idx);
            for (int i = 0; i < _portList[portIndex].ecgList.Count; i++) {
                if (_portList[portIndex].ecgList[i].idx > deletedDevice.idx) {
                    // Each shifted entry is rebuilt as a new DaliEcg, its idx lowered, and written
                    // back into the same slot.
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
            // Works on the selected device; its parent node gives the port.
            if (tv_devices.SelectedNode != null) {
                int selectedECG = tv_devices.SelectedNode.Index;
                int portIndex = tv_devices.SelectedNode.Parent.Index;
                DaliEcg updatedECG = new DaliEcg(_portList[portIndex].ecgList[selectedECG]);
                // The group list is copied before the dialog so a change can be detected
                // afterwards.
                var previousGroups = new List<int>(updatedECG.groups);
                using (frmEcgGroups frmGroups = new frmEcgGroups(updatedECG.groups,
                        _portList[portIndex].groupList)) {
                    frmGroups.ShowDialog();
                    // selectedGroups goes into the working ECG before the result is checked, but
                    // the stored ECG is replaced only when the dialog returns OK and the groups
                    // differ in content or order.
                    updatedECG.groups = frmGroups.selectedGroups;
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
                // The scene list is copied before the dialog so a change can be detected
                // afterwards.
                var previousScenes = new List<DaliScene>(updatedECG.scenes);
                using (frmEcgScenes frmScenes = new frmEcgScenes(updatedECG.scenes)) {
                    frmScenes.ShowDialog();
                    // On OK the scenes are always written back; ModifyECG is raised only when they
                    // differ from the copy, compared with SequenceEqual using DaliScene's default
                    // equality.
                    if (frmScenes.DialogResult == DialogResult.OK) {
                        updatedECG.scenes = frmScenes.selectedScenes;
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
            // The target panel is moved to the empty panel's location so each panel appears in the
            // same place. The four panels other than the target are hidden, and with null all four
            // are hidden.
            if (panel != null) {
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
            // Acts only when a port node (no parent) is selected.
            if (tv_devices.SelectedNode != null && tv_devices.SelectedNode.Parent == null) {
                int portIndex = tv_devices.SelectedNode.Index;
                DaliPort dPort = new DaliPort(_portList[portIndex]);
                // The port is rewritten and ModifyPort raised only when at least one of the five
                // settings differs; then all five are taken from the controls together.
                // failSafeLevel is compared as float, converted from the decimal control value.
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
                // Captured before PortConfigurationChanged runs, because afterwards the stored
                // mode always equals the combo's index.
                bool modeChanged = (int)_portList[portIndex].failSignalMode != cb_failSignalMode.SelectedIndex;
                // The port is saved first, so FailSignalModeChanged reads the fail signal mode
                // that was just stored; it is raised only when the mode differs from the stored one.
                PortConfigurationChanged(null, e);
                if (modeChanged)
                    FailSignalModeChanged(_portList[portIndex].failSignalMode, new MyEventArgs(portIndex));
            }
        }

        /// <summary>
        /// Button to manage scenes.
        /// </summary>
        private void b_manageScenes_Click(object sender, EventArgs e) {
            // The selected node is used as a port node here.
            int portID = tv_devices.SelectedNode.Index;
            // The dialog receives a new list holding the port's ECGs, and the scene lists are
            // copied from the dialog's ecgList before it is shown.
            using (frmDaliScenes frmScenes = new frmDaliScenes(_portList[portID].ecgList.ToList())) {
                var previousECGs = new List<List<DaliScene>>();
                foreach (var ecg in frmScenes.ecgList) {
                    previousECGs.Add(new List<DaliScene>(ecg.scenes));
                }
                frmScenes.ShowDialog();
                // On OK the port's ecgList is replaced by the dialog's list whether or not
                // anything changed; ModifyPort is raised only if some ECG's scenes differ from the
                // copy. The copy is indexed by the dialog list's positions, so both must hold the
                // same ECGs in the same order.
                if (frmScenes.DialogResult == DialogResult.OK) {
                    DaliPort ep = new DaliPort(_portList[portID]);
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
        /// Opens the binary input dialog on new lists of the port's binary inputs, ECGs and groups;
        /// on OK it stores the dialog's BinaryInputs and raises ModifyPort without checking whether
        /// anything changed.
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
}
