/*
 * Event handlers for a DALI setup form in which the tv_devices tree shows ports as top-level nodes
 * and their ECGs or groups as child nodes, with node positions used directly as indexes into
 * _portList and its ecgList or groupList. Edited names are checked for uniqueness within a port,
 * saved, and then written back into the node text. Changes are reported through the
 * ModifyECGUpdate, InitializePorts and InitializeSinglePort events. The remaining handlers enable
 * or disable the numeric inputs that belong to each checkbox or radio button.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using SelroTor;
using MetroFramework;
using MetroFramework.Forms;
using QuameTix.Properties;
using MetroFramework.Controls;

namespace QuameTix.Protocols.DALI.External
{
    public partial class frmExternalDali : Form
    {
        #region Methods

        /// <summary>
        /// Runs only when a child node is selected, and refuses a name already used by another ECG
        /// of the same port. "Another" is decided by comparing ecg.idx with the node position, so
        /// idx must match the list position. Example: with "A" at idx 0 and "B" at idx 1, renaming
        /// idx 1 to "A" is cancelled, while leaving it as "B" passes.
        /// </summary>
        private void tb_ecgName_Validating(object sender, CancelEventArgs e)
        {
            if ((tv_devices.SelectedNode != null) && (tv_devices.SelectedNode.Parent != null))
            {

                int ecgIndex = tv_devices.SelectedNode.Index;
                int portIndex = tv_devices.SelectedNode.Parent.Index;

                string name = tb_ecgName.Text;

                foreach (DaliEcg ecg in _portList[portIndex].ecgList)
                {
                    if (ecg.description == name && ecg.idx != ecgIndex)
                    {
                        MetroMessageBox.Show(TopLevelControl, Resources.msg_unableChangeECGName, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        // Cancelling keeps focus in the text box, so tb_ecgName_Validated is not
                        // raised for the rejected name.
                        e.Cancel = true;
                        return;
                    }
                }
            }
        }

        private void tb_ecgName_Validated(object sender, EventArgs e)
        {

            if ((tv_devices.SelectedNode != null) && (tv_devices.SelectedNode.Parent != null))
            {

                int ecgIndex = tv_devices.SelectedNode.Index;
                int portIndex = tv_devices.SelectedNode.Parent.Index;

                // Unchanged text does nothing, so leaving the box without editing causes no save
                // and no event.
                if (tb_ecgName.Text != _portList[portIndex].ecgList[ecgIndex].description)
                {
                    // The returned flag decides only whether the event is raised; the node text
                    // below is rebuilt either way.
                    bool changed = SaveECGInformation(portIndex, ecgIndex, sender as Control);

                    // The node label is "description - type prefix", plus " (addr)" unless addr is
                    // -1. For example, "Hall" at address 5 becomes "Hall - <prefix> (5)".
                    var text = _portList[portIndex].ecgList[ecgIndex].description + " - " + JalvirixDali.GetECGTypePrefix(_portList[portIndex].ecgList[ecgIndex].type);
                    if (_portList[portIndex].ecgList[ecgIndex].addr != -1)
                    {
                        text += " (" + _portList[portIndex].ecgList[ecgIndex].addr + ")";
                    }

                    tv_devices.Nodes[tv_devices.SelectedNode.Parent.Index].Nodes[ecgIndex].Text = text;

                    if (changed)
                    {
                        ModifyECGUpdate.Invoke(_portList[portIndex].ecgList[ecgIndex], new MyEventArgs(portIndex, ecgIndex));
                    }
                }
            }
        }

        /// <summary>
        /// Sets both the label and the check box of child node selectedID under the top-level node
        /// parentIndex.
        /// </summary>
        private void UpdateDeviceTreeView(int selectedID, int parentIndex, string newText, bool checkState)
        {
            var selectedNode = tv_devices.Nodes[parentIndex].Nodes[selectedID];
            selectedNode.Text = newText;
            selectedNode.Checked = checkState;
        }
        private void tb_groupName_Validated(object sender, EventArgs e)
        {
            // The group fields hold a group only while the group panel shows.
            if (tv_devices.SelectedNode != null && p_group.Visible)
            {
                int selectedIndex = tv_devices.SelectedNode.Index;
                int portIndex = tv_devices.SelectedNode.Parent.Index;
                // The selected node position is used directly as the groupList index.
                if (tb_groupName.Text != _portList[portIndex].groupList[selectedIndex].description)
                {
                    SaveGroupInformation(portIndex, selectedIndex);
                    // The tree node takes the saved description as its label and the group's
                    // enabled flag as its check state.
                    UpdateDeviceTreeView(selectedIndex, tv_devices.SelectedNode.Parent.Index, _portList[portIndex].groupList[selectedIndex].description, _portList[portIndex].groupList[selectedIndex].enabled);
                }
            }
        }


        #endregion

        /// <summary>
        /// Requires _mComm. Without it the error is logged, the user is warned, and the discovery
        /// dialog never opens.
        /// </summary>
        private void b_scanDALI_Click(object sender, EventArgs e)
        {
            if (_mComm == null)
            {
                JalvirixLog.WriteError(Properties.Resources.error_mCommNull, 0);
                MetroMessageBox.Show(this, Properties.Resources.state_notConnected, "", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            // ToList hands the dialog a separate list, so _portList is replaced only when the
            // dialog ends with OK.
            using (frmDiscoverDali DiscoverProcessForm = new frmDiscoverDali(_daliComm, _portList.ToList()))
            {
                if (DiscoverProcessForm.ShowDialog() == DialogResult.OK)
                {
                    _portList = DiscoverProcessForm.PortList;
                    // autoCheckNode is true only while the tree is refilled, and it is reset right
                    // after.
                    autoCheckNode = true;
                    FillECGTreeView();
                    autoCheckNode = false;

                    if(DiscoverProcessForm.NeedInitializeSignals)
                    {
                        // Ports are reinitialised only when the dialog asks for it, not on every
                        // successful scan.
                        InitializePorts.Invoke(_portList, e);
                    }
                }
            }
        }

        private void frmExternalDALI_MouseClick(object sender, MouseEventArgs e)
        {
            // Moving focus to the form makes a text box lose focus, which runs its Validating and
            // Validated handlers.
            this.Focus();
        }

        /// <summary>
        /// The duration and function test inputs can be edited only while automatic testing is
        /// selected.
        /// </summary>
        private void rb_ecgAutoTestEnabled_CheckedChanged(object sender, EventArgs e)
        {
            if(rb_ecgAutoTestEnabled.Checked == true)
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

        private void rb_emgLevelYes_CheckedChanged(object sender, EventArgs e)
        {
            if(rb_emgLevelYes.Checked == true)
            {
                nb_ecgEmergLevel.Enabled = true;
            }
            else
            {
                nb_ecgEmergLevel.Enabled = false;
            }
        }

        /// <summary>
        /// The logic is inverted here: ticking "disabled" locks the power-on level input, and the
        /// next handler does the same for the system-failure level.
        /// </summary>
        private void cb_pwrOnDisabled_CheckedChanged(object sender, EventArgs e)
        {
            if(cb_pwrOnDisabled.Checked == true)
            {
                nb_ecgPowerLevel.Enabled = false;
            }
            else
            {
                nb_ecgPowerLevel.Enabled = true;
            }
        }

        private void cb_failLvlDisabled_CheckedChanged(object sender, EventArgs e)
        {
            if(cb_failLvlDisabled.Checked == true)
            {
                nb_ecgSysFail.Enabled = false;
            }
            else
            {
                nb_ecgSysFail.Enabled = true;
            }
        }

        private void b_manageGroups_Click(object sender, EventArgs e)
        {
            // The selected node's index is used as the port index, so a top-level port node must
            // be selected.
            int devIdx = tv_devices.SelectedNode.Index;

            using (frmDaliGroups formGroups = new frmDaliGroups(_portList[devIdx].ecgList.ToList(), _portList[devIdx].groupList.ToList()))
            {
                // The groups and each ECG's group membership are copied before the dialog opens,
                // so edits made in the dialog can be detected afterwards.
                var old_groups = new List<DaliGroup>(formGroups.groups);

                var old_ecgGroups = new List<List<int>>();
                for(int i = 0; i<_portList[devIdx].ecgList.Count; i++)
                {
                    old_ecgGroups.Add(new List<int>(_portList[devIdx].ecgList[i].groups));
                }

                formGroups.ShowDialog();

                if (formGroups.DialogResult == DialogResult.OK)
                {
                    // Cloned list
                    DaliPort newPort = new DaliPort(_portList[devIdx]);
                    newPort.ecgList = formGroups.ecgList;
                    newPort.groupList = formGroups.groups;

                    // Copy clones to class library variable
                    _portList[devIdx] = newPort;

                    bool changed = false;
                    // SequenceEqual compares element by element with default equality, so a
                    // reordered group list also counts as a change.
                    if(!formGroups.groups.SequenceEqual(old_groups))
                    {
                        changed = true;
                    }
                    for (int i = 0; i < old_ecgGroups.Count; i++)
                    {                        
                        // Membership is compared per ECG by position. For example, an ECG whose
                        // groups go from [1, 3] to [1] marks the port as changed.
                        if (!old_ecgGroups[i].SequenceEqual(_portList[devIdx].ecgList[i].groups))
                        {
                            changed = true;
                        }
                    }
                    if(changed)
                    {
                        // Only the edited port is reinitialised, and only if its groups or
                        // memberships differ.
                        InitializeSinglePort.Invoke(_portList[devIdx], new MyEventArgs(devIdx, false));
                    }
                }
            }
        }

        private void p_device_MouseClick(object sender, MouseEventArgs e)
        {
            // Focusing the panel's parent moves focus out of the text boxes, so their validation
            // runs.
            p_device.Parent.Focus();
        }

        private void cb_enableFailsafe_CheckedChanged(object sender, EventArgs e)
        {
            // The failsafe level can be edited exactly while failsafe is enabled.
            nb_failsafeLevel.Enabled = cb_enableFailsafe.Checked;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // components is disposed only when it exists and the call comes from Dispose rather
            // than a finalizer.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
