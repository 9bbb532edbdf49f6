/*
 * A designer extender component that declares a TabScheme property for container controls. When
 * its load handler runs for a form, it hands the form to TabOrderManager. That sorts child
 * controls into lanes from top to bottom, then from left to right, and recurses into nested
 * containers to number their TabIndex values.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace QuameTix
{
    [ProvideProperty("TabScheme", typeof(System.Windows.Forms.Control))]
    [System.ComponentModel.Description("Wrap the TabOrderManager class and supply extendee controls with a custom tab scheme")]
    [ToolboxBitmap(typeof(TabSchemeProvider), "TabSchemeProvider")]
    public class TabSchemeProvider : Component, IExtenderProvider
    {
        #region Constructors
        public TabSchemeProvider()
        {
            InitializeComponent();
        }
        #endregion

        private void InitializeComponent()
        {
        }

        #region IExtenderProvider Members
        /// <summary>
        /// Only Form, Panel, GroupBox and UserControl instances get the extended property, and
        /// every other control returns false.
        /// </summary>
        public bool CanExtend(object extendee)
        {
            return (extendee is Form || extendee is Panel ||
                extendee is GroupBox || extendee is UserControl);
        }

        #endregion

        #region Event Handlers
        /// <summary>
        /// The sender is cast with as, so a sender that is not a Form reaches TabOrderManager as a
        /// null container.
        /// </summary>
        private void TopLevelForm_Load(object sender, EventArgs e)
        {
            TabOrderManager tabMgr =
                new TabOrderManager(sender as Form);
            tabMgr.SetTabOrder();
        }
        #endregion
    }
}
