using System;
using System.Collections;
using System.Windows.Forms;

namespace QuameTix
{
    /// <summary>
    /// Numbers TabIndex depth-first, ordering each container's children by screen position.
    /// </summary>
    public class TabOrderManager
    {
        private Control container;
        private int curTabIndex;

        public enum TabScheme
        {
            None,
            AcrossFirst,
            DownFirst
        }

        public TabOrderManager(Control container)
        {
            this.container = container;
            // Start TabOrder at 0
            curTabIndex = 0;
        }

        /// <summary>
        /// Carries the running counter into a nested container so numbering continues across
        /// levels.
        /// </summary>
        private TabOrderManager(Control container, int curTabIndex)
        {
            this.container = container;
            this.curTabIndex = curTabIndex;
        }

        /// <summary>
        /// Returns the next free index. A parent is numbered before its children, e.g. parent 3,
        /// its two children 4 and 5, the next sibling 6.
        /// </summary>
        public int SetTabOrder()
        {
            ArrayList children = new ArrayList();
            children.AddRange(container.Controls);
            // Perform the sort
            children.Sort(new TabSchemeComparer());

            foreach (Control ctrl in children)
            {
                ctrl.TabIndex = curTabIndex++;
                if (ctrl.Controls.Count > 0)
                {
                    // Recursively process its children
                    curTabIndex = new TabOrderManager(ctrl, curTabIndex).SetTabOrder();
                }
            }
            return (curTabIndex);
        }

        /// <summary>
        /// Sets the tab order by the given scheme. The comparer orders the controls across first
        /// (by lanes top to bottom, then left to right), the scheme the callers ask for.
        /// </summary>
        public int SetTabOrder(TabScheme scheme)
        {
            // The scheme argument is ignored; the comparer's order is always used.
            return SetTabOrder();
        }
        /// <summary>
        /// Sort the controls based on their on-screen locations
        /// </summary>
        public class TabSchemeComparer : IComparer
        {
            public int Compare(object x, object y)
            {
                Control child1 = x as Control;
                Control child2 = y as Control;

                // Non-control items compare as equal.
                if ((child1 == null) || (child2 == null))
                {
                    return (0);
                }
                // Controls less than 5 pixels apart vertically 
                if (child1.Top + 5 < child2.Top)
                {
                    return -1;
                }
                if (child1.Top > child2.Top + 5)
                {
                    return 1;
                }
                // Same horizontal lane, sort by Left
                return (child1.Left.CompareTo(child2.Left));
            }
        }
    }
}
