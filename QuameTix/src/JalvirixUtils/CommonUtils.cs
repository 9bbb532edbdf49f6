/*
 * Static UI and network helpers: an HTTP reachability probe, a routine that attaches one handler
 * to the change events of editable controls, and a cursor hit test for tri-state tree nodes.
 * EventsChangedOnForm passes each top-level panel of a form to EventsChangedControlsInPanel. That
 * method recurses into nested panels and into every page of a tab control, so the handler reaches
 * controls at any depth below a panel. Each call subscribes again, so wiring the same form twice
 * makes the handler fire twice per change.
 */
using QuameTix.Forms.Controls.DatePicker;
using MetroFramework.Controls;
using MetroFramework.Forms;
using System;
using System.Drawing;
using System.Net;
using System.Net.NetworkInformation;
using System.Windows.Forms;

namespace QuameTix.JalvirixUtils
{
    public static class CommonUtils
    {
        /// <summary>
        /// Returns true only if the URL is absolute and well formed, some network interface is up,
        /// and a request to it answers 200 OK. Every other path ends in false.
        /// </summary>
        public static bool CheckConnection(string URL)
        {
            Uri website;
            if (Uri.IsWellFormedUriString(URL, UriKind.Absolute))
            {
                website = new Uri(URL);

                if (NetworkInterface.GetIsNetworkAvailable())
                {
                    HttpWebRequest httpWebReq = WebRequest.CreateHttp(website);
                    HttpWebResponse httpWebResponse = null;

                    try
                    {
                        // GetResponse throws for 4xx and 5xx answers and for transport errors.
                        // Those cases reach the catch and leave the response null.
                        httpWebResponse = (HttpWebResponse)httpWebReq.GetResponse();
                    }
                    catch (Exception ex)
                    {
                        WebException webEx = ex as WebException;
                        // An error response still holds a connection, so it is closed before the
                        // exception is logged.
                        if (webEx != null && webEx.Response != null) webEx.Response.Close();
                        JalvirixLog.WriteError(ex);
                    }
                    if (httpWebResponse != null)
                    {
                        HttpStatusCode returnCode = httpWebResponse.StatusCode; // for cheking if the http response code is "200" OK
                        httpWebResponse.Close();
                        httpWebResponse.Dispose();
                        // An answer that does not throw but is not 200, such as 204, still yields
                        // false.
                        return (returnCode == HttpStatusCode.OK);
                    }
                }
            }
            return false;
        }

        public static void EventsChangedControlsInPanel(Panel c, EventHandler myMethod)
        {
            // Type tests run in order and the first match wins. Containers other than Panel and
            // TabControl, such as a GroupBox, are not walked, so their children get no handler.
            foreach (Control item in c.Controls)
            {
                //checkbox
                if (item is MetroCheckBox)
                {
                    ((MetroCheckBox)item).CheckedChanged += (myMethod);
                }
                //NumericBoxEx
                else if (item is NumericBoxEx)
                {
                    ((NumericBoxEx)item).ValueChanged += (myMethod);
                }
                //TextBoxes
                else if (item is MetroTextBox)
                {
                    ((MetroTextBox)item).TextChanged += (myMethod);
                }
                //radioButton
                else if (item is MetroRadioButton)
                {
                    ((MetroRadioButton)item).CheckedChanged += (myMethod);
                }
                //comboBoxEx
                else if (item is ComboBoxEx)
                {
                    ((ComboBoxEx)item).SelectedIndexChanged += (myMethod);
                }
                //button
                else if (item is MetroButton)
                {
                    ((MetroButton)item).Click += (myMethod);
                }
                //DateTimePicker
                else if (item is DateTimePicker)
                {
                    ((DateTimePicker)item).TextChanged += (myMethod);
                }
                //AdvancedDatePicker
                else if (item is AdvancedDatePicker)
                {
                    ((AdvancedDatePicker)item).TextChanged += (myMethod);
                }
                //Panel
                else if (item is Panel)
                {
                    EventsChangedControlsInPanel((Panel)item, myMethod);
                }
                else if (item is TabControl)
                {
                    foreach (TabPage p in ((TabControl)item).TabPages)
                    {
                        // TabPage derives from Panel, so each page can be passed straight to this
                        // method.
                        EventsChangedControlsInPanel(p, myMethod);
                    }

                }
            }
        }
        public static void EventsChangedOnForm(MetroForm frm, EventHandler myMethod)
        {
            // Only top-level panels on the form are walked; other control types there are
            // skipped.
            foreach (Control c in frm.Controls)
            {
                if (c is Panel)
                    EventsChangedControlsInPanel((Panel)c, myMethod);
            }
        }

        public static bool TriStateTreeViewNodeClicked(this TriStateTreeView tv, TreeNode node)
        {
            // Node bounds are relative to the tree's client area. They are offset from the tree's
            // screen origin so they can be compared with Cursor.Position, which is in screen
            // coordinates.
            Point pt = tv.PointToScreen(new Point(0, 0));
            pt.X += node.Bounds.X;
            pt.Y += node.Bounds.Y;
            Rectangle rec = new Rectangle(pt.X, pt.Y, node.Bounds.Width, node.Bounds.Height);
            //The checkbox of the node is to the right of the text, so the area is widened by 50 pixels
            rec.Inflate(50, 0);
            // Inflate(50, 0) widens both sides by 50 and leaves the height unchanged. A node at X
            // 20 with width 80 therefore hits from the origin's X minus 30 to the origin's X plus
            // 150.
            return (rec.Contains(Cursor.Position));
        }
    }
}
