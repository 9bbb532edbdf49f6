using System;
using System.Linq;
using System.Text;

namespace QuameTix.Common_classes.Models
{
    /// <summary>
    /// One line of the message log. Its text and category are fixed when it is created.
    /// </summary>
    public class MessageItem
    {
        /// <summary>
        /// The data component of the message
        /// </summary>
        private string __rawString;

        /// <summary>
        /// Internal variable storing message category
        /// </summary>
        private MessageCategory __cat;

        /// <summary>
        /// Internal variable for timestamp of the message
        /// </summary>
        private DateTime __timestamp;

        /// <summary>
        /// Public constructor for the class
        /// </summary>
        /// <param name="msg"></param>
        /// <param name="cat"></param>
        public MessageItem(string msg, MessageCategory cat)
        {
            string pref, suff;

            switch (cat)
            {
                case MessageCategory.MSG_DEBUG:
                    pref = "";
                    suff = "";
                    break;

                // Errors and info are wrapped, for example "Port open" becomes "*** Port open
                // ***".
                case MessageCategory.MSG_ERROR:
                case MessageCategory.MSG_INFO:
                    pref = "*** ";
                    suff = " ***";
                    break;

                case MessageCategory.MSG_RX:
                    pref = "";
                    suff = "";
                    break;

                case MessageCategory.MSG_TX:
                    pref = "";
                    suff = "";
                    break;

                default:
                    pref = "";
                    suff = "";
                    break;
            }
            
            // Save
            __rawString = pref + msg + suff;

            // Process string to view
            __rawString = __rawString.Replace("\r", "");
            // Line breaks are removed after wrapping so each item shows on one line, for example
            // "a\r\nb" becomes "ab".
            __rawString = __rawString.Replace("\n", "");

            __cat = cat;
            // Local time when the item was created, not when the frame was sent or received.
            __timestamp = DateTime.Now;
        }

        /// <summary>
        /// Public constructor for the class
        /// </summary>
        /// <param name="msg"></param>
        /// <param name="cat"></param>
        public MessageItem(byte[] msg, MessageCategory cat)
        {
            StringBuilder sb = new StringBuilder();

            // Only Tx and Rx get a tag. An empty array with no tag gives an empty string.
            if (cat == MessageCategory.MSG_TX)
            {
                sb.Append("[Tx] ");
            }
            else if (cat == MessageCategory.MSG_RX)
            {
                sb.Append("[Rx] ");
            }

            // Bytes are written as two-digit uppercase hex separated by single spaces, for example
            // {0x01, 0xAB} as Tx gives "[Tx] 01 AB".
            for (int i = 0; i < msg.Length; i++)
            {
                sb.Append(msg[i].ToString("X2"));
                if (i < msg.Length - 1)
                {
                    sb.Append(' ');
                }
            }
            
            // Save
            __rawString = sb.ToString();

            // Process string to view
            __rawString = __rawString.Replace("\r", "");
            __rawString = __rawString.Replace("\n", "");

            sb.Clear();
            __cat = cat;
            __timestamp = DateTime.Now;
        }

        /// <summary>
        /// Public constructor for the class
        /// </summary>
        /// <param name="msg"></param>
        /// <param name="cat"></param>
        public MessageItem(int[] msg, MessageCategory cat)
        {
            StringBuilder sb = new StringBuilder();

            if (cat == MessageCategory.MSG_TX)
            {
                sb.Append("[Tx] ");
            }
            else if (cat == MessageCategory.MSG_RX)
            {
                sb.Append("[Rx] ");
            }

            // Only the low byte is printed. If bits 8–15 are set, '*' follows the byte instead of
            // the space, for example {0x1A5, 0x02} gives "A5*02".
            for (int i = 0; i < msg.Length; i++)
            {
                sb.Append((msg[i] & 0xFF).ToString("X2"));

                if ((msg[i] >> 8 & 0xFF) != 0) // Check garbage data
                {
                    sb.Append('*');
                }
                else if (i < msg.Length - 1)
                {
                    sb.Append(' ');
                }
            }

            // Save
            __rawString = sb.ToString();

            // Process string to view
            __rawString = __rawString.Replace("\r", "");
            __rawString = __rawString.Replace("\n", "");

            sb.Clear();
            __cat = cat;
            __timestamp = DateTime.Now;
        }

        /// <summary>
        /// The message category for this instance
        /// </summary>
        public MessageCategory category
        {
            get
            {
                return __cat;
            }
        }

        /// <summary>
        /// Timestamp indicating the moment this instance was created
        /// </summary>
        public DateTime timestamp
        {
            get
            {
                return __timestamp;
            }
        }

        /// <summary>
        /// Get stored value
        /// </summary>
        /// <returns></returns>
        override public string ToString()
        {
            return __rawString;
        }
    }
}
