/*
 * Edits the filters and operations that carry a value between an internal and an external
 * conversion object, using one filter box per side, two shared operation boxes and a flow diagram
 * whose colour marks the active direction. A constructor stores the filter and operation template
 * lists and the two objects, and InitializeProtocolForms may embed a BACnet state-map panel. Load
 * then shows the type descriptors, greys or locks a flow according to the read/write mode, fills
 * the boxes and selects what the objects already hold. The operation labels' ForeColor and Enabled
 * flags act as shared state, read by the formula display, by both test buttons and by saving. Each
 * test button runs the typed value through the map, filters and operations in one direction and
 * writes the result into the opposite box. Save rebuilds each object's filter and operation id
 * lists from the boxes and sets saveResults, and callers then read InternalObject, ExternalObject
 * and MAPIndex.
 */
using QuameTix.Enums;
using QuameTix.JalvirixUtils;
using QuameTix.Properties;
using QuameTix.Protocols.BAC;
using QuameTix.Protocols.BAC.Internal;
using Resources = QuameTix.Properties.Resources;
using MetroFramework;
using MetroFramework.Forms;
using Microsoft.VisualBasic.PowerPacks;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;

namespace QuameTix
{
    /// <summary>
    /// Load reads _internalObject and _externalObject without null checks, so the form expects both
    /// conversion objects to be supplied, as the second and third constructors do.
    /// </summary>
    public class frmSelectConversion : MetroForm
    {
        protected internal System.ComponentModel.IContainer components = null;
        protected internal System.Windows.Forms.Panel p_conversion;
        protected internal System.Windows.Forms.Panel panel3;
        /// <summary>
        /// Both directions share the two operation boxes. The internal test applies operation 1
        /// then operation 2, and the external test applies them in the opposite order.
        /// </summary>
        private ComboBoxEx cb_Operation1;
        /// <summary>
        /// In each filter and operation box, item 0 is the "-" placeholder and item n stands for
        /// template n-1 in mFilters or mOperations.
        /// </summary>
        private ComboBoxEx cb_internalFilter;
        protected internal System.Windows.Forms.Panel panel1;
        protected internal System.Windows.Forms.Panel p_conversionFlow;
        protected internal System.Windows.Forms.Panel panel2;
        protected internal System.Windows.Forms.Panel panel4;
        private ComboBoxEx cb_Operation2;
        private ComboBoxEx cb_externalFilter;
        private Microsoft.VisualBasic.PowerPacks.ShapeContainer shapeContainer2;
        /// <summary>
        /// These line shapes draw the two flow diagrams. ChangeColorFlowLayout recolours each set,
        /// but only the label colours are ever compared afterwards.
        /// </summary>
        private Microsoft.VisualBasic.PowerPacks.LineShape lineInternal8;
        private Microsoft.VisualBasic.PowerPacks.LineShape lineInternal9;
        private Microsoft.VisualBasic.PowerPacks.LineShape lineExternal8;
        private Microsoft.VisualBasic.PowerPacks.LineShape lineExternal9;
        private Microsoft.VisualBasic.PowerPacks.LineShape lineExternal2;
        private Microsoft.VisualBasic.PowerPacks.LineShape lineExternal1;
        private Microsoft.VisualBasic.PowerPacks.LineShape lineInternal1;
        private Microsoft.VisualBasic.PowerPacks.LineShape lineInternal2;
        private Microsoft.VisualBasic.PowerPacks.LineShape lineInternal5;
        private Microsoft.VisualBasic.PowerPacks.LineShape lineExternal4;
        private Microsoft.VisualBasic.PowerPacks.LineShape lineExternal3;
        private Microsoft.VisualBasic.PowerPacks.LineShape lineExternal6;
        private Microsoft.VisualBasic.PowerPacks.LineShape lineExternal7;
        private Microsoft.VisualBasic.PowerPacks.LineShape lineInternal7;
        private Microsoft.VisualBasic.PowerPacks.LineShape lineInternal6;
        private Microsoft.VisualBasic.PowerPacks.LineShape lineInternal4;
        private Microsoft.VisualBasic.PowerPacks.LineShape lineInternal3;
        private Microsoft.VisualBasic.PowerPacks.LineShape lineExternal5;
        private Microsoft.VisualBasic.PowerPacks.LineShape lineExternal11;
        private Microsoft.VisualBasic.PowerPacks.LineShape lineInternal10;
        private Microsoft.VisualBasic.PowerPacks.LineShape lineExternal10;
        private Microsoft.VisualBasic.PowerPacks.LineShape lineInternal11;
        /// <summary>
        /// Clicking a protocol name link makes that side's flow the active one by turning it black
        /// and greying the other.
        /// </summary>
        protected internal System.Windows.Forms.LinkLabel l_internalName;
        protected internal System.Windows.Forms.LinkLabel l_externalName;
        private Microsoft.VisualBasic.PowerPacks.LineShape lineInternal12;
        private Microsoft.VisualBasic.PowerPacks.LineShape lineInternal13;
        private Microsoft.VisualBasic.PowerPacks.LineShape lineExternal12;
        private Microsoft.VisualBasic.PowerPacks.LineShape lineExternal13;
        protected internal System.Windows.Forms.Panel p_internalConversion;
        protected internal System.Windows.Forms.Panel p_externalConversion;
        private MetroFramework.Controls.MetroLabel l_externalDescriptor;
        private MetroFramework.Controls.MetroLabel l_internalDescriptor;
        private MetroFramework.Controls.MetroLabel l_filterInternal;
        private MetroFramework.Controls.MetroLabel l_filterExternal;
        /// <summary>
        /// Besides showing formulas, these operation labels hold state. Their ForeColor decides the
        /// direction, and their Enabled flag decides whether a side is tested and saved.
        /// </summary>
        private MetroFramework.Controls.MetroLabel l_intOp1;
        private MetroFramework.Controls.MetroLabel label20;
        private MetroFramework.Controls.MetroLabel label4;
        private MetroFramework.Controls.MetroLabel l_internalValue;
        private MetroFramework.Controls.MetroLabel l_externalValue;
        /// <summary>
        /// Each test box is input for its own check button and output for the other one. The text
        /// "Out of range" written here marks a failed run.
        /// </summary>
        private MetroFramework.Controls.MetroTextBox tb_inputTestExternal;
        private MetroFramework.Controls.MetroTextBox tb_inputTestInternal;
        private MetroFramework.Controls.MetroLabel l_externalType;
        private MetroFramework.Controls.MetroLabel l_internalType;
        private MetroFramework.Controls.MetroButton b_save;
        private MetroFramework.Controls.MetroButton b_cancel;
        private MetroFramework.Controls.MetroLabel l_extOp1;
        private MetroFramework.Controls.MetroLabel l_extOp2;
        private MetroFramework.Controls.MetroLabel l_intOp2;
        private MetroFramework.Controls.MetroButton b_checkExternal;
        private MetroFramework.Controls.MetroButton b_checkInternal;
        /// <summary>
        /// The caller reads this after the dialog closes. After Save, its filter and operation
        /// lists have been rebuilt from the boxes.
        /// </summary>
        public ConversionObject InternalObject
        {
            get
            {
                return _internalObject;
            }
        }
        public ConversionObject ExternalObject
        {
            get
            {
                return _externalObject;
            }
        }
        /// <summary>
        /// Holds the index given to the third constructor, or 0 with the others. It then follows
        /// the embedded panel's UpdateMAPValue events. -1 means no state-map entry is selected.
        /// </summary>
        public int MAPIndex
        {
            get
            {
                return _mapIndex;
            }
        }

        /// <summary>
        /// Leaves the conversion objects, protocols and map table at their defaults and does not
        /// call InitializeProtocolForms, so the name and value labels keep their designer text.
        /// Only this constructor reports the screen to JalvirixAnalytics.
        /// </summary>
        public frmSelectConversion(
            List<Conversion> filters,
            List<Conversion> operations)
        {
            // Resources
            Owner = Program.GetMainForm(null);
            // Local copies
            mFilters = filters;
            mOperations = operations;
            // Initializes
            InitializeComponent();
            JalvirixAnalytics.TrackScreen(Name);
        }

        /// <summary>
        /// With this constructor _mapTable stays null and _allowRemapping stays false. The BACnet
        /// map panel is therefore never added, and neither test touches the map.
        /// </summary>
        public frmSelectConversion(
            List<Conversion> filters,
            List<Conversion> operations,
            ConversionObject objectInternal,
            ConversionObject objectExternal,
            Internal_Protocol intProtocol,
            External_Protocol extProtocol)
        {
            // Resources
            Owner = Program.GetMainForm(null);
            // Local copies
            mFilters = filters;
            mOperations = operations;
            // Initializes
            InitializeComponent();
            // Import existing conversion
            _internalObject = objectInternal;
            _externalObject = objectExternal;
            _intProtocol = intProtocol;
            _extProtocol = extProtocol;
            // This has to run after InitializeComponent, because it adds to p_internalConversion
            // and writes the name labels, which exist only from then on.
            InitializeProtocolForms();
        }

        /// <summary>
        /// mapIndex is an index into multiStateMapping, with -1 meaning no entry. The tests read
        /// _mapTable[_mapIndex] only when the index is not -1.
        /// </summary>
        public frmSelectConversion(
            List<Conversion> filters,
            List<Conversion> operations,
            ConversionObject objectInternal,
            ConversionObject objectExternal,
            Internal_Protocol intProtocol,
            External_Protocol extProtocol,
            List<BACnetMAPState> multiStateMapping,
            int mapIndex,
            bool allowRemapping)
        {
            // Resources
            Owner = Program.GetMainForm(null);
            // Local copies
            mFilters = filters;
            mOperations = operations;
            // Initializes
            InitializeComponent();
            // Import existing conversion
            _internalObject = objectInternal;
            _externalObject = objectExternal;
            _intProtocol = intProtocol;
            _extProtocol = extProtocol;
            _mapTable = multiStateMapping;
            _mapIndex = mapIndex;
            _allowRemapping = allowRemapping;
            InitializeProtocolForms();
        }

        //global information
        private bool formModified = false;
        private List<Conversion> mFilters;
        private List<Conversion> mOperations;
        private Internal_Protocol _intProtocol;
        private External_Protocol _extProtocol;
        /// <summary>
        /// These objects are also exposed through InternalObject and ExternalObject.
        /// SaveObjectsConfiguration replaces their filter and operation lists.
        /// </summary>
        public ConversionObject _internalObject;
        public ConversionObject _externalObject;
        private List<BACnetMAPState> _mapTable;
        private bool _allowRemapping;
        private int _mapIndex;
        public bool saveResults = false;

        /// <summary>
        /// Initialize form adding corresponding protocol forms, descriptors
        /// and filling internal and external boxes.
        /// </summary>
        private void InitializeProtocolForms()
        {
            //Initialize protocol forms
            switch (_intProtocol)
            {
                // For every other internal protocol p_internalConversion stays empty, and the
                // tests have no map step.
                case Internal_Protocol.BACNET:
                    if (_allowRemapping)
                    {
                        // Only BACnet with remapping allowed gets the embedded state-map panel.
                        // Otherwise the tests skip the mapping step entirely.
                        frmInternalConversionPanel frmInternal = new frmInternalConversionPanel(_mapTable, _mapIndex);
                        // A Form can only be placed inside another control once TopLevel is false.
                        // Controls.Add throws ArgumentException for a top-level form.
                        frmInternal.TopLevel = false;
                        frmInternal.AutoScroll = true;
                        frmInternal.Dock = DockStyle.Fill;
                        // Through this handler _mapIndex follows the entry the user picks in the
                        // embedded panel, so the tests and MAPIndex use the current choice.
                        frmInternal.UpdateMAPValue += new EventHandler(UpdateMapValue);
                        p_internalConversion.Controls.Add(frmInternal);

                        // The panel is empty before this Add, so Controls[0] is the form just
                        // added.
                        p_internalConversion.Controls[0].Show();
                    }
                    break;
            }
            //Add Protocols
            l_internalName.Text = ProtocolUtils.GetProtocolName(_intProtocol);
            l_externalName.Text = ProtocolUtils.GetProtocolName(_extProtocol);

            l_internalValue.Text = ProtocolUtils.GetProtocolName(_intProtocol) + " Value";
            l_externalValue.Text = ProtocolUtils.GetProtocolName(_extProtocol) + " Value";
        }

        /// <summary>
        /// A non-null sender must be a boxed int, because the unboxing cast throws
        /// InvalidCastException for anything else.
        /// </summary>
        private void UpdateMapValue(object sender, EventArgs e)
        {
            if (sender != null)
            {
                // The embedded panel sends the chosen map index boxed as the sender, so a null
                // sender leaves the current index as it is.
                int mapIndex = (int)sender;
                _mapIndex = mapIndex;
            }
        }

        /// <summary>
        /// The order matters: the boxes must be filled before SelectValues sets indexes, and change
        /// events are wired afterwards so the initial selection does not mark the form modified.
        /// </summary>
        private void frmSelectConversion_Load(object sender, EventArgs e)
        {
            // Set tab order
            TabOrderManager tabOrderManager = new TabOrderManager(this);
            tabOrderManager.SetTabOrder();
            // Apply data type descriptions
            ApplyProtocolDescriptors();
            // Apply restriction operations
            ApplyOperationsRestrictions();
            // Fill filter and operations boxes
            FillConversionsBoxes();
            //Select existing operations and filters
            SelectValues();
            //Events declarations
            CommonUtils.EventsChangedOnForm(this, new EventHandler(InputControls_OnChange));
            //initial state
            formModified = false;
        }

        /// <summary>
        /// Apply BACNet type description
        /// </summary>
        private void ApplyProtocolDescriptors()
        {
            // For non-BACnet protocols the raw descriptor text is shown as it is. BACnet
            // descriptors are replaced below by a name from BacnetTypeEx.
            string intTypeDescriptor = _internalObject.typeDescriptor;
            string extTypeDescriptor = _externalObject.typeDescriptor;

            if(_intProtocol == Internal_Protocol.BACNET)
            {
                int internalBacnetType = -1;
                // A BACnet descriptor is expected as "<number>: text". Only a leading numeric part
                // is used to look up the type name; anything else falls back to the first known
                // type.
                if (_internalObject.typeDescriptor.Contains(":"))
                {
                    string typeString = _internalObject.typeDescriptor.Split(new string[] { ":" }, StringSplitOptions.RemoveEmptyEntries)[0].Trim();
                    // First() throws on an empty part. Split removes empty entries, but a
                    // descriptor of only ":" leaves no part at all, so [0] fails first.
                    if (char.IsNumber(typeString.First()))
                    {
                        // Only the first character is checked for a digit. For "12: text" the key
                        // is 12, but a part like "1a" passes the check and Convert.ToInt32 throws
                        // FormatException.
                        internalBacnetType = Convert.ToInt32(typeString);
                    }
                }

                if(internalBacnetType > -1)
                {
                    // An unknown type number gives no match, and FirstOrDefault on key/value pairs
                    // then returns a null Value, so the label goes blank.
                    intTypeDescriptor = new BacnetTypeEx().FirstOrDefault(o => (int)o.Key == internalBacnetType).Value;
                }
                else
                {
                    // With no numeric prefix, FirstOrDefault without a predicate takes whichever
                    // entry BacnetTypeEx enumerates first.
                    intTypeDescriptor = new BacnetTypeEx().FirstOrDefault().Value;
                }
            }

            // The external descriptor is parsed and looked up by the same rules as the internal
            // one.
            if(_extProtocol == External_Protocol.BACNET)
            {
                int externalBacnetType = -1;
                if (_externalObject.typeDescriptor.Contains(":"))
                {
                    string typeString = _externalObject.typeDescriptor.Split(new string[] { ":" }, StringSplitOptions.RemoveEmptyEntries)[0].Trim();
                    if (char.IsNumber(typeString.First()))
                    {
                        externalBacnetType = Convert.ToInt32(typeString);
                    }
                }

                if (externalBacnetType > -1)
                {
                    extTypeDescriptor = new BacnetTypeEx().FirstOrDefault(o => (int)o.Key == externalBacnetType).Value;
                }
                else
                {
                    extTypeDescriptor = new BacnetTypeEx().FirstOrDefault().Value;
                }
            }

            // The descriptor labels depend only on the protocol, while the type labels show the
            // per-object text worked out above.
            l_internalDescriptor.Text = JalvirixConversion.GetTypeDescriptor(_intProtocol); 
            l_internalType.Text = intTypeDescriptor;
            l_externalDescriptor.Text = JalvirixConversion.GetTypeDescriptor(_extProtocol); 
            l_externalType.Text = extTypeDescriptor;
        }

        /// <summary>
        /// Select existing filters and operations
        /// </summary>
        private void SelectValues()
        {
            // Each stored index is shifted up by one to skip the "-" entry; a missing filter or
            // operation comes back as -1 and selects the placeholder at 0.
            cb_internalFilter.SelectedIndex = GetFilterIndex(_internalObject.filterIDs, _externalObject.filterIDs, true)+1;
            cb_externalFilter.SelectedIndex = GetFilterIndex(_internalObject.filterIDs, _externalObject.filterIDs, false)+1;
            // For example, an internal operationIDs list holding indexes 4 and 1 selects combo
            // entries 5 and 2 in operation boxes 1 and 2.
            cb_Operation1.SelectedIndex = GetConversionIndex(_internalObject.operationIDs, _externalObject.operationIDs, 0)+1;
            cb_Operation2.SelectedIndex = GetConversionIndex(_internalObject.operationIDs, _externalObject.operationIDs, 1)+1;
        }

        /// <summary>
        /// Returns the ConversionIndex of the first filter that belongs to the requested box,
        /// searching the internal object's list before the external one, or -1 when none matches.
        /// For example, an internal list with {2, inverted} and getInternal false returns 2, so the
        /// external box shows entry 3.
        /// </summary>
        private int GetFilterIndex(List<ConversionId> internalFilters, List<ConversionId> externalFilters, bool getInternal)
        {
            if (getInternal)
            {
                // A non-inverted filter on the internal object or an inverted one on the external
                // object both belong to the internal box. This is the inverse of SaveFilters.
                foreach (var internalFilter in internalFilters)
                {
                    if (!internalFilter.IsInverted)
                        return internalFilter.ConversionIndex;
                }
                foreach (var externalFilter in externalFilters)
                {
                    if (externalFilter.IsInverted)
                        return externalFilter.ConversionIndex;
                }
            }
            else
            {
                // The external box takes an inverted filter from the internal object or a plain
                // one from the external object.
                foreach (var internalFilter in internalFilters)
                {
                    if (internalFilter.IsInverted)
                    {
                        return internalFilter.ConversionIndex;
                    }
                }
                foreach (var externalFilter in externalFilters)
                {
                    if (!externalFilter.IsInverted)
                    {
                        return externalFilter.ConversionIndex;
                    }
                }
            }

            return -1;
        }

        private int GetConversionIndex(List<ConversionId> internalOperations, List<ConversionId> externalOperations, int comboID)
        {
            // The internal object's list is read first. When only the external list is filled, it
            // was saved in reverse, so its first entry belongs to operation 2.
            if (internalOperations.Count > 0)
            {
                // For example, an internal list [3] gives 3 for box 0 and -1 for box 1. An
                // external-only list [5, 7] gives 5 for box 1 and 7 for box 0, which undoes the
                // reversed order of SaveOperations.
                if (comboID == 0)
                    return internalOperations[0].ConversionIndex;
                else if ((comboID == 1) && (internalOperations.Count > 1))
                    return internalOperations[1].ConversionIndex;
                else
                    return -1;
            }
            else if (externalOperations.Count > 0)
            {
                if (comboID == 1)
                    return externalOperations[0].ConversionIndex;
                else if ((comboID == 0) && (externalOperations.Count > 1))
                    return externalOperations[1].ConversionIndex;
                else
                    return -1;
            }

            return -1;
        }

        /// <summary>
        /// Disable some operations boxes depending on the readwrite mode
        /// </summary>
        private void ApplyOperationsRestrictions()
        {
            // Any rwMode other than these three cases leaves both flows as the designer drew them,
            // enabled and black.
            switch (_internalObject.rwMode)
            {
                case ConvReadWrite.READ:
                    ChangeColorFlowLayout(true, Color.Gray);
                    // Read-only objects have no internal-to-external test path, so it is greyed
                    // and its controls locked. Write-only objects lock the other side the same
                    // way.
                    DisableFlowLayout(true);
                    break;
                case ConvReadWrite.WRITE:
                    ChangeColorFlowLayout(false, Color.Gray);
                    DisableFlowLayout(false);
                    break;
                // This case changes colour only. Nothing is disabled, so the name links stay
                // usable and the user can swap the active direction.
                case ConvReadWrite.READWRITE:
                    // In read-write mode the internal flow is greyed when the external object
                    // holds a non-inverted operation, because that object then owns the forward
                    // direction.
                    if(_externalObject.operationIDs.Count > 0 && !_externalObject.operationIDs[0].IsInverted)
                        ChangeColorFlowLayout(true, Color.Gray);
                    else
                        ChangeColorFlowLayout(false, Color.Gray);
                    break;
            }
        }

        /// <summary>
        /// The shared combo boxes are not touched here. Disabling still matters for saving:
        /// SaveObjectsConfiguration reads l_intOp1.Enabled and l_extOp2.Enabled, so a locked side
        /// is saved with empty filter and operation lists.
        /// </summary>
        private void DisableFlowLayout(bool flowInternal)
        {
            if (flowInternal)
            {
                l_intOp1.Enabled = false;
                l_intOp2.Enabled = false;
                b_checkInternal.Enabled = false;
                tb_inputTestInternal.ReadOnly = true;
            }
            else
            {
                l_extOp1.Enabled = false;
                l_extOp2.Enabled = false;
                b_checkExternal.Enabled = false;
                tb_inputTestExternal.ReadOnly = true;
            }
            // Both protocol name links are disabled once either side is locked, so the user cannot
            // switch direction back onto the locked flow.
            l_internalName.Enabled = false;
            l_externalName.Enabled = false;
        }

        /// <summary>
        /// Black marks the active direction and any other colour marks the inverted one, as read by
        /// PrintOperationInLabel, SaveObjectsConfiguration and both tests. Only the operation
        /// labels' ForeColor is compared, so the line colours are display only.
        /// </summary>
        private void ChangeColorFlowLayout(bool flowInternal, Color destColor)
        {
            if (flowInternal)
            {
                lineInternal1.BorderColor = destColor;
                lineInternal2.BorderColor = destColor;
                lineInternal3.BorderColor = destColor;
                lineInternal4.BorderColor = destColor;
                lineInternal5.BorderColor = destColor;
                lineInternal6.BorderColor = destColor;
                lineInternal7.BorderColor = destColor;
                lineInternal8.BorderColor = destColor;
                lineInternal9.BorderColor = destColor;
                lineInternal10.BorderColor = destColor;
                lineInternal10.BorderColor = destColor;
                lineInternal11.BorderColor = destColor;
                lineInternal12.BorderColor = destColor;
                lineInternal13.BorderColor = destColor;
                l_intOp1.ForeColor = destColor;
                l_intOp2.ForeColor = destColor;
            }
            else
            {
                lineExternal1.BorderColor = destColor;
                lineExternal2.BorderColor = destColor;
                lineExternal3.BorderColor = destColor;
                lineExternal4.BorderColor = destColor;
                lineExternal5.BorderColor = destColor;
                lineExternal6.BorderColor = destColor;
                lineExternal7.BorderColor = destColor;
                lineExternal8.BorderColor = destColor;
                lineExternal9.BorderColor = destColor;
                lineExternal10.BorderColor = destColor;
                lineExternal11.BorderColor = destColor;
                lineExternal12.BorderColor = destColor;
                lineExternal13.BorderColor = destColor;
                l_extOp1.ForeColor = destColor;
                l_extOp2.ForeColor = destColor;
            }
        }

        /// <summary>
        /// Fill boxes of filters and operations with the existing conversions templates
        /// </summary>
        private void FillConversionsBoxes()
        {
            //filter boxes
            cb_internalFilter.Items.Clear();
            cb_externalFilter.Items.Clear();
            cb_internalFilter.Items.Add("-");
            cb_externalFilter.Items.Add("-");
            foreach (Conversion filter in mFilters)
            {
                cb_internalFilter.Items.Add(filter.Description);
                cb_externalFilter.Items.Add(filter.Description);
            }
            //operation boxes
            cb_Operation1.Items.Clear();
            cb_Operation2.Items.Clear();
            cb_Operation1.Items.Add("-");
            cb_Operation2.Items.Add("-");
            foreach (Conversion operation in mOperations)
            {
                cb_Operation1.Items.Add(operation.Description);
                cb_Operation2.Items.Add(operation.Description);
            }
        }

        private void InputControls_OnChange(object sender, EventArgs e)
        {
            formModified = true;
        }

        /// <summary>
        /// Closes without touching the conversion objects or saveResults, so all choices made in
        /// the dialog are dropped. The Escape handler also calls it directly with null arguments.
        /// </summary>
        private void b_cancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void frmSelectConversion_KeyDown(object sender, KeyEventArgs e)
        {
            // Escape only counts with no modifier keys held. KeyPreview on the form sends it here
            // before the focused control sees it.
            if (e.KeyCode == Keys.Escape && e.Modifiers == Keys.None)
            {
                // An unchanged form closes at once. A changed one asks first and stays open if the
                // user picks Cancel.
                if (formModified)
                {
                    if (MetroMessageBox.Show(TopLevelControl,
                        Properties.Resources.message_closeForm,
                        "", MessageBoxButtons.OKCancel,
                        MessageBoxIcon.Asterisk) == DialogResult.OK)
                    {
                        b_cancel_Click(null, null);
                    }
                }
                else
                {
                    b_cancel_Click(null, null);
                }
            }
        }

        private void b_save_Click(object sender, EventArgs e)
        {
            SaveObjectsConfiguration();
            // Callers read saveResults to tell Save from Cancel. Only Save sets it, and both paths
            // close the form.
            saveResults = true;
            this.Close();
        }

        /// <summary>
        /// Each object is rebuilt from the same four combo boxes: its own side's filter stored
        /// plain, the other side's filter stored inverted, and both operations flagged with the
        /// direction the labels currently show.
        /// </summary>
        private void SaveObjectsConfiguration()
        {
            //internal object
            ConversionObject internalObject = _internalObject;
            internalObject.filterIDs = SaveFilters(true, l_intOp1.Enabled);
            // Inversion is read from the label colour the user chose with the protocol name links,
            // so the saved direction matches what the test buttons last used.
            internalObject.operationIDs = SaveOperations(true, l_intOp1.ForeColor != Color.Black, l_intOp1.Enabled);
            _internalObject = internalObject;

            //external object
            ConversionObject externalObject = _externalObject;
            // The external side is gated on l_extOp2.Enabled while the internal side uses
            // l_intOp1; DisableFlowLayout always changes both labels of one side together, so
            // either label gives the same result.
            externalObject.filterIDs = SaveFilters(false, l_extOp2.Enabled);
            // For example, in read-write mode with the internal flow black, internal filter entry
            // 2, external filter "-", operation 1 on entry 3 and operation 2 on "-": the internal
            // object gets filters [{1, plain}] and operations [{2, not inverted}], and the
            // external object gets filters [{1, inverted}] and operations [{2, inverted}].
            externalObject.operationIDs = SaveOperations(false, l_extOp2.ForeColor != Color.Black, l_extOp2.Enabled);
            _externalObject = externalObject;
        }

        /// <summary>
        /// Placeholder selections (index 0) are skipped, so the list holds zero to two ids. A
        /// disabled side always gets an empty list.
        /// </summary>
        private List<ConversionId> SaveOperations(bool isInternal, bool isInverted, bool objectEnabled)
        {
            List<ConversionId> operationIds = new List<ConversionId>();

            if (objectEnabled)
            {
                if (isInternal)
                {
                    if (!isInverted)
                    {
                        if (cb_Operation1.SelectedIndex != 0)
                            operationIds.Add(SaveOperationID(cb_Operation1.SelectedIndex, false));
                        if (cb_Operation2.SelectedIndex != 0)
                            operationIds.Add(SaveOperationID(cb_Operation2.SelectedIndex, false));
                    }
                    else
                    {
                        if (cb_Operation1.SelectedIndex != 0)
                            operationIds.Add(SaveOperationID(cb_Operation1.SelectedIndex, true));
                        if (cb_Operation2.SelectedIndex != 0)
                            operationIds.Add(SaveOperationID(cb_Operation2.SelectedIndex, true));
                    }
                }
                else
                {
                    if (!isInverted)
                    {
                        // For the external object the operations are stored in reverse, operation
                        // 2 first, matching the order the external test applies them.
                        if (cb_Operation2.SelectedIndex != 0)
                            operationIds.Add(SaveOperationID(cb_Operation2.SelectedIndex, false));
                        if (cb_Operation1.SelectedIndex != 0)
                            operationIds.Add(SaveOperationID(cb_Operation1.SelectedIndex, false));
                    }
                    else
                    {
                        if (cb_Operation2.SelectedIndex != 0)
                            operationIds.Add(SaveOperationID(cb_Operation2.SelectedIndex, true));
                        if (cb_Operation1.SelectedIndex != 0)
                            operationIds.Add(SaveOperationID(cb_Operation1.SelectedIndex, true));
                    }
                }
            }

            return operationIds;
        }

        /// <summary>
        /// Returns up to two ids, this side's own filter first. For example, internal entry 2 and
        /// external entry 4 give the internal object [{1, plain}, {3, inverted}] and the external
        /// object [{3, plain}, {1, inverted}].
        /// </summary>
        private List<ConversionId> SaveFilters(bool isInternal, bool objectEnabled)
        {
            List<ConversionId> filterIds = new List<ConversionId>();

            if (objectEnabled)
            {
                if (isInternal)
                {
                    if (cb_internalFilter.SelectedIndex != 0)
                        filterIds.Add(SaveFilterID(cb_internalFilter.SelectedIndex, false));
                    // The opposite side's filter is stored on this object marked inverted;
                    // GetFilterIndex relies on this flag to put each filter back in the right box
                    // when the dialog reopens.
                    if (cb_externalFilter.SelectedIndex != 0)
                        filterIds.Add(SaveFilterID(cb_externalFilter.SelectedIndex, true));
                }
                else
                {
                    if (cb_externalFilter.SelectedIndex != 0)
                        filterIds.Add(SaveFilterID(cb_externalFilter.SelectedIndex, false));
                    if (cb_internalFilter.SelectedIndex != 0)
                        filterIds.Add(SaveFilterID(cb_internalFilter.SelectedIndex, true));
                }
            }

            return filterIds;
        }

        /// <summary>
        /// With selectedIndex 0 the id stays exactly as new ConversionId() made it. The callers in
        /// this form check for 0 before calling.
        /// </summary>
        private ConversionId SaveFilterID(int selectedIndex, bool isInverted)
        {
            ConversionId conversionId = new ConversionId();

            if (selectedIndex != 0)
            {
                // Combo entry 0 is the "-" placeholder, so the list index is one less. For
                // example, entry 3 stores index 2. The short cast limits this to 32767 templates.
                conversionId.ConversionIndex = (short)(selectedIndex - 1);
                conversionId.IsInverted = isInverted;
            }

            return conversionId;
        }

        /// <summary>
        /// Uses the same index mapping as SaveFilterID, applied to operation templates.
        /// </summary>
        private ConversionId SaveOperationID(int selectedIndex, bool inverted)
        {
            ConversionId conversionId = new ConversionId();

            if (selectedIndex != 0)
            {
                conversionId.ConversionIndex = (short)(selectedIndex - 1);
                conversionId.IsInverted = inverted;
            }

            return conversionId;
        }

        /// <summary>
        /// This also fires while SelectValues sets the index during Load, so the filter label is
        /// filled before the user changes anything.
        /// </summary>
        private void cb_internalFilter_SelectedIndexChanged(object sender, EventArgs e)
        {
            PrintFilterInLabel(cb_internalFilter.SelectedIndex, l_filterInternal);
        }

        /// <summary>
        /// For example, a filter with Param1 2, Param2 3 and Param3 10 shows "&gt; 10 (LF)".
        /// </summary>
        private void PrintFilterInLabel(int selectedIndex, Label label)
        {
            if (selectedIndex == 0)
            {
                label.Text = "-";
            }
            else
            {
                // Combo entry 0 is the "-" placeholder, so filter templates start at combo index
                // 1.
                Conversion filter = mFilters[selectedIndex - 1];
                label.Text = GetFilterFormula(filter) + " (" + GetFilterType(filter) + ")";
            }
        }

        /// <summary>
        /// An explicit (int) cast of a fractional value truncates toward zero, unlike the rounding
        /// Convert.ToInt32 does in GetLogicalFormula.
        /// </summary>
        private string GetFilterType(Conversion filter)
        {
            // Param1 selects the filter kind shown in brackets after the formula; unknown values
            // show "-".
            switch ((int)filter.Param1)
            {
                case 0:
                    return "CMP";
                case 1:
                    return "NLF";
                case 2:
                    return "LF";
                default:
                    return "-";
            }
        }

        /// <summary>
        /// For example, Param2 4 with Param3 2 and Param4 8 gives "2≤ x ≤8", and Param2 5 with the
        /// same bounds gives "x &lt; 2 or x &gt; 8".
        /// </summary>
        private string GetFilterFormula(Conversion filter)
        {
            // Param2 selects the comparison, Param3 and Param4 hold its bounds. The "<" case shows
            // Param4 while the others show Param3.
            switch ((int)filter.Param2)
            {
                case 0:
                    return "= " +  filter.Param3;
                case 1:
                    return "!= " + filter.Param3;
                case 2:
                    return "< " + filter.Param4;
                case 3:
                    return "> " + filter.Param3;
                case 4:
                    return filter.Param3 + "≤ x ≤" + filter.Param4;
                case 5:
                    return "x < " + filter.Param3 + " or x > " + filter.Param4;
                default:
                    return "-";
            }
        }

        private void cb_externalFilter_SelectedIndexChanged(object sender, EventArgs e)
        {
            PrintFilterInLabel(cb_externalFilter.SelectedIndex, l_filterExternal);
        }

        /// <summary>
        /// Box 1 writes to the first row of labels on both sides, and box 2 writes to the second
        /// row.
        /// </summary>
        private void cb_intOperation1_SelectedIndexChanged(object sender, EventArgs e)
        {
            PrintOperationInLabel(cb_Operation1.SelectedIndex, l_intOp1, l_extOp1);
        }

        private void PrintOperationInLabel(int selectedIndex, Label labelInternal, Label labelExternal)
        {
            if (selectedIndex == 0)
            {
                labelInternal.Text = "-";
                labelExternal.Text = "-";
            }
            else
            {
                // For example, a SCALE template 0...100 -> 4...20 with the internal side black
                // shows "0...100 -> 4...20" internally and "4...20 -> 0...100" externally. Only
                // the internal label's colour is read, and a disabled passive label keeps its old
                // text.
                Conversion operation = mOperations[selectedIndex - 1];
                // A black internal label marks the forward direction: the active side shows the
                // formula as written and the other side shows its inverse, but only if that label
                // is enabled.
                if (labelInternal.ForeColor == Color.Black)
                {
                    labelInternal.Text = GetOperationFormula(operation, false);

                    if (labelExternal.Enabled)
                        labelExternal.Text = GetOperationFormula(operation, true);
                }
                else
                {
                    labelExternal.Text = GetOperationFormula(operation, false);

                    if (labelInternal.Enabled)
                        labelInternal.Text = GetOperationFormula(operation, true);
                }
            }
        }

        /// <summary>
        /// Only SCALE, ARITH and LOGICAL templates have a text form. Every other type shows "-".
        /// </summary>
        private string GetOperationFormula(Conversion operation, bool inverted = false)
        {
            switch (operation.Type)
            {
                case ConversionType.SCALE:
                    if (!inverted)
                        return operation.Param1 + "..." + operation.Param2 + " -> " + operation.Param3 + "..." + operation.Param4;
                    else
                        return operation.Param3 + "..." + operation.Param4 + " -> " + operation.Param1 + "..." + operation.Param2;
                case ConversionType.ARITH:
                    return GetSimplifiedArithmetic(operation, inverted);
                case ConversionType.LOGICAL:
                    return GetLogicalFormula(operation, inverted);
                default:
                    return "-";
            }
        }

        private string GetSimplifiedArithmetic(Conversion operation, bool inverted)
        {
            string result;
            string part1, part2;

            // For example, Param1 2, Param2 3 and Param3 5 display forward as "y = x * 3 * 10 ^ 2
            // + 5". A zero Param2 shows just the constant, for example "y = 5".
            if (!inverted)
            {
                //y = x * param2 + param3 * 10^param1
                if (operation.Param2 == 0)
                    return "y = " + operation.Param3;
                result = "y = x";
                if (operation.Param2 == 0 && operation.Param1 == 0 && operation.Param3 == 0)
                    return "y = 0";
                if (operation.Param2 != 0)
                    result += " * " + operation.Param2;
                if (operation.Param1 != 0)
                    result += " * 10 ^ " + operation.Param1;
                if (operation.Param3 != 0)
                    result += " + " + operation.Param3;

                return result;
            }
            else
            {
                //y = (x / (param2 * 10^param1) - param3
                if (operation.Param2 == 0)
                    return "y = 0";
                // With the same Param1 2, Param2 3 and Param3 5, the inverse displays as "y = x -
                // 5 / ( 3 * 10 ^ 2 )".
                part1 = "y = x";
                part2 = "";
                if (operation.Param3 != 0)
                    part1 += " - " + operation.Param3;
                // A factor of exactly 1 is left out. With Param2 1 and Param1 3, the divisor shows
                // as "( 10 ^ 3 )", and with Param1 0 no divisor appears at all.
                if (operation.Param2 != 1)
                {
                    part2 += "( " + operation.Param2;
                    if (operation.Param1 != 0)
                        part2 += " * 10 ^ " + operation.Param1 + " )";
                    else
                        part2 += " )";
                }
                else if(operation.Param2 == 1 && operation.Param1 != 0)
                {
                    part2 += "( 10 ^ " + operation.Param1 + " )";
                }

                if (part2 != "")
                    return part1 + " / " + part2;
                else
                    return part1;
            }
        }

        /// <summary>
        /// Each mask that is set adds one line ending in a newline, and all-zero masks give an
        /// empty string. For example, mask 5 shows forward as "OR: 101". Inverted, ~5 is negative
        /// and Convert.ToString prints its 32-bit two's complement, which is 28 ones followed by
        /// 1010.
        /// </summary>
        private string GetLogicalFormula(Conversion operation, bool inverted)
        {
            // Convert.ToInt32 rounds to the nearest integer, so fractional masks are rounded
            // before they are shown in binary.
            int param1 = Convert.ToInt32(operation.Param1);
            int param2 = Convert.ToInt32(operation.Param2);
            int param3 = Convert.ToInt32(operation.Param3);
            string result = "";

            if (!inverted)
            {
                if (operation.Param1 != 0)
                    result += "OR: " + Convert.ToString(param1, 2) + Environment.NewLine;
                if (operation.Param2 != 0)
                    result += "AND: " + Convert.ToString(param2, 2) + Environment.NewLine;
                if (operation.Param3 != 0)
                    result += "XOR: " + Convert.ToString(param3, 2) + Environment.NewLine;
            }
            else
            {
                if (operation.Param1 != 0)
                    result += "OR:   " + Convert.ToString(~param1, 2) + Environment.NewLine;
                if (operation.Param2 != 0)
                    result += "AND: " + Convert.ToString(~param2, 2) + Environment.NewLine;
                if (operation.Param3 != 0)
                    result += "XOR:  " + Convert.ToString(~param3, 2) + Environment.NewLine;
            }

            return result;
        }

        private void cb_intOperation2_SelectedIndexChanged(object sender, EventArgs e)
        {
            PrintOperationInLabel(cb_Operation2.SelectedIndex, l_intOp2, l_extOp2);
        }

        /// <summary>
        /// The handlers ignore their arguments, so an empty string and a new EventArgs are passed.
        /// After this click the internal test runs the operations forward and the external test
        /// runs them inverted, and the external link does the opposite.
        /// </summary>
        private void l_internalName_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            ChangeColorFlowLayout(true, Color.Black);
            ChangeColorFlowLayout(false, Color.Gray);
            // After the direction changes, both operation labels are redrawn so the forward and
            // inverse formulas swap sides.
            cb_intOperation1_SelectedIndexChanged("", new EventArgs());
            cb_intOperation2_SelectedIndexChanged("", new EventArgs());
        }

        private void l_externalName_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            ChangeColorFlowLayout(true, Color.Gray);
            ChangeColorFlowLayout(false, Color.Black);
            cb_intOperation1_SelectedIndexChanged("", new EventArgs());
            cb_intOperation2_SelectedIndexChanged("", new EventArgs());
        }

        private void b_checkInternal_Click(object sender, EventArgs e)
        {
            // The failure marker is left in the box by the other direction's test; running on it
            // would fail the parse, so the click is ignored until a number is entered.
            if (tb_inputTestInternal.Text == "Out of range")
                return;
            // An empty box is tested as 0, and the "0" is written back into the box.
            if (tb_inputTestInternal.Text == "")
                tb_inputTestInternal.Text = "0";

            Conversion conv;
            // Commas become dots and parsing is invariant, so "1,5" and "1.5" both test as 1.5.
            // Text that is still not numeric throws here, outside the try block.
            decimal result = decimal.Parse(tb_inputTestInternal.Text.Replace(",", "."), CultureInfo.InvariantCulture);
            bool resultOK = true;
            try
            {
                // Direction comes from label colour: black operation labels mean the
                // internal-to-external flow is active, any other colour means the operations run
                // inverted.
                bool inverted = l_intOp1.ForeColor != Color.Black;
                // The map step runs only when the embedded panel exists, under the same condition
                // InitializeProtocolForms uses to add it.
                if (_intProtocol == Internal_Protocol.BACNET && _allowRemapping)
                {
                    if (_mapIndex != -1)
                    {
                        BACnetMAPState mapState = new BACnetMAPState(_mapTable[_mapIndex]);
                        result = JalvirixMath.ApplyMAP(result, mapState, ref resultOK);
                    }
                    else
                    {
                        // With no state-map entry selected, the state is shifted down by one
                        // before filtering; the external test adds the same 1 back at the end, so
                        // 3 tests as 2.00.
                        result = result - 1;
                    }

                }
                if (cb_internalFilter.SelectedIndex > 0)
                {
                    conv = mFilters[cb_internalFilter.SelectedIndex - 1];
                    result = JalvirixMath.ApplyFilter(result, conv.Param1, conv.Param2, conv.Param3, conv.Param4, ref resultOK);
                }
                // The non-short-circuit & still reads resultOK, so once a filter or operation
                // rejects the value no later step runs and the result shows "Out of range".
                if (cb_Operation1.SelectedIndex > 0 & resultOK)
                {
                    conv = mOperations[cb_Operation1.SelectedIndex - 1];
                    result = JalvirixMath.ApplyOperation(result, conv, ref resultOK, inverted);
                }
                if (cb_Operation2.SelectedIndex > 0 & resultOK)
                {
                    conv = mOperations[cb_Operation2.SelectedIndex - 1];
                    result = JalvirixMath.ApplyOperation(result, conv, ref resultOK, inverted);
                }
                if (cb_externalFilter.SelectedIndex > 0 & resultOK)
                {
                    conv = mFilters[cb_externalFilter.SelectedIndex - 1];
                    result = JalvirixMath.ApplyFilter(result, conv.Param1, conv.Param2, conv.Param3, conv.Param4, ref resultOK);
                }
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError(ex);
                resultOK = false;
            }

            // Results are written with two decimals and a dot, so 1.5 shows as "1.50". The reverse
            // test parses invariantly, so it can read this text back.
            if (resultOK)
                tb_inputTestExternal.Text = result.ToString("0.00", CultureInfo.InvariantCulture);
            else
                tb_inputTestExternal.Text = "Out of range";
        }

        private void b_checkExternal_Click(object sender, EventArgs e)
        {
            if (tb_inputTestExternal.Text == "Out of range")
                return;
            if (tb_inputTestExternal.Text == "")
                tb_inputTestExternal.Text = "0";

            decimal result = decimal.Parse(tb_inputTestExternal.Text.Replace(",", "."), CultureInfo.InvariantCulture);
            Conversion conv;
            bool resultOK = true;
            try
            {
                // This path runs the same steps as the internal test in reverse order: external
                // filter, operation 2, operation 1, internal filter, then the state map inverted.
                bool inverted = l_extOp1.ForeColor != Color.Black;
                if (cb_externalFilter.SelectedIndex > 0)
                {
                    conv = mFilters[cb_externalFilter.SelectedIndex - 1];
                    result = JalvirixMath.ApplyFilter(result, conv.Param1, conv.Param2, conv.Param3, conv.Param4, ref resultOK);
                }
                if (cb_Operation2.SelectedIndex > 0 & resultOK)
                {
                    conv = mOperations[cb_Operation2.SelectedIndex - 1];
                    result = JalvirixMath.ApplyOperation(result, conv, ref resultOK, inverted);
                }
                if (cb_Operation1.SelectedIndex > 0 & resultOK)
                {
                    conv = mOperations[cb_Operation1.SelectedIndex - 1];
                    result = JalvirixMath.ApplyOperation(result, conv, ref resultOK, inverted);
                }
                if (cb_internalFilter.SelectedIndex > 0 & resultOK)
                {
                    conv = mFilters[cb_internalFilter.SelectedIndex - 1];
                    result = JalvirixMath.ApplyFilter(result, conv.Param1, conv.Param2, conv.Param3, conv.Param4, ref resultOK);
                }
                // The map step comes last here, after the internal filter. ApplyMAPInverted is the
                // counterpart of the ApplyMAP call that comes first in the internal test.
                if (_intProtocol == Internal_Protocol.BACNET && _allowRemapping)
                {
                    if (_mapIndex != -1)
                    {
                        BACnetMAPState mapState = new BACnetMAPState(_mapTable[_mapIndex]);
                        result = JalvirixMath.ApplyMAPInverted(result, mapState, ref resultOK);
                    }
                    else
                    {
                        // Mirror of the internal test: with no state-map entry selected, one is
                        // added back after all steps, so an external 2 tests as 3.00.
                        result = result + 1;
                    }
                }
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError(ex);
                resultOK = false;
            }

            // The result overwrites whatever the user had typed into the internal box.
            if (resultOK)
                tb_inputTestInternal.Text = result.ToString("0.00", CultureInfo.InvariantCulture);
            else
                tb_inputTestInternal.Text = "Out of range";
        }

        /// <summary>
        /// The designer wires this to both test boxes, so the sender decides which box is checked.
        /// </summary>
        private void tb_inputTestInternal_Validating_1(object sender, CancelEventArgs e)
        {
            var textbox = (MetroFramework.Controls.MetroTextBox)sender;
            string test = textbox.Text;
            float number;

            // Dots become commas and are parsed with the current culture, so under a dot-decimal
            // culture "1.5" becomes "1,5" and then fails or reads wrongly.
            test = test.Replace(".", ",");
            if (test == "")
                test = "0";
            // "Out of range" passes unchanged, so focus can leave a box that shows a failed
            // result.
            if (test == "Out of range")
                return;
            // On failure the message is shown, and e.Cancel keeps focus in the box until valid
            // text is entered.
            if (!float.TryParse(test, out number))
            {
                MetroMessageBox.Show(this,
                Properties.Resources.message_numericValue,
                "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                e.Cancel = true;
                return;
            }

            // The normalised text is written back, so an empty box shows "0" after validation.
            textbox.Text = test;
        }

        /// <summary>
        /// Disposes the components container when one exists, then lets the base form release its
        /// controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Most sizes, positions and texts come from the form's resources through ApplyResources.
        /// The event wiring here connects the combo changes, link clicks, buttons, Validating, Load
        /// and KeyDown to the handlers above. The three resource items added to each combo box are
        /// replaced by FillConversionsBoxes during Load.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmSelectConversion));
            p_conversion = new System.Windows.Forms.Panel();
            p_externalConversion = new System.Windows.Forms.Panel();
            p_internalConversion = new System.Windows.Forms.Panel();
            b_checkExternal = new MetroFramework.Controls.MetroButton();
            b_checkInternal = new MetroFramework.Controls.MetroButton();
            p_conversionFlow = new System.Windows.Forms.Panel();
            l_internalName = new System.Windows.Forms.LinkLabel();
            l_externalName = new System.Windows.Forms.LinkLabel();
            panel4 = new System.Windows.Forms.Panel();
            cb_Operation2 = new ComboBoxEx();
            l_intOp2 = new MetroFramework.Controls.MetroLabel();
            l_extOp2 = new MetroFramework.Controls.MetroLabel();
            panel2 = new System.Windows.Forms.Panel();
            l_intOp1 = new MetroFramework.Controls.MetroLabel();
            l_extOp1 = new MetroFramework.Controls.MetroLabel();
            cb_Operation1 = new ComboBoxEx();
            l_filterExternal = new MetroFramework.Controls.MetroLabel();
            cb_externalFilter = new ComboBoxEx();
            l_filterInternal = new MetroFramework.Controls.MetroLabel();
            cb_internalFilter = new ComboBoxEx();
            shapeContainer2 = new Microsoft.VisualBasic.PowerPacks.ShapeContainer();
            lineInternal12 = new Microsoft.VisualBasic.PowerPacks.LineShape();
            lineInternal13 = new Microsoft.VisualBasic.PowerPacks.LineShape();
            lineExternal12 = new Microsoft.VisualBasic.PowerPacks.LineShape();
            lineExternal13 = new Microsoft.VisualBasic.PowerPacks.LineShape();
            lineExternal11 = new Microsoft.VisualBasic.PowerPacks.LineShape();
            lineInternal10 = new Microsoft.VisualBasic.PowerPacks.LineShape();
            lineExternal10 = new Microsoft.VisualBasic.PowerPacks.LineShape();
            lineInternal11 = new Microsoft.VisualBasic.PowerPacks.LineShape();
            lineExternal5 = new Microsoft.VisualBasic.PowerPacks.LineShape();
            lineExternal4 = new Microsoft.VisualBasic.PowerPacks.LineShape();
            lineExternal3 = new Microsoft.VisualBasic.PowerPacks.LineShape();
            lineExternal6 = new Microsoft.VisualBasic.PowerPacks.LineShape();
            lineExternal7 = new Microsoft.VisualBasic.PowerPacks.LineShape();
            lineInternal7 = new Microsoft.VisualBasic.PowerPacks.LineShape();
            lineInternal6 = new Microsoft.VisualBasic.PowerPacks.LineShape();
            lineInternal4 = new Microsoft.VisualBasic.PowerPacks.LineShape();
            lineInternal3 = new Microsoft.VisualBasic.PowerPacks.LineShape();
            lineInternal5 = new Microsoft.VisualBasic.PowerPacks.LineShape();
            lineInternal8 = new Microsoft.VisualBasic.PowerPacks.LineShape();
            lineInternal9 = new Microsoft.VisualBasic.PowerPacks.LineShape();
            lineExternal8 = new Microsoft.VisualBasic.PowerPacks.LineShape();
            lineExternal9 = new Microsoft.VisualBasic.PowerPacks.LineShape();
            lineExternal2 = new Microsoft.VisualBasic.PowerPacks.LineShape();
            lineExternal1 = new Microsoft.VisualBasic.PowerPacks.LineShape();
            lineInternal1 = new Microsoft.VisualBasic.PowerPacks.LineShape();
            lineInternal2 = new Microsoft.VisualBasic.PowerPacks.LineShape();
            b_save = new MetroFramework.Controls.MetroButton();
            b_cancel = new MetroFramework.Controls.MetroButton();
            l_externalType = new MetroFramework.Controls.MetroLabel();
            l_internalType = new MetroFramework.Controls.MetroLabel();
            l_externalValue = new MetroFramework.Controls.MetroLabel();
            tb_inputTestExternal = new MetroFramework.Controls.MetroTextBox();
            tb_inputTestInternal = new MetroFramework.Controls.MetroTextBox();
            l_internalValue = new MetroFramework.Controls.MetroLabel();
            panel1 = new System.Windows.Forms.Panel();
            label4 = new MetroFramework.Controls.MetroLabel();
            panel3 = new System.Windows.Forms.Panel();
            label20 = new MetroFramework.Controls.MetroLabel();
            l_externalDescriptor = new MetroFramework.Controls.MetroLabel();
            l_internalDescriptor = new MetroFramework.Controls.MetroLabel();
            p_conversion.SuspendLayout();
            p_conversionFlow.SuspendLayout();
            panel4.SuspendLayout();
            panel2.SuspendLayout();
            SuspendLayout();
            // 
            // p_conversion
            // 
            resources.ApplyResources(p_conversion, "p_conversion");
            p_conversion.Controls.Add(p_externalConversion);
            p_conversion.Controls.Add(p_internalConversion);
            p_conversion.Controls.Add(b_checkExternal);
            p_conversion.Controls.Add(b_checkInternal);
            p_conversion.Controls.Add(p_conversionFlow);
            p_conversion.Controls.Add(b_save);
            p_conversion.Controls.Add(b_cancel);
            p_conversion.Controls.Add(l_externalType);
            p_conversion.Controls.Add(l_internalType);
            p_conversion.Controls.Add(l_externalValue);
            p_conversion.Controls.Add(tb_inputTestExternal);
            p_conversion.Controls.Add(tb_inputTestInternal);
            p_conversion.Controls.Add(l_internalValue);
            p_conversion.Controls.Add(panel1);
            p_conversion.Controls.Add(label4);
            p_conversion.Controls.Add(panel3);
            p_conversion.Controls.Add(label20);
            p_conversion.Controls.Add(l_externalDescriptor);
            p_conversion.Controls.Add(l_internalDescriptor);
            p_conversion.Name = "p_conversion";
            // 
            // p_externalConversion
            // 
            resources.ApplyResources(p_externalConversion, "p_externalConversion");
            p_externalConversion.Name = "p_externalConversion";
            // 
            // p_internalConversion
            // 
            resources.ApplyResources(p_internalConversion, "p_internalConversion");
            p_internalConversion.Name = "p_internalConversion";
            // 
            // b_checkExternal
            // 
            resources.ApplyResources(b_checkExternal, "b_checkExternal");
            b_checkExternal.Name = "b_checkExternal";
            b_checkExternal.UseSelectable = true;
            b_checkExternal.Click += new System.EventHandler(b_checkExternal_Click);
            // 
            // b_checkInternal
            // 
            resources.ApplyResources(b_checkInternal, "b_checkInternal");
            b_checkInternal.Name = "b_checkInternal";
            b_checkInternal.UseSelectable = true;
            b_checkInternal.Click += new System.EventHandler(b_checkInternal_Click);
            // 
            // p_conversionFlow
            // 
            p_conversionFlow.Controls.Add(l_internalName);
            p_conversionFlow.Controls.Add(l_externalName);
            p_conversionFlow.Controls.Add(panel4);
            p_conversionFlow.Controls.Add(panel2);
            p_conversionFlow.Controls.Add(l_filterExternal);
            p_conversionFlow.Controls.Add(cb_externalFilter);
            p_conversionFlow.Controls.Add(l_filterInternal);
            p_conversionFlow.Controls.Add(cb_internalFilter);
            p_conversionFlow.Controls.Add(shapeContainer2);
            resources.ApplyResources(p_conversionFlow, "p_conversionFlow");
            p_conversionFlow.Name = "p_conversionFlow";
            // 
            // l_internalName
            // 
            resources.ApplyResources(l_internalName, "l_internalName");
            l_internalName.LinkColor = System.Drawing.Color.Black;
            l_internalName.Name = "l_internalName";
            l_internalName.TabStop = true;
            l_internalName.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(l_internalName_LinkClicked);
            // 
            // l_externalName
            // 
            resources.ApplyResources(l_externalName, "l_externalName");
            l_externalName.LinkColor = System.Drawing.Color.Black;
            l_externalName.Name = "l_externalName";
            l_externalName.TabStop = true;
            l_externalName.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(l_externalName_LinkClicked);
            // 
            // panel4
            // 
            panel4.BackColor = System.Drawing.Color.FromArgb(240, 240, 240);
            panel4.Controls.Add(cb_Operation2);
            panel4.Controls.Add(l_intOp2);
            panel4.Controls.Add(l_extOp2);
            resources.ApplyResources(panel4, "panel4");
            panel4.Name = "panel4";
            // 
            // cb_Operation2
            // 
            cb_Operation2.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            cb_Operation2.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            cb_Operation2.DropDownWidth = 121;
            resources.ApplyResources(cb_Operation2, "cb_Operation2");
            cb_Operation2.FormattingEnabled = true;
            cb_Operation2.Items.AddRange(new object[] {
            resources.GetString("cb_Operation2.Items"),
            resources.GetString("cb_Operation2.Items1"),
            resources.GetString("cb_Operation2.Items2")});
            cb_Operation2.Name = "cb_Operation2";
            cb_Operation2.SelectedIndexChanged += new System.EventHandler(cb_intOperation2_SelectedIndexChanged);
            // 
            // l_intOp2
            // 
            resources.ApplyResources(l_intOp2, "l_intOp2");
            l_intOp2.FontSize = MetroFramework.MetroLabelSize.Medium;
            l_intOp2.FontWeight = MetroFramework.MetroLabelWeight.Light;
            l_intOp2.ForeColor = System.Drawing.Color.Black;
            l_intOp2.Name = "l_intOp2";
            // 
            // l_extOp2
            // 
            resources.ApplyResources(l_extOp2, "l_extOp2");
            l_extOp2.FontSize = MetroFramework.MetroLabelSize.Medium;
            l_extOp2.FontWeight = MetroFramework.MetroLabelWeight.Light;
            l_extOp2.ForeColor = System.Drawing.Color.Black;
            l_extOp2.Name = "l_extOp2";
            // 
            // panel2
            // 
            panel2.BackColor = System.Drawing.Color.FromArgb(240, 240, 240);
            panel2.Controls.Add(l_intOp1);
            panel2.Controls.Add(l_extOp1);
            panel2.Controls.Add(cb_Operation1);
            resources.ApplyResources(panel2, "panel2");
            panel2.Name = "panel2";
            // 
            // l_intOp1
            // 
            resources.ApplyResources(l_intOp1, "l_intOp1");
            l_intOp1.FontSize = MetroFramework.MetroLabelSize.Medium;
            l_intOp1.FontWeight = MetroFramework.MetroLabelWeight.Light;
            l_intOp1.ForeColor = System.Drawing.Color.Black;
            l_intOp1.Name = "l_intOp1";
            // 
            // l_extOp1
            // 
            resources.ApplyResources(l_extOp1, "l_extOp1");
            l_extOp1.FontSize = MetroFramework.MetroLabelSize.Medium;
            l_extOp1.FontWeight = MetroFramework.MetroLabelWeight.Light;
            l_extOp1.ForeColor = System.Drawing.Color.Black;
            l_extOp1.Name = "l_extOp1";
            // 
            // cb_Operation1
            // 
            cb_Operation1.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            cb_Operation1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            cb_Operation1.DropDownWidth = 121;
            resources.ApplyResources(cb_Operation1, "cb_Operation1");
            cb_Operation1.FormattingEnabled = true;
            cb_Operation1.Items.AddRange(new object[] {
            resources.GetString("cb_Operation1.Items"),
            resources.GetString("cb_Operation1.Items1"),
            resources.GetString("cb_Operation1.Items2")});
            cb_Operation1.Name = "cb_Operation1";
            cb_Operation1.SelectedIndexChanged += new System.EventHandler(cb_intOperation1_SelectedIndexChanged);
            // 
            // l_filterExternal
            // 
            resources.ApplyResources(l_filterExternal, "l_filterExternal");
            l_filterExternal.FontSize = MetroFramework.MetroLabelSize.Medium;
            l_filterExternal.FontWeight = MetroFramework.MetroLabelWeight.Light;
            l_filterExternal.ForeColor = System.Drawing.Color.Black;
            l_filterExternal.Name = "l_filterExternal";
            // 
            // cb_externalFilter
            // 
            cb_externalFilter.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            cb_externalFilter.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            cb_externalFilter.DropDownWidth = 121;
            resources.ApplyResources(cb_externalFilter, "cb_externalFilter");
            cb_externalFilter.FormattingEnabled = true;
            cb_externalFilter.Items.AddRange(new object[] {
            resources.GetString("cb_externalFilter.Items"),
            resources.GetString("cb_externalFilter.Items1"),
            resources.GetString("cb_externalFilter.Items2")});
            cb_externalFilter.Name = "cb_externalFilter";
            cb_externalFilter.SelectedIndexChanged += new System.EventHandler(cb_externalFilter_SelectedIndexChanged);
            // 
            // l_filterInternal
            // 
            resources.ApplyResources(l_filterInternal, "l_filterInternal");
            l_filterInternal.FontSize = MetroFramework.MetroLabelSize.Medium;
            l_filterInternal.FontWeight = MetroFramework.MetroLabelWeight.Light;
            l_filterInternal.ForeColor = System.Drawing.Color.Black;
            l_filterInternal.Name = "l_filterInternal";
            // 
            // cb_internalFilter
            // 
            cb_internalFilter.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            cb_internalFilter.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            cb_internalFilter.DropDownWidth = 121;
            resources.ApplyResources(cb_internalFilter, "cb_internalFilter");
            cb_internalFilter.FormattingEnabled = true;
            cb_internalFilter.Items.AddRange(new object[] {
            resources.GetString("cb_internalFilter.Items"),
            resources.GetString("cb_internalFilter.Items1"),
            resources.GetString("cb_internalFilter.Items2")});
            cb_internalFilter.Name = "cb_internalFilter";
            cb_internalFilter.SelectedIndexChanged += new System.EventHandler(cb_internalFilter_SelectedIndexChanged);
            // 
            // shapeContainer2
            // 
            resources.ApplyResources(shapeContainer2, "shapeContainer2");
            shapeContainer2.Name = "shapeContainer2";
            shapeContainer2.Shapes.AddRange(new Microsoft.VisualBasic.PowerPacks.Shape[] {
            lineInternal12,
            lineInternal13,
            lineExternal12,
            lineExternal13,
            lineExternal11,
            lineInternal10,
            lineExternal10,
            lineInternal11,
            lineExternal5,
            lineExternal4,
            lineExternal3,
            lineExternal6,
            lineExternal7,
            lineInternal7,
            lineInternal6,
            lineInternal4,
            lineInternal3,
            lineInternal5,
            lineInternal8,
            lineInternal9,
            lineExternal8,
            lineExternal9,
            lineExternal2,
            lineExternal1,
            lineInternal1,
            lineInternal2});
            shapeContainer2.TabStop = false;
            // 
            // lineInternal12
            // 
            resources.ApplyResources(lineInternal12, "lineInternal12");
            lineInternal12.Name = "lineInternal12";
            // 
            // lineInternal13
            // 
            resources.ApplyResources(lineInternal13, "lineInternal13");
            lineInternal13.Name = "lineInternal13";
            // 
            // lineExternal12
            // 
            resources.ApplyResources(lineExternal12, "lineExternal12");
            lineExternal12.Name = "lineExternal12";
            // 
            // lineExternal13
            // 
            resources.ApplyResources(lineExternal13, "lineExternal13");
            lineExternal13.Name = "lineExternal13";
            // 
            // lineExternal11
            // 
            resources.ApplyResources(lineExternal11, "lineExternal11");
            lineExternal11.Name = "lineExternal11";
            // 
            // lineInternal10
            // 
            resources.ApplyResources(lineInternal10, "lineInternal10");
            lineInternal10.Name = "lineInternal10";
            // 
            // lineExternal10
            // 
            resources.ApplyResources(lineExternal10, "lineExternal10");
            lineExternal10.Name = "lineExternal10";
            // 
            // lineInternal11
            // 
            resources.ApplyResources(lineInternal11, "lineInternal11");
            lineInternal11.Name = "lineInternal11";
            // 
            // lineExternal5
            // 
            resources.ApplyResources(lineExternal5, "lineExternal5");
            lineExternal5.Name = "lineExternal5";
            // 
            // lineExternal4
            // 
            resources.ApplyResources(lineExternal4, "lineExternal4");
            lineExternal4.Name = "lineExternal4";
            // 
            // lineExternal3
            // 
            resources.ApplyResources(lineExternal3, "lineExternal3");
            lineExternal3.Name = "lineExternal3";
            // 
            // lineExternal6
            // 
            resources.ApplyResources(lineExternal6, "lineExternal6");
            lineExternal6.Name = "lineExternal6";
            // 
            // lineExternal7
            // 
            resources.ApplyResources(lineExternal7, "lineExternal7");
            lineExternal7.Name = "lineExternal7";
            // 
            // lineInternal7
            // 
            resources.ApplyResources(lineInternal7, "lineInternal7");
            lineInternal7.Name = "lineInternal7";
            // 
            // lineInternal6
            // 
            resources.ApplyResources(lineInternal6, "lineInternal6");
            lineInternal6.Name = "lineInternal6";
            // 
            // lineInternal4
            // 
            resources.ApplyResources(lineInternal4, "lineInternal4");
            lineInternal4.Name = "lineInternal4";
            // 
            // lineInternal3
            // 
            resources.ApplyResources(lineInternal3, "lineInternal3");
            lineInternal3.Name = "lineInternal3";
            // 
            // lineInternal5
            // 
            resources.ApplyResources(lineInternal5, "lineInternal5");
            lineInternal5.Name = "lineInternal5";
            // 
            // lineInternal8
            // 
            resources.ApplyResources(lineInternal8, "lineInternal8");
            lineInternal8.Name = "lineInternal8";
            // 
            // lineInternal9
            // 
            resources.ApplyResources(lineInternal9, "lineInternal9");
            lineInternal9.Name = "lineInternal9";
            // 
            // lineExternal8
            // 
            resources.ApplyResources(lineExternal8, "lineExternal8");
            lineExternal8.Name = "lineExternal8";
            // 
            // lineExternal9
            // 
            resources.ApplyResources(lineExternal9, "lineExternal9");
            lineExternal9.Name = "lineExternal9";
            // 
            // lineExternal2
            // 
            resources.ApplyResources(lineExternal2, "lineExternal2");
            lineExternal2.Name = "lineExternal2";
            // 
            // lineExternal1
            // 
            resources.ApplyResources(lineExternal1, "lineExternal1");
            lineExternal1.Name = "lineExternal1";
            // 
            // lineInternal1
            // 
            resources.ApplyResources(lineInternal1, "lineInternal1");
            lineInternal1.Name = "lineInternal1";
            // 
            // lineInternal2
            // 
            resources.ApplyResources(lineInternal2, "lineInternal2");
            lineInternal2.Name = "lineInternal2";
            // 
            // b_save
            // 
            resources.ApplyResources(b_save, "b_save");
            b_save.Name = "b_save";
            b_save.UseSelectable = true;
            b_save.Click += new System.EventHandler(b_save_Click);
            // 
            // b_cancel
            // 
            resources.ApplyResources(b_cancel, "b_cancel");
            b_cancel.Name = "b_cancel";
            b_cancel.UseSelectable = true;
            b_cancel.Click += new System.EventHandler(b_cancel_Click);
            // 
            // l_externalType
            // 
            resources.ApplyResources(l_externalType, "l_externalType");
            l_externalType.FontSize = MetroFramework.MetroLabelSize.Medium;
            l_externalType.FontWeight = MetroFramework.MetroLabelWeight.Light;
            l_externalType.ForeColor = System.Drawing.Color.Black;
            l_externalType.Name = "l_externalType";
            // 
            // l_internalType
            // 
            resources.ApplyResources(l_internalType, "l_internalType");
            l_internalType.FontSize = MetroFramework.MetroLabelSize.Medium;
            l_internalType.FontWeight = MetroFramework.MetroLabelWeight.Light;
            l_internalType.ForeColor = System.Drawing.Color.Black;
            l_internalType.Name = "l_internalType";
            // 
            // l_externalValue
            // 
            resources.ApplyResources(l_externalValue, "l_externalValue");
            l_externalValue.FontSize = MetroFramework.MetroLabelSize.Medium;
            l_externalValue.FontWeight = MetroFramework.MetroLabelWeight.Light;
            l_externalValue.ForeColor = System.Drawing.Color.Black;
            l_externalValue.Name = "l_externalValue";
            // 
            // tb_inputTestExternal
            // 
            tb_inputTestExternal.CustomButton.Image = ((System.Drawing.Image)(resources.GetObject("resource.Image")));
            tb_inputTestExternal.CustomButton.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("resource.ImeMode")));
            tb_inputTestExternal.CustomButton.Location = ((System.Drawing.Point)(resources.GetObject("resource.Location")));
            tb_inputTestExternal.CustomButton.Name = "";
            tb_inputTestExternal.CustomButton.Size = ((System.Drawing.Size)(resources.GetObject("resource.Size")));
            tb_inputTestExternal.CustomButton.Style = MetroFramework.MetroColorStyle.Blue;
            tb_inputTestExternal.CustomButton.TabIndex = ((int)(resources.GetObject("resource.TabIndex")));
            tb_inputTestExternal.CustomButton.UseSelectable = true;
            tb_inputTestExternal.CustomButton.Visible = ((bool)(resources.GetObject("resource.Visible")));
            tb_inputTestExternal.ForeColor = System.Drawing.Color.DimGray;
            tb_inputTestExternal.Lines = new string[0];
            resources.ApplyResources(tb_inputTestExternal, "tb_inputTestExternal");
            tb_inputTestExternal.MaxLength = 32767;
            tb_inputTestExternal.Name = "tb_inputTestExternal";
            tb_inputTestExternal.PasswordChar = '\0';
            tb_inputTestExternal.ScrollBars = System.Windows.Forms.ScrollBars.None;
            tb_inputTestExternal.SelectedText = "";
            tb_inputTestExternal.SelectionLength = 0;
            tb_inputTestExternal.SelectionStart = 0;
            tb_inputTestExternal.ShortcutsEnabled = true;
            tb_inputTestExternal.Style = MetroFramework.MetroColorStyle.Teal;
            tb_inputTestExternal.UseSelectable = true;
            tb_inputTestExternal.WaterMarkColor = System.Drawing.Color.FromArgb(109, 109, 109);
            tb_inputTestExternal.WaterMarkFont = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Pixel);
            tb_inputTestExternal.Validating += new System.ComponentModel.CancelEventHandler(tb_inputTestInternal_Validating_1);
            // 
            // tb_inputTestInternal
            // 
            tb_inputTestInternal.CustomButton.Image = ((System.Drawing.Image)(resources.GetObject("resource.Image1")));
            tb_inputTestInternal.CustomButton.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("resource.ImeMode1")));
            tb_inputTestInternal.CustomButton.Location = ((System.Drawing.Point)(resources.GetObject("resource.Location1")));
            tb_inputTestInternal.CustomButton.Name = "";
            tb_inputTestInternal.CustomButton.Size = ((System.Drawing.Size)(resources.GetObject("resource.Size1")));
            tb_inputTestInternal.CustomButton.Style = MetroFramework.MetroColorStyle.Blue;
            tb_inputTestInternal.CustomButton.TabIndex = ((int)(resources.GetObject("resource.TabIndex1")));
            tb_inputTestInternal.CustomButton.UseSelectable = true;
            tb_inputTestInternal.CustomButton.Visible = ((bool)(resources.GetObject("resource.Visible1")));
            tb_inputTestInternal.ForeColor = System.Drawing.Color.DimGray;
            tb_inputTestInternal.Lines = new string[0];
            resources.ApplyResources(tb_inputTestInternal, "tb_inputTestInternal");
            tb_inputTestInternal.MaxLength = 32767;
            tb_inputTestInternal.Name = "tb_inputTestInternal";
            tb_inputTestInternal.PasswordChar = '\0';
            tb_inputTestInternal.ScrollBars = System.Windows.Forms.ScrollBars.None;
            tb_inputTestInternal.SelectedText = "";
            tb_inputTestInternal.SelectionLength = 0;
            tb_inputTestInternal.SelectionStart = 0;
            tb_inputTestInternal.ShortcutsEnabled = true;
            tb_inputTestInternal.Style = MetroFramework.MetroColorStyle.Teal;
            tb_inputTestInternal.UseSelectable = true;
            tb_inputTestInternal.WaterMarkColor = System.Drawing.Color.FromArgb(109, 109, 109);
            tb_inputTestInternal.WaterMarkFont = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Pixel);
            tb_inputTestInternal.Validating += new System.ComponentModel.CancelEventHandler(tb_inputTestInternal_Validating_1);
            // 
            // l_internalValue
            // 
            resources.ApplyResources(l_internalValue, "l_internalValue");
            l_internalValue.FontSize = MetroFramework.MetroLabelSize.Medium;
            l_internalValue.FontWeight = MetroFramework.MetroLabelWeight.Light;
            l_internalValue.ForeColor = System.Drawing.Color.Black;
            l_internalValue.Name = "l_internalValue";
            // 
            // panel1
            // 
            panel1.BackColor = System.Drawing.Color.LightGray;
            resources.ApplyResources(panel1, "panel1");
            panel1.Name = "panel1";
            // 
            // label4
            // 
            resources.ApplyResources(label4, "label4");
            label4.FontSize = MetroFramework.MetroLabelSize.Tall;
            label4.FontWeight = MetroFramework.MetroLabelWeight.Light;
            label4.ForeColor = System.Drawing.Color.DimGray;
            label4.Name = "label4";
            // 
            // panel3
            // 
            panel3.BackColor = System.Drawing.Color.LightGray;
            resources.ApplyResources(panel3, "panel3");
            panel3.Name = "panel3";
            // 
            // label20
            // 
            resources.ApplyResources(label20, "label20");
            label20.FontSize = MetroFramework.MetroLabelSize.Tall;
            label20.FontWeight = MetroFramework.MetroLabelWeight.Light;
            label20.ForeColor = System.Drawing.Color.DimGray;
            label20.Name = "label20";
            // 
            // l_externalDescriptor
            // 
            resources.ApplyResources(l_externalDescriptor, "l_externalDescriptor");
            l_externalDescriptor.FontSize = MetroFramework.MetroLabelSize.Medium;
            l_externalDescriptor.FontWeight = MetroFramework.MetroLabelWeight.Light;
            l_externalDescriptor.ForeColor = System.Drawing.Color.Black;
            l_externalDescriptor.Name = "l_externalDescriptor";
            // 
            // l_internalDescriptor
            // 
            resources.ApplyResources(l_internalDescriptor, "l_internalDescriptor");
            l_internalDescriptor.FontSize = MetroFramework.MetroLabelSize.Medium;
            l_internalDescriptor.FontWeight = MetroFramework.MetroLabelWeight.Light;
            l_internalDescriptor.ForeColor = System.Drawing.Color.Black;
            l_internalDescriptor.Name = "l_internalDescriptor";
            // 
            // frmSelectConversion
            // 
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            resources.ApplyResources(this, "$this");
            ControlBox = false;
            Controls.Add(p_conversion);
            KeyPreview = true;
            Name = "frmSelectConversion";
            Resizable = false;
            ShadowType = MetroFramework.Forms.MetroFormShadowType.AeroShadow;
            ShowInTaskbar = false;
            SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            Load += new System.EventHandler(frmSelectConversion_Load);
            KeyDown += new System.Windows.Forms.KeyEventHandler(frmSelectConversion_KeyDown);
            p_conversion.ResumeLayout(false);
            p_conversion.PerformLayout();
            p_conversionFlow.ResumeLayout(false);
            p_conversionFlow.PerformLayout();
            panel4.ResumeLayout(false);
            panel4.PerformLayout();
            panel2.ResumeLayout(false);
            panel2.PerformLayout();
            ResumeLayout(false);
        }
    }
}
