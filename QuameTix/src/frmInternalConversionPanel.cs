using System;
using System.Collections.Generic;
using System.Windows.Forms;
using QuameTix.Protocols.BAC;

namespace QuameTix
{
    /// <summary>
    /// Panel embedded in frmSelectConversion for a BACnet internal protocol: picks the multistate
    /// map (state table) the conversion uses. Choosing raises UpdateMAPValue with the map index
    /// boxed as the sender; -1 is no map.
    /// </summary>
    public class frmInternalConversionPanel : Form
    {
        public event EventHandler UpdateMAPValue;

        List<BACnetMAPState> _mapTable;
        Label l_map;
        ComboBox cb_map;

        public frmInternalConversionPanel(List<BACnetMAPState> mapTable, int mapIndex)
        {
            _mapTable = mapTable ?? new List<BACnetMAPState>();

            FormBorderStyle = FormBorderStyle.None;
            l_map = new Label { Text = "State map", AutoSize = true, Left = 6, Top = 9 };
            cb_map = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Left = 90, Top = 6, Width = 200, Name = "cb_map" };
            // Item 0 is "no map", so item n is _mapTable[n - 1].
            cb_map.Items.Add("-");
            foreach (BACnetMAPState map in _mapTable)
                cb_map.Items.Add(map.name + " (" + map.numberOfElements + ")");
            cb_map.SelectedIndex = (mapIndex >= 0 && mapIndex < _mapTable.Count) ? mapIndex + 1 : 0;
            cb_map.SelectedIndexChanged += cb_map_SelectedIndexChanged;
            Controls.Add(l_map);
            Controls.Add(cb_map);
        }

        private void cb_map_SelectedIndexChanged(object sender, EventArgs e)
        {
            UpdateMAPValue?.Invoke(cb_map.SelectedIndex - 1, EventArgs.Empty);
        }
    }
}
