/*
 * Edits notification classes and their destinations inside a modal dialog, showing one class and
 * one destination at a time. lb_ncList mirrors _ncList by index, and lb_destContained mirrors the
 * shown class's bacDestinationArray, so both list boxes are rebuilt whenever names or membership
 * change. Change handlers raise needSaveNC and needSaveDest. The selection handlers, the name
 * boxes' Leave handlers, the remove buttons and Save then write the shown values back through
 * SaveCurrentNCSelection and SaveCurrentDestSelection before currentSelectedNC and
 * currentSelectedDest move. Acknowledgement, transition and valid-day flags travel as small
 * integers whose binary digits, read from the 128 bit down, map onto check boxes and context-menu
 * items. Save flushes pending edits and sets DialogResult.OK, while Cancel sets
 * DialogResult.Cancel without flushing.
 */
namespace QuameTix.Protocols.BAC.Internal
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;
    using MetroFramework.Forms;
    using MetroFramework.Controls;
    using MetroFramework.Components;
    using MetroFramework;
    using System.Collections.Generic;
    using System.ComponentModel;
    using QuameTix.JalvirixUtils;
    using QuameTix.Properties;
    using QuameTix.Protocols.BAC.External;
    using System.Net;
    using System.Linq;

    /// <summary>
    /// Editor for a working copy of notification classes. tb_ackRequired, tb_destTransitions and
    /// tb_destValidDays are read-only and hold the encoded values that get saved. The check boxes
    /// and context menus only rewrite them.
    /// </summary>
    public class frmNC : MetroForm
    {
        /// <summary>
        /// Set by InputControls_OnChange for any change that EventsChangedOnForm reports, and read
        /// by frmNC_KeyDown to decide whether Escape asks before closing. frmNC_Load clears it
        /// after setup, and neither Save nor Cancel reads it.
        /// </summary>
        private bool formModified;
        /// <summary>
        /// Working copies, edited in place by index. A position in lb_ncList is used directly as an
        /// index here.
        /// </summary>
        public List<NotificationClassObject> _ncList;
        /// <summary>
        /// Raised by whichever context menu's ItemClicked ran last, and lowered by the next Closing
        /// of any of the three menus. A click therefore costs one cancelled close, and a second
        /// close with no click in between lets the menu go.
        /// </summary>
        private bool hasChanged;
        /// <summary>
        /// needSaveNC and needSaveDest mark unsaved edits to the class and destination shown. They
        /// are set by change handlers, including those raised while loading.
        /// </summary>
        private bool needSaveNC;
        /// <summary>
        /// Raised by TextChangedDestination and cb_issueConfirmedNotifications_CheckedChanged. It
        /// is cleared after saving in the class selection handler, the two remove buttons and
        /// tb_NCName_Leave.
        /// </summary>
        private bool needSaveDest;
        /// <summary>
        /// Receives the bacInstance of each class removed through b_removeNC_Click, in removal
        /// order. It holds instance numbers, not list positions or configID values.
        /// </summary>
        public List<int> deletedNC;
        /// <summary>
        /// Copied into the MaxLength of both name boxes in frmNC_Load and used nowhere else, so
        /// nothing here trims names that are already stored.
        /// </summary>
        private int _maxnamelength;
        /// <summary>
        /// These index the class and destination whose values the controls show. They are kept
        /// apart from SelectedIndex because SelectedIndex has already moved when the change
        /// handlers run.
        /// </summary>
        private int currentSelectedNC;
        private int currentSelectedDest;
        /// <summary>
        /// MAX_NC bounds the number of classes, and MAX_DESTINATIONSCONTAINED bounds the
        /// destinations per class.
        /// </summary>
        private const int MAX_NC = 10;
        private const int MAX_DESTINATIONSCONTAINED = 8;

        protected internal Panel p_main;
        protected internal ListBox lb_ncList;
        protected internal MetroContextMenu mc_ackRequired;
        protected internal ToolStripMenuItem tsmi_offNormal;
        protected internal ToolStripMenuItem tsmi_fault;
        protected internal ToolStripMenuItem tsmi_normal;
        protected internal ListBox lb_destContained;
        protected internal DateTimePicker dtp_toTime;
        protected internal DateTimePicker dtp_fromTime;
        /// <summary>
        /// Seven items, Monday to Sunday, matching the bits 128 down to 2 of the valid-days value.
        /// </summary>
        protected internal MetroContextMenu mc_validDays;
        protected internal ToolStripMenuItem tsmi_monday;
        protected internal ToolStripMenuItem tsmi_tuesday;
        protected internal ToolStripMenuItem tsmi_wednesday;
        protected internal ToolStripMenuItem tsmi_thursday;
        protected internal ToolStripMenuItem tsmi_friday;
        protected internal ToolStripMenuItem tsmi_saturday;
        protected internal ToolStripMenuItem tsmi_sunday;
        protected internal Panel p_device;
        protected internal Panel p_netNumber;
        /// <summary>
        /// Its four items come from resources. Indices 0 to 3 also pick the address panel in
        /// cb_destType_SelectedIndexChanged.
        /// </summary>
        public ComboBoxEx cb_destType;
        private MetroButton b_save;
        private MetroButton b_cancel;
        private MetroContextMenu mc_transitions;
        protected internal ToolStripMenuItem tsmi_transOffNormal;
        protected internal ToolStripMenuItem tsmi_transFault;
        protected internal ToolStripMenuItem tsmi_transNormal;
        private MetroButton b_removeDestListItem;
        protected internal Panel p_destination;
        protected internal Panel p_nc;
        protected internal MetroToolTip tt_nc;
        private MetroCheckBox cb_destAdvanced;
        protected internal Panel p_destAdvanced;
        private MetroCheckBox cb_ncAdvanced;
        protected internal Panel p_ncAdvanced;
        private MetroCheckBox cb_ncNormal;
        private MetroCheckBox cb_ncFault;
        private MetroCheckBox cb_ncOffNormal;
        private MetroCheckBox cb_sunday;
        private MetroCheckBox cb_saturday;
        private MetroCheckBox cb_friday;
        private MetroCheckBox cb_thursday;
        private MetroCheckBox cb_wednesday;
        private MetroCheckBox cb_tuesday;
        private MetroCheckBox cb_monday;
        private MetroCheckBox cb_transNormal;
        private MetroCheckBox cb_transFault;
        private MetroCheckBox cb_transOffNormal;
        private MetroButton b_addDestListItem;        
        private NumericBoxEx nb_NCInstance;
        private NumericBoxEx nb_priority3;
        private NumericBoxEx nb_priority2;
        private NumericBoxEx nb_destPort;        
        /// <summary>
        /// Shown only while _ncList is empty. b_Add_Click hides it, and b_removeNC_Click shows it
        /// again after the last class goes.
        /// </summary>
        private CustomPanel p_NCEmpty;
        private MetroCheckBox cb_globalBroadcast;
        private MetroCheckBox cb_broadcastMAC;
        protected internal Panel panel1;
        protected internal Panel panel2;
        protected internal Panel p_ipPort;
        private MetroCheckBox cb_broadcastIP;
        protected internal Panel p_macAddress;
        private NumericBoxEx nb_priority1;
        protected internal Panel panel3;
        private MetroLabel label8;
        private System.ComponentModel.IContainer components;
        protected internal Panel p_otherAddress;
        private MetroTextBox tb_destOtherAddress;
        private MetroLabel metroLabel3;

        private MetroButton b_addNC;
        private MetroButton b_removeNC;
        /// <summary>
        /// Its Click handler, tb_pwd_Click, opens mc_ackRequired at the cursor, which is the only
        /// way into that menu.
        /// </summary>
        private MetroTextBox tb_ackRequired;
        private MetroTextBox tb_NCName;
        private MetroCheckBox cb_issueConfirmedNotifications;
        /// <summary>
        /// Clicking it opens mc_transitions, and its TextChanged runs TextChangedDestination.
        /// </summary>
        private MetroTextBox tb_destTransitions;
        /// <summary>
        /// Clicking it opens mc_validDays through metroTextBox5_Click, and its TextChanged runs
        /// TextChangedDestination.
        /// </summary>
        private MetroTextBox tb_destValidDays;
        private MetroTextBox tb_destInstanceNumber;
        private MetroTextBox tb_destNetNumber;        
        private MetroTextBox tb_destName;
        private MetroLabel label35;
        private MetroTextBox tb_destIPPort;
        private MetroLabel label6;
        private MetroLabel label7;
        private MetroLabel label2;
        private MetroLabel label13;
        private MetroLabel label12;
        private MetroLabel label11;
        private MetroLabel label10;
        private MetroLabel label5;
        private MetroLabel label15;
        private MetroLabel label19;
        private MetroLabel label17;
        private MetroLabel l_destAddress;
        private MetroLabel label20;
        private MetroLabel lprior3;
        private MetroLabel lprior2;
        private MetroLabel lprior1;
        private MetroLabel l_port;
        private MetroLabel label1;
        private MetroCheckBox cb_broadcastOther;
        /// <summary>
        /// The designer sets its Maximum to 255. Its value is saved as RecipientAddressMSTP even
        /// while a broadcast has it disabled.
        /// </summary>
        private NumericBoxEx nb_destMacAddress;


        /// <summary>
        /// InputControls_OnChange is registered only after the list is filled, so the initial load
        /// does not count as a modification. formModified is reset last for the same reason. The
        /// caller's name limit replaces the designer's MaxLength of 32.
        /// </summary>
        private void frmNC_Load(object sender, EventArgs e)
        {
            TabOrderManager tabOrder = new TabOrderManager(this);
            tabOrder.SetTabOrder();
            SetCustomTooltips();
            FillNCListBox();
            this.tb_NCName.MaxLength = _maxnamelength;
            this.tb_destName.MaxLength = _maxnamelength;
            QuameTix.JalvirixUtils.CommonUtils.EventsChangedOnForm(this, new EventHandler(this.InputControls_OnChange));
            this.formModified = false;
        }

        /// <summary>
        /// Each class goes through the copy constructor, so edits land in _ncList and not in the
        /// list passed in. _ncList and deletedNC are public and hold the edited state when the
        /// dialog closes.
        /// </summary>
        public frmNC(List<NotificationClassObject> nc, int maxNameLength)
        {
            this.Owner = Program.GetMainForm(null);            
            _ncList = new List<NotificationClassObject>();
            foreach (NotificationClassObject ncElement in nc)
            {
                _ncList.Add(new NotificationClassObject(ncElement));
            }
            _maxnamelength = maxNameLength;
            // A fresh list per dialog, so deletedNC reports only the removals made while this
            // dialog is open.
            deletedNC = new List<int>();
            InitializeComponent();
            // Runs after InitializeComponent, which is where Name becomes "frmNC". Called earlier,
            // TrackScreen would not see that name.
            JalvirixAnalytics.TrackScreen(this.Name);           
        }

        /// <summary>
        /// p_NCEmpty is moved onto p_nc so the placeholder sits where the class panel would be.
        /// Selecting index 0 raises lb_nc_SelectedIndexChanged, which loads the first class.
        /// </summary>
        private void FillNCListBox()
        {
            lb_ncList.Items.Clear();
            p_NCEmpty.Location = p_nc.Location;
            foreach (NotificationClassObject nc in _ncList)
            {
                // Names are added in _ncList order. Every other rebuild of this list uses the same
                // loop, which keeps list positions equal to _ncList indices.
                lb_ncList.Items.Add(nc.name);
            }
            if (lb_ncList.Items.Count > 0)
            {
                lb_ncList.SelectedIndex = 0;
                // p_nc is not made visible here. lb_nc_SelectedIndexChanged does that once the
                // class has loaded.
                p_NCEmpty.Visible = false;
            }
            else
            {
                // With no classes nothing is selected and no class loads. The placeholder takes
                // the panel's place until b_Add_Click adds a class.
                p_nc.Visible = false;
                p_NCEmpty.Visible = true;
            }
        }

        /// <summary>
        /// Attaches one resource string per control to tt_nc. A control that is not listed here
        /// shows no tooltip.
        /// </summary>
        private void SetCustomTooltips()
        {
            tt_nc.SetToolTip(b_addNC, Properties.Resources.tooltip_b_addNC);
            tt_nc.SetToolTip(b_removeNC, Properties.Resources.tooltip_b_removeNC);
            tt_nc.SetToolTip(tb_NCName, Properties.Resources.tooltip_tb_NCName);
            tt_nc.SetToolTip(nb_NCInstance, Properties.Resources.tooltip_tb_NCInstance);
            tt_nc.SetToolTip(b_addDestListItem, Properties.Resources.tooltip_b_addDest);
            tt_nc.SetToolTip(b_removeDestListItem, Properties.Resources.tooltip_b_removeDestListItem);
            tt_nc.SetToolTip(cb_ncFault, Properties.Resources.tooltip_cb_ncFault);
            tt_nc.SetToolTip(cb_ncNormal, Properties.Resources.tooltip_cb_ncNormal);
            tt_nc.SetToolTip(cb_ncOffNormal, Properties.Resources.tooltip_cb_ncOffNormal);
            tt_nc.SetToolTip(nb_priority1, Properties.Resources.tooltip_nb_priority1);
            tt_nc.SetToolTip(nb_priority2, Properties.Resources.tooltip_nb_priority2);
            tt_nc.SetToolTip(nb_priority3, Properties.Resources.tooltip_nb_priority3);
            tt_nc.SetToolTip(tb_destName, Properties.Resources.tooltip_tb_destName);
            tt_nc.SetToolTip(cb_transFault, Properties.Resources.tooltip_cb_transFault);
            tt_nc.SetToolTip(cb_transNormal, Properties.Resources.tooltip_cb_transNormal);
            tt_nc.SetToolTip(cb_transOffNormal, Properties.Resources.tooltip_cb_transOffNormal);
            tt_nc.SetToolTip(cb_destType, Properties.Resources.tooltip_cb_destType);
            tt_nc.SetToolTip(tb_destNetNumber, Properties.Resources.tooltip_tb_destNetNumber);
            tt_nc.SetToolTip(nb_destMacAddress, Properties.Resources.tooltip_bc_nb_destMACAddress);
            tt_nc.SetToolTip(tb_destOtherAddress, Properties.Resources.tooltip_tb_destOtherAddress);
            tt_nc.SetToolTip(tb_destIPPort, Properties.Resources.tooltip_tb_destIPPort);
            tt_nc.SetToolTip(nb_destPort, Properties.Resources.tooltip_nb_destPort);
            tt_nc.SetToolTip(cb_globalBroadcast, Properties.Resources.tooltip_cb_globalBroadcast);
            tt_nc.SetToolTip(cb_broadcastMAC, Properties.Resources.tooltip_cb_broadcastMAC);
            tt_nc.SetToolTip(cb_broadcastIP, Properties.Resources.tooltip_cb_broadcastIP);
            tt_nc.SetToolTip(cb_broadcastOther, Properties.Resources.tooltip_cb_broadcastOther);
            tt_nc.SetToolTip(tb_destInstanceNumber, Properties.Resources.tooltip_tb_destInstanceNumber);
            tt_nc.SetToolTip(cb_monday, Properties.Resources.tooltip_cb_monday);
            tt_nc.SetToolTip(cb_tuesday, Properties.Resources.tooltip_cb_tuesday);
            tt_nc.SetToolTip(cb_wednesday, Properties.Resources.tooltip_cb_wednesday);
            tt_nc.SetToolTip(cb_thursday, Properties.Resources.tooltip_cb_thursday);
            tt_nc.SetToolTip(cb_friday, Properties.Resources.tooltip_cb_friday);
            tt_nc.SetToolTip(cb_saturday, Properties.Resources.tooltip_cb_saturday);
            tt_nc.SetToolTip(cb_sunday, Properties.Resources.tooltip_cb_sunday);
            tt_nc.SetToolTip(dtp_fromTime, Properties.Resources.tooltip_dtp_fromTime);
            tt_nc.SetToolTip(dtp_toTime, Properties.Resources.tooltip_dtp_toTime);
            tt_nc.SetToolTip(cb_issueConfirmedNotifications, Properties.Resources.tooltip_cb_issueConfirmedNotifications);
            tt_nc.SetToolTip(b_save, Properties.Resources.tooltip_b_save);
            tt_nc.SetToolTip(b_cancel, Properties.Resources.tooltip_b_cancel);
        }

        /// <summary>
        /// EventsChangedOnForm registers it on the form's controls in frmNC_Load. It only raises
        /// formModified and never clears it.
        /// </summary>
        private void InputControls_OnChange(object sender, EventArgs e)
        {
            this.formModified = true;
        }

        /// <summary>
        /// Runs on every change of lb_ncList.SelectedIndex, including changes made by code in
        /// FillNCListBox, b_Add_Click, b_removeNC_Click and tb_NCName_Leave. With no selection, it
        /// saves pending edits and returns without touching the panels.
        /// </summary>
        private void lb_nc_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The controls still show the previous class and destination, and
            // currentSelectedNC/currentSelectedDest still point at them. So pending edits are
            // written back before anything new is loaded.
            if (needSaveNC)
            {
                SaveCurrentNCSelection(currentSelectedNC);
            }
            if (needSaveDest)
            {
                SaveCurrentDestSelection(currentSelectedDest);
            }
            // Any destination edit was just saved. Clearing the flag before LoadNCConfiguration
            // empties lb_destContained keeps that refresh from saving the old destination a second
            // time.
            needSaveDest = false;
            if (lb_ncList.SelectedIndex == -1)
            {
                needSaveNC = false;
                return;
            }
            LoadNCConfiguration(lb_ncList.SelectedIndex);            
            // Updated before the first destination is selected below, because
            // LoadDestinationConfiguration finds the class through currentSelectedNC. If it were
            // updated later, that destination would be read from the previous class.
            currentSelectedNC = lb_ncList.SelectedIndex;
            // Loading fills the class fields, which raises ControlTextChanged. The flag is reset
            // afterwards so a plain reload is not taken as an edit.
            needSaveNC = false;
            if (lb_ncList.SelectedIndex != -1) { p_nc.Visible = true; }
            else { p_nc.Visible = false; }

            if (lb_destContained.Items.Count > 0)
            {
                // Selecting the first destination raises lb_destContained_SelectedIndexChanged,
                // which fills the destination panel.
                lb_destContained.SelectedIndex = 0;                
            }
            else
            {
                // A class without destinations hides the destination panel until
                // b_addDestListItem_Click shows it again.
                p_destination.Visible = false;
            }
        }

        /// <summary>
        /// priority must hold at least three entries. Refilling lb_destContained drops the current
        /// destination selection.
        /// </summary>
        private void LoadNCConfiguration(int selectedIndex)
        {            
            tb_NCName.Text = _ncList[selectedIndex].name;
            nb_NCInstance.Value = _ncList[selectedIndex].bacInstance;
            // The raw stored value goes into the text box first. SetACKCheckBoxes then sets the
            // boxes, and each box that actually flips runs AckRequiredChanged, which rewrites this
            // text from all three boxes. Example: with 64 shown and 160 loaded, turning off-normal
            // on gives 192, turning fault off gives 128, and turning normal on gives 160.
            tb_ackRequired.Text = _ncList[selectedIndex].ackRequired.ToString();
            SetACKCheckBoxes(_ncList[selectedIndex].ackRequired);
            // Setting Checked from code raises no ItemClicked, so the menu is brought in step
            // without touching tb_ackRequired.
            SetACKContextMenuElements(_ncList[selectedIndex].ackRequired);
            // priority[0] to priority[2] fill the three boxes in order, and the designer caps each
            // box at 255.
            nb_priority1.Value = _ncList[selectedIndex].priority[0];
            nb_priority2.Value = _ncList[selectedIndex].priority[1];
            nb_priority3.Value = _ncList[selectedIndex].priority[2];
            lb_destContained.Items.Clear();
            // Destination names are listed in array order, so lb_destContained indices equal
            // bacDestinationArray indices.
            foreach (BACnetDestination destination in _ncList[selectedIndex].bacDestinationArray)
            {
                lb_destContained.Items.Add(destination.Name);
            }       
        }

        /// <summary>
        /// Builds a replacement from the copy constructor and the current controls, then swaps it
        /// into the list instead of editing the stored object. tb_ackRequired must hold an integer,
        /// or Convert.ToInt32 throws.
        /// </summary>
        private void SaveCurrentNCSelection(int saveIndex)
        {
            // Fields that are not assigned below keep whatever the copy constructor took from the
            // stored entry.
            NotificationClassObject newNC = new NotificationClassObject(_ncList[saveIndex]);
            newNC.name = tb_NCName.Text;
            newNC.configID = _ncList[saveIndex].configID;
            newNC.bacInstance = (int)nb_NCInstance.Value;
            string bits = Convert.ToString(15, 2);
            bits += "0000000000000000000000";
            // Puts object type 15 above the 22-bit instance field. "1111" followed by 22 zeros is
            // 15 << 22 = 62914560, so instance 5 gives 62914565. The instance must stay within
            // 0..4194303, the nb_NCInstance maximum, or it would spill into the type bits.
            newNC.objectID = Convert.ToInt32(bits, 2) + newNC.bacInstance;
            newNC.ackRequired = Convert.ToInt32(tb_ackRequired.Text);
            // typeIndex is forced to BacnetType.NC on every save, whatever the stored entry held.
            newNC.typeIndex = BacnetType.NC;
            // A fresh array, so the stored priorities never share storage with the object copied
            // from.
            newNC.priority = new int[3];
            newNC.priority[0] = (int)nb_priority1.Value;
            newNC.priority[1] = (int)nb_priority2.Value;
            newNC.priority[2] = (int)nb_priority3.Value;

            // Any other reference to the replaced object keeps the values it had before this save.
            _ncList[saveIndex] = newNC;
        }

        private void LoadDestinationConfiguration(int currentSelectedDestination)
        {
            // This is called with -1 whenever the destination list is cleared or left without a
            // selection. The resulting index error is logged, and the controls keep their previous
            // values.
            try
            {
                // The properties are applied one at a time, so an exception partway leaves the
                // fields above it showing the new destination and the fields below it showing the
                // previous one. DateTimePicker.Value, for example, throws when the stored time
                // lies outside the picker's MinDate and MaxDate.
                tb_destName.Text = _ncList[currentSelectedNC].bacDestinationArray[currentSelectedDestination].Name;
                // Same pattern as the ack field: SetTransitionsCheckBoxes flips boxes, and each
                // flip runs TransitionChanged, which rewrites this text.
                tb_destTransitions.Text = _ncList[currentSelectedNC].bacDestinationArray[currentSelectedDestination].Transitions.ToString();
                SetTransitionsCheckBoxes(_ncList[currentSelectedNC].bacDestinationArray[currentSelectedDestination].Transitions);
                SetTransitionsContextMenuElements(_ncList[currentSelectedNC].bacDestinationArray[currentSelectedDestination].Transitions);
                // A change here runs cb_issueConfirmedNotifications_CheckedChanged, which raises
                // needSaveDest directly.
                cb_issueConfirmedNotifications.Checked = _ncList[currentSelectedNC].bacDestinationArray[currentSelectedDestination].IssueConfirmedNotifications;
                // The raw value is written first, and the day boxes then rewrite it.
                // ValidDaysChanged has no place for the 1 bit, so a stored 249 becomes 248 once
                // any day box flips, and stays 249 if none does.
                tb_destValidDays.Text = _ncList[currentSelectedNC].bacDestinationArray[currentSelectedDestination].ValidDays.ToString();
                SetValidDaysCheckBoxes(_ncList[currentSelectedNC].bacDestinationArray[currentSelectedDestination].ValidDays);
                SetValidDaysContextMenuElements(_ncList[currentSelectedNC].bacDestinationArray[currentSelectedDestination].ValidDays);
                dtp_fromTime.Value = _ncList[currentSelectedNC].bacDestinationArray[currentSelectedDestination].FromTime;
                dtp_toTime.Value = _ncList[currentSelectedNC].bacDestinationArray[currentSelectedDestination].ToTime;
                // Setting SelectedIndex raises cb_destType_SelectedIndexChanged, which shows the
                // matching address panel.
                cb_destType.SelectedIndex = (int)_ncList[currentSelectedNC].bacDestinationArray[currentSelectedDestination].RecipientType;
                nb_destMacAddress.Value = _ncList[currentSelectedNC].bacDestinationArray[currentSelectedDestination].RecipientAddressMSTP;
                tb_destIPPort.Text = _ncList[currentSelectedNC].bacDestinationArray[currentSelectedDestination].RecipientAddressIP;
                nb_destPort.Value = _ncList[currentSelectedNC].bacDestinationArray[currentSelectedDestination].RecipientAddressPort;
                tb_destNetNumber.Text = _ncList[currentSelectedNC].bacDestinationArray[currentSelectedDestination].RecipientNetworkNumber.ToString();
                // Loading fires the destination change handlers for each value that differs from
                // what the controls showed. needSaveDest is therefore usually true afterwards, and
                // the next selection change writes these values back.
                tb_destInstanceNumber.Text = _ncList[currentSelectedNC].bacDestinationArray[currentSelectedDestination].RecipientInstance.ToString();
                // Global broadcast is applied before the MAC flag because checking it forces
                // cb_broadcastMAC on. The stored IsBroadcast then has the last word.
                cb_globalBroadcast.Checked = _ncList[currentSelectedNC].bacDestinationArray[currentSelectedDestination].IsGlobalBroadcast;
                cb_broadcastMAC.Checked = _ncList[currentSelectedNC].bacDestinationArray[currentSelectedDestination].IsBroadcast;
                // SaveCurrentDestSelection reads this text back through StringToByteArray. A value
                // survives a load and a save only if ByteArrayToString writes plain pairs of hex
                // digits.
                tb_destOtherAddress.Text = TypeUtils.ByteArrayToString(_ncList[currentSelectedNC].bacDestinationArray[currentSelectedDestination].RecipientOtherAddress);
            }
            catch (Exception ex)
            {
                // The exception is logged and not rethrown, so callers carry on as if the load had
                // succeeded.
                JalvirixLog.WriteError(ex);
            }
        }

        /// <summary>
        /// Builds a new destination from the controls and replaces the stored one at that index.
        /// Valid days, transitions, instance and network number must hold integers, or
        /// Convert.ToInt32 throws.
        /// </summary>
        private void SaveCurrentDestSelection(int currentSelectedDestination)
        {
            // A new object rather than a copy, so any BACnetDestination property not assigned
            // below is not carried over from the stored destination.
            BACnetDestination newDestination = new BACnetDestination();
            newDestination.Name = tb_destName.Text;
            newDestination.IssueConfirmedNotifications = cb_issueConfirmedNotifications.Checked;
            newDestination.FromTime = dtp_fromTime.Value;
            newDestination.ToTime = dtp_toTime.Value;
            // Both boxes are read-only and filled by code, either from the stored integer or from
            // Convert.ToInt32(...).ToString(), so they hold numbers when this runs.
            newDestination.ValidDays = Convert.ToInt32(tb_destValidDays.Text);
            newDestination.Transitions = Convert.ToInt32(tb_destTransitions.Text);
            // The selected index is cast straight to BacRecipientType, and
            // LoadDestinationConfiguration casts back. So the combo items must stay in enum order.
            newDestination.RecipientType = (BacRecipientType)cb_destType.SelectedIndex;
            newDestination.RecipientInstance = Convert.ToInt32(tb_destInstanceNumber.Text);
            newDestination.RecipientNetworkNumber = Convert.ToInt32(tb_destNetNumber.Text);
            newDestination.IsGlobalBroadcast = cb_globalBroadcast.Checked;
            newDestination.IsBroadcast = cb_broadcastMAC.Checked;          
            // RecipientID is always reset to 0 on save.
            newDestination.RecipientID = 0;
            // Every address field is stored for every recipient type, whether or not its panel is
            // visible or its control is enabled.
            newDestination.RecipientAddressMSTP = (int)nb_destMacAddress.Value;
            newDestination.RecipientAddressIP = tb_destIPPort.Text;
            newDestination.RecipientAddressPort = (int)nb_destPort.Value;
            newDestination.RecipientOtherAddress = StringToByteArray(tb_destOtherAddress.Text);
            // The class comes from currentSelectedNC, not from the list box. A pending destination
            // must therefore be saved before currentSelectedNC moves to another class, as
            // lb_nc_SelectedIndexChanged does.
            _ncList[currentSelectedNC].bacDestinationArray[currentSelectedDestination] = newDestination;
        }

        /// <summary>
        /// Same encoding as AckRequiredChanged, read from the context menu items instead of the
        /// check boxes.
        /// </summary>
        private int GetAckRequiredFromCM()
        {
            // Bits[0] is the most significant of eight bits: off-normal 128, fault 64, normal 32,
            // and the low five always 0. For example, off-normal plus normal gives "10100000" =
            // 160.
            char[] Bits = {'0','0','0','0','0','0','0','0'};

            if (tsmi_offNormal.Checked) Bits[0] = '1';
            if (tsmi_fault.Checked) Bits[1] = '1';
            if (tsmi_normal.Checked) Bits[2] = '1';

            return Convert.ToInt32(new string(Bits), 2);
        }
               
        private void lb_destList_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (needSaveDest)
            {
                SaveCurrentDestSelection(currentSelectedDest);
            }
            currentSelectedDest = lb_destContained.SelectedIndex;
            LoadDestinationConfiguration(currentSelectedDest);            
            if (lb_destContained.SelectedIndex != -1) { this.p_destination.Visible = true; }
        }

        /// <summary>
        /// Turns pairs of hex digits into bytes: "0A1B" gives {0x0A, 0x1B}, and empty text gives an
        /// empty array. An odd digit count makes the final Substring run past the end and throw.
        /// </summary>
        private byte[] StringToByteArray(string hex)
        {
            return Enumerable.Range(0, hex.Length)
                             .Where(x => x % 2 == 0)
                             .Select(x => Convert.ToByte(hex.Substring(x, 2), 16))
                             .ToArray();
        }

        private void SetTransitionsContextMenuElements(int transitions)
        {
            // Transitions use the ack layout: off-normal 128, fault 64, normal 32.
            string bits = Convert.ToString(transitions, 2).PadLeft(8,'0');            
            if (bits[0] == '1') { tsmi_transOffNormal.Checked = true; }
            else tsmi_transOffNormal.Checked = false;
            if (bits[1] == '1') { tsmi_transFault.Checked = true; }
            else tsmi_transFault.Checked = false;
            if (bits[2] == '1') { tsmi_transNormal.Checked = true; }
            else tsmi_transNormal.Checked = false;
        }

        /// <summary>
        /// Each box whose state changes runs TransitionChanged, which rebuilds tb_destTransitions
        /// from all three boxes, so the text passes through intermediate values. Example: with 224
        /// shown and 32 loaded, turning off-normal off gives 96, turning fault off gives 32, and
        /// normal is already on, so it stays 32.
        /// </summary>
        private void SetTransitionsCheckBoxes(int transitions)
        {
            string bits = Convert.ToString(transitions, 2).PadLeft(8,'0');           
            if (bits[0] == '1') { cb_transOffNormal.Checked = true; }
            else { cb_transOffNormal.Checked = false; }
            if (bits[1] == '1') { cb_transFault.Checked = true; }
            else cb_transFault.Checked = false;
            if (bits[2] == '1') { cb_transNormal.Checked = true; }
            else cb_transNormal.Checked = false;
        }

        private void SetValidDaysContextMenuElements(int validDays)
        {
            // Valid days run Monday 128, Tuesday 64, down to Sunday 2. The 1 bit is never read.
            // Monday to Friday is "11111000" = 248.
            string bits = Convert.ToString(validDays, 2).PadLeft(8,'0');            
            if (bits[0] == '1') { tsmi_monday.Checked = true; }
            else tsmi_monday.Checked = false;            
            if (bits[1] == '1') { tsmi_tuesday.Checked = true; }
            else tsmi_tuesday.Checked = false;
            if (bits[2] == '1') { tsmi_wednesday.Checked = true; }
            else tsmi_wednesday.Checked = false;            
            if (bits[3] == '1') { tsmi_thursday.Checked = true; }
            else tsmi_thursday.Checked = false;            
            if (bits[4] == '1') { tsmi_friday.Checked = true; }
            else tsmi_friday.Checked = false;            
            if (bits[5] == '1') { tsmi_saturday.Checked = true; }
            else tsmi_saturday.Checked = false;
            if (bits[6] == '1') { tsmi_sunday.Checked = true; }
            else tsmi_sunday.Checked = false;
        }

        /// <summary>
        /// Example: 248 pads to "11111000", which checks Monday to Friday and clears Saturday and
        /// Sunday. Each box that flips runs ValidDaysChanged.
        /// </summary>
        private void SetValidDaysCheckBoxes(int validDays)
        {
            string bits = Convert.ToString(validDays, 2).PadLeft(8,'0');            
            if (bits[0] == '1') { cb_monday.Checked = true; }
            else cb_monday.Checked = false;
            if (bits[1] == '1') { cb_tuesday.Checked = true; }
            else cb_tuesday.Checked = false;
            if (bits[2] == '1') { cb_wednesday.Checked = true; }
            else cb_wednesday.Checked = false;
            if (bits[3] == '1') { cb_thursday.Checked = true; }
            else cb_thursday.Checked = false;
            if (bits[4] == '1') { cb_friday.Checked = true; }
            else cb_friday.Checked = false;
            if (bits[5] == '1') { cb_saturday.Checked = true; }
            else cb_saturday.Checked = false;
            if (bits[6] == '1') { cb_sunday.Checked = true; }
            else cb_sunday.Checked = false;
        }

        private void SetACKContextMenuElements(int ackRequired)
        {
            // Decodes the same layout: index 0 of the left-padded 8-digit string is the 128 bit.
            // This assumes 0..255. PadLeft never shortens, so a larger value would shift every
            // index.
            string bits = Convert.ToString(ackRequired, 2).PadLeft(8,'0');           
            if (bits[0] == '1') { tsmi_offNormal.Checked = true; }
            else tsmi_offNormal.Checked = false;
            if (bits[1] == '1') { tsmi_fault.Checked = true; }
            else tsmi_fault.Checked = false;
            if (bits[2] == '1') { tsmi_normal.Checked = true; }
            else tsmi_normal.Checked = false;
        }

        /// <summary>
        /// Called from LoadNCConfiguration. Each flip it causes runs AckRequiredChanged, as traced
        /// there.
        /// </summary>
        private void SetACKCheckBoxes(int ackRequired)
        {
            string bits = Convert.ToString(ackRequired, 2).PadLeft(8,'0');           
            if (bits[0] == '1') { cb_ncOffNormal.Checked = true; }
            else cb_ncOffNormal.Checked = false;
            if (bits[1] == '1') { cb_ncFault.Checked = true; }
            else cb_ncFault.Checked = false;
            if (bits[2] == '1') { cb_ncNormal.Checked = true; }
            else cb_ncNormal.Checked = false;
        }

        /// <summary>
        /// The list is rebuilt and the new last entry is selected, which loads it into the panel.
        /// </summary>
        private void b_Add_Click(object sender, EventArgs e)
        {
            if (!CreateNotificationClass()) return;
            
            // Rebuilt rather than appended to, so list positions keep matching _ncList.
            lb_ncList.Items.Clear();            
            foreach (NotificationClassObject nc in _ncList)
            {
                lb_ncList.Items.Add(nc.name);
            }
            lb_ncList.SelectedIndex = _ncList.Count - 1;
            p_nc.Enabled = true;
            // The placeholder is showing whenever the list was empty before this add.
            p_NCEmpty.Visible = false;
        }

        /// <summary>
        /// Allows at most MAX_NC (10) classes. Name and configID come from the current count, so
        /// after a delete they can match an existing entry. Priorities start at 140 each, and no
        /// event needs acknowledgement.
        /// </summary>
        private bool CreateNotificationClass()
        {
            // Returning false also keeps b_Add_Click from rebuilding the list or moving the
            // selection.
            if (_ncList.Count >= MAX_NC)
            {
                MetroMessageBox.Show(TopLevelControl, Properties.Resources.message_maxNC, "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return false;
            }
            NotificationClassObject newNotificationClassObject = new NotificationClassObject();
            // Example: with three classes present, the new one is named Notification_Class_3 and
            // gets configID 3.
            newNotificationClassObject.name = "Notification_Class_" + _ncList.Count;
            newNotificationClassObject.configID = _ncList.Count;
            newNotificationClassObject.ackRequired = 0;
            int objIndex = 0;
            newNotificationClassObject.bacInstance = JalvirixBACnet.GetNextBACInstance(objIndex, _ncList);
            newNotificationClassObject.typeIndex = BacnetType.NC;
            string bits = Convert.ToString(15, 2);
            bits += "0000000000000000000000";
            // Same encoding as SaveCurrentNCSelection: 62914560 plus the new instance. Keep both
            // places in step.
            newNotificationClassObject.objectID = Convert.ToInt32(bits, 2) + newNotificationClassObject.bacInstance;
            int[] priotiyArray = { 140, 140, 140 };
            newNotificationClassObject.priority = priotiyArray;
            // The list starts empty, so when b_Add_Click selects the new class, the handler finds
            // no destinations and hides the destination panel.
            newNotificationClassObject.bacDestinationArray = new List<BACnetDestination>();
            // Appended at the end, which b_Add_Click relies on when it selects Count - 1.
            _ncList.Add(newNotificationClassObject);
            return true;
        }

        /// <summary>
        /// Only removes the entry. b_removeNC_Click records its instance in deletedNC before
        /// calling this.
        /// </summary>
        private void DeleteNotificationClass(int ncIndex)
        {
            _ncList.RemoveAt(ncIndex);
        }
        
        /// <summary>
        /// Wired to tb_ackRequired.Click, so clicking the read-only box is how the menu opens.
        /// Cursor.Position places it at the mouse.
        /// </summary>
        private void tb_pwd_Click(object sender, EventArgs e)
        {
            mc_ackRequired.Show(Cursor.Position);
        }

        private void mc_ackRequired_Closing(object sender, ToolStripDropDownClosingEventArgs e)
        {
            // ItemClicked sets hasChanged. Cancelling the next close keeps the menu open, so
            // several items can be toggled in one visit. The flag is shared by all three menus.
            if (hasChanged) { hasChanged = false; e.Cancel = true; }
        }

        private void mc_ackRequired_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            hasChanged = true;
            // The text is emptied first, so TextChanged fires and needSaveNC is raised even when
            // the rebuilt value equals the old one.
            tb_ackRequired.Text = "";
            ToolStripMenuItem tempMenuItem = (ToolStripMenuItem)e.ClickedItem;
            char[] Bits = { '0', '0', '0', '0', '0', '0', '0', '0'};

            // The clicked item's Checked is treated as still holding its old value, since
            // CheckOnClick flips it only after ItemClicked. So the clicked item is inverted, and
            // every other item is copied as it stands.
            if (tsmi_offNormal == tempMenuItem && !tsmi_offNormal.Checked) { Bits[0] = '1'; }
            else
            {
                if (tsmi_offNormal != tempMenuItem && tsmi_offNormal.Checked) { Bits[0] = '1'; }
            }

            if (tsmi_fault == tempMenuItem && !tsmi_fault.Checked) { Bits[1] = '1'; }
            else
            {
                if (tsmi_fault != tempMenuItem && tsmi_fault.Checked) { Bits[1] = '1'; }
            }

            if (tsmi_normal == tempMenuItem && !tsmi_normal.Checked) { Bits[2] = '1'; }
            else
            {
                if (tsmi_normal != tempMenuItem && tsmi_normal.Checked) { Bits[2] = '1'; }
            }
            
            string bitsString = new string(Bits);
            // Example: off-normal checked, fault unchecked, and fault clicked. Bits[0] comes from
            // the untouched off-normal and Bits[1] from the inverted fault, giving "11000000" =
            // 192.
            tb_ackRequired.Text = Convert.ToInt32(bitsString, 2).ToString();
        }

        /// <summary>
        /// Wired to tb_destValidDays.Click. SetValidDaysContextMenuElements set the menu items when
        /// the destination loaded.
        /// </summary>
        private void metroTextBox5_Click(object sender, EventArgs e)
        {
            mc_validDays.Show(Cursor.Position);
        }

        private void mc_validDays_Closing(object sender, ToolStripDropDownClosingEventArgs e)
        {
            if (hasChanged) { hasChanged = false; e.Cancel = true; }
        }

        private void mc_validDays_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            hasChanged = true;
            // Emptied first, as in mc_ackRequired_ItemClicked, so TextChangedDestination fires
            // even when the value stays the same.
            tb_destValidDays.Text = "";
            ToolStripMenuItem tempMenuItem = (ToolStripMenuItem)e.ClickedItem;

            // Monday is Bits[0] (128) through Sunday Bits[6] (2), matching
            // SetValidDaysContextMenuElements.
            char[] Bits = { '0', '0', '0', '0', '0', '0', '0', '0' };

            if (tsmi_monday == tempMenuItem && !tsmi_monday.Checked) { Bits[0] = '1'; }
            else
            {
                if (tsmi_monday != tempMenuItem && tsmi_monday.Checked) { Bits[0] = '1'; }
            }

            if (tsmi_tuesday == tempMenuItem && !tsmi_tuesday.Checked) { Bits[1] = '1'; }
            else
            {
                if (tsmi_tuesday != tempMenuItem && tsmi_tuesday.Checked) { Bits[1] = '1'; }
            }

            if (tsmi_wednesday == tempMenuItem && !tsmi_wednesday.Checked) { Bits[2] = '1'; }
            else
            {
                if (tsmi_wednesday != tempMenuItem && tsmi_wednesday.Checked) { Bits[2] = '1'; }
            }

            if (tsmi_thursday == tempMenuItem && !tsmi_thursday.Checked) { Bits[3] = '1'; }
            else
            {
                if (tsmi_thursday != tempMenuItem && tsmi_thursday.Checked) { Bits[3] = '1'; }
            }

            if (tsmi_friday == tempMenuItem && !tsmi_friday.Checked) { Bits[4] = '1'; }
            else
            {
                if (tsmi_friday != tempMenuItem && tsmi_friday.Checked) { Bits[4] = '1'; }
            }

            if (tsmi_saturday == tempMenuItem && !tsmi_saturday.Checked) { Bits[5] = '1'; }
            else
            {
                if (tsmi_saturday != tempMenuItem && tsmi_saturday.Checked) { Bits[5] = '1'; }
            }

            if (tsmi_sunday == tempMenuItem && !tsmi_sunday.Checked) { Bits[6] = '1'; }
            else
            {
                if (tsmi_sunday != tempMenuItem && tsmi_sunday.Checked) { Bits[6] = '1'; }
            }

            string bitsString = new string(Bits);
            // Example: Monday and Friday checked, and Friday clicked. Only Bits[0] stays set,
            // giving "10000000" = 128, and the 1 bit is always written as 0.
            tb_destValidDays.Text = Convert.ToInt32(bitsString, 2).ToString();
        }

        /// <summary>
        /// Index 0 shows only the device instance, placed in the network-number slot. Index 1 shows
        /// the network number with IP address and port, 2 the network number with the MAC address,
        /// and 3 the network number with the other-address field. Moved panels take the MAC panel's
        /// slot so no gap is left.
        /// </summary>
        private void cb_destType_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Any other index, such as -1 when nothing is selected, matches no branch and leaves
            // the panels as they were.
            if (cb_destType.SelectedIndex == 0)
            {
                p_netNumber.Visible = false;
                p_macAddress.Visible = false;
                p_ipPort.Visible = false;
                p_otherAddress.Visible = false;
                p_device.Visible = true;
                // Locations set here are never put back, so each branch that needs a panel
                // somewhere else sets that location itself.
                p_device.Location = p_netNumber.Location;
            }
            else if (cb_destType.SelectedIndex == 1)
            {
                p_netNumber.Visible = true; p_ipPort.Visible = true; p_macAddress.Visible = false; p_otherAddress.Visible = false;
                p_device.Visible = false;
                p_ipPort.Location = p_macAddress.Location;
            }
            else if (cb_destType.SelectedIndex == 2)
            {
                // No move is needed, because the MAC panel is already at the slot that the other
                // branches copy.
                p_netNumber.Visible = true; p_ipPort.Visible = false; p_macAddress.Visible = true; p_device.Visible = false; p_otherAddress.Visible = false;
            }
            else if (cb_destType.SelectedIndex == 3)
            {
                p_netNumber.Visible = true; p_ipPort.Visible = false; p_macAddress.Visible = false; p_device.Visible = false; p_otherAddress.Visible = true;
                p_otherAddress.Location = p_macAddress.Location;
            }     
        }

        /// <summary>
        /// Wired, among others, to the TextChanged of tb_NCName and tb_ackRequired and to the
        /// ValueChanged of the three priority boxes.
        /// </summary>
        private void ControlTextChanged(object sender, EventArgs e)
        {
            needSaveNC = true;            
        }

        /// <summary>
        /// Pending destination and class edits are written into _ncList before the dialog reports
        /// OK.
        /// </summary>
        private void b_save_Click(object sender, EventArgs e)
        {            
            if (needSaveDest)
            {
                SaveCurrentDestSelection(currentSelectedDest);
            }
            if (needSaveNC)
            {                
                SaveCurrentNCSelection(currentSelectedNC);
            }
            // Setting DialogResult before Close is what tells a ShowDialog caller that Save was
            // chosen.
            this.DialogResult = DialogResult.OK;
            this.Close();
           
        }

        /// <summary>
        /// Nothing is written back here. Edits stay in the copies held by _ncList.
        /// </summary>
        private void b_cancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        /// <summary>
        /// Wired to tb_destTransitions.Click, which is the way into mc_transitions.
        /// </summary>
        private void tb_destTransitions_Click(object sender, EventArgs e)
        {
            mc_transitions.Show(Cursor.Position);
        }

        private void mc_transitions_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            hasChanged = true;
            tb_destTransitions.Text = "";
            ToolStripMenuItem tempMenuItem = (ToolStripMenuItem)e.ClickedItem;
            char[] Bits = { '0', '0', '0', '0', '0', '0', '0', '0' };

            if (tsmi_transOffNormal == tempMenuItem && !tsmi_transOffNormal.Checked) { Bits[0] = '1'; }
            else
            {
                if (tsmi_transOffNormal != tempMenuItem && tsmi_transOffNormal.Checked) { Bits[0] = '1'; }
            }


            if (tsmi_transFault == tempMenuItem && !tsmi_transFault.Checked) { Bits[1] = '1'; }
            else
            {
                if (tsmi_transFault != tempMenuItem && tsmi_transFault.Checked) { Bits[1] = '1'; }
            }

         

            if (tsmi_transNormal == tempMenuItem && !tsmi_transNormal.Checked) { Bits[2] = '1'; }
            else
            {
                if (tsmi_transNormal != tempMenuItem && tsmi_transNormal.Checked) { Bits[2] = '1'; }
            }
            
            string bitsString = new string(Bits);
            // Example: with nothing checked, clicking normal gives "00100000" = 32. Clicking fault
            // next, with normal now checked, gives "01100000" = 96.
            tb_destTransitions.Text = Convert.ToInt32(bitsString, 2).ToString();
        }

        private void mc_transitions_Closing(object sender, ToolStripDropDownClosingEventArgs e)
        {
            if (hasChanged) { hasChanged = false; e.Cancel = true; }
        }

        /// <summary>
        /// Wired to the TextChanged of the destination name, instance, network number, valid-days
        /// and transitions boxes and of cb_destType, and to the ValueChanged of both time pickers.
        /// </summary>
        private void TextChangedDestination(object sender, EventArgs e)
        {
            needSaveDest = true;            
        }

        /// <summary>
        /// Pending edits are saved first, so deletedNC records the instance number as edited, not
        /// as loaded. Afterwards the previous neighbour is selected, or the new first item if the
        /// first was removed.
        /// </summary>
        private void b_removeNC_Click(object sender, EventArgs e)
        {
            if (this.lb_ncList.SelectedItem != null)
            {
                // temp keeps the removed position, because the list and its SelectedIndex are
                // rebuilt below.
                int temp = lb_ncList.SelectedIndex;
                // Check unsaved data
                if (needSaveDest)
                {
                    SaveCurrentDestSelection(currentSelectedDest);
                }
                if (needSaveNC)
                {
                    SaveCurrentNCSelection(currentSelectedNC);
                }
                // Both flags are cleared so that no later handler writes the shown controls into
                // an index that the removal is about to shift onto another class.
                needSaveDest = false;
                needSaveNC = false;
                // Read before removal, while temp still indexes the class being deleted.
                deletedNC.Add(_ncList[temp].bacInstance);
                DeleteNotificationClass(lb_ncList.SelectedIndex);
                lb_ncList.Items.Clear();
                foreach (NotificationClassObject nc in _ncList)
                {
                    lb_ncList.Items.Add(nc.name);
                }
                if (temp > 0) { lb_ncList.SelectedIndex = temp - 1; }
                else
                {
                    // When the last class goes, nothing is selected, so nothing loads, and the
                    // panels are switched below.
                    if (lb_ncList.Items.Count > 0) { lb_ncList.SelectedIndex = 0; }
                }
                if (_ncList.Count == 0)
                {
                    p_nc.Visible = false;
                    p_NCEmpty.Visible = true;
                }
            }
        }

        /// <summary>
        /// Pending edits to the shown destination are saved before removal. Afterwards the previous
        /// neighbour is selected, or the new first item, and the panel is hidden when none remain.
        /// </summary>
        private void b_removeDestListItem_Click(object sender, EventArgs e)
        {
            if (lb_destContained.SelectedItem != null)
            {
                int temp = lb_destContained.SelectedIndex;
                // Check unsaved data
                if (needSaveDest)
                {
                    SaveCurrentDestSelection(currentSelectedDest);
                }
                // Cleared for the same reason as in b_removeNC_Click: after RemoveAt,
                // currentSelectedDest can point at a different destination.
                needSaveDest = false;
                DeleteBACDestination(lb_ncList.SelectedIndex, lb_destContained.SelectedIndex);
                lb_destContained.Items.Clear();
                foreach (BACnetDestination destination in _ncList[currentSelectedNC].bacDestinationArray)
                {
                    lb_destContained.Items.Add(destination.Name);
                }
                if (temp > 0) { lb_destContained.SelectedIndex = temp - 1; }
                else
                {
                    if (lb_destContained.Items.Count > 0) { lb_destContained.SelectedIndex = 0; }
                }
                if (_ncList[currentSelectedNC].bacDestinationArray.Count == 0)
                {
                    p_destination.Visible = false;
                }
            }
        }

        /// <summary>
        /// RemoveAt shifts later destinations down by one, and the caller rebuilds lb_destContained
        /// to match.
        /// </summary>
        private void DeleteBACDestination(int ncSelectedIndex, int destSelectedIndex)
        {
            _ncList[ncSelectedIndex].bacDestinationArray.RemoveAt(destSelectedIndex);
        }

        /// <summary>
        /// Cancelling keeps focus in the box until its text parses as an int.
        /// </summary>
        private void Numeric_Validating(Object sender, CancelEventArgs e)
        {
            int result;
            // Wired to tb_destInstanceNumber. The sender is cast to MetroTextBox, so this handler
            // fits only MetroTextBox controls. Negative numbers parse and pass.
            if (!int.TryParse(((MetroTextBox)sender).Text, out result))
            {
                MetroMessageBox.Show(this, Properties.Resources.message_numericValue, "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Saves on every leave, whether or not the name changed. lb_ncList is then rebuilt so the
        /// new name shows, and the same class is reselected.
        /// </summary>
        private void tb_NCName_Leave(object sender, EventArgs e)
        {
            SaveCurrentNCSelection(currentSelectedNC);
            if (needSaveDest)
            {
               SaveCurrentDestSelection(currentSelectedDest);
            }
            needSaveDest = false;
            LoadNCConfiguration(lb_ncList.SelectedIndex);            
            currentSelectedNC = lb_ncList.SelectedIndex;
            lb_ncList.Items.Clear();
            foreach (NotificationClassObject NC in _ncList)
            {
                lb_ncList.Items.Add(NC.name);
            }
            // Reselecting runs lb_nc_SelectedIndexChanged, which loads the class again and selects
            // its first destination. After the name box is left, the destination panel therefore
            // shows the first destination.
            lb_ncList.SelectedIndex = currentSelectedNC;
            // Reloading rewrote the class fields and raised ControlTextChanged. The flag is
            // cleared so that does not count as an edit.
            needSaveNC = false;
        }

        /// <summary>
        /// Saves on every leave, then rebuilds lb_destContained so the new name shows and reselects
        /// the same destination.
        /// </summary>
        private void tb_destName_Leave(object sender, EventArgs e)
        {
            SaveCurrentDestSelection(currentSelectedDest);
            LoadDestinationConfiguration(this.lb_destContained.SelectedIndex);
            currentSelectedDest = lb_destContained.SelectedIndex;
            lb_destContained.Items.Clear();
            foreach (BACnetDestination destination in _ncList[currentSelectedNC].bacDestinationArray)
            {
                lb_destContained.Items.Add(destination.Name);
            }
            lb_destContained.SelectedIndex = currentSelectedDest;
            // Update the Detination identifier in NC
            LoadNCConfiguration(lb_ncList.SelectedIndex);            
            // LoadNCConfiguration rewrote the class fields and raised ControlTextChanged. The flag
            // is cleared so that does not count as an edit.
            needSaveNC = false;
        }

        /// <summary>
        /// The text must parse as an int, and only the upper bound of 255 is checked.
        /// </summary>
        private void Priority_Validating(Object sender, CancelEventArgs e)
        {
            int result;
            MetroTextBox tb = (MetroTextBox)sender;
            if (!int.TryParse(tb.Text, out result))
            {
                MetroMessageBox.Show(this, Properties.Resources.message_numericValue, "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                e.Cancel = true;
            }
            else
            {
                result = Convert.ToInt32(tb.Text);
                if (result > 255)
                {
                    MetroMessageBox.Show(this, "Max = 255", "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    e.Cancel = true;
                }
            }
        }

        /// <summary>
        /// The network number must parse as an int no greater than 65535. Only the upper bound is
        /// checked.
        /// </summary>
        private void tb_destNetNumber_Validating(object sender, CancelEventArgs e)
        {
            int result;
            MetroTextBox tb = (MetroTextBox)sender;
            if (!int.TryParse(tb.Text, out result))
            {
                MetroMessageBox.Show(this, Properties.Resources.message_numericValue, "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                e.Cancel = true;
            }
            else
            {
                result = Convert.ToInt32(tb.Text);
                // Example: 65535 passes and 65536 is refused.
                if (result > 65535)
                {
                    MetroMessageBox.Show(this, "Max = 65535", "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    e.Cancel = true;
                }
            }
        }

        /// <summary>
        /// Only visibility changes. SaveCurrentNCSelection still reads the hidden priority and
        /// acknowledgement controls.
        /// </summary>
        private void cb_ncAdvanced_CheckedChanged(object sender, EventArgs e)
        {
            if (cb_ncAdvanced.Checked) { p_ncAdvanced.Visible = true; }
            else p_ncAdvanced.Visible = false;
        }

        /// <summary>
        /// Hiding the panel leaves its values in the controls, and SaveCurrentDestSelection still
        /// reads them.
        /// </summary>
        private void cb_destAdvanced_CheckedChanged(object sender, EventArgs e)
        {
            if (cb_destAdvanced.Checked) { p_destAdvanced.Visible = true; }
            else p_destAdvanced.Visible = false;
        }

        /// <summary>
        /// The check boxes rewrite the read-only text box, whose TextChanged then marks the class
        /// as edited. Same bit layout as SetACKCheckBoxes.
        /// </summary>
        private void AckRequiredChanged(object sender, EventArgs e)
        {
            char[] Bits = { '0', '0', '0', '0', '0', '0', '0', '0' };

                if (cb_ncOffNormal.Checked) { Bits[0] = '1'; }               

                if (cb_ncFault.Checked) { Bits[1] = '1'; }               

                if (cb_ncNormal.Checked) { Bits[2] = '1'; }                               

            string bitsString = new string(Bits);
            // Example: fault alone gives "01000000" = 64, and all three boxes give "11100000" =
            // 224.
            tb_ackRequired.Text = Convert.ToInt32(bitsString, 2).ToString();
        }

        /// <summary>
        /// Rebuilds the valid-days value from the check boxes, Monday 128 down to Sunday 2. The
        /// text box's TextChanged marks the destination as edited.
        /// </summary>
        private void ValidDaysChanged(object sender, EventArgs e)
        {
            // Emptied first, so TextChanged fires even when the rebuilt value equals the old one.
            tb_destValidDays.Text = "";
            char[] Bits = { '0', '0', '0', '0', '0', '0', '0', '0' };

            if (cb_monday.Checked) { Bits[0] = '1'; }            

            if (cb_tuesday.Checked) { Bits[1] = '1'; }            

            if (cb_wednesday.Checked) { Bits[2] = '1'; }            

            if (cb_thursday.Checked) { Bits[3] = '1'; }            

            if (cb_friday.Checked) { Bits[4] = '1'; }            

            if (cb_saturday.Checked) { Bits[5] = '1'; }            

            if (cb_sunday.Checked) { Bits[6] = '1'; }            

            string bitsString = new string(Bits);
            // Example: Saturday and Sunday give "00000110" = 6, and all seven days give 254.
            tb_destValidDays.Text = Convert.ToInt32(bitsString, 2).ToString();
        }

        /// <summary>
        /// Rebuilds the transitions value from the check boxes: off-normal 128, fault 64, normal
        /// 32.
        /// </summary>
        private void TransitionChanged(object sender, EventArgs e)
        {
            tb_destTransitions.Text = "";
            char[] Bits = { '0', '0', '0', '0', '0', '0', '0', '0' };

            if (cb_transOffNormal.Checked) { Bits[0] = '1'; }            

            if (cb_transFault.Checked) { Bits[1] = '1'; }           

            if (cb_transNormal.Checked) { Bits[2] = '1'; }            

            string bitsString = new string(Bits);
            // Example: off-normal and fault give "11000000" = 192.
            tb_destTransitions.Text = Convert.ToInt32(bitsString, 2).ToString();
        }

        /// <summary>
        /// Names must be unique among classes. The comparison is ordinal and case-sensitive.
        /// </summary>
        private void tb_NCName_Validating(object sender, CancelEventArgs e)
        {
            // The loop does not stop at the first match, so the message appears once for each
            // clashing class. The edited entry is skipped by its list position, which equals its
            // _ncList index.
            for (int i = 0; i < _ncList.Count; i++)
            {
                if (_ncList[i].name == tb_NCName.Text && i != lb_ncList.SelectedIndex)
                {
                    // The message box is owned by the first open form, not by this dialog.
                    e.Cancel = true; MetroMessageBox.Show(System.Windows.Forms.Application.OpenForms[0], Properties.Resources.message_bac_ncDuplicated, "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
        }

        /// <summary>
        /// This check box is not wired to TextChangedDestination, so its handler raises
        /// needSaveDest itself.
        /// </summary>
        private void cb_issueConfirmedNotifications_CheckedChanged(object sender, EventArgs e)
        {

            needSaveDest = true;
        }

        /// <summary>
        /// Wired to lb_destContained. The outgoing destination is saved under currentSelectedDest
        /// before that field takes the new SelectedIndex. A selection of -1 leaves p_destination as
        /// it is, and callers hide it themselves when the list empties.
        /// </summary>
        private void lb_destContained_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (needSaveDest)
            {
                SaveCurrentDestSelection(currentSelectedDest);
            }
            currentSelectedDest = lb_destContained.SelectedIndex;
            LoadDestinationConfiguration(currentSelectedDest);
            if (lb_destContained.SelectedIndex != -1) { p_destination.Visible = true; }
        }

        /// <summary>
        /// Instance numbers must be unique among classes. List positions can be compared because
        /// lb_ncList is always rebuilt in _ncList order.
        /// </summary>
        private void nb_NCInstance_Validating(object sender, CancelEventArgs e)
        {
            // Example: instances 1 and 2 stored, class 0 selected and 2 entered. Index 1 matches,
            // and the box keeps focus.
            for (int i = 0; i < _ncList.Count; i++)
            {
                if (_ncList[i].bacInstance == Convert.ToInt32(nb_NCInstance.Value) && i != lb_ncList.SelectedIndex)
                {
                    e.Cancel = true; MetroMessageBox.Show(System.Windows.Forms.Application.OpenForms[0], Properties.Resources.message_bac_instanceDuplicated, "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
        }

        /// <summary>
        /// Saving right after validation recomputes objectID from the new instance.
        /// </summary>
        private void nb_NCInstance_Validated(object sender, EventArgs e)
        {
            // Validated is raised only when Validating was not cancelled, so this call never
            // stores a duplicate instance.
            SaveCurrentNCSelection(currentSelectedNC);
        }

        private void tb_destIPPort_Validating(object sender, CancelEventArgs e)
        {
            // Empty text fails the parse, so the box cannot be left empty while it is enabled.
            if (!IsValidEndPoint(tb_destIPPort.Text))
            {
                MetroMessageBox.Show(System.Windows.Forms.Application.OpenForms[0], Properties.Resources.message_ipNOK, "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Only the address is parsed, since the port is entered in nb_destPort. Any text
        /// IPAddress.TryParse accepts passes, IPv6 included.
        /// </summary>
        public static bool IsValidEndPoint(string endPoint)
        {
            IPAddress ip;

            if (!IPAddress.TryParse(endPoint, out ip))
            {
                return false;
            }
            return true;
        }

        private void cb_globalBroadcast_CheckedChanged(object sender, EventArgs e)
        {
            if (cb_globalBroadcast.Checked)
            {
                tb_destNetNumber.Enabled = false;
                // Global broadcast forces all three local broadcast boxes on and locks them. The
                // network number is disabled while it is set.
                cb_broadcastMAC.Checked = true;
                cb_broadcastMAC.Enabled = false;
                cb_broadcastIP.Checked = true;
                cb_broadcastIP.Enabled = false;
                cb_broadcastOther.Checked = true;
                cb_broadcastOther.Enabled = false;
            }
            else
            {
                // Unchecking re-enables the three boxes but leaves them checked, so local
                // broadcast stays on until one of them is cleared.
                tb_destNetNumber.Enabled = true;
                cb_broadcastMAC.Enabled = true;
                cb_broadcastIP.Enabled = true;
                cb_broadcastOther.Enabled = true;
            }
        }

        private void cb_broadcast_CheckedChanged(object sender, EventArgs e)
        {
            // Setting Checked to the value it already has raises no CheckedChanged, so the three
            // mirror handlers settle after one round instead of recursing. The three broadcast
            // boxes always end in the same state, and only cb_broadcastMAC is stored, as
            // IsBroadcast.
            cb_broadcastIP.Checked = cb_broadcastMAC.Checked;
            cb_broadcastOther.Checked = cb_broadcastMAC.Checked;
            // The MAC value stays in the box while it is disabled, and it is still saved.
            if (cb_broadcastMAC.Checked)
            {
                nb_destMacAddress.Enabled = false;
            }
            else
            {
                nb_destMacAddress.Enabled = true;
            }
        }

        private void tb_destNetNumber_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Mirrors the other two broadcast boxes. IP address and port are disabled while
        /// broadcasting.
        /// </summary>
        private void cb_broadcastIP_CheckedChanged(object sender, EventArgs e)
        {
            // Setting cb_broadcastMAC runs cb_broadcast_CheckedChanged, which locks
            // nb_destMacAddress. Setting cb_broadcastOther runs its own handler for the
            // other-address box, so all three address inputs are locked or freed together.
            cb_broadcastMAC.Checked = cb_broadcastIP.Checked;
            cb_broadcastOther.Checked = cb_broadcastIP.Checked;
            if (cb_broadcastIP.Checked)
            {
                tb_destIPPort.Enabled = false;
                nb_destPort.Enabled = false;
            }
            else
            {
                tb_destIPPort.Enabled = true;
                nb_destPort.Enabled = true;
            }
        }

        /// <summary>
        /// Mirrors the other two broadcast boxes. The other-address field is disabled while
        /// broadcasting.
        /// </summary>
        private void cb_broadcastOther_CheckedChanged(object sender, EventArgs e)
        {
            // Same mirroring from this box. Each box's own handler toggles only its own address
            // field.
            cb_broadcastMAC.Checked = cb_broadcastOther.Checked;
            cb_broadcastIP.Checked = cb_broadcastOther.Checked;
            if (cb_broadcastOther.Checked)
            {
                tb_destOtherAddress.Enabled = false;
            }
            else
            {
                tb_destOtherAddress.Enabled = true;
            }
        }

        private void b_addDestListItem_Click(object sender, EventArgs e)
        {
            // Allows at most MAX_DESTINATIONSCONTAINED (8) destinations per class. The new one is
            // selected, which loads it into the panel.
            if (_ncList[currentSelectedNC].bacDestinationArray.Count >= MAX_DESTINATIONSCONTAINED)
            {
                MetroMessageBox.Show(TopLevelControl, Properties.Resources.message_maxBACDestination, "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            // The new destination is appended, so Count - 1 below is its index.
            _ncList[currentSelectedNC].bacDestinationArray.Add(JalvirixBACnet.CreateDefaultBACDestination(_ncList[currentSelectedNC].bacDestinationArray));
            lb_destContained.Items.Clear();
            foreach (BACnetDestination destination in _ncList[currentSelectedNC].bacDestinationArray)
            {
                lb_destContained.Items.Add(destination.Name);
            }
            lb_destContained.SelectedIndex = _ncList[currentSelectedNC].bacDestinationArray.Count - 1;
            p_destination.Enabled = true;
            p_destination.Visible = true;
        }

        /// <summary>
        /// KeyPreview is on, so Escape reaches the form whichever control has focus. Confirmation
        /// is asked only after InputControls_OnChange has seen a change.
        /// </summary>
        private void frmNC_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape && e.Modifiers == Keys.None)
            {
                if (this.formModified)
                {
                    if (MetroMessageBox.Show(TopLevelControl, QuameTix.Properties.Resources.message_closeForm, "", MessageBoxButtons.OKCancel, MessageBoxIcon.Asterisk) == DialogResult.OK)
                    {
                        // Called directly with null arguments, which b_cancel_Click ignores.
                        b_cancel_Click(null, null);
                    }
                }
                else
                {
                    b_cancel_Click(null, null);
                }
            }
        }

        private void tb_destOtherAddress_Validating(object sender, CancelEventArgs e)
        {
            // Twelve hex digits at most, so StringToByteArray yields no more than 6 bytes.
            if (tb_destOtherAddress.Text.Length > 12 || !TypeUtils.IsValidHexByteArray(tb_destOtherAddress.Text))
            {
                // This message comes from the External resources, not from Properties.Resources as
                // elsewhere.
                MetroMessageBox.Show(this, External.Resources.invalid_HEX_String, "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                e.Cancel = true;
            }
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // components owns the three context menus, which were created with it as their
            // container.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmNC));
            this.p_main = new System.Windows.Forms.Panel();
            this.label8 = new MetroFramework.Controls.MetroLabel();
            this.panel3 = new System.Windows.Forms.Panel();
            this.p_nc = new System.Windows.Forms.Panel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.nb_NCInstance = new QuameTix.NumericBoxEx();
            this.p_destination = new System.Windows.Forms.Panel();
            this.p_otherAddress = new System.Windows.Forms.Panel();
            this.tb_destOtherAddress = new MetroFramework.Controls.MetroTextBox();
            this.metroLabel3 = new MetroFramework.Controls.MetroLabel();
            this.cb_broadcastOther = new MetroFramework.Controls.MetroCheckBox();
            this.p_macAddress = new System.Windows.Forms.Panel();
            this.nb_destMacAddress = new QuameTix.NumericBoxEx();
            this.cb_broadcastMAC = new MetroFramework.Controls.MetroCheckBox();
            this.l_destAddress = new MetroFramework.Controls.MetroLabel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.p_ipPort = new System.Windows.Forms.Panel();
            this.cb_broadcastIP = new MetroFramework.Controls.MetroCheckBox();
            this.l_port = new MetroFramework.Controls.MetroLabel();
            this.tb_destIPPort = new MetroFramework.Controls.MetroTextBox();
            this.label1 = new MetroFramework.Controls.MetroLabel();
            this.nb_destPort = new QuameTix.NumericBoxEx();
            this.cb_transNormal = new MetroFramework.Controls.MetroCheckBox();
            this.cb_transFault = new MetroFramework.Controls.MetroCheckBox();
            this.cb_transOffNormal = new MetroFramework.Controls.MetroCheckBox();
            this.cb_destAdvanced = new MetroFramework.Controls.MetroCheckBox();
            this.p_device = new System.Windows.Forms.Panel();
            this.tb_destInstanceNumber = new MetroFramework.Controls.MetroTextBox();
            this.label19 = new MetroFramework.Controls.MetroLabel();
            this.p_destAdvanced = new System.Windows.Forms.Panel();
            this.cb_sunday = new MetroFramework.Controls.MetroCheckBox();
            this.cb_saturday = new MetroFramework.Controls.MetroCheckBox();
            this.cb_friday = new MetroFramework.Controls.MetroCheckBox();
            this.cb_thursday = new MetroFramework.Controls.MetroCheckBox();
            this.cb_wednesday = new MetroFramework.Controls.MetroCheckBox();
            this.cb_tuesday = new MetroFramework.Controls.MetroCheckBox();
            this.cb_monday = new MetroFramework.Controls.MetroCheckBox();
            this.cb_issueConfirmedNotifications = new MetroFramework.Controls.MetroCheckBox();
            this.label11 = new MetroFramework.Controls.MetroLabel();
            this.label13 = new MetroFramework.Controls.MetroLabel();
            this.tb_destValidDays = new MetroFramework.Controls.MetroTextBox();
            this.dtp_toTime = new System.Windows.Forms.DateTimePicker();
            this.dtp_fromTime = new System.Windows.Forms.DateTimePicker();
            this.label12 = new MetroFramework.Controls.MetroLabel();
            this.label20 = new MetroFramework.Controls.MetroLabel();
            this.tb_destName = new MetroFramework.Controls.MetroTextBox();
            this.label10 = new MetroFramework.Controls.MetroLabel();
            this.p_netNumber = new System.Windows.Forms.Panel();
            this.cb_globalBroadcast = new MetroFramework.Controls.MetroCheckBox();
            this.tb_destNetNumber = new MetroFramework.Controls.MetroTextBox();
            this.label17 = new MetroFramework.Controls.MetroLabel();
            this.cb_destType = new QuameTix.ComboBoxEx();
            this.label15 = new MetroFramework.Controls.MetroLabel();
            this.tb_destTransitions = new MetroFramework.Controls.MetroTextBox();
            this.b_addDestListItem = new MetroFramework.Controls.MetroButton();
            this.cb_ncAdvanced = new MetroFramework.Controls.MetroCheckBox();
            this.p_ncAdvanced = new System.Windows.Forms.Panel();
            this.nb_priority1 = new QuameTix.NumericBoxEx();
            this.lprior3 = new MetroFramework.Controls.MetroLabel();
            this.lprior2 = new MetroFramework.Controls.MetroLabel();
            this.nb_priority3 = new QuameTix.NumericBoxEx();
            this.nb_priority2 = new QuameTix.NumericBoxEx();
            this.lprior1 = new MetroFramework.Controls.MetroLabel();
            this.cb_ncNormal = new MetroFramework.Controls.MetroCheckBox();
            this.cb_ncFault = new MetroFramework.Controls.MetroCheckBox();
            this.cb_ncOffNormal = new MetroFramework.Controls.MetroCheckBox();
            this.label2 = new MetroFramework.Controls.MetroLabel();
            this.tb_ackRequired = new MetroFramework.Controls.MetroTextBox();
            this.label6 = new MetroFramework.Controls.MetroLabel();
            this.b_removeDestListItem = new MetroFramework.Controls.MetroButton();
            this.tb_NCName = new MetroFramework.Controls.MetroTextBox();
            this.label7 = new MetroFramework.Controls.MetroLabel();
            this.label5 = new MetroFramework.Controls.MetroLabel();
            this.lb_destContained = new System.Windows.Forms.ListBox();
            this.b_cancel = new MetroFramework.Controls.MetroButton();
            this.b_save = new MetroFramework.Controls.MetroButton();
            this.b_removeNC = new MetroFramework.Controls.MetroButton();
            this.lb_ncList = new System.Windows.Forms.ListBox();
            this.b_addNC = new MetroFramework.Controls.MetroButton();
            this.p_NCEmpty = new QuameTix.CustomPanel();
            this.label35 = new MetroFramework.Controls.MetroLabel();
            this.mc_ackRequired = new MetroFramework.Controls.MetroContextMenu(this.components);
            this.tsmi_offNormal = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmi_fault = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmi_normal = new System.Windows.Forms.ToolStripMenuItem();
            this.mc_validDays = new MetroFramework.Controls.MetroContextMenu(this.components);
            this.tsmi_monday = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmi_tuesday = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmi_wednesday = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmi_thursday = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmi_friday = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmi_saturday = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmi_sunday = new System.Windows.Forms.ToolStripMenuItem();
            this.mc_transitions = new MetroFramework.Controls.MetroContextMenu(this.components);
            this.tsmi_transOffNormal = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmi_transFault = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmi_transNormal = new System.Windows.Forms.ToolStripMenuItem();
            this.tt_nc = new MetroFramework.Components.MetroToolTip();
            this.p_main.SuspendLayout();
            this.p_nc.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nb_NCInstance)).BeginInit();
            this.p_destination.SuspendLayout();
            this.p_otherAddress.SuspendLayout();
            this.p_macAddress.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nb_destMacAddress)).BeginInit();
            this.p_ipPort.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nb_destPort)).BeginInit();
            this.p_device.SuspendLayout();
            this.p_destAdvanced.SuspendLayout();
            this.p_netNumber.SuspendLayout();
            this.p_ncAdvanced.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nb_priority1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nb_priority3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nb_priority2)).BeginInit();
            this.p_NCEmpty.SuspendLayout();
            this.mc_ackRequired.SuspendLayout();
            this.mc_validDays.SuspendLayout();
            this.mc_transitions.SuspendLayout();
            this.SuspendLayout();
            // 
            // p_main
            // 
            this.p_main.Controls.Add(this.label8);
            this.p_main.Controls.Add(this.panel3);
            this.p_main.Controls.Add(this.p_nc);
            this.p_main.Controls.Add(this.b_cancel);
            this.p_main.Controls.Add(this.b_save);
            this.p_main.Controls.Add(this.b_removeNC);
            this.p_main.Controls.Add(this.lb_ncList);
            this.p_main.Controls.Add(this.b_addNC);
            this.p_main.Controls.Add(this.p_NCEmpty);
            resources.ApplyResources(this.p_main, "p_main");
            this.p_main.Name = "p_main";
            // 
            // label8
            // 
            resources.ApplyResources(this.label8, "label8");
            this.label8.FontSize = MetroFramework.MetroLabelSize.Tall;
            this.label8.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.label8.ForeColor = System.Drawing.Color.DimGray;
            this.label8.Name = "label8";
            // 
            // panel3
            // 
            this.panel3.BackColor = System.Drawing.Color.LightGray;
            resources.ApplyResources(this.panel3, "panel3");
            this.panel3.Name = "panel3";
            // 
            // p_nc
            // 
            this.p_nc.Controls.Add(this.panel1);
            this.p_nc.Controls.Add(this.nb_NCInstance);
            this.p_nc.Controls.Add(this.p_destination);
            this.p_nc.Controls.Add(this.b_addDestListItem);
            this.p_nc.Controls.Add(this.cb_ncAdvanced);
            this.p_nc.Controls.Add(this.p_ncAdvanced);
            this.p_nc.Controls.Add(this.label6);
            this.p_nc.Controls.Add(this.b_removeDestListItem);
            this.p_nc.Controls.Add(this.tb_NCName);
            this.p_nc.Controls.Add(this.label7);
            this.p_nc.Controls.Add(this.label5);
            this.p_nc.Controls.Add(this.lb_destContained);
            resources.ApplyResources(this.p_nc, "p_nc");
            this.p_nc.Name = "p_nc";
            // 
            // panel1
            // 
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.BackColor = System.Drawing.Color.LightGray;
            this.panel1.Name = "panel1";
            // 
            // nb_NCInstance
            // 
            resources.ApplyResources(this.nb_NCInstance, "nb_NCInstance");
            this.nb_NCInstance.Maximum = new decimal(new int[] {
            4194303,
            0,
            0,
            0});
            this.nb_NCInstance.Name = "nb_NCInstance";
            this.nb_NCInstance.Validating += new System.ComponentModel.CancelEventHandler(this.nb_NCInstance_Validating);
            this.nb_NCInstance.Validated += new System.EventHandler(this.nb_NCInstance_Validated);
            // 
            // p_destination
            // 
            this.p_destination.Controls.Add(this.p_otherAddress);
            this.p_destination.Controls.Add(this.p_macAddress);
            this.p_destination.Controls.Add(this.panel2);
            this.p_destination.Controls.Add(this.p_ipPort);
            this.p_destination.Controls.Add(this.cb_transNormal);
            this.p_destination.Controls.Add(this.cb_transFault);
            this.p_destination.Controls.Add(this.cb_transOffNormal);
            this.p_destination.Controls.Add(this.cb_destAdvanced);
            this.p_destination.Controls.Add(this.p_device);
            this.p_destination.Controls.Add(this.p_destAdvanced);
            this.p_destination.Controls.Add(this.label20);
            this.p_destination.Controls.Add(this.tb_destName);
            this.p_destination.Controls.Add(this.label10);
            this.p_destination.Controls.Add(this.p_netNumber);
            this.p_destination.Controls.Add(this.cb_destType);
            this.p_destination.Controls.Add(this.label15);
            this.p_destination.Controls.Add(this.tb_destTransitions);
            resources.ApplyResources(this.p_destination, "p_destination");
            this.p_destination.Name = "p_destination";
            // 
            // p_otherAddress
            // 
            this.p_otherAddress.Controls.Add(this.tb_destOtherAddress);
            this.p_otherAddress.Controls.Add(this.metroLabel3);
            this.p_otherAddress.Controls.Add(this.cb_broadcastOther);
            resources.ApplyResources(this.p_otherAddress, "p_otherAddress");
            this.p_otherAddress.Name = "p_otherAddress";
            // 
            // tb_destOtherAddress
            // 
            this.tb_destOtherAddress.CustomButton.Image = ((System.Drawing.Image)(resources.GetObject("resource.Image")));
            this.tb_destOtherAddress.CustomButton.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("resource.ImeMode")));
            this.tb_destOtherAddress.CustomButton.Location = ((System.Drawing.Point)(resources.GetObject("resource.Location")));
            this.tb_destOtherAddress.CustomButton.Name = "";
            this.tb_destOtherAddress.CustomButton.Size = ((System.Drawing.Size)(resources.GetObject("resource.Size")));
            this.tb_destOtherAddress.CustomButton.Style = MetroFramework.MetroColorStyle.Blue;
            this.tb_destOtherAddress.CustomButton.TabIndex = ((int)(resources.GetObject("resource.TabIndex")));
            this.tb_destOtherAddress.CustomButton.UseSelectable = true;
            this.tb_destOtherAddress.CustomButton.Visible = ((bool)(resources.GetObject("resource.Visible")));
            this.tb_destOtherAddress.ForeColor = System.Drawing.Color.DimGray;
            resources.ApplyResources(this.tb_destOtherAddress, "tb_destOtherAddress");
            this.tb_destOtherAddress.MaxLength = 12;
            this.tb_destOtherAddress.Name = "tb_destOtherAddress";
            this.tb_destOtherAddress.PasswordChar = '\0';
            this.tb_destOtherAddress.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.tb_destOtherAddress.SelectedText = "";
            this.tb_destOtherAddress.SelectionLength = 0;
            this.tb_destOtherAddress.SelectionStart = 0;
            this.tb_destOtherAddress.ShortcutsEnabled = true;
            this.tb_destOtherAddress.Style = MetroFramework.MetroColorStyle.Teal;
            this.tb_destOtherAddress.UseSelectable = true;
            this.tb_destOtherAddress.WaterMarkColor = System.Drawing.Color.FromArgb(((int)(((byte)(109)))), ((int)(((byte)(109)))), ((int)(((byte)(109)))));
            this.tb_destOtherAddress.WaterMarkFont = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Pixel);
            this.tb_destOtherAddress.Validating += new System.ComponentModel.CancelEventHandler(this.tb_destOtherAddress_Validating);
            // 
            // metroLabel3
            // 
            resources.ApplyResources(this.metroLabel3, "metroLabel3");
            this.metroLabel3.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.metroLabel3.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.metroLabel3.ForeColor = System.Drawing.Color.Black;
            this.metroLabel3.Name = "metroLabel3";
            // 
            // cb_broadcastOther
            // 
            resources.ApplyResources(this.cb_broadcastOther, "cb_broadcastOther");
            this.cb_broadcastOther.Name = "cb_broadcastOther";
            this.cb_broadcastOther.Style = MetroFramework.MetroColorStyle.Teal;
            this.cb_broadcastOther.UseSelectable = true;
            this.cb_broadcastOther.CheckedChanged += new System.EventHandler(this.cb_broadcastOther_CheckedChanged);
            // 
            // p_macAddress
            // 
            this.p_macAddress.Controls.Add(this.nb_destMacAddress);
            this.p_macAddress.Controls.Add(this.cb_broadcastMAC);
            this.p_macAddress.Controls.Add(this.l_destAddress);
            resources.ApplyResources(this.p_macAddress, "p_macAddress");
            this.p_macAddress.Name = "p_macAddress";
            // 
            // nb_destMacAddress
            // 
            resources.ApplyResources(this.nb_destMacAddress, "nb_destMacAddress");
            this.nb_destMacAddress.Maximum = new decimal(new int[] {
            255,
            0,
            0,
            0});
            this.nb_destMacAddress.Name = "nb_destMacAddress";
            // 
            // cb_broadcastMAC
            // 
            resources.ApplyResources(this.cb_broadcastMAC, "cb_broadcastMAC");
            this.cb_broadcastMAC.Name = "cb_broadcastMAC";
            this.cb_broadcastMAC.Style = MetroFramework.MetroColorStyle.Teal;
            this.cb_broadcastMAC.UseSelectable = true;
            this.cb_broadcastMAC.CheckedChanged += new System.EventHandler(this.cb_broadcast_CheckedChanged);
            // 
            // l_destAddress
            // 
            resources.ApplyResources(this.l_destAddress, "l_destAddress");
            this.l_destAddress.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.l_destAddress.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.l_destAddress.ForeColor = System.Drawing.Color.Black;
            this.l_destAddress.Name = "l_destAddress";
            // 
            // panel2
            // 
            resources.ApplyResources(this.panel2, "panel2");
            this.panel2.BackColor = System.Drawing.Color.LightGray;
            this.panel2.Name = "panel2";
            // 
            // p_ipPort
            // 
            this.p_ipPort.Controls.Add(this.cb_broadcastIP);
            this.p_ipPort.Controls.Add(this.l_port);
            this.p_ipPort.Controls.Add(this.tb_destIPPort);
            this.p_ipPort.Controls.Add(this.label1);
            this.p_ipPort.Controls.Add(this.nb_destPort);
            resources.ApplyResources(this.p_ipPort, "p_ipPort");
            this.p_ipPort.Name = "p_ipPort";
            // 
            // cb_broadcastIP
            // 
            resources.ApplyResources(this.cb_broadcastIP, "cb_broadcastIP");
            this.cb_broadcastIP.Name = "cb_broadcastIP";
            this.cb_broadcastIP.Style = MetroFramework.MetroColorStyle.Teal;
            this.cb_broadcastIP.UseSelectable = true;
            this.cb_broadcastIP.CheckedChanged += new System.EventHandler(this.cb_broadcastIP_CheckedChanged);
            // 
            // l_port
            // 
            resources.ApplyResources(this.l_port, "l_port");
            this.l_port.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.l_port.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.l_port.ForeColor = System.Drawing.Color.Black;
            this.l_port.Name = "l_port";
            // 
            // tb_destIPPort
            // 
            this.tb_destIPPort.CustomButton.Image = ((System.Drawing.Image)(resources.GetObject("resource.Image1")));
            this.tb_destIPPort.CustomButton.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("resource.ImeMode1")));
            this.tb_destIPPort.CustomButton.Location = ((System.Drawing.Point)(resources.GetObject("resource.Location1")));
            this.tb_destIPPort.CustomButton.Name = "";
            this.tb_destIPPort.CustomButton.Size = ((System.Drawing.Size)(resources.GetObject("resource.Size1")));
            this.tb_destIPPort.CustomButton.Style = MetroFramework.MetroColorStyle.Blue;
            this.tb_destIPPort.CustomButton.TabIndex = ((int)(resources.GetObject("resource.TabIndex1")));
            this.tb_destIPPort.CustomButton.UseSelectable = true;
            this.tb_destIPPort.CustomButton.Visible = ((bool)(resources.GetObject("resource.Visible1")));
            this.tb_destIPPort.ForeColor = System.Drawing.Color.DimGray;
            this.tb_destIPPort.Lines = new string[0];
            resources.ApplyResources(this.tb_destIPPort, "tb_destIPPort");
            this.tb_destIPPort.MaxLength = 32767;
            this.tb_destIPPort.Name = "tb_destIPPort";
            this.tb_destIPPort.PasswordChar = '\0';
            this.tb_destIPPort.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.tb_destIPPort.SelectedText = "";
            this.tb_destIPPort.SelectionLength = 0;
            this.tb_destIPPort.SelectionStart = 0;
            this.tb_destIPPort.ShortcutsEnabled = true;
            this.tb_destIPPort.Style = MetroFramework.MetroColorStyle.Teal;
            this.tb_destIPPort.UseSelectable = true;
            this.tb_destIPPort.WaterMarkColor = System.Drawing.Color.FromArgb(((int)(((byte)(109)))), ((int)(((byte)(109)))), ((int)(((byte)(109)))));
            this.tb_destIPPort.WaterMarkFont = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Pixel);
            this.tb_destIPPort.Validating += new System.ComponentModel.CancelEventHandler(this.tb_destIPPort_Validating);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.label1.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.label1.ForeColor = System.Drawing.Color.Black;
            this.label1.Name = "label1";
            // 
            // nb_destPort
            // 
            resources.ApplyResources(this.nb_destPort, "nb_destPort");
            this.nb_destPort.Maximum = new decimal(new int[] {
            65535,
            0,
            0,
            0});
            this.nb_destPort.Name = "nb_destPort";
            this.nb_destPort.ValueChanged += new System.EventHandler(this.ControlTextChanged);
            // 
            // cb_transNormal
            // 
            resources.ApplyResources(this.cb_transNormal, "cb_transNormal");
            this.cb_transNormal.Name = "cb_transNormal";
            this.cb_transNormal.Style = MetroFramework.MetroColorStyle.Teal;
            this.cb_transNormal.UseSelectable = true;
            this.cb_transNormal.CheckedChanged += new System.EventHandler(this.TransitionChanged);
            // 
            // cb_transFault
            // 
            resources.ApplyResources(this.cb_transFault, "cb_transFault");
            this.cb_transFault.Name = "cb_transFault";
            this.cb_transFault.Style = MetroFramework.MetroColorStyle.Teal;
            this.cb_transFault.UseSelectable = true;
            this.cb_transFault.CheckedChanged += new System.EventHandler(this.TransitionChanged);
            // 
            // cb_transOffNormal
            // 
            resources.ApplyResources(this.cb_transOffNormal, "cb_transOffNormal");
            this.cb_transOffNormal.Name = "cb_transOffNormal";
            this.cb_transOffNormal.Style = MetroFramework.MetroColorStyle.Teal;
            this.cb_transOffNormal.UseSelectable = true;
            this.cb_transOffNormal.CheckedChanged += new System.EventHandler(this.TransitionChanged);
            // 
            // cb_destAdvanced
            // 
            resources.ApplyResources(this.cb_destAdvanced, "cb_destAdvanced");
            this.cb_destAdvanced.Name = "cb_destAdvanced";
            this.cb_destAdvanced.Style = MetroFramework.MetroColorStyle.Teal;
            this.cb_destAdvanced.UseSelectable = true;
            this.cb_destAdvanced.CheckedChanged += new System.EventHandler(this.cb_destAdvanced_CheckedChanged);
            // 
            // p_device
            // 
            this.p_device.Controls.Add(this.tb_destInstanceNumber);
            this.p_device.Controls.Add(this.label19);
            resources.ApplyResources(this.p_device, "p_device");
            this.p_device.Name = "p_device";
            // 
            // tb_destInstanceNumber
            // 
            this.tb_destInstanceNumber.CustomButton.Image = ((System.Drawing.Image)(resources.GetObject("resource.Image2")));
            this.tb_destInstanceNumber.CustomButton.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("resource.ImeMode2")));
            this.tb_destInstanceNumber.CustomButton.Location = ((System.Drawing.Point)(resources.GetObject("resource.Location2")));
            this.tb_destInstanceNumber.CustomButton.Name = "";
            this.tb_destInstanceNumber.CustomButton.Size = ((System.Drawing.Size)(resources.GetObject("resource.Size2")));
            this.tb_destInstanceNumber.CustomButton.Style = MetroFramework.MetroColorStyle.Blue;
            this.tb_destInstanceNumber.CustomButton.TabIndex = ((int)(resources.GetObject("resource.TabIndex2")));
            this.tb_destInstanceNumber.CustomButton.UseSelectable = true;
            this.tb_destInstanceNumber.CustomButton.Visible = ((bool)(resources.GetObject("resource.Visible2")));
            this.tb_destInstanceNumber.ForeColor = System.Drawing.Color.DimGray;
            this.tb_destInstanceNumber.Lines = new string[0];
            resources.ApplyResources(this.tb_destInstanceNumber, "tb_destInstanceNumber");
            this.tb_destInstanceNumber.MaxLength = 32767;
            this.tb_destInstanceNumber.Name = "tb_destInstanceNumber";
            this.tb_destInstanceNumber.PasswordChar = '\0';
            this.tb_destInstanceNumber.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.tb_destInstanceNumber.SelectedText = "";
            this.tb_destInstanceNumber.SelectionLength = 0;
            this.tb_destInstanceNumber.SelectionStart = 0;
            this.tb_destInstanceNumber.ShortcutsEnabled = true;
            this.tb_destInstanceNumber.Style = MetroFramework.MetroColorStyle.Teal;
            this.tb_destInstanceNumber.UseSelectable = true;
            this.tb_destInstanceNumber.WaterMarkColor = System.Drawing.Color.FromArgb(((int)(((byte)(109)))), ((int)(((byte)(109)))), ((int)(((byte)(109)))));
            this.tb_destInstanceNumber.WaterMarkFont = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Pixel);
            this.tb_destInstanceNumber.TextChanged += new System.EventHandler(this.TextChangedDestination);
            this.tb_destInstanceNumber.Validating += new System.ComponentModel.CancelEventHandler(this.Numeric_Validating);
            // 
            // label19
            // 
            resources.ApplyResources(this.label19, "label19");
            this.label19.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.label19.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.label19.ForeColor = System.Drawing.Color.Black;
            this.label19.Name = "label19";
            // 
            // p_destAdvanced
            // 
            this.p_destAdvanced.Controls.Add(this.cb_sunday);
            this.p_destAdvanced.Controls.Add(this.cb_saturday);
            this.p_destAdvanced.Controls.Add(this.cb_friday);
            this.p_destAdvanced.Controls.Add(this.cb_thursday);
            this.p_destAdvanced.Controls.Add(this.cb_wednesday);
            this.p_destAdvanced.Controls.Add(this.cb_tuesday);
            this.p_destAdvanced.Controls.Add(this.cb_monday);
            this.p_destAdvanced.Controls.Add(this.cb_issueConfirmedNotifications);
            this.p_destAdvanced.Controls.Add(this.label11);
            this.p_destAdvanced.Controls.Add(this.label13);
            this.p_destAdvanced.Controls.Add(this.tb_destValidDays);
            this.p_destAdvanced.Controls.Add(this.dtp_toTime);
            this.p_destAdvanced.Controls.Add(this.dtp_fromTime);
            this.p_destAdvanced.Controls.Add(this.label12);
            resources.ApplyResources(this.p_destAdvanced, "p_destAdvanced");
            this.p_destAdvanced.Name = "p_destAdvanced";
            // 
            // cb_sunday
            // 
            resources.ApplyResources(this.cb_sunday, "cb_sunday");
            this.cb_sunday.Name = "cb_sunday";
            this.cb_sunday.Style = MetroFramework.MetroColorStyle.Teal;
            this.cb_sunday.UseSelectable = true;
            this.cb_sunday.CheckedChanged += new System.EventHandler(this.ValidDaysChanged);
            // 
            // cb_saturday
            // 
            resources.ApplyResources(this.cb_saturday, "cb_saturday");
            this.cb_saturday.Name = "cb_saturday";
            this.cb_saturday.Style = MetroFramework.MetroColorStyle.Teal;
            this.cb_saturday.UseSelectable = true;
            this.cb_saturday.CheckedChanged += new System.EventHandler(this.ValidDaysChanged);
            // 
            // cb_friday
            // 
            resources.ApplyResources(this.cb_friday, "cb_friday");
            this.cb_friday.Name = "cb_friday";
            this.cb_friday.Style = MetroFramework.MetroColorStyle.Teal;
            this.cb_friday.UseSelectable = true;
            this.cb_friday.CheckedChanged += new System.EventHandler(this.ValidDaysChanged);
            // 
            // cb_thursday
            // 
            resources.ApplyResources(this.cb_thursday, "cb_thursday");
            this.cb_thursday.Name = "cb_thursday";
            this.cb_thursday.Style = MetroFramework.MetroColorStyle.Teal;
            this.cb_thursday.UseSelectable = true;
            this.cb_thursday.CheckedChanged += new System.EventHandler(this.ValidDaysChanged);
            // 
            // cb_wednesday
            // 
            resources.ApplyResources(this.cb_wednesday, "cb_wednesday");
            this.cb_wednesday.Name = "cb_wednesday";
            this.cb_wednesday.Style = MetroFramework.MetroColorStyle.Teal;
            this.cb_wednesday.UseSelectable = true;
            this.cb_wednesday.CheckedChanged += new System.EventHandler(this.ValidDaysChanged);
            // 
            // cb_tuesday
            // 
            resources.ApplyResources(this.cb_tuesday, "cb_tuesday");
            this.cb_tuesday.Name = "cb_tuesday";
            this.cb_tuesday.Style = MetroFramework.MetroColorStyle.Teal;
            this.cb_tuesday.UseSelectable = true;
            this.cb_tuesday.CheckedChanged += new System.EventHandler(this.ValidDaysChanged);
            // 
            // cb_monday
            // 
            resources.ApplyResources(this.cb_monday, "cb_monday");
            this.cb_monday.Name = "cb_monday";
            this.cb_monday.Style = MetroFramework.MetroColorStyle.Teal;
            this.cb_monday.UseSelectable = true;
            this.cb_monday.CheckedChanged += new System.EventHandler(this.ValidDaysChanged);
            // 
            // cb_issueConfirmedNotifications
            // 
            resources.ApplyResources(this.cb_issueConfirmedNotifications, "cb_issueConfirmedNotifications");
            this.cb_issueConfirmedNotifications.Name = "cb_issueConfirmedNotifications";
            this.cb_issueConfirmedNotifications.Style = MetroFramework.MetroColorStyle.Teal;
            this.cb_issueConfirmedNotifications.UseSelectable = true;
            this.cb_issueConfirmedNotifications.CheckedChanged += new System.EventHandler(this.cb_issueConfirmedNotifications_CheckedChanged);
            // 
            // label11
            // 
            resources.ApplyResources(this.label11, "label11");
            this.label11.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.label11.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.label11.ForeColor = System.Drawing.Color.Black;
            this.label11.Name = "label11";
            // 
            // label13
            // 
            resources.ApplyResources(this.label13, "label13");
            this.label13.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.label13.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.label13.ForeColor = System.Drawing.Color.Black;
            this.label13.Name = "label13";
            // 
            // tb_destValidDays
            // 
            this.tb_destValidDays.CustomButton.Image = ((System.Drawing.Image)(resources.GetObject("resource.Image3")));
            this.tb_destValidDays.CustomButton.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("resource.ImeMode3")));
            this.tb_destValidDays.CustomButton.Location = ((System.Drawing.Point)(resources.GetObject("resource.Location3")));
            this.tb_destValidDays.CustomButton.Name = "";
            this.tb_destValidDays.CustomButton.Size = ((System.Drawing.Size)(resources.GetObject("resource.Size3")));
            this.tb_destValidDays.CustomButton.Style = MetroFramework.MetroColorStyle.Blue;
            this.tb_destValidDays.CustomButton.TabIndex = ((int)(resources.GetObject("resource.TabIndex3")));
            this.tb_destValidDays.CustomButton.UseSelectable = true;
            this.tb_destValidDays.CustomButton.Visible = ((bool)(resources.GetObject("resource.Visible3")));
            this.tb_destValidDays.ForeColor = System.Drawing.Color.DimGray;
            this.tb_destValidDays.Lines = new string[0];
            resources.ApplyResources(this.tb_destValidDays, "tb_destValidDays");
            this.tb_destValidDays.MaxLength = 32767;
            this.tb_destValidDays.Name = "tb_destValidDays";
            this.tb_destValidDays.PasswordChar = '\0';
            this.tb_destValidDays.ReadOnly = true;
            this.tb_destValidDays.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.tb_destValidDays.SelectedText = "";
            this.tb_destValidDays.SelectionLength = 0;
            this.tb_destValidDays.SelectionStart = 0;
            this.tb_destValidDays.ShortcutsEnabled = true;
            this.tb_destValidDays.Style = MetroFramework.MetroColorStyle.Teal;
            this.tb_destValidDays.UseSelectable = true;
            this.tb_destValidDays.WaterMarkColor = System.Drawing.Color.FromArgb(((int)(((byte)(109)))), ((int)(((byte)(109)))), ((int)(((byte)(109)))));
            this.tb_destValidDays.WaterMarkFont = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Pixel);
            this.tb_destValidDays.TextChanged += new System.EventHandler(this.TextChangedDestination);
            this.tb_destValidDays.Click += new System.EventHandler(this.metroTextBox5_Click);
            // 
            // dtp_toTime
            // 
            resources.ApplyResources(this.dtp_toTime, "dtp_toTime");
            this.dtp_toTime.Format = System.Windows.Forms.DateTimePickerFormat.Time;
            this.dtp_toTime.Name = "dtp_toTime";
            this.dtp_toTime.ShowUpDown = true;
            this.dtp_toTime.ValueChanged += new System.EventHandler(this.TextChangedDestination);
            // 
            // dtp_fromTime
            // 
            resources.ApplyResources(this.dtp_fromTime, "dtp_fromTime");
            this.dtp_fromTime.Format = System.Windows.Forms.DateTimePickerFormat.Time;
            this.dtp_fromTime.Name = "dtp_fromTime";
            this.dtp_fromTime.ShowUpDown = true;
            this.dtp_fromTime.ValueChanged += new System.EventHandler(this.TextChangedDestination);
            // 
            // label12
            // 
            resources.ApplyResources(this.label12, "label12");
            this.label12.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.label12.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.label12.ForeColor = System.Drawing.Color.Black;
            this.label12.Name = "label12";
            // 
            // label20
            // 
            resources.ApplyResources(this.label20, "label20");
            this.label20.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.label20.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.label20.ForeColor = System.Drawing.Color.Black;
            this.label20.Name = "label20";
            // 
            // tb_destName
            // 
            this.tb_destName.CustomButton.Image = ((System.Drawing.Image)(resources.GetObject("resource.Image4")));
            this.tb_destName.CustomButton.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("resource.ImeMode4")));
            this.tb_destName.CustomButton.Location = ((System.Drawing.Point)(resources.GetObject("resource.Location4")));
            this.tb_destName.CustomButton.Name = "";
            this.tb_destName.CustomButton.Size = ((System.Drawing.Size)(resources.GetObject("resource.Size4")));
            this.tb_destName.CustomButton.Style = MetroFramework.MetroColorStyle.Blue;
            this.tb_destName.CustomButton.TabIndex = ((int)(resources.GetObject("resource.TabIndex4")));
            this.tb_destName.CustomButton.UseSelectable = true;
            this.tb_destName.CustomButton.Visible = ((bool)(resources.GetObject("resource.Visible4")));
            this.tb_destName.ForeColor = System.Drawing.Color.DimGray;
            this.tb_destName.Lines = new string[0];
            resources.ApplyResources(this.tb_destName, "tb_destName");
            this.tb_destName.MaxLength = 32;
            this.tb_destName.Name = "tb_destName";
            this.tb_destName.PasswordChar = '\0';
            this.tb_destName.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.tb_destName.SelectedText = "";
            this.tb_destName.SelectionLength = 0;
            this.tb_destName.SelectionStart = 0;
            this.tb_destName.ShortcutsEnabled = true;
            this.tb_destName.Style = MetroFramework.MetroColorStyle.Teal;
            this.tb_destName.UseSelectable = true;
            this.tb_destName.WaterMarkColor = System.Drawing.Color.FromArgb(((int)(((byte)(109)))), ((int)(((byte)(109)))), ((int)(((byte)(109)))));
            this.tb_destName.WaterMarkFont = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Pixel);
            this.tb_destName.TextChanged += new System.EventHandler(this.TextChangedDestination);
            this.tb_destName.Leave += new System.EventHandler(this.tb_destName_Leave);
            // 
            // label10
            // 
            resources.ApplyResources(this.label10, "label10");
            this.label10.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.label10.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.label10.ForeColor = System.Drawing.Color.Black;
            this.label10.Name = "label10";
            // 
            // p_netNumber
            // 
            this.p_netNumber.Controls.Add(this.cb_globalBroadcast);
            this.p_netNumber.Controls.Add(this.tb_destNetNumber);
            this.p_netNumber.Controls.Add(this.label17);
            resources.ApplyResources(this.p_netNumber, "p_netNumber");
            this.p_netNumber.Name = "p_netNumber";
            // 
            // cb_globalBroadcast
            // 
            resources.ApplyResources(this.cb_globalBroadcast, "cb_globalBroadcast");
            this.cb_globalBroadcast.Name = "cb_globalBroadcast";
            this.cb_globalBroadcast.Style = MetroFramework.MetroColorStyle.Teal;
            this.cb_globalBroadcast.UseSelectable = true;
            this.cb_globalBroadcast.CheckedChanged += new System.EventHandler(this.cb_globalBroadcast_CheckedChanged);
            // 
            // tb_destNetNumber
            // 
            this.tb_destNetNumber.CustomButton.Image = ((System.Drawing.Image)(resources.GetObject("resource.Image5")));
            this.tb_destNetNumber.CustomButton.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("resource.ImeMode5")));
            this.tb_destNetNumber.CustomButton.Location = ((System.Drawing.Point)(resources.GetObject("resource.Location5")));
            this.tb_destNetNumber.CustomButton.Name = "";
            this.tb_destNetNumber.CustomButton.Size = ((System.Drawing.Size)(resources.GetObject("resource.Size5")));
            this.tb_destNetNumber.CustomButton.Style = MetroFramework.MetroColorStyle.Blue;
            this.tb_destNetNumber.CustomButton.TabIndex = ((int)(resources.GetObject("resource.TabIndex5")));
            this.tb_destNetNumber.CustomButton.UseSelectable = true;
            this.tb_destNetNumber.CustomButton.Visible = ((bool)(resources.GetObject("resource.Visible5")));
            this.tb_destNetNumber.ForeColor = System.Drawing.Color.DimGray;
            this.tb_destNetNumber.Lines = new string[0];
            resources.ApplyResources(this.tb_destNetNumber, "tb_destNetNumber");
            this.tb_destNetNumber.MaxLength = 32767;
            this.tb_destNetNumber.Name = "tb_destNetNumber";
            this.tb_destNetNumber.PasswordChar = '\0';
            this.tb_destNetNumber.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.tb_destNetNumber.SelectedText = "";
            this.tb_destNetNumber.SelectionLength = 0;
            this.tb_destNetNumber.SelectionStart = 0;
            this.tb_destNetNumber.ShortcutsEnabled = true;
            this.tb_destNetNumber.Style = MetroFramework.MetroColorStyle.Teal;
            this.tb_destNetNumber.UseSelectable = true;
            this.tb_destNetNumber.WaterMarkColor = System.Drawing.Color.FromArgb(((int)(((byte)(109)))), ((int)(((byte)(109)))), ((int)(((byte)(109)))));
            this.tb_destNetNumber.WaterMarkFont = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Pixel);
            this.tb_destNetNumber.TextChanged += new System.EventHandler(this.TextChangedDestination);
            this.tb_destNetNumber.Click += new System.EventHandler(this.tb_destNetNumber_Click);
            this.tb_destNetNumber.Validating += new System.ComponentModel.CancelEventHandler(this.tb_destNetNumber_Validating);
            // 
            // label17
            // 
            resources.ApplyResources(this.label17, "label17");
            this.label17.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.label17.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.label17.ForeColor = System.Drawing.Color.Black;
            this.label17.Name = "label17";
            // 
            // cb_destType
            // 
            this.cb_destType.BackColor = System.Drawing.Color.White;
            this.cb_destType.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.cb_destType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cb_destType.DropDownWidth = 134;
            resources.ApplyResources(this.cb_destType, "cb_destType");
            this.cb_destType.FormattingEnabled = true;
            this.cb_destType.Items.AddRange(new object[] {
            resources.GetString("cb_destType.Items"),
            resources.GetString("cb_destType.Items1"),
            resources.GetString("cb_destType.Items2"),
            resources.GetString("cb_destType.Items3")});
            this.cb_destType.Name = "cb_destType";
            this.cb_destType.SelectedIndexChanged += new System.EventHandler(this.cb_destType_SelectedIndexChanged);
            this.cb_destType.TextChanged += new System.EventHandler(this.TextChangedDestination);
            // 
            // label15
            // 
            resources.ApplyResources(this.label15, "label15");
            this.label15.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.label15.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.label15.ForeColor = System.Drawing.Color.Black;
            this.label15.Name = "label15";
            // 
            // tb_destTransitions
            // 
            this.tb_destTransitions.CustomButton.Image = ((System.Drawing.Image)(resources.GetObject("resource.Image6")));
            this.tb_destTransitions.CustomButton.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("resource.ImeMode6")));
            this.tb_destTransitions.CustomButton.Location = ((System.Drawing.Point)(resources.GetObject("resource.Location6")));
            this.tb_destTransitions.CustomButton.Name = "";
            this.tb_destTransitions.CustomButton.Size = ((System.Drawing.Size)(resources.GetObject("resource.Size6")));
            this.tb_destTransitions.CustomButton.Style = MetroFramework.MetroColorStyle.Blue;
            this.tb_destTransitions.CustomButton.TabIndex = ((int)(resources.GetObject("resource.TabIndex6")));
            this.tb_destTransitions.CustomButton.UseSelectable = true;
            this.tb_destTransitions.CustomButton.Visible = ((bool)(resources.GetObject("resource.Visible6")));
            this.tb_destTransitions.ForeColor = System.Drawing.Color.DimGray;
            this.tb_destTransitions.Lines = new string[0];
            resources.ApplyResources(this.tb_destTransitions, "tb_destTransitions");
            this.tb_destTransitions.MaxLength = 32767;
            this.tb_destTransitions.Name = "tb_destTransitions";
            this.tb_destTransitions.PasswordChar = '\0';
            this.tb_destTransitions.ReadOnly = true;
            this.tb_destTransitions.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.tb_destTransitions.SelectedText = "";
            this.tb_destTransitions.SelectionLength = 0;
            this.tb_destTransitions.SelectionStart = 0;
            this.tb_destTransitions.ShortcutsEnabled = true;
            this.tb_destTransitions.Style = MetroFramework.MetroColorStyle.Teal;
            this.tb_destTransitions.UseSelectable = true;
            this.tb_destTransitions.WaterMarkColor = System.Drawing.Color.FromArgb(((int)(((byte)(109)))), ((int)(((byte)(109)))), ((int)(((byte)(109)))));
            this.tb_destTransitions.WaterMarkFont = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Pixel);
            this.tb_destTransitions.TextChanged += new System.EventHandler(this.TextChangedDestination);
            this.tb_destTransitions.Click += new System.EventHandler(this.tb_destTransitions_Click);
            // 
            // b_addDestListItem
            // 
            resources.ApplyResources(this.b_addDestListItem, "b_addDestListItem");
            this.b_addDestListItem.Name = "b_addDestListItem";
            this.b_addDestListItem.UseSelectable = true;
            this.b_addDestListItem.Click += new System.EventHandler(this.b_addDestListItem_Click);
            // 
            // cb_ncAdvanced
            // 
            resources.ApplyResources(this.cb_ncAdvanced, "cb_ncAdvanced");
            this.cb_ncAdvanced.Name = "cb_ncAdvanced";
            this.cb_ncAdvanced.Style = MetroFramework.MetroColorStyle.Teal;
            this.cb_ncAdvanced.UseSelectable = true;
            this.cb_ncAdvanced.CheckedChanged += new System.EventHandler(this.cb_ncAdvanced_CheckedChanged);
            // 
            // p_ncAdvanced
            // 
            this.p_ncAdvanced.Controls.Add(this.nb_priority1);
            this.p_ncAdvanced.Controls.Add(this.lprior3);
            this.p_ncAdvanced.Controls.Add(this.lprior2);
            this.p_ncAdvanced.Controls.Add(this.nb_priority3);
            this.p_ncAdvanced.Controls.Add(this.nb_priority2);
            this.p_ncAdvanced.Controls.Add(this.lprior1);
            this.p_ncAdvanced.Controls.Add(this.cb_ncNormal);
            this.p_ncAdvanced.Controls.Add(this.cb_ncFault);
            this.p_ncAdvanced.Controls.Add(this.cb_ncOffNormal);
            this.p_ncAdvanced.Controls.Add(this.label2);
            this.p_ncAdvanced.Controls.Add(this.tb_ackRequired);
            resources.ApplyResources(this.p_ncAdvanced, "p_ncAdvanced");
            this.p_ncAdvanced.Name = "p_ncAdvanced";
            // 
            // nb_priority1
            // 
            resources.ApplyResources(this.nb_priority1, "nb_priority1");
            this.nb_priority1.Maximum = new decimal(new int[] {
            255,
            0,
            0,
            0});
            this.nb_priority1.Name = "nb_priority1";
            this.nb_priority1.ValueChanged += new System.EventHandler(this.ControlTextChanged);
            // 
            // lprior3
            // 
            resources.ApplyResources(this.lprior3, "lprior3");
            this.lprior3.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.lprior3.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.lprior3.ForeColor = System.Drawing.Color.Black;
            this.lprior3.Name = "lprior3";
            // 
            // lprior2
            // 
            resources.ApplyResources(this.lprior2, "lprior2");
            this.lprior2.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.lprior2.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.lprior2.ForeColor = System.Drawing.Color.Black;
            this.lprior2.Name = "lprior2";
            // 
            // nb_priority3
            // 
            resources.ApplyResources(this.nb_priority3, "nb_priority3");
            this.nb_priority3.Maximum = new decimal(new int[] {
            255,
            0,
            0,
            0});
            this.nb_priority3.Name = "nb_priority3";
            this.nb_priority3.ValueChanged += new System.EventHandler(this.ControlTextChanged);
            // 
            // nb_priority2
            // 
            resources.ApplyResources(this.nb_priority2, "nb_priority2");
            this.nb_priority2.Maximum = new decimal(new int[] {
            255,
            0,
            0,
            0});
            this.nb_priority2.Name = "nb_priority2";
            this.nb_priority2.ValueChanged += new System.EventHandler(this.ControlTextChanged);
            // 
            // lprior1
            // 
            resources.ApplyResources(this.lprior1, "lprior1");
            this.lprior1.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.lprior1.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.lprior1.ForeColor = System.Drawing.Color.Black;
            this.lprior1.Name = "lprior1";
            // 
            // cb_ncNormal
            // 
            resources.ApplyResources(this.cb_ncNormal, "cb_ncNormal");
            this.cb_ncNormal.Name = "cb_ncNormal";
            this.cb_ncNormal.Style = MetroFramework.MetroColorStyle.Teal;
            this.cb_ncNormal.UseSelectable = true;
            this.cb_ncNormal.CheckedChanged += new System.EventHandler(this.AckRequiredChanged);
            // 
            // cb_ncFault
            // 
            resources.ApplyResources(this.cb_ncFault, "cb_ncFault");
            this.cb_ncFault.Name = "cb_ncFault";
            this.cb_ncFault.Style = MetroFramework.MetroColorStyle.Teal;
            this.cb_ncFault.UseSelectable = true;
            this.cb_ncFault.CheckedChanged += new System.EventHandler(this.AckRequiredChanged);
            // 
            // cb_ncOffNormal
            // 
            resources.ApplyResources(this.cb_ncOffNormal, "cb_ncOffNormal");
            this.cb_ncOffNormal.Name = "cb_ncOffNormal";
            this.cb_ncOffNormal.Style = MetroFramework.MetroColorStyle.Teal;
            this.cb_ncOffNormal.UseSelectable = true;
            this.cb_ncOffNormal.CheckedChanged += new System.EventHandler(this.AckRequiredChanged);
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.label2.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.label2.ForeColor = System.Drawing.Color.Black;
            this.label2.Name = "label2";
            // 
            // tb_ackRequired
            // 
            this.tb_ackRequired.CustomButton.Image = ((System.Drawing.Image)(resources.GetObject("resource.Image7")));
            this.tb_ackRequired.CustomButton.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("resource.ImeMode7")));
            this.tb_ackRequired.CustomButton.Location = ((System.Drawing.Point)(resources.GetObject("resource.Location7")));
            this.tb_ackRequired.CustomButton.Name = "";
            this.tb_ackRequired.CustomButton.Size = ((System.Drawing.Size)(resources.GetObject("resource.Size7")));
            this.tb_ackRequired.CustomButton.Style = MetroFramework.MetroColorStyle.Blue;
            this.tb_ackRequired.CustomButton.TabIndex = ((int)(resources.GetObject("resource.TabIndex7")));
            this.tb_ackRequired.CustomButton.UseSelectable = true;
            this.tb_ackRequired.CustomButton.Visible = ((bool)(resources.GetObject("resource.Visible7")));
            this.tb_ackRequired.ForeColor = System.Drawing.Color.DimGray;
            this.tb_ackRequired.Lines = new string[0];
            resources.ApplyResources(this.tb_ackRequired, "tb_ackRequired");
            this.tb_ackRequired.MaxLength = 32767;
            this.tb_ackRequired.Name = "tb_ackRequired";
            this.tb_ackRequired.PasswordChar = '\0';
            this.tb_ackRequired.ReadOnly = true;
            this.tb_ackRequired.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.tb_ackRequired.SelectedText = "";
            this.tb_ackRequired.SelectionLength = 0;
            this.tb_ackRequired.SelectionStart = 0;
            this.tb_ackRequired.ShortcutsEnabled = true;
            this.tb_ackRequired.Style = MetroFramework.MetroColorStyle.Teal;
            this.tb_ackRequired.UseSelectable = true;
            this.tb_ackRequired.WaterMarkColor = System.Drawing.Color.FromArgb(((int)(((byte)(109)))), ((int)(((byte)(109)))), ((int)(((byte)(109)))));
            this.tb_ackRequired.WaterMarkFont = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Pixel);
            this.tb_ackRequired.TextChanged += new System.EventHandler(this.ControlTextChanged);
            this.tb_ackRequired.Click += new System.EventHandler(this.tb_pwd_Click);
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.label6.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.label6.ForeColor = System.Drawing.Color.Black;
            this.label6.Name = "label6";
            // 
            // b_removeDestListItem
            // 
            resources.ApplyResources(this.b_removeDestListItem, "b_removeDestListItem");
            this.b_removeDestListItem.Name = "b_removeDestListItem";
            this.b_removeDestListItem.UseSelectable = true;
            this.b_removeDestListItem.Click += new System.EventHandler(this.b_removeDestListItem_Click);
            // 
            // tb_NCName
            // 
            this.tb_NCName.CustomButton.Image = ((System.Drawing.Image)(resources.GetObject("resource.Image8")));
            this.tb_NCName.CustomButton.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("resource.ImeMode8")));
            this.tb_NCName.CustomButton.Location = ((System.Drawing.Point)(resources.GetObject("resource.Location8")));
            this.tb_NCName.CustomButton.Name = "";
            this.tb_NCName.CustomButton.Size = ((System.Drawing.Size)(resources.GetObject("resource.Size8")));
            this.tb_NCName.CustomButton.Style = MetroFramework.MetroColorStyle.Blue;
            this.tb_NCName.CustomButton.TabIndex = ((int)(resources.GetObject("resource.TabIndex8")));
            this.tb_NCName.CustomButton.UseSelectable = true;
            this.tb_NCName.CustomButton.Visible = ((bool)(resources.GetObject("resource.Visible8")));
            this.tb_NCName.ForeColor = System.Drawing.Color.DimGray;
            this.tb_NCName.Lines = new string[0];
            resources.ApplyResources(this.tb_NCName, "tb_NCName");
            this.tb_NCName.MaxLength = 32;
            this.tb_NCName.Name = "tb_NCName";
            this.tb_NCName.PasswordChar = '\0';
            this.tb_NCName.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.tb_NCName.SelectedText = "";
            this.tb_NCName.SelectionLength = 0;
            this.tb_NCName.SelectionStart = 0;
            this.tb_NCName.ShortcutsEnabled = true;
            this.tb_NCName.Style = MetroFramework.MetroColorStyle.Teal;
            this.tb_NCName.UseSelectable = true;
            this.tb_NCName.WaterMarkColor = System.Drawing.Color.FromArgb(((int)(((byte)(109)))), ((int)(((byte)(109)))), ((int)(((byte)(109)))));
            this.tb_NCName.WaterMarkFont = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Pixel);
            this.tb_NCName.TextChanged += new System.EventHandler(this.ControlTextChanged);
            this.tb_NCName.Leave += new System.EventHandler(this.tb_NCName_Leave);
            this.tb_NCName.Validating += new System.ComponentModel.CancelEventHandler(this.tb_NCName_Validating);
            // 
            // label7
            // 
            resources.ApplyResources(this.label7, "label7");
            this.label7.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.label7.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.label7.ForeColor = System.Drawing.Color.Black;
            this.label7.Name = "label7";
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.label5.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.label5.ForeColor = System.Drawing.Color.Black;
            this.label5.Name = "label5";
            // 
            // lb_destContained
            // 
            this.lb_destContained.AllowDrop = true;
            resources.ApplyResources(this.lb_destContained, "lb_destContained");
            this.lb_destContained.FormattingEnabled = true;
            this.lb_destContained.Name = "lb_destContained";
            this.lb_destContained.SelectedIndexChanged += new System.EventHandler(this.lb_destContained_SelectedIndexChanged);
            // 
            // b_cancel
            // 
            resources.ApplyResources(this.b_cancel, "b_cancel");
            this.b_cancel.Name = "b_cancel";
            this.b_cancel.UseSelectable = true;
            this.b_cancel.Click += new System.EventHandler(this.b_cancel_Click);
            // 
            // b_save
            // 
            resources.ApplyResources(this.b_save, "b_save");
            this.b_save.Name = "b_save";
            this.b_save.UseSelectable = true;
            this.b_save.Click += new System.EventHandler(this.b_save_Click);
            // 
            // b_removeNC
            // 
            resources.ApplyResources(this.b_removeNC, "b_removeNC");
            this.b_removeNC.Name = "b_removeNC";
            this.b_removeNC.UseSelectable = true;
            this.b_removeNC.Click += new System.EventHandler(this.b_removeNC_Click);
            // 
            // lb_ncList
            // 
            resources.ApplyResources(this.lb_ncList, "lb_ncList");
            this.lb_ncList.FormattingEnabled = true;
            this.lb_ncList.Name = "lb_ncList";
            this.lb_ncList.SelectedIndexChanged += new System.EventHandler(this.lb_nc_SelectedIndexChanged);
            // 
            // b_addNC
            // 
            resources.ApplyResources(this.b_addNC, "b_addNC");
            this.b_addNC.Name = "b_addNC";
            this.b_addNC.UseSelectable = true;
            this.b_addNC.Click += new System.EventHandler(this.b_Add_Click);
            // 
            // p_NCEmpty
            // 
            this.p_NCEmpty.BorderColor = System.Drawing.Color.Transparent;
            this.p_NCEmpty.Controls.Add(this.label35);
            resources.ApplyResources(this.p_NCEmpty, "p_NCEmpty");
            this.p_NCEmpty.Name = "p_NCEmpty";
            // 
            // label35
            // 
            resources.ApplyResources(this.label35, "label35");
            this.label35.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.label35.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.label35.ForeColor = System.Drawing.Color.DarkGray;
            this.label35.Name = "label35";
            // 
            // mc_ackRequired
            // 
            this.mc_ackRequired.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.mc_ackRequired.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmi_offNormal,
            this.tsmi_fault,
            this.tsmi_normal});
            this.mc_ackRequired.Name = "metroContextMenu1";
            resources.ApplyResources(this.mc_ackRequired, "mc_ackRequired");
            this.mc_ackRequired.Closing += new System.Windows.Forms.ToolStripDropDownClosingEventHandler(this.mc_ackRequired_Closing);
            this.mc_ackRequired.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.mc_ackRequired_ItemClicked);
            // 
            // tsmi_offNormal
            // 
            this.tsmi_offNormal.CheckOnClick = true;
            this.tsmi_offNormal.Name = "tsmi_offNormal";
            resources.ApplyResources(this.tsmi_offNormal, "tsmi_offNormal");
            // 
            // tsmi_fault
            // 
            this.tsmi_fault.CheckOnClick = true;
            this.tsmi_fault.Name = "tsmi_fault";
            resources.ApplyResources(this.tsmi_fault, "tsmi_fault");
            // 
            // tsmi_normal
            // 
            this.tsmi_normal.CheckOnClick = true;
            this.tsmi_normal.Name = "tsmi_normal";
            resources.ApplyResources(this.tsmi_normal, "tsmi_normal");
            // 
            // mc_validDays
            // 
            this.mc_validDays.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.mc_validDays.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmi_monday,
            this.tsmi_tuesday,
            this.tsmi_wednesday,
            this.tsmi_thursday,
            this.tsmi_friday,
            this.tsmi_saturday,
            this.tsmi_sunday});
            this.mc_validDays.Name = "metroContextMenu1";
            resources.ApplyResources(this.mc_validDays, "mc_validDays");
            this.mc_validDays.Closing += new System.Windows.Forms.ToolStripDropDownClosingEventHandler(this.mc_validDays_Closing);
            this.mc_validDays.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.mc_validDays_ItemClicked);
            // 
            // tsmi_monday
            // 
            this.tsmi_monday.CheckOnClick = true;
            this.tsmi_monday.Name = "tsmi_monday";
            resources.ApplyResources(this.tsmi_monday, "tsmi_monday");
            // 
            // tsmi_tuesday
            // 
            this.tsmi_tuesday.CheckOnClick = true;
            this.tsmi_tuesday.Name = "tsmi_tuesday";
            resources.ApplyResources(this.tsmi_tuesday, "tsmi_tuesday");
            // 
            // tsmi_wednesday
            // 
            this.tsmi_wednesday.CheckOnClick = true;
            this.tsmi_wednesday.Name = "tsmi_wednesday";
            resources.ApplyResources(this.tsmi_wednesday, "tsmi_wednesday");
            // 
            // tsmi_thursday
            // 
            this.tsmi_thursday.CheckOnClick = true;
            this.tsmi_thursday.Name = "tsmi_thursday";
            resources.ApplyResources(this.tsmi_thursday, "tsmi_thursday");
            // 
            // tsmi_friday
            // 
            this.tsmi_friday.CheckOnClick = true;
            this.tsmi_friday.Name = "tsmi_friday";
            resources.ApplyResources(this.tsmi_friday, "tsmi_friday");
            // 
            // tsmi_saturday
            // 
            this.tsmi_saturday.CheckOnClick = true;
            this.tsmi_saturday.Name = "tsmi_saturday";
            resources.ApplyResources(this.tsmi_saturday, "tsmi_saturday");
            // 
            // tsmi_sunday
            // 
            this.tsmi_sunday.CheckOnClick = true;
            this.tsmi_sunday.Name = "tsmi_sunday";
            resources.ApplyResources(this.tsmi_sunday, "tsmi_sunday");
            // 
            // mc_transitions
            // 
            this.mc_transitions.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.mc_transitions.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmi_transOffNormal,
            this.tsmi_transFault,
            this.tsmi_transNormal});
            this.mc_transitions.Name = "metroContextMenu1";
            resources.ApplyResources(this.mc_transitions, "mc_transitions");
            this.mc_transitions.Closing += new System.Windows.Forms.ToolStripDropDownClosingEventHandler(this.mc_transitions_Closing);
            this.mc_transitions.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.mc_transitions_ItemClicked);
            // 
            // tsmi_transOffNormal
            // 
            this.tsmi_transOffNormal.CheckOnClick = true;
            this.tsmi_transOffNormal.Name = "tsmi_transOffNormal";
            resources.ApplyResources(this.tsmi_transOffNormal, "tsmi_transOffNormal");
            // 
            // tsmi_transFault
            // 
            this.tsmi_transFault.CheckOnClick = true;
            this.tsmi_transFault.Name = "tsmi_transFault";
            resources.ApplyResources(this.tsmi_transFault, "tsmi_transFault");
            // 
            // tsmi_transNormal
            // 
            this.tsmi_transNormal.CheckOnClick = true;
            this.tsmi_transNormal.Name = "tsmi_transNormal";
            resources.ApplyResources(this.tsmi_transNormal, "tsmi_transNormal");
            // 
            // tt_nc
            // 
            this.tt_nc.StyleManager = null;
            // 
            // frmNC
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            resources.ApplyResources(this, "$this");
            this.ControlBox = false;
            this.Controls.Add(this.p_main);
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmNC";
            this.Resizable = false;
            this.ShadowType = MetroFramework.Forms.MetroFormShadowType.AeroShadow;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.Load += new System.EventHandler(this.frmNC_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.frmNC_KeyDown);

            this.p_main.ResumeLayout(false);
            this.p_main.PerformLayout();
            this.p_nc.ResumeLayout(false);
            this.p_nc.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nb_NCInstance)).EndInit();
            this.p_destination.ResumeLayout(false);
            this.p_destination.PerformLayout();
            this.p_otherAddress.ResumeLayout(false);
            this.p_otherAddress.PerformLayout();
            this.p_macAddress.ResumeLayout(false);
            this.p_macAddress.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nb_destMacAddress)).EndInit();
            this.p_ipPort.ResumeLayout(false);
            this.p_ipPort.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nb_destPort)).EndInit();
            this.p_device.ResumeLayout(false);
            this.p_device.PerformLayout();
            this.p_destAdvanced.ResumeLayout(false);
            this.p_destAdvanced.PerformLayout();
            this.p_netNumber.ResumeLayout(false);
            this.p_netNumber.PerformLayout();
            this.p_ncAdvanced.ResumeLayout(false);
            this.p_ncAdvanced.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nb_priority1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nb_priority3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nb_priority2)).EndInit();
            this.p_NCEmpty.ResumeLayout(false);
            this.p_NCEmpty.PerformLayout();
            this.mc_ackRequired.ResumeLayout(false);
            this.mc_validDays.ResumeLayout(false);
            this.mc_transitions.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

    }
}
