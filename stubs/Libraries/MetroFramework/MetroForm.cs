// Stand-in for the MetroFramework library: MetroForm, a plain WinForms Form with the Metro settings.
using System;
using System.Drawing;
using System.Windows.Forms;
using MetroFramework.Components;

namespace MetroFramework.Forms
{
    public class MetroForm : Form
    {
        private bool _resizable = true;
        private BorderStyle _borderStyle = MetroFormBorderStyle.FixedSingle;

        public MetroForm()
        {
            SetStyle(ControlStyles.ResizeRedraw, true);
        }

        public MetroFormShadowType ShadowType { get; set; } = MetroFormShadowType.AeroShadow;

        public MetroColorStyle Style { get; set; } = MetroColorStyle.Blue;

        public MetroThemeStyle Theme { get; set; } = MetroThemeStyle.Light;

        public MetroStyleManager StyleManager { get; set; }

        /// <summary>When false the window's size is fixed: the frame gives no sizing grip.</summary>
        public bool Resizable
        {
            get { return _resizable; }
            set
            {
                _resizable = value;
                if (FormBorderStyle == FormBorderStyle.Sizable || FormBorderStyle == FormBorderStyle.FixedSingle)
                    FormBorderStyle = value ? FormBorderStyle.Sizable : FormBorderStyle.FixedSingle;
            }
        }

        /// <summary>When false the user can't drag the window by its caption.</summary>
        public bool Movable { get; set; } = true;

        private string _text = "";
        private string _appName;

        /// <summary>The application's main window: its caption shows AppName after the window text.</summary>
        public bool IsMainForm { get; set; }

        /// <summary>Application name (and version) that the main window's caption shows after Text.</summary>
        public string AppName
        {
            get { return _appName; }
            set { _appName = value; base.Text = Caption(); }
        }

        /// <summary>The window text; a main window's caption adds " - AppName" to it. A MetroForm draws its
        /// title inside the window, so a caption the text brings (ControlBox off) must not eat the client area.</summary>
        public override string Text
        {
            get { return _text; }
            set
            {
                _text = value ?? "";
                Size clientSize = ClientSize;
                base.Text = Caption();
                if (!IsHandleCreated) ClientSize = clientSize;
            }
        }

        private string Caption()
        {
            if (!IsMainForm || string.IsNullOrEmpty(_appName))
                return _text;
            return string.IsNullOrEmpty(_text) ? _appName : _text + " - " + _appName;
        }

        /// <summary>The window state (a FormWindowState value) the window was last shown in other than minimized.</summary>
        protected int isMaximized;

        protected override void OnResize(EventArgs e)
        {
            if (WindowState != FormWindowState.Minimized)
                isMaximized = (int)WindowState;
            base.OnResize(e);
        }

        /// <summary>FixedSingle draws a one pixel border line in the accent colour.</summary>
        public BorderStyle BorderStyle
        {
            get { return _borderStyle; }
            set { _borderStyle = value; }
        }

        /// <summary>Redraws the window with its current BorderStyle.</summary>
        public void ApplyBorderStyle()
        {
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (_borderStyle != MetroFormBorderStyle.None && TopLevel)
            {
                using (var pen = new Pen(MetroColors.Of(Style)))
                    e.Graphics.DrawRectangle(pen, 0, 0, ClientSize.Width - 1, ClientSize.Height - 1);
            }
        }

        private const int WM_NCLBUTTONDOWN = 0x00A1;
        private const int HTCAPTION = 2;

        protected override void WndProc(ref Message m)
        {
            // A window that may not move ignores drags on its caption.
            if (!Movable && m.Msg == WM_NCLBUTTONDOWN && m.WParam.ToInt64() == HTCAPTION)
                return;
            base.WndProc(ref m);
        }
    }
}
