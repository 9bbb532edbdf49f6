/*
 * A modal editor for a list of Snvt_Item entries that the caller passes in and reads back through
 * UNVTCollection. The list box mirrors the collection index for index, showing each item's name.
 * Choosing a row copies that item into the editor controls. Each control's Validated event writes
 * all controls back into the item at the selected index and refreshes that row's text. Because
 * edits go straight into the caller's list object, Save and Cancel differ only in the DialogResult
 * they set when closing the form.
 */
using QuameTix.JalvirixUtils;
using QuameTix.Properties;
using MetroFramework;
using System;
using System.Collections.Generic;
using System.Resources;
using System.Windows.Forms;

namespace QuameTix.Protocols.LON.External
{
    public partial class frmUnvtManager : MetroFramework.Forms.MetroForm
    {
        public List<Snvt_Item> UNVTCollection
        {
            get
            {
                return _unvtCollection;
            }
        }

        /// <summary>
        /// Upper bound on entries, enforced only when a new entry is created.
        /// </summary>
        private const int MAX_UNVT = 32;
        private List<Snvt_Item> _unvtCollection;
        /// <summary>
        /// Set by any control change hooked at load time and read only by the Escape handler, to
        /// decide whether closing needs confirmation.
        /// </summary>
        private bool formModified = false;

        private void frmUNVTManager_Load(object sender, EventArgs e)
        {
            // Change handlers are attached only after the type combo and list are filled, and the
            // flag is then cleared, so the initial programmatic loading does not count as a user
            // edit.
            TabOrderManager tabOrderManager = new TabOrderManager(this);
            tabOrderManager.SetTabOrder();
            SetCustomTooltips();
            PopulateDataTypes();
            FillUNVTListBox();
            CommonUtils.EventsChangedOnForm(this, InputControls_OnChange);
            formModified = false;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="frmUnvtManager"/> class.
        /// </summary>
        /// <param name="unvtCollection">The unvt collection.</param>
        public frmUnvtManager(List<Snvt_Item> unvtCollection)
        {
            // The collection reference is stored, not copied, so every later add, remove or field
            // edit changes the caller's list.
            this.Owner = Program.GetMainForm(null);
            this._unvtCollection = unvtCollection;
            InitializeComponent();
            JalvirixAnalytics.TrackScreen(this.Name);
        }

        private void InputControls_OnChange(object sender, EventArgs e)
        {
            formModified = true;
        }

        private void FillUNVTListBox()
        {
            this.lb_unvts.Items.Clear();
            foreach (Snvt_Item uNVT in _unvtCollection)
            {
                lb_unvts.Items.Add(uNVT.name);
            }
            if (lb_unvts.Items.Count > 0)
            {
                // Setting the selection raises SelectedIndexChanged, which loads item 0 into the
                // editor controls.
                lb_unvts.SelectedIndex = 0;
                p_unvtInfo.Visible = true;
                p_unvtEmpty.Visible = false;
            }
            else
            {
                p_unvtInfo.Visible = false;
                p_unvtEmpty.Visible = true;
            }
        }

        private void PopulateDataTypes()
        {
            JalvirixLon.PopulateTypesComboBox(cb_unvtType);
        }

        private void SetCustomTooltips()
        {
        }

        private void LoadUNVTInformation(int selectedIndex)
        {
            if (selectedIndex != -1)
            {
                //Deeply know which kind of value we'll be in charge of
                SetByteLimits(_unvtCollection[selectedIndex].type);
                //Control loading
                tb_unvtName.Text = _unvtCollection[selectedIndex].name;
                // The type is assigned after the name and numeric fields but before the bit
                // fields. Changing the combo runs SetByteLimits, which resets both bit boxes, so
                // the stored bit offset and length must be loaded afterwards.
                nb_unvtOffset.Value = _unvtCollection[selectedIndex].offset;
                nb_unvtA.Value = _unvtCollection[selectedIndex].a;
                nb_unvtB.Value = _unvtCollection[selectedIndex].b;
                nb_unvtC.Value = _unvtCollection[selectedIndex].c;
                cb_unvtType.SelectedIndex = (int)_unvtCollection[selectedIndex].type;
                nb_unvtFilter.Value = _unvtCollection[selectedIndex].filter;
                nb_unvtBitOffset.Value = _unvtCollection[selectedIndex].bitOffset;
                nb_unvtBitLength.Value = _unvtCollection[selectedIndex].bitLength;
            }
        }

        private void SaveCurrentUNVT(int selectedIndex)
        {
            if (selectedIndex != -1)
            {
                // The item is read, changed and written back at the same index, so the update
                // sticks whether Snvt_Item is a value type or a reference type.
                Snvt_Item temp = _unvtCollection[selectedIndex];
                temp.name = tb_unvtName.Text;
                temp.type = (Snvt_DataType)cb_unvtType.SelectedIndex;
                temp.offset = (int)nb_unvtOffset.Value;
                // The decimal-to-int casts cannot overflow, because the designer limits these
                // boxes to at most 65535.
                temp.a = (int)nb_unvtA.Value;
                temp.b = (int)nb_unvtB.Value;
                temp.c = (int)nb_unvtC.Value;
                temp.filter = (int)nb_unvtFilter.Value;
                if (temp.type == Snvt_DataType.BITFIELDS)
                {
                    temp.bitOffset = (int)nb_unvtBitOffset.Value;
                    temp.bitLength = (int)nb_unvtBitLength.Value;
                }
                else
                {
                    // Non-bitfield types store -1 in both bit fields, matching the disabled, -1
                    // state that SetByteLimits puts the boxes in.
                    temp.bitOffset = -1;
                    temp.bitLength = -1;
                }
                _unvtCollection[selectedIndex] = temp;
            }
        }

        /// <summary>
        /// Creates a new UNVT with default values if the maximum has not been reached.
        /// </summary>
        /// <returns><c>true</c> if the UNVT was created.</returns>
        private bool CreateUNVT()
        {
            if (_unvtCollection.Count >= MAX_UNVT)
            {
                //Display an error message informing the user that a new UNVT can't be created
                MetroMessageBox.Show(TopLevelControl, "max_unvt_text", "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return false;
            }

            Snvt_Item temp = new Snvt_Item();
            // The name number is the current count, so with three entries the new one is UNVT_3.
            // After deletions this can repeat an existing name, and names are never checked for
            // uniqueness.
            temp.name = "UNVT_" + _unvtCollection.Count.ToString();
            temp.offset = 0;
            temp.a = 1;
            temp.b = 0;
            temp.c = 0;
            temp.bitOffset = -1;
            temp.bitLength = -1;
            temp.type = Snvt_DataType.BIT8_SIG;
            _unvtCollection.Add(temp);

            return true;
        }

        private void b_save_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private void b_cancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        private void b_addUNVT_Click(object sender, EventArgs e)
        {
            if (!CreateUNVT())
            {
                return;
            }
            // Rebuilding the list keeps rows aligned with the collection. Selecting the last row
            // loads the new item into the editor.
            this.lb_unvts.Items.Clear();
            foreach (Snvt_Item uNVT in _unvtCollection)
            {
                lb_unvts.Items.Add(uNVT.name);
            }
            lb_unvts.SelectedIndex = _unvtCollection.Count - 1;
            p_unvtInfo.Visible = true;
            p_unvtEmpty.Visible = false;
        }

        private void b_removeUNVT_Click(object sender, EventArgs e)
        {
            if (lb_unvts.SelectedItem != null)
            {
                // The index is saved before anything is removed. The collection entry goes first,
                // so any selection event raised by removing the row already sees the shortened
                // collection.
                int index = lb_unvts.SelectedIndex;

                DeleteUNVT(lb_unvts.SelectedIndex);
                lb_unvts.Items.RemoveAt(index);

                // The selection moves to the previous row, or to the new first row when the first
                // row was removed. For example, removing index 2 selects 1, while removing index 0
                // of three selects the former index 1.
                if (index > 0)
                {
                    lb_unvts.SelectedIndex = index - 1;
                }
                else if (lb_unvts.Items.Count > 0)
                {
                    lb_unvts.SelectedIndex = 0;
                }

                if (_unvtCollection.Count == 0) // There's no info to show...
                {
                    p_unvtInfo.Visible = false;
                    p_unvtEmpty.Visible = true;
                }
            }
        }

        private void DeleteUNVT(int selectedIndex)
        {
            _unvtCollection.RemoveAt(selectedIndex);
        }

        private void lb_unvts_SelectedIndexChanged(object sender, EventArgs e)
        {
            // LoadUNVTInformation ignores -1, so clearing the selection only hides the editor
            // panel.
            LoadUNVTInformation(lb_unvts.SelectedIndex);
            if (lb_unvts.SelectedIndex == -1)
            {
                p_unvtInfo.Visible = false;
            }
            else
            {
                p_unvtInfo.Visible = true;
            }
        }

        /// <summary>
        /// Shared by every editor control. Whenever any field is validated, the whole item is saved
        /// again, and the row text is updated in case the name changed.
        /// </summary>
        private void Control_Leave(object sender, EventArgs e)
        {
            SaveCurrentUNVT(lb_unvts.SelectedIndex);
            int index = lb_unvts.SelectedIndex;
            if (index != -1)
            {
                lb_unvts.Items[index] = tb_unvtName.Text;
            }

        }

        private void tb_unvtName_TextChanged(object sender, EventArgs e)
        {
        }

        private void cb_unvtType_SelectedIndexChanged(object sender, EventArgs e)
        {
            SetByteLimits((Snvt_DataType)cb_unvtType.SelectedIndex);
        }


        /// <summary>
        /// Sets the limits for the byte numeric controls.
        /// </summary>
        /// <param name="sNVT_DataType">Type of the s NVT_ data.</param>
        private void SetByteLimits(Snvt_DataType sNVT_DataType)
        {
            //If it's a bitfield, we let the user choose the offset and length of each field
            if (cb_unvtType.SelectedIndex == 7)
            {
                // The bitfield branch always resets length to 1 and offset to 0. Any stored values
                // must therefore be assigned after this runs.
                nb_unvtBitLength.Minimum = 1;
                nb_unvtBitLength.Value = 1;
                nb_unvtBitOffset.Minimum = 0;
                nb_unvtBitOffset.Value = 0;
                nb_unvtBitLength.Enabled = true;
                nb_unvtBitOffset.Enabled = true;
            }
            else
            {
                // Each minimum is lowered before its value is set, so that -1 stays within the
                // allowed range.
                nb_unvtBitLength.Minimum = -1;
                nb_unvtBitOffset.Minimum = -1;
                nb_unvtBitLength.Value = -1;
                nb_unvtBitOffset.Value = -1;
                nb_unvtBitLength.Enabled = false;
                nb_unvtBitOffset.Enabled = false;
            }
        }

        private void frmUnvtManager_KeyDown(object sender, KeyEventArgs e)
        {
            // KeyPreview lets the form see Escape before the focused control does. Escape with any
            // modifier held is ignored. Confirmation is asked only after a tracked change;
            // otherwise the form cancels at once.
            if (e.KeyCode == Keys.Escape && e.Modifiers == 0)
            {
                if (formModified)
                {
                    if (MetroMessageBox.Show(TopLevelControl, Properties.Resources.message_closeForm, "", MessageBoxButtons.OKCancel, MessageBoxIcon.Asterisk) == DialogResult.OK)
                    {
                        b_cancel_Click(null, null);
                    }
                }
                else
                {
                    b_cancel_Click(null, null); // Exit form
                }
            }
        }
    }
}
