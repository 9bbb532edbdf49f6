// Stand-in for the docking library WeifenLuo.WinFormsUI.Docking (DockPanelSuite): the dockable
// window (DockContent), its handler and the delegate that maps saved names back to windows.
using System.Windows.Forms;
using MetroFramework.Forms;

namespace WeifenLuo.WinFormsUI.Docking
{
    /// <summary>Returns the window saved under persistString in a layout file, or null to leave it out.</summary>
    public delegate IDockContent DeserializeDockContent(string persistString);

    public interface IDockContent
    {
        DockContentHandler DockHandler { get; }
    }

    /// <summary>Docks and closes one window of a DockPanel.</summary>
    public class DockContentHandler
    {
        private DockPanel _dockPanel;

        public DockContentHandler(Form form)
        {
            Form = form;
        }

        public Form Form { get; }

        /// <summary>
        /// Holds the window while it moves from pane to pane. On Mono a Form given another parent
        /// gets a new window (and its Load again), so the window keeps this parent for good.
        /// </summary>
        internal Panel Host { get; } = new Panel { Dock = DockStyle.Fill };

        /// <summary>The panel the window is docked in; setting null takes it out, setting a panel docks it there as a document.</summary>
        public DockPanel DockPanel
        {
            get { return _dockPanel; }
            set
            {
                if (_dockPanel == value)
                    return;
                _dockPanel?.Undock(this);
                _dockPanel = null;
                value?.DockAsDocument(this);
            }
        }

        internal void SetPanel(DockPanel panel)
        {
            _dockPanel = panel;
        }

        /// <summary>Name written for this window in a layout file: its type's full name.</summary>
        public string PersistString
        {
            get { return Form is DockContent c ? c.GetPersistStringInternal() : Form.GetType().ToString(); }
        }

        /// <summary>Takes the window out of its panel and closes it.</summary>
        public void Close()
        {
            DockPanel = null;
            Form.Close();
        }
    }

    /// <summary>A window that lives inside a DockPanel, as a child window without frame.</summary>
    public class DockContent : MetroForm, IDockContent
    {
        public DockContent()
        {
            DockHandler = new DockContentHandler(this);
        }

        public DockContentHandler DockHandler { get; }

        public DockPanel DockPanel
        {
            get { return DockHandler.DockPanel; }
            set { DockHandler.DockPanel = value; }
        }

        /// <summary>Docks this window in the panel's document area.</summary>
        public void Show(DockPanel dockPanel)
        {
            DockHandler.DockPanel = dockPanel;
        }

        /// <summary>
        /// A mouse button pressed on the window or on a control in it activates the window, as the
        /// docking library does: unless a control in it took the focus, the window takes it.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            const int WM_LBUTTONDOWN = 0x0201, WM_RBUTTONDOWN = 0x0204, WM_MBUTTONDOWN = 0x0207, WM_PARENTNOTIFY = 0x0210;
            int msg = m.Msg == WM_PARENTNOTIFY ? m.WParam.ToInt32() & 0xFFFF : m.Msg;
            if (msg == WM_LBUTTONDOWN || msg == WM_RBUTTONDOWN || msg == WM_MBUTTONDOWN)
                BeginInvoke((MethodInvoker)(() => { if (!ContainsFocus) Focus(); }));
            base.WndProc(ref m);
        }

        protected virtual string GetPersistString()
        {
            return GetType().ToString();
        }

        internal string GetPersistStringInternal()
        {
            return GetPersistString();
        }
    }
}
