using System;
using System.Drawing;
using System.Windows.Forms;

namespace QuameTix
{
    /// <summary>
    /// Draws drop-down menu captions and shortcut keys in two aligned columns. Initialize fixes
    /// each drop-down's width so both columns fit.
    /// </summary>
    public class MyToolStripProfessionalRenderer : ToolStripProfessionalRenderer
    {
        // Distance in pixels
        protected int iconwidth = 22;
        /// <summary>
        /// These paddings and iconwidth add up to the drop-down width in Initialize and place both
        /// columns in OnRenderItemText, so change them together.
        /// </summary>
        protected int paddingIconToText = 4;
        protected int paddingTextToShortCut = 20;
        protected int paddingShortCutToBoarder = 20;

        // Constructor
        public MyToolStripProfessionalRenderer() : base(new MyColors()) { }

        // Override for text render, allowing us to draw the
        // shortcut keys manually
        protected override void OnRenderItemText(ToolStripItemTextRenderEventArgs e)
        {
            // We only want to do this for a menu item
            // This check would probably be modified to
            // better suit other sub class forms
            if (e.Item.IsOnDropDown &&
                e.Item is ToolStripMenuItem)
            {
                // Little bit of casting and two
                // new strings - one that stores the
                // item's text and one that will allow
                // us to set the text
                ToolStripMenuItem menuItem = (ToolStripMenuItem)e.Item;

                string itemText = menuItem.Text;
                string shortcutKeys = menuItem.ShortcutKeyDisplayString;

                // Any text other than the item's own caption is treated as the shortcut column, so
                // a shortcut string equal to the caption is drawn as a caption.
                TextType type = TextType.Text;

                // Figure out if this time is called to
                // render the original text label
                // this just compares the characters
                if (e.Text == itemText) 
                {
                    // Is caption
                    type = TextType.Text;
                }
                else
                {
                    type = TextType.Shortcut;
                }

                if (type == TextType.Text)
                {
                    // Items with an image get 2 more pixels of top offset, e.g.
                    // ContentRectangle.Top 2 gives 3, or 5 with an image.
                    int paddingTop = e.Item.ContentRectangle.Top + 1;

                    if (menuItem.Image != null)
                    {
                        paddingTop = paddingTop + 2;
                    }

                    // Create a small box we will use to paint the text into
                    Rectangle boundary = new Rectangle(
                        e.Item.ContentRectangle.Left + iconwidth + paddingIconToText, // Add left padding
                        paddingTop, // Add top padding
                        menuItem.Width - iconwidth - paddingIconToText,				// Allow this many character to use
                        menuItem.Height														// Use entire height
                    );

                    e.Graphics.DrawString
                    (
                        itemText,															// The text
                        menuItem.Font,														// Match this font
                        new SolidBrush(menuItem.ForeColor),									// Solid color
                        boundary															// Our boundary
                    );
                }
                else
                {
                    // Here we need to determine some size
                    // information for our second box.
                    
                    // Get our surrounding menu strip
                    ToolStrip parent = menuItem.GetCurrentParent();

                    // Also keep the maximum size
                    // So we can determine how far apart
                    // to offset the second text region
                    
                    float maxSize = 0.0f;

                    // Every menu item in the same drop-down is measured, so all shortcuts share
                    // one column width and one right edge.
                    foreach (object item in parent.Items)
                    {
                        // Little bit more casting
                        if (item is ToolStripMenuItem)
                        {
                            ToolStripMenuItem childItem = (ToolStripMenuItem)item;
                            string childItemKeys = childItem.ShortcutKeyDisplayString;

                            SizeF tempSize = e.Graphics.MeasureString(childItemKeys, childItem.Font);

                            if (tempSize.Width > maxSize)
                            {
                                maxSize = tempSize.Width;
                            }
                        }
                    }

                    // Create the rectangle
                    // Offset the left by the maximum
                    // size, plus one extra pixel
                    int size = Convert.ToInt32(maxSize) + 1;

                    // When no item in the drop-down has shortcut text, nothing is drawn.
                    // Convert.ToInt32 rounds, e.g. 37.6 gives 38, plus 1 gives 39.
                    if (maxSize > 0.0f)
                    {
                        // The shortcut column is right-aligned, e.g. width 188 and size 39 put its
                        // left edge at 188 - 39 - 20 = 129.
                        Rectangle boundary = new Rectangle(
                            menuItem.Width - size - paddingShortCutToBoarder,					// This should keep the whatever size region available to write the shortcut text
                            e.Item.ContentRectangle.Top + 1,								// Top
                            size,															// Given from earlier
                            menuItem.Height													// Full height
                        );

                        // Draw their string
                        e.Graphics.DrawString
                        (
	                        shortcutKeys,													// Some shortcut keys
	                        menuItem.Font,													// Same font
	                        new SolidBrush(menuItem.ForeColor),								// Desired text color
	                        boundary														// Our boundary
                        );

                    }
                }
            }
            else
            {
                // Let the base renderer do it's job
                base.OnRenderItemText(e);
            }
        }

        private enum TextType
        {
            Text,
            Shortcut
        }

        // Sets the drop down widths of each
        // top level menu of the toolstrip
        protected override void Initialize(ToolStrip toolStrip)
        {
            // Widths are computed only from the items present when the renderer is initialized.
            base.Initialize(toolStrip);

            // Since we're inheritting directly from
            // the professional renderer, it
            // has the same rendering characteristics as
            // Visual Studio and so forth

            foreach (ToolStripItem topItem in toolStrip.Items)
            {
                // Top-level items that are not menu items, or that have no drop-down, are skipped.
                ToolStripMenuItem item = topItem as ToolStripMenuItem;

                // We only want to do this for our
                // parent level containers, not every
                // item inside of the toolstrip.
                if (item != null && item.HasDropDownItems)
                {
                    float maxTextSize = 0.0f;
                    float maxShortcutSize = 0.0f;

                    float textSize = 0.0f;
                    float shortcutSize = 0.0f;

                    // Get max text sizes for parent and children
                    foreach (ToolStripItem child in item.DropDownItems)
                    {
                        ToolStripMenuItem childItem = child as ToolStripMenuItem;

                        // null check to eleminate unnecessary
                        // separator menu items
                        if (childItem != null)
                        {
                            // TextRenderer returns whole pixels, so these maxima are integral
                            // values stored in floats.
                            Size size = TextRenderer.MeasureText(childItem.Text, child.Font);
                            textSize = size.Width;
                            size = TextRenderer.MeasureText(childItem.ShortcutKeyDisplayString, child.Font);
                            shortcutSize = size.Width;

                            maxTextSize = Math.Max(maxTextSize, textSize);
                            maxShortcutSize  = Math.Max(maxShortcutSize, shortcutSize);
                        }
                    }

                    // Set max text sizes
                    if (maxTextSize > 0.0f)
                    {
                        // Example: 22 + 4 + (80 + 1) + 20 + (40 + 1) + 20 = 188 pixels for an 80
                        // px caption and a 40 px shortcut.
                        int totalSize = iconwidth + paddingIconToText +																// icon and padding
                                    Convert.ToInt32(maxTextSize) + 1 +	    // text and extra cell
                                    paddingTextToShortCut + 																// padding between text and shortcut keys
                                    Convert.ToInt32(maxShortcutSize) + 1 +		// shortcut keys and extra cell
                                    paddingShortCutToBoarder;																// padding at the end to the boarder

                        // Throws if the drop-down is not a ToolStripDropDownMenu.
                        ToolStripDropDownMenu castedParent = (ToolStripDropDownMenu)item.DropDown;
                        // AutoSize must be off, otherwise the layout recomputes the width and
                        // discards totalSize.
                        castedParent.AutoSize = false;
                        castedParent.Width = totalSize;

                        foreach (ToolStripItem child in item.DropDownItems)
                        {
                            // Separators get the same width, so every row spans the whole
                            // drop-down.
                            child.AutoSize = false;
                            child.Width = totalSize;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Gradient begin and end use the same colour, so selection and press show as a flat fill.
    /// Transparent borders hide the outlines.
    /// </summary>
    public class MyColors : ProfessionalColorTable
    {
        // Change Selected Color
        public override Color MenuItemSelected
        {
            get 
            {
                return Color.FromArgb(240, 240, 240);
            }
        }

        // Change Selected Color
        public override Color MenuItemSelectedGradientBegin
        {
            get
            {
                return JalvirixOem.CorporativeColorDark;
            }
        }

        // Change Selected Color
        public override Color MenuItemSelectedGradientEnd
        {
            get
            {
                return JalvirixOem.CorporativeColorDark;
            }
        }

        // Change Pressed Color
        public override Color MenuItemPressedGradientBegin
        {
            get 
            {
                return JalvirixOem.CorporativeColorPressed;
            }
        }

        // Change Pressed Color
        public override Color MenuItemPressedGradientEnd
        {
            get 
            {
                return JalvirixOem.CorporativeColorPressed;
            }
        }

        // Change border
        public override Color MenuBorder
        {
            get 
            {
                return Color.Transparent;
            }
        }

        // Change border of an actual menu item
        public override Color MenuItemBorder
        {
            get 
            {
                return Color.Transparent;
            }
        }
    }

}
