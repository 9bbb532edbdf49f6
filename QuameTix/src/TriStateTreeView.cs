using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace QuameTix
{
    /// <summary>
    /// Tree of the external protocol forms (devices under their ports or nodes). Each node has a
    /// three-state check box, shown through the state image list: checking or unchecking a node
    /// sets all its children the same, and a parent shows Checked, Unchecked or Indeterminate from
    /// its children. Several nodes can be selected with Ctrl or Shift; SelectedNodes holds them.
    /// </summary>
    public class TriStateTreeView : TreeView
    {
        /// <summary>
        /// The values are the node's StateImageIndex.
        /// </summary>
        public enum CheckState
        {
            Unchecked = 0,
            Checked = 1,
            Indeterminate = 2
        }

        private List<TreeNode> selectedNodes = new List<TreeNode>();

        /// <summary>
        /// Nodes painted as selected besides SelectedNode, with the colours they had before.
        /// </summary>
        private readonly Dictionary<TreeNode, Color[]> paintedNodes = new Dictionary<TreeNode, Color[]>();

        /// <summary>
        /// Above zero while the tree writes TreeNode.Checked itself; the TreeView's own check
        /// events are then not raised, the tree raises AfterCheck once per node.
        /// </summary>
        private int checkingFromCode;

        /// <summary>
        /// Set while SelectedNode is set from code, so the selection list is left to the caller.
        /// </summary>
        private bool selectingFromCode;

        /// <summary>
        /// True while the check changes raised by the space bar are handled.
        /// </summary>
        public bool SpaceBarPressed { get; private set; }

        public TriStateTreeView()
        {
            ImageList states = new ImageList();
            states.ImageSize = new Size(16, 16);
            states.Images.Add(CheckBoxImage(ButtonState.Normal, false));
            states.Images.Add(CheckBoxImage(ButtonState.Checked, false));
            states.Images.Add(CheckBoxImage(ButtonState.Checked, true));
            StateImageList = states;
        }

        private static Bitmap CheckBoxImage(ButtonState state, bool mixed)
        {
            Bitmap image = new Bitmap(16, 16);
            using (Graphics g = Graphics.FromImage(image))
            {
                Rectangle box = new Rectangle(1, 1, 13, 13);
                if (mixed)
                {
                    ControlPaint.DrawMixedCheckBox(g, box, state);
                }
                else
                {
                    ControlPaint.DrawCheckBox(g, box, state);
                }
            }
            return image;
        }

        /// <summary>
        /// The selected nodes: the clicked node alone, or with Ctrl and Shift several. Setting
        /// SelectedNode from code leaves this list as it is; callers fill it themselves.
        /// </summary>
        public List<TreeNode> SelectedNodes
        {
            get { return selectedNodes; }
            set
            {
                selectedNodes = value ?? new List<TreeNode>();
                PaintSelectedNodes();
            }
        }

        public new TreeNode SelectedNode
        {
            get { return base.SelectedNode; }
            set
            {
                selectingFromCode = true;
                try
                {
                    base.SelectedNode = value;
                }
                finally
                {
                    selectingFromCode = false;
                }
            }
        }

        public CheckState GetChecked(TreeNode node)
        {
            // A node whose box was never set shows its plain Checked value.
            if (node.StateImageIndex < 0)
            {
                return node.Checked ? CheckState.Checked : CheckState.Unchecked;
            }
            return (CheckState)node.StateImageIndex;
        }

        /// <summary>
        /// Sets the node and all its children to the state, then each parent from its children.
        /// AfterCheck is raised for every node set.
        /// </summary>
        public void SetChecked(TreeNode node, CheckState state)
        {
            SetChecked(node, state, TreeViewAction.Unknown);
        }

        private void SetChecked(TreeNode node, CheckState state, TreeViewAction action)
        {
            SetState(node, state, action);
            if (state != CheckState.Indeterminate)
            {
                foreach (TreeNode child in node.Nodes)
                {
                    SetChecked(child, state, action);
                }
            }
            UpdateParentState(node.Parent, action);
        }

        /// <summary>
        /// A parent whose children all share a state takes it; otherwise it is Indeterminate.
        /// AfterCheck is raised only when the parent's state changes.
        /// </summary>
        private void UpdateParentState(TreeNode parent, TreeViewAction action)
        {
            if (parent == null || parent.Nodes.Count == 0)
            {
                return;
            }
            CheckState state = GetChecked(parent.Nodes[0]);
            foreach (TreeNode child in parent.Nodes)
            {
                if (GetChecked(child) != state)
                {
                    state = CheckState.Indeterminate;
                    break;
                }
            }
            if (GetChecked(parent) == state)
            {
                parent.StateImageIndex = (int)state;
                return;
            }
            SetState(parent, state, action);
            UpdateParentState(parent.Parent, action);
        }

        private void SetState(TreeNode node, CheckState state, TreeViewAction action)
        {
            checkingFromCode++;
            try
            {
                node.Checked = state == CheckState.Checked;
            }
            finally
            {
                checkingFromCode--;
            }
            node.StateImageIndex = (int)state;
            base.OnAfterCheck(new TreeViewEventArgs(node, action));
        }

        private void ToggleNode(TreeNode node, TreeViewAction action)
        {
            SetChecked(node, GetChecked(node) == CheckState.Checked ? CheckState.Unchecked : CheckState.Checked, action);
        }

        protected override void OnBeforeCheck(TreeViewCancelEventArgs e)
        {
            if (checkingFromCode == 0)
            {
                base.OnBeforeCheck(e);
            }
        }

        /// <summary>
        /// A plain TreeNode.Checked change made by a form sets only that node's box; its parent
        /// and children stay as they are.
        /// </summary>
        protected override void OnAfterCheck(TreeViewEventArgs e)
        {
            if (checkingFromCode > 0)
            {
                return;
            }
            e.Node.StateImageIndex = e.Node.Checked ? (int)CheckState.Checked : (int)CheckState.Unchecked;
            base.OnAfterCheck(e);
        }

        protected override void OnDrawNode(DrawTreeNodeEventArgs e)
        {
            // Nodes added without SetChecked get the box of their Checked value.
            if (e.Node.StateImageIndex < 0)
            {
                e.Node.StateImageIndex = (int)GetChecked(e.Node);
            }
            base.OnDrawNode(e);
            // The forms leave owner-drawn nodes to the default drawing. Under Mono that draws
            // only the node's text, so the box is drawn here, where the tree keeps its place.
            if (e.DrawDefault && DrawMode == TreeViewDrawMode.OwnerDrawAll && IsMono && e.Node.Bounds.Width > 0)
            {
                Rectangle text = e.Node.Bounds;
                // Nor does it paint the node's own back colour or the selection's (under white text).
                Color backColor = !e.Node.BackColor.IsEmpty ? e.Node.BackColor : (e.State & TreeNodeStates.Selected) != 0 ? SystemColors.Highlight : Color.Empty;
                if (!backColor.IsEmpty)
                    using (Brush back = new SolidBrush(backColor)) e.Graphics.FillRectangle(back, text);
                e.Graphics.DrawImage(StateImageList.Images[e.Node.StateImageIndex],
                    text.X - StateImageList.ImageSize.Width - 3, text.Y + (text.Height - StateImageList.ImageSize.Height) / 2);
                // And the expand box of a node with children, where Mono takes the click for it.
                if (e.Node.Nodes.Count > 0)
                {
                    Rectangle box = new Rectangle(text.X - StateImageList.ImageSize.Width - 15, text.Y + (text.Height - 9) / 2, 8, 8);
                    e.Graphics.DrawRectangle(SystemPens.ControlDark, box);
                    e.Graphics.DrawLine(SystemPens.ControlText, box.X + 2, box.Y + 4, box.X + 6, box.Y + 4);
                    if (!e.Node.IsExpanded) e.Graphics.DrawLine(SystemPens.ControlText, box.X + 4, box.Y + 2, box.X + 4, box.Y + 6);
                }
            }
        }

        private static readonly bool IsMono = System.Type.GetType("Mono.Runtime") != null;

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            TreeViewHitTestInfo hit = HitTest(e.Location);
            if (e.Button == MouseButtons.Left && hit.Node != null && hit.Location == TreeViewHitTestLocations.StateImage)
            {
                ToggleNode(hit.Node, TreeViewAction.ByMouse);
            }
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Space && base.SelectedNode != null)
            {
                SpaceBarPressed = true;
                try
                {
                    ToggleNode(base.SelectedNode, TreeViewAction.ByKeyboard);
                }
                finally
                {
                    SpaceBarPressed = false;
                }
                e.Handled = true;
            }
            base.OnKeyDown(e);
        }

        /// <summary>
        /// A node chosen by the user becomes the selection; with Ctrl it is added to it, and with
        /// Shift the nodes between the first selected node and it, under the same parent, are.
        /// </summary>
        protected override void OnAfterSelect(TreeViewEventArgs e)
        {
            if (!selectingFromCode && e.Node != null)
            {
                Keys modifiers = ModifierKeys;
                TreeNode anchor = selectedNodes.Count > 0 ? selectedNodes[0] : null;
                if ((modifiers & Keys.Control) != 0 && anchor != null)
                {
                    if (!selectedNodes.Contains(e.Node))
                    {
                        selectedNodes.Add(e.Node);
                    }
                }
                else if ((modifiers & Keys.Shift) != 0 && anchor != null && anchor.Parent == e.Node.Parent && anchor.TreeView == this)
                {
                    TreeNodeCollection siblings = e.Node.Parent == null ? Nodes : e.Node.Parent.Nodes;
                    int first = System.Math.Min(anchor.Index, e.Node.Index);
                    int last = System.Math.Max(anchor.Index, e.Node.Index);
                    selectedNodes.Clear();
                    selectedNodes.Add(anchor);
                    for (int i = first; i <= last; i++)
                    {
                        if (siblings[i] != anchor)
                        {
                            selectedNodes.Add(siblings[i]);
                        }
                    }
                }
                else
                {
                    selectedNodes.Clear();
                    selectedNodes.Add(e.Node);
                }
                PaintSelectedNodes();
            }
            base.OnAfterSelect(e);
        }

        /// <summary>
        /// The selected nodes other than SelectedNode are shown in the highlight colours; nodes
        /// that left the selection get their own colours back.
        /// </summary>
        private void PaintSelectedNodes()
        {
            foreach (TreeNode node in new List<TreeNode>(paintedNodes.Keys))
            {
                if (!selectedNodes.Contains(node) || node == base.SelectedNode)
                {
                    node.BackColor = paintedNodes[node][0];
                    node.ForeColor = paintedNodes[node][1];
                    paintedNodes.Remove(node);
                }
            }
            if (selectedNodes.Count < 2)
            {
                return;
            }
            foreach (TreeNode node in selectedNodes)
            {
                if (node != base.SelectedNode && !paintedNodes.ContainsKey(node))
                {
                    paintedNodes.Add(node, new Color[] { node.BackColor, node.ForeColor });
                    node.BackColor = SystemColors.Highlight;
                    node.ForeColor = SystemColors.HighlightText;
                }
            }
        }
    }
}
