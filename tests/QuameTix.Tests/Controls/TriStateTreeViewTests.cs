/*
 * Checks the tri-state tree: a parent's state follows its children, and setting a parent sets
 * every child.
 */
using System.Windows.Forms;
using QuameTix;
using Xunit;

namespace QuameTix.Tests.Controls
{
    [Collection("WinForms")]
    public class TriStateTreeViewTests
    {
        [Fact]
        public void Parent_shows_its_children_and_a_parent_check_sets_them_all()
        {
            using (TriStateTreeView tree = new TriStateTreeView())
            {
                TreeNode port = tree.Nodes.Add("port");
                TreeNode first = port.Nodes.Add("device 1");
                TreeNode second = port.Nodes.Add("device 2");

                tree.SetChecked(first, TriStateTreeView.CheckState.Checked);
                tree.SetChecked(second, TriStateTreeView.CheckState.Unchecked);
                // One child checked and one unchecked leaves the parent indeterminate.
                Assert.Equal(TriStateTreeView.CheckState.Indeterminate, tree.GetChecked(port));

                tree.SetChecked(port, TriStateTreeView.CheckState.Checked);
                Assert.Equal(TriStateTreeView.CheckState.Checked, tree.GetChecked(second));
                // The node's own Checked property follows the tri-state value as well.
                Assert.True(second.Checked);

                tree.SetChecked(first, TriStateTreeView.CheckState.Unchecked);
                tree.SetChecked(second, TriStateTreeView.CheckState.Unchecked);
                // With both children unchecked, the parent becomes unchecked.
                Assert.Equal(TriStateTreeView.CheckState.Unchecked, tree.GetChecked(port));
            }
        }
    }
}
