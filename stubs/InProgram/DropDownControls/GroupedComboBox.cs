// Stand-in for the drop-down controls library's grouped combo box for DataGridView: the column,
// its cell and the editing control, which shows the items under headers of their group. It lives
// in the program because the column derives from DropDownColumnBase (002_QuameTix/src/EvteLin).
using System;
using System.ComponentModel;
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

        public override void InitializeEditingControl(int rowIndex, object initialFormattedValue, DataGridViewCellStyle dataGridViewCellStyle)
        {
            if (DataGridView.EditingControl is GroupedComboBoxEditingControl editor)
                editor.GroupMember = GroupMember;
            base.InitializeEditingControl(rowIndex, initialFormattedValue, dataGridViewCellStyle);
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
