/*
 * Layout checks on two forms, reading their control fields by name through reflection. Field walks
 * from the form's type up through its base types, because GetField does not return private fields
 * declared on a base class. It returns null when no type has the field, and the test then fails on
 * the null control.
 */
using System.Reflection;
using System.Windows.Forms;
using QuameTix.Common;
using Xunit;

namespace QuameTix.Tests.Layout
{
    /// <summary>
    /// Controls the colleagues found hidden in the running program stay inside their window and
    /// clear of their neighbours.
    /// </summary>
    [Collection("WinForms")]
    public class DialogLayoutTests
    {
        private static T Field<T>(object form, string name)
        {
            for (var t = form.GetType(); t != null; t = t.BaseType)
            {
                var f = t.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
                if (f != null) return (T)f.GetValue(form);
            }
            return default(T);
        }

        [Fact]
        public void The_auto_enum_dialog_shows_its_OK_and_Cancel_buttons_whole()
        {
            // Show and DoEvents let the form lay out its controls before their positions are
            // measured.
            using (var frm = new frmAutoEnum(new AutoEnumStruct { Increment = 1 }))
            {
                frm.Show();
                Application.DoEvents();
                foreach (var name in new[] { "b_save", "b_cancel" })
                {
                    Control button = Field<Control>(frm, name);
                    // A button's Bottom is relative to its parent. Adding the parent's Top gives
                    // the form's client coordinates only when that parent sits directly on the
                    // form.
                    int bottom = button.Parent.Top + button.Bottom;
                    Assert.True(bottom <= frm.ClientSize.Height, name + " ends at " + bottom + ", the window at " + frm.ClientSize.Height);
                }
                frm.Close();
            }
        }

        [Fact]
        public void The_Samsung_units_count_stands_right_of_its_label()
        {
            using (var frm = new Protocols.SM.frmExternalSM())
            {
                Control label = Field<Control>(frm, "label4");
                Control count = Field<Control>(frm, "l_availableUnits");
                // PreferredSize.Width is the width the label's text needs. The count must start at
                // or right of where that text ends.
                Assert.True(label.Left + label.PreferredSize.Width <= count.Left);
            }
        }
    }
}
