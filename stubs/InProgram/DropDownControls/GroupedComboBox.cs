// Stand-in for the drop-down controls library's grouped combo box for DataGridView: the column,
// its cell and the editing control, which shows the items under headers of their group. It lives
// in the program because the column derives from DropDownColumnBase (QuameTix/src/EvteLin).
using System;
using System.Collections;
using System.ComponentModel;
using System.Globalization;
using System.Drawing;
using System.Windows.Forms;
using EvteLin.Forms.Controls;

namespace QuameTix.Forms.Controls
{
    public class GroupedComboBoxColumn : DropDownColumnBase
    {
        public GroupedComboBoxColumn()
        {
            CellTemplate = new GroupedComboBoxCell();
        }
    }

    /// <summary>A combo box cell whose items (DataSource) are grouped by the GroupMember property.</summary>
    public class GroupedComboBoxCell : DataGridViewComboBoxCell
    {
        public string GroupMember { get; set; }

        public override Type EditType
        {
            get { return typeof(GroupedComboBoxEditingControl); }
        }

        public override object Clone()
        {
            var cell = (GroupedComboBoxCell)base.Clone();
            cell.GroupMember = GroupMember;
            return cell;
        }

        /// <summary>Shows a value as the DisplayMember text of the DataSource item whose ValueMember it is.</summary>
        protected override object GetFormattedValue(object value, int rowIndex, ref DataGridViewCellStyle cellStyle,
            TypeConverter valueTypeConverter, TypeConverter formattedValueTypeConverter, DataGridViewDataErrorContexts context)
        {
            object item = FindItem(ValueMember, value);
            if (item != null)
                return Convert.ToString(Member(item, DisplayMember), CultureInfo.CurrentCulture);
            return base.GetFormattedValue(value, rowIndex, ref cellStyle, valueTypeConverter, formattedValueTypeConverter, context);
        }

        /// <summary>Turns a shown text back into the ValueMember of its DataSource item.</summary>
        public override object ParseFormattedValue(object formattedValue, DataGridViewCellStyle cellStyle,
            TypeConverter formattedValueTypeConverter, TypeConverter valueTypeConverter)
        {
            object item = FindItem(DisplayMember, formattedValue);
            if (item != null)
                return Member(item, ValueMember);
            return base.ParseFormattedValue(formattedValue, cellStyle, formattedValueTypeConverter, valueTypeConverter);
        }

        private object FindItem(string member, object wanted)
        {
            if (!(DataSource is IList list) || string.IsNullOrEmpty(ValueMember) || string.IsNullOrEmpty(DisplayMember) || wanted == null)
                return null;
            string key = Convert.ToString(wanted, CultureInfo.InvariantCulture);
            foreach (object item in list)
            {
                if (Convert.ToString(Member(item, member), CultureInfo.InvariantCulture) == key)
                    return item;
            }
            return null;
        }

        private static object Member(object item, string member)
        {
            return TypeDescriptor.GetProperties(item).Find(member, true)?.GetValue(item);
        }

        public override void InitializeEditingControl(int rowIndex, object initialFormattedValue, DataGridViewCellStyle dataGridViewCellStyle)
        {
            var editor = DataGridView.EditingControl as GroupedComboBoxEditingControl;
            if (editor != null)
                editor.GroupMember = GroupMember;
            base.InitializeEditingControl(rowIndex, initialFormattedValue, dataGridViewCellStyle);
            // The drop-down opens on the item of the cell's value.
            object item = FindItem(ValueMember, GetValue(rowIndex));
            if (editor != null && item != null && editor.Items.IndexOf(item) >= 0)
                editor.SelectedIndex = editor.Items.IndexOf(item);
        }
    }

    /// <summary>
    /// The drop-down of a GroupedComboBoxCell: it draws its own items, and the first item of each
    /// group gets a header line with the group's name above it.
    /// </summary>
    public class GroupedComboBoxEditingControl : DataGridViewComboBoxEditingControl
    {
        public GroupedComboBoxEditingControl()
        {
            DrawMode = DrawMode.OwnerDrawVariable;
        }

        public string GroupMember { get; set; }

        private string GroupOf(int index)
        {
            if (index < 0 || index >= Items.Count || string.IsNullOrEmpty(GroupMember))
                return "";
            object item = Items[index];
            PropertyDescriptor prop = TypeDescriptor.GetProperties(item).Find(GroupMember, true);
            return Convert.ToString(prop?.GetValue(item)) ?? "";
        }

        private bool StartsGroup(int index)
        {
            string group = GroupOf(index);
            return group.Length > 0 && (index == 0 || GroupOf(index - 1) != group);
        }

        protected override void OnMeasureItem(MeasureItemEventArgs e)
        {
            base.OnMeasureItem(e);
            int line = Font.Height + 2;
            e.ItemHeight = StartsGroup(e.Index) ? 2 * line : line;
        }

        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            if (e.Index < 0)
                return;
            string text = GetItemText(Items[e.Index]);
            Rectangle itemBounds = e.Bounds;
            bool inEditBox = (e.State & DrawItemState.ComboBoxEdit) != 0;

            if (!inEditBox && StartsGroup(e.Index))
            {
                var header = new Rectangle(e.Bounds.X, e.Bounds.Y, e.Bounds.Width, e.Bounds.Height / 2);
                using (var back = new SolidBrush(SystemColors.Window))
                    e.Graphics.FillRectangle(back, header);
                using (var bold = new Font(Font, FontStyle.Bold))
                    TextRenderer.DrawText(e.Graphics, GroupOf(e.Index), bold, header, SystemColors.WindowText,
                        TextFormatFlags.Left | TextFormatFlags.VerticalCenter);
                itemBounds = new Rectangle(e.Bounds.X, header.Bottom, e.Bounds.Width, e.Bounds.Height - header.Height);
            }

            bool selected = (e.State & DrawItemState.Selected) != 0;
            using (var back = new SolidBrush(selected ? SystemColors.Highlight : BackColor))
                e.Graphics.FillRectangle(back, itemBounds);
            Rectangle textBounds = itemBounds;
            if (!inEditBox && GroupOf(e.Index).Length > 0)
                textBounds = new Rectangle(itemBounds.X + 12, itemBounds.Y, itemBounds.Width - 12, itemBounds.Height);
            TextRenderer.DrawText(e.Graphics, text, Font, textBounds, selected ? SystemColors.HighlightText : ForeColor,
                TextFormatFlags.Left | TextFormatFlags.VerticalCenter);
            if ((e.State & DrawItemState.Focus) != 0 && !inEditBox)
                ControlPaint.DrawFocusRectangle(e.Graphics, itemBounds);
        }
    }
}
