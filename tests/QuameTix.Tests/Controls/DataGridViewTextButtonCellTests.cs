/*
 * Checks the text-button cell: its button calls ButtonClickHandler with the editing control as
 * sender and the cell's text in the event arguments. When the handler sets Handled, its new text
 * goes into the editing control, and the cell value changes only when the edit ends.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using QuameTix;
using Xunit;

namespace QuameTix.Tests.Controls
{
    [Collection("WinForms")]
    public class DataGridViewTextButtonCellTests
    {
        [Fact]
        public void Cell_button_hands_the_grid_to_the_handler_and_takes_its_text_when_handled()
        {
            using (Form host = new Form())
            {
                // EditOnEnter lets BeginEdit open the editing control, and without the new-row row
                // the cell's row is the grid's only row.
                DataGridView grid = new DataGridView { EditMode = DataGridViewEditMode.EditOnEnter, AllowUserToAddRows = false };
                grid.Columns.Add(new DataGridViewTextButtonColumn());
                host.Controls.Add(grid);
                DataGridView gridSeen = null;
                DataGridViewTextButtonCell cell = new DataGridViewTextButtonCell
                {
                    Value = "-",
                    ButtonClickHandler = (o, e) =>
                    {
                        // The handlers reach the grid this way.
                        gridSeen = (DataGridView)((Control)o).Parent.Parent;
                        Assert.Equal("-", e.Text);
                        e.Text = "Enabled";
                        e.Handled = true;
                    }
                };
                DataGridViewRow row = new DataGridViewRow();
                row.Cells.Add(cell);
                grid.Rows.Add(row);
                // The host is shown so the grid and its editing control get window handles.
                host.Show();

                grid.CurrentCell = cell;
                grid.BeginEdit(true);
                // The cell's button takes no focus, so it is clicked the way the mouse does.
                Button button = grid.EditingControl.Controls.OfType<Button>().Single();
                // OnClick is protected, so it is reached by reflection.
                typeof(Control).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(button, new object[] { EventArgs.Empty });

                // The handler reached the grid two parents up from the sender.
                Assert.Same(grid, gridSeen);
                // Handled was set, so the handler's text replaced the editing text.
                Assert.Equal("Enabled", grid.EditingControl.Text);
                // The cell keeps its old value until the edit ends, so the grid validates a change.
                Assert.Equal("-", cell.Value);
                grid.EndEdit();
                // After EndEdit the handler's text is the cell's value.
                Assert.Equal("Enabled", cell.Value);
            }
        }
    }
}
