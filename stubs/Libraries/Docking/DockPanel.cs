// Stand-in for the docking library WeifenLuo.WinFormsUI.Docking (DockPanelSuite): DockPanel, the
// area that holds docked windows in panes along its sides and in its middle, its layout files,
// its document style and its VS2012 light theme.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;

namespace WeifenLuo.WinFormsUI.Docking
{
    public enum DocumentStyle
    {
        DockingWindow,
        SystemMdi
    }

    /// <summary>Colours a DockPanel draws with.</summary>
    public abstract class ThemeBase
    {
        public Color Background { get; protected set; } = SystemColors.Control;
        public Color Splitter { get; protected set; } = SystemColors.ControlDark;
    }

    public class VS2012LightTheme : ThemeBase
    {
        public VS2012LightTheme()
        {
            Background = Color.FromArgb(238, 238, 242);
            Splitter = Color.FromArgb(204, 206, 219);
        }
    }

    /// <summary>
    /// Holds windows (IDockContent) in panes. Each pane is docked to one side (Left, Right, Top,
    /// Bottom) with a splitter to resize it, or fills the middle (Fill, the documents); a pane
    /// with several windows shows them as tabs.
    ///
    /// Layout file read by LoadFromXml and written by SaveAsXml:
    /// <code>
    /// &lt;DockPanel&gt;
    ///   &lt;Pane Dock="Left" Size="260"&gt;&lt;Content PersistString="Ns.Type" /&gt;&lt;/Pane&gt;
    ///   &lt;Pane Dock="Fill"&gt;&lt;Content PersistString="Ns.Other" /&gt;...&lt;/Pane&gt;
    /// &lt;/DockPanel&gt;
    /// </code>
    /// Panes come from the outside in; Size is the width (Left/Right) or height (Top/Bottom).
    /// </summary>
    public class DockPanel : Panel
    {
        private sealed class Pane
        {
            public DockStyle Dock;
            public TabControl Tabs;
            public Splitter Splitter;
            public readonly List<DockContentHandler> Contents = new List<DockContentHandler>();
            public readonly Dictionary<DockContentHandler, TabPage> Pages = new Dictionary<DockContentHandler, TabPage>();
            public readonly Dictionary<DockContentHandler, EventHandler> TextFollowers = new Dictionary<DockContentHandler, EventHandler>();
        }

        private readonly List<Pane> _panes = new List<Pane>();
        private ThemeBase _theme;

        public DockPanel()
        {
            DocumentStyle = DocumentStyle.DockingWindow;
        }

        public DocumentStyle DocumentStyle { get; set; }

        public ThemeBase Theme
        {
            get { return _theme; }
            set
            {
                _theme = value;
                ApplyTheme();
            }
        }

        /// <summary>The windows in the middle (document) pane.</summary>
        public IDockContent[] DocumentsToArray()
        {
            return _panes.Where(p => p.Dock == DockStyle.Fill)
                         .SelectMany(p => p.Contents)
                         .Select(h => (IDockContent)h.Form)
                         .ToArray();
        }

        public void ResumeLayout(bool performLayout, bool allWindows)
        {
            if (allWindows)
            {
                foreach (Pane pane in _panes)
                    pane.Tabs.ResumeLayout(performLayout);
            }
            ResumeLayout(performLayout);
        }

        /// <summary>
        /// Takes every window out and docks the windows named in the layout file as it says.
        /// Names that deserializeContent maps to null are left out.
        /// </summary>
        public void LoadFromXml(string fileName, DeserializeDockContent deserializeContent)
        {
            var doc = new XmlDocument();
            doc.Load(LocalPath(fileName));
            XmlElement root = doc.DocumentElement;
            if (root == null || root.Name != "DockPanel")
                throw new InvalidDataException("Not a dock panel layout: " + fileName);

            SuspendLayout();
            try
            {
                Clear();
                foreach (XmlElement paneNode in root.SelectNodes("Pane"))
                {
                    var dock = (DockStyle)Enum.Parse(typeof(DockStyle), paneNode.GetAttribute("Dock"), true);
                    if (dock == DockStyle.None)
                        throw new InvalidDataException("Pane without a side in " + fileName);
                    Pane pane = NewPane(dock);
                    _panes.Add(pane);
                    if (dock != DockStyle.Fill && int.TryParse(paneNode.GetAttribute("Size"), NumberStyles.Integer, CultureInfo.InvariantCulture, out int size))
                    {
                        if (dock == DockStyle.Left || dock == DockStyle.Right)
                            pane.Tabs.Width = size;
                        else
                            pane.Tabs.Height = size;
                    }
                    foreach (XmlElement contentNode in paneNode.SelectNodes("Content"))
                    {
                        IDockContent content = deserializeContent(contentNode.GetAttribute("PersistString"));
                        if (content != null)
                            AddToPane(pane, content.DockHandler);
                    }
                }
                Arrange();
            }
            finally
            {
                ResumeLayout(true);
            }
        }

        /// <summary>Writes the panes and the windows in them, in the format LoadFromXml reads.</summary>
        public void SaveAsXml(string fileName)
        {
            var settings = new XmlWriterSettings { Indent = true };
            using (XmlWriter w = XmlWriter.Create(LocalPath(fileName), settings))
            {
                w.WriteStartElement("DockPanel");
                foreach (Pane pane in _panes)
                {
                    w.WriteStartElement("Pane");
                    w.WriteAttributeString("Dock", pane.Dock.ToString());
                    if (pane.Dock == DockStyle.Left || pane.Dock == DockStyle.Right)
                        w.WriteAttributeString("Size", pane.Tabs.Width.ToString(CultureInfo.InvariantCulture));
                    else if (pane.Dock != DockStyle.Fill)
                        w.WriteAttributeString("Size", pane.Tabs.Height.ToString(CultureInfo.InvariantCulture));
                    foreach (DockContentHandler h in pane.Contents)
                    {
                        w.WriteStartElement("Content");
                        w.WriteAttributeString("PersistString", h.PersistString);
                        w.WriteEndElement();
                    }
                    w.WriteEndElement();
                }
                w.WriteEndElement();
            }
        }

        internal void DockAsDocument(DockContentHandler handler)
        {
            Pane pane = _panes.FirstOrDefault(p => p.Dock == DockStyle.Fill);
            if (pane == null)
            {
                pane = NewPane(DockStyle.Fill);
                _panes.Add(pane);
                Arrange();
            }
            AddToPane(pane, handler);
        }

        internal void Undock(DockContentHandler handler)
        {
            Pane pane = _panes.FirstOrDefault(p => p.Contents.Contains(handler));
            if (pane == null)
                return;
            pane.Contents.Remove(handler);
            Form form = handler.Form;
            TabPage page = pane.Pages[handler];
            pane.Pages.Remove(handler);
            form.TextChanged -= pane.TextFollowers[handler];
            pane.TextFollowers.Remove(handler);
            handler.Host.Parent = null;
            if (form.IsDisposed)
                handler.Host.Dispose();
            handler.SetPanel(null);
            if (pane.Contents.Count > 0)
            {
                pane.Tabs.TabPages.Remove(page);
                page.Dispose();
                return;
            }
            // The last window is gone: the pane goes, with its tab page and splitter.
            _panes.Remove(pane);
            Controls.Remove(pane.Tabs);
            pane.Tabs.Dispose();
            if (pane.Splitter != null)
            {
                Controls.Remove(pane.Splitter);
                pane.Splitter.Dispose();
            }
        }

        private void Clear()
        {
            foreach (Pane pane in _panes.ToList())
                foreach (DockContentHandler h in pane.Contents.ToList())
                    Undock(h);
        }

        private Pane NewPane(DockStyle dock)
        {
            var pane = new Pane { Dock = dock, Tabs = new TabControl { Dock = dock } };
            if (dock != DockStyle.Fill)
                pane.Splitter = new Splitter { Dock = dock, MinSize = 40 };
            return pane;
        }

        private void AddToPane(Pane pane, DockContentHandler handler)
        {
            handler.DockPanel = null;
            Form form = handler.Form;
            var page = new TabPage(form.Text);
            page.Controls.Add(handler.Host);
            bool first = form.Parent != handler.Host;
            if (first)
            {
                form.TopLevel = false;
                form.FormBorderStyle = FormBorderStyle.None;
                form.Dock = DockStyle.Fill;
                handler.Host.Controls.Add(form);
            }
            EventHandler follow = (s, e) => page.Text = form.Text;
            form.TextChanged += follow;
            pane.Tabs.TabPages.Add(page);
            pane.Contents.Add(handler);
            pane.Pages[handler] = page;
            pane.TextFollowers[handler] = follow;
            handler.SetPanel(this);
            if (first)
                form.Show();
        }

        /// <summary>
        /// Puts the panes in this panel so that the first is outermost and the middle pane fills
        /// what is left; WinForms docks the last added control first.
        /// </summary>
        private void Arrange()
        {
            var order = new List<Control>();
            foreach (Pane pane in _panes.Where(p => p.Dock != DockStyle.Fill))
            {
                order.Add(pane.Tabs);
                order.Add(pane.Splitter);
            }
            order.AddRange(_panes.Where(p => p.Dock == DockStyle.Fill).Select(p => p.Tabs));
            foreach (Control c in order)
                Controls.Remove(c);
            for (int i = order.Count - 1; i >= 0; i--)
                Controls.Add(order[i]);
            ApplyTheme();
        }

        /// <summary>
        /// Side panes may take two thirds of the panel at most, so the middle pane keeps room. Not
        /// while the panel is hidden: its size then is not the one it shows with, and the panes
        /// would stay shrunk.
        /// </summary>
        protected override void OnLayout(LayoutEventArgs levent)
        {
            if (!Visible)
            {
                base.OnLayout(levent);
                return;
            }
            FitPanes(_panes.Where(p => p.Dock == DockStyle.Left || p.Dock == DockStyle.Right).Select(p => p.Tabs).ToList(),
                     Width, c => c.Width, (c, v) => c.Width = v);
            FitPanes(_panes.Where(p => p.Dock == DockStyle.Top || p.Dock == DockStyle.Bottom).Select(p => p.Tabs).ToList(),
                     Height, c => c.Height, (c, v) => c.Height = v);
            base.OnLayout(levent);
        }

        private static void FitPanes(List<TabControl> panes, int room, Func<Control, int> size, Action<Control, int> resize)
        {
            int total = panes.Sum(size);
            int most = room * 2 / 3;
            if (total <= most || total == 0 || room <= 0)
                return;
            foreach (TabControl pane in panes)
                resize(pane, Math.Max(20, size(pane) * most / total));
        }

        private void ApplyTheme()
        {
            if (_theme == null)
                return;
            BackColor = _theme.Background;
            foreach (Pane pane in _panes)
            {
                if (pane.Splitter != null)
                    pane.Splitter.BackColor = _theme.Splitter;
            }
        }

        /// <summary>The layout paths the program builds use '\'; elsewhere they are read with the local separator.</summary>
        private static string LocalPath(string fileName)
        {
            return Path.DirectorySeparatorChar == '\\' ? fileName : fileName.Replace('\\', Path.DirectorySeparatorChar);
        }
    }
}
