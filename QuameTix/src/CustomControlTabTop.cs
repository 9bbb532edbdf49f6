/*
 * Draws a top-aligned tab strip entirely in its own code: each pass paints a gray header band, a
 * white block behind the selected tab, and an icon plus page text per tab into an off-screen
 * bitmap, then copies that bitmap to the screen in one step. OnPaint reads the public fields
 * compressedMode and MouseOverTab on every pass, so whoever changes them must trigger a repaint
 * for the change to show. Icons come from SelectImageFromIndex, keyed by tab index and
 * JalvirixOem.Code; a tab whose icon cannot be drawn falls back to text only.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;


namespace QuameTix
{   
    class CustomControlTabTop : TabControl
    {
        /// <summary>
        /// Index of the tab drawn in the hover style; it is only read here, so it is set from
        /// outside. An int field starts at 0, so unselected tab 0 shows the hover style until this
        /// is set, and a value matching no tab (for example -1) gives no tab that style.
        /// </summary>
        public int MouseOverTab;
        /// <summary>
        /// When true, the next paint shrinks the header to 30 pixels high and tabs show a 20x20
        /// icon with no text; when false again, the header returns to 90 pixels.
        /// </summary>
        public bool compressedMode;
        /// <summary>
        /// Records which height OnPaint last applied, so ItemSize is assigned once per change of
        /// compressedMode instead of on every paint; starting false means a switch to 90 only ever
        /// follows a compression.
        /// </summary>
        public bool hasBeenCompressed;
        /// <summary>
        /// Cleared by OnPaint while it assigns ItemSize, so a paint entered again during that
        /// assignment skips the resize block; it starts true so the first paint may resize.
        /// </summary>
        public bool mutex = true;

        public CustomControlTabTop()
        {
            // All drawing goes through OnPaint, and ResizeRedraw repaints the whole control on
            // resize so the full-width header band is redrawn at the new width.
            this.SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
            // Fixed mode gives every tab the same ItemSize, which OnPaint relies on when it
            // centres icons using ItemSize.Width rather than each tab's own width.
            SizeMode = TabSizeMode.Fixed;
        }
        protected override void CreateHandle()
        {
            base.CreateHandle();
            // Set after the native handle exists, so any Alignment given earlier is replaced by
            // Top, the layout OnPaint draws for.
            Alignment = TabAlignment.Top;
        }
        /// <summary>
        /// Returns a new Pen on each call; the caller owns it and is responsible for disposing it.
        /// </summary>
        public Pen ToPen(Color color)
        {
            return new Pen(color);
        }
        /// <summary>
        /// Same as ToPen but for a SolidBrush; each call allocates one that the caller must
        /// dispose.
        /// </summary>
        public Brush ToBrush(Color color)
        {
            return new SolidBrush(color);
        }

        protected override void WndProc(ref Message m)
        {
            if (m.Msg == 0x84)
            {
                // For message 0x84, LParam packs a screen point: the low 16 bits are read as x,
                // the bits above them as y, and PointToClient converts the point into this
                // control's coordinates.
                Point point = new Point(unchecked((int)m.LParam.ToInt64()) & 0xFFFF, unchecked((int)m.LParam.ToInt64()) >> 16);
                point = PointToClient(point);

                // This branch, like the one below, hands the message to TabControl unchanged.
                base.WndProc(ref m);
                return;
            }
            base.WndProc(ref m);
        }
        protected override void OnPaint(PaintEventArgs e)
        {
            // Layout stays suspended for the whole pass because the resize block below may change
            // ItemSize; both exits, the early return and the normal end, call ResumeLayout.
            SuspendLayout();
            var t0 = this.GetTabRect(0);
            // Corporate colour from JalvirixOem; brushBackground, built from it, is used only as
            // the text colour for selected and hovered tabs and for text-only fallbacks.
            Color corporative = JalvirixOem.CorporativeColor;
            Color white = Color.White;
            Color gray = Color.FromArgb(168, 168, 168);
            Color grayBackground = Color.FromArgb(240, 240, 240);
            Color gray2 = Color.FromArgb(80,80,80);
            var brushBackground = new SolidBrush(corporative);
            // Gray for the text of tabs that are neither selected nor hovered.
            var brushTab = new SolidBrush(gray2);
            // Off-screen buffer the size of the whole control; everything is drawn here and copied
            // to e.Graphics in one call at the end.
            Bitmap bmp = new Bitmap(Width, Height);
            var g = Graphics.FromImage(bmp);

            // change tab height issues
            if (mutex)
            {
                mutex = false;
                // Example: compressedMode set true while hasBeenCompressed is false gives height
                // 30 and marks it done; later paints skip both branches until compressedMode goes
                // false, when height returns to 90 and the flag clears.
                if (compressedMode & !hasBeenCompressed)
                {
                    // Only the height changes; the width is kept, so the horizontal icon centring
                    // below is unaffected.
                    ItemSize = new Size(ItemSize.Width, 30);
                    hasBeenCompressed = true;

                }
                else if (!compressedMode & hasBeenCompressed)
                {
                    ItemSize = new Size(ItemSize.Width, 90);
                    hasBeenCompressed = false;
                }
                mutex = true;
            }
            
            g.Clear(Color.White);
            // The band is as tall as ItemSize.Height, so after a height switch it matches the new
            // tab height; the rest of the control stays white from the Clear above.
            g.FillRectangle(new SolidBrush(grayBackground), new Rectangle(0, 0, Width, ItemSize.Height));

            for (int i = 0; i <= TabCount - 1; i++)
            {
                // draw selected tab
                if (i == this.SelectedIndex)
                {
                    // Worked example: a tab rect at (10, 2) sized 100x90 gives myRectangle at (8,
                    // 0) sized 103x80, whose bottom edge ends 12 pixels above the tab's bottom,
                    // and myRectangleBigger at (8, 0) sized 103x100, reaching 8 pixels past the
                    // tab's bottom edge.
                    Rectangle myRectangle = new Rectangle(new Point(((GetTabRect(i).Location.X - 2)), ((GetTabRect(i).Location.Y - 2))), new Size((GetTabRect(i).Width + 3), (GetTabRect(i).Height - 10)));
                    Rectangle myRectangleBigger = new Rectangle(new Point(((GetTabRect(i).Location.X - 2)), ((GetTabRect(i).Location.Y - 2))), new Size((GetTabRect(i).Width + 3), (GetTabRect(i).Height + 10)));

                    // All three blend stops are white, and InterpolationColors overrides the
                    // Black-to-White pair given to the constructor, so the fill comes out plain
                    // white.
                    ColorBlend cb = new ColorBlend();
                    cb.Colors = new Color[] { Color.White, Color.White, Color.White };
                    cb.Positions = new float[] { 0f, .50f, 1f };

                    LinearGradientBrush aGradientBrush = new LinearGradientBrush(myRectangle, Color.Black, Color.White, 90f);
                    aGradientBrush.InterpolationColors = cb;

                    // The taller rectangle is filled so the white block runs below the tab's
                    // bottom edge.
                    g.FillRectangle(aGradientBrush, myRectangleBigger);
                    g.InterpolationMode = InterpolationMode.Low;
                    try
                    {
                        if (!compressedMode)
                        {
                            // Icon left edge is myRectangle.X plus half of ItemSize.Width minus
                            // 12; with width 100 and myRectangle.X at 8 that gives 8 + 50 - 12 =
                            // 46, and the 30x30 icon sits 16 pixels below the top.
                            Rectangle myRectangle2 = new Rectangle(new Point(myRectangle.Location.X + (ItemSize.Width / 2) - 12, myRectangle.Location.Y + 16), new Size(30, 30));
                            g.DrawImage(SelectImageFromIndex(i, true, false), myRectangle2);
                            // Text is bottom-aligned and centred within myRectangle, so it sits
                            // under the icon and ends 12 pixels above the tab's bottom.
                            g.DrawString(TabPages[i].Text, new Font(Font.FontFamily, Font.Size, FontStyle.Regular), brushBackground, myRectangle, new StringFormat { LineAlignment = StringAlignment.Far, Alignment = StringAlignment.Center });
                        }
                        else 
                        {
                            // Compressed tabs get a smaller 20x20 icon 4 pixels below the top and
                            // no text, fitting the 30-pixel header.
                            Rectangle myRectangle2 = new Rectangle(new Point(myRectangle.Location.X + (ItemSize.Width / 2) - 12, myRectangle.Location.Y + 4), new Size(20, 20));
                            g.DrawImage(SelectImageFromIndex(i, true, false), myRectangle2);
                        }

                    }
                    catch (Exception e1)
                    {
                        // Any failure in the drawing above, such as DrawImage receiving the null
                        // that SelectImageFromIndex returns for a sixth or later tab, is logged,
                        // and the tab shows only its text, even in compressed mode.
                        JalvirixLog.WriteError(e1);
                        g.DrawString(TabPages[i].Text, new Font(Font.FontFamily, Font.Size, FontStyle.Regular), brushBackground, myRectangle, new StringFormat { LineAlignment = StringAlignment.Far, Alignment = StringAlignment.Center });
                    }
                }
                // draw not selected tab
                else
                {
                    // read this issue: https://stackoverflow.com/questions/21696659/images-flickering-on-my-custom-tabcontrol
                    if (GetTabRect(1).Location != GetTabRect(2).Location)
                    {
                        // Same text rectangle as for the selected tab, but no white block is
                        // drawn, so unselected tabs sit on the gray header band.
                        Rectangle myRectangle = new Rectangle(new Point(((GetTabRect(i).Location.X - 2)), ((GetTabRect(i).Location.Y - 2))), new Size((GetTabRect(i).Width + 3), (GetTabRect(i).Height - 10)));

                        try
                        {
                            // The hovered tab gets the selected icon and corporate-colour text,
                            // like the selected tab without its white block; if MouseOverTab
                            // equals SelectedIndex, the selected branch above takes precedence.
                            if (i == MouseOverTab)
                            {
                                if (!compressedMode)
                                {
                                    Rectangle myRectangle2 = new Rectangle(new Point(myRectangle.Location.X + (ItemSize.Width / 2) - 12, myRectangle.Location.Y + 16), new Size(30, 30));
                                    g.DrawImage(SelectImageFromIndex(i, true, false), myRectangle2); 
                                    g.DrawString(TabPages[i].Text, new Font(Font.FontFamily, Font.Size, FontStyle.Regular), brushBackground, myRectangle, new StringFormat { LineAlignment = StringAlignment.Far, Alignment = StringAlignment.Center });
                                }
                                else
                                {
                                    Rectangle myRectangle2 = new Rectangle(new Point(myRectangle.Location.X + (ItemSize.Width / 2) - 12, myRectangle.Location.Y + 4), new Size(20, 20));
                                    g.DrawImage(SelectImageFromIndex(i, true, false), myRectangle2);
                                }
                            }
                            else
                            {
                                if (!compressedMode)
                                {
                                    // Tabs neither selected nor hovered get the plain icon shared
                                    // by every OEM and gray text, at the same positions as the
                                    // selected tab.
                                    Rectangle myRectangle2 = new Rectangle(new Point(myRectangle.Location.X + (ItemSize.Width / 2) - 12, myRectangle.Location.Y + 16), new Size(30, 30));
                                    g.DrawImage(SelectImageFromIndex(i, false, false), myRectangle2);

                                    if (i == this.MouseOverTab)
                                    {
                                        g.DrawString(TabPages[i].Text, new Font(Font.FontFamily, Font.Size, FontStyle.Regular), brushTab, myRectangle, new StringFormat { LineAlignment = StringAlignment.Far, Alignment = StringAlignment.Center });
                                    }
                                    else
                                    {
                                        g.DrawString(TabPages[i].Text, Font, brushTab, myRectangle, new StringFormat { LineAlignment = StringAlignment.Far, Alignment = StringAlignment.Center });
                                    }
                                }
                                else
                                {
                                    Rectangle myRectangle2 = new Rectangle(new Point(myRectangle.Location.X + (ItemSize.Width / 2) - 12, myRectangle.Location.Y + 4), new Size(20, 20));
                                    g.DrawImage(SelectImageFromIndex(i, false, false), myRectangle2);
                                }
                            }
                        }
                        catch (Exception e2)
                        {
                            // The fallback draws only the text, in the corporate colour, whether
                            // or not the tab is hovered.
                            JalvirixLog.WriteError(e2);
                            if (i == this.MouseOverTab)
                            {
                                g.DrawString(TabPages[i].Text, new Font(Font.FontFamily, Font.Size, FontStyle.Regular), brushBackground, myRectangle, new StringFormat { LineAlignment = StringAlignment.Far, Alignment = StringAlignment.Center });
                            }
                            else
                            {
                                g.DrawString(TabPages[i].Text, Font, brushBackground, myRectangle, new StringFormat { LineAlignment = StringAlignment.Far, Alignment = StringAlignment.Center });
                            }
                        }

                    }
                    else
                    {
                        // This exit skips the copy to the screen below, so nothing from this pass
                        // is shown.
                        g.Dispose();
                        bmp.Dispose();
                        ResumeLayout();
                        return;
                    }
                }
            }
            var bits = bmp;
            // Copies the finished buffer to the screen at the control's origin in a single draw.
            e.Graphics.DrawImage(bits, 0, 0);
            // The drawing surface and buffer are released here just as on the early return.
            g.Dispose();
            bmp.Dispose();
            ResumeLayout();
        }

        /// <summary>
        /// Returns the icon for a tab by its position: 0 connection, 1 configuration, 2 signals, 3
        /// send/receive, 4 diagnostic. The order of the tab pages must follow this order. Only the
        /// selected or highlighted icons change with JalvirixOem.Code. The plain icons are shared
        /// by every OEM. An index outside 0 to 4 skips every OEM block and the general switch, and
        /// the method returns null.
        /// </summary>
        Image SelectImageFromIndex(int index, bool selected, bool compressed)
        {
            // OnPaint passes selected as true for both the selected and the hovered tab and false
            // for every other tab.
            if (JalvirixOem.Code == OemCode.PELVITIA)
            {
                // Each case returns, so for index 0 to 4 a matched OEM never reaches the later
                // checks; any other index drops through to them.
                switch (index)
                {
                    case 0:
                        if (selected)
                        {
                            return Properties.Resources.enabled_connection_FJ;
                        }
                        else
                        {
                            return Properties.Resources.disabled_connection;
                        }
                    case 1:
                        if (selected)
                        {
                            return Properties.Resources.enabled_configuration_FJ;
                        }
                        else
                        {
                            return Properties.Resources.disabled_configuration;
                        }
                    case 2:
                        if (selected)
                        {
                            return Properties.Resources.enabled_signals_FJ;
                        }
                        else
                        {
                            return Properties.Resources.disabled_signals;
                        }
                    case 3:
                        if (selected)
                        {
                            return Properties.Resources.enabled_recive_send_FJ;
                        }
                        else
                        {
                            return Properties.Resources.disabled_recive_send;
                        }
                    case 4:
                        if (selected)
                        {
                            return Properties.Resources.enabled_diagnostic_FJ;
                        }
                        else
                        {
                            return Properties.Resources.disabled_diagnostic;
                        }
                }
            }
            // Same layout as the block above, differing only in this OEM's selected icons.
            if (JalvirixOem.Code == OemCode.EVVEDEX)
            {
                switch (index)
                {
                    case 0:
                        if (selected)
                        {
                            return Properties.Resources.enabled_connection_AB;
                        }
                        else
                        {
                            return Properties.Resources.disabled_connection;
                        }
                    case 1:
                        if (selected)
                        {
                            return Properties.Resources.enabled_configuration_AB;
                        }
                        else
                        {
                            return Properties.Resources.disabled_configuration;
                        }
                    case 2:
                        if (selected)
                        {
                            return Properties.Resources.enabled_signals_AB;
                        }
                        else
                        {
                            return Properties.Resources.disabled_signals;
                        }
                    case 3:
                        if (selected)
                        {
                            return Properties.Resources.enabled_recive_send_AB;
                        }
                        else
                        {
                            return Properties.Resources.disabled_recive_send;
                        }
                    case 4:
                        if (selected)
                        {
                            return Properties.Resources.enabled_diagnostic_AB;
                        }
                        else
                        {
                            return Properties.Resources.disabled_diagnostic;
                        }
                }
            }

            if (JalvirixOem.Code == OemCode.DALLETRO)
            {
                switch (index)
                {
                    case 0:
                        if (selected)
                        {
                            return Properties.Resources.enabled_connection_dalletro;
                        }
                        else
                        {
                            return Properties.Resources.disabled_connection;
                        }
                    case 1:
                        if (selected)
                        {
                            return Properties.Resources.enabled_configuration_dalletro;
                        }
                        else
                        {
                            return Properties.Resources.disabled_configuration;
                        }
                    case 2:
                        if (selected)
                        {
                            return Properties.Resources.enabled_signals_dalletro;
                        }
                        else
                        {
                            return Properties.Resources.disabled_signals;
                        }
                    case 3:
                        if (selected)
                        {
                            return Properties.Resources.enabled_recive_send_dalletro;
                        }
                        else
                        {
                            return Properties.Resources.disabled_recive_send;
                        }
                    case 4:
                        if (selected)
                        {
                            return Properties.Resources.enabled_diagnostic_dalletro;
                        }
                        else
                        {
                            return Properties.Resources.disabled_diagnostic;
                        }
                }
            }

            if (JalvirixOem.Code == OemCode.BRARETIX)
            {
                switch (index)
                {
                    case 0:
                        if (selected)
                        {
                            return Properties.Resources.enabled_connection_dist;
                        }
                        else
                        {
                            return Properties.Resources.disabled_connection;
                        }
                    case 1:
                        if (selected)
                        {
                            return Properties.Resources.enabled_configuration_dist;
                        }
                        else
                        {
                            return Properties.Resources.disabled_configuration;
                        }
                    case 2:
                        if (selected)
                        {
                            return Properties.Resources.enabled_signals_dist;
                        }
                        else
                        {
                            return Properties.Resources.disabled_signals;
                        }
                    case 3:
                        if (selected)
                        {
                            return Properties.Resources.enabled_recive_send_dist;
                        }
                        else
                        {
                            return Properties.Resources.disabled_recive_send;
                        }
                    case 4:
                        if (selected)
                        {
                            return Properties.Resources.enabled_diagnostic_dist;
                        }
                        else
                        {
                            return Properties.Resources.disabled_diagnostic;
                        }
                }
            }

            // OTHER MODELS
            switch (index)
            {
                // Reached when the OEM code matches none of the four checked above, or when a
                // matched OEM block was given an index outside 0 to 4.
                case 0:
                    if (selected)
                    {
                        return Properties.Resources.enabled_connection;
                    }
                    else
                    {
                        return Properties.Resources.disabled_connection;
                    }
                case 1:
                    if (selected)
                    {
                        return Properties.Resources.enabled_configuration;
                    }
                    else
                    {
                        return Properties.Resources.disabled_configuration;
                    }
                case 2:
                    if (selected)
                    {
                        return Properties.Resources.enabled_signals;
                    }
                    else
                    {
                        return Properties.Resources.disabled_signals;
                    }
                case 3:
                    if (selected)
                    {
                        return Properties.Resources.enabled_recive_send;
                    }
                    else
                    {
                        return Properties.Resources.disabled_recive_send;
                    }
                case 4:
                    if (selected)
                    {
                        return Properties.Resources.enabled_diagnostic;
                    }
                    else
                    {
                        return Properties.Resources.disabled_diagnostic;
                    }
            }
            // OnPaint's catch turns the DrawImage failure on this null into a text-only tab.
            return null;
        }
    }
   
}
