using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

namespace QuameTix
{
    /// <summary>
    /// One news item of the welcome page: title, date, text and a "read more" link that opens the
    /// item in the browser. All parts sit in one auto-sized column, the first child, whose height
    /// the welcome page uses to size the block.
    /// </summary>
    public class RssBlock : UserControl
    {
        private const int TEXT_WIDTH = 260;

        public Label tb_rssTitle;
        public Label l_rssDate;
        public Label tb_rssData;
        public LinkLabel link_readMore;

        public RssBlock()
        {
            FlowLayoutPanel column = new FlowLayoutPanel();
            column.FlowDirection = FlowDirection.TopDown;
            column.WrapContents = false;
            column.AutoSize = true;
            column.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            column.Location = new Point(10, 10);

            tb_rssTitle = new Label();
            tb_rssTitle.Font = new Font(Font, FontStyle.Bold);
            tb_rssTitle.MaximumSize = new Size(TEXT_WIDTH, 0);

            l_rssDate = new Label();
            l_rssDate.AutoSize = true;
            l_rssDate.ForeColor = Color.Gray;

            tb_rssData = new Label();
            tb_rssData.AutoSize = true;
            tb_rssData.MaximumSize = new Size(TEXT_WIDTH, 0);

            link_readMore = new LinkLabel();
            link_readMore.AutoSize = true;
            link_readMore.Text = "Read more";
            link_readMore.LinkClicked += link_readMore_LinkClicked;

            column.Controls.Add(tb_rssTitle);
            column.Controls.Add(l_rssDate);
            column.Controls.Add(tb_rssData);
            column.Controls.Add(link_readMore);
            Controls.Add(column);

            Width = TEXT_WIDTH + 20;
            BackColor = Color.White;
        }

        private void link_readMore_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // The welcome page adds the news link to the label's links; the label's own link
            // carries no data.
            string url = e.Link.LinkData as string;
            foreach (LinkLabel.Link link in link_readMore.Links)
                if (string.IsNullOrEmpty(url))
                    url = link.LinkData as string;
            if (!string.IsNullOrEmpty(url))
                Process.Start(url);
        }
    }
}
