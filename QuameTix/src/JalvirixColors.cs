using System;
using System.Drawing;

namespace QuameTix
{
    /// <summary>
    /// Color utilities used for painting the UI components. They aim to maximize the readibility of all the colouring options
    /// </summary>
    static class JalvirixColors
    {
        #region integration
        /// <summary>
        /// Original colors defined in the assets of the company
        /// </summary>
        private static readonly Color COLOR_0 = Color.FromArgb(39, 174, 96);
        /// <summary>
        /// This palette is indexed only through GetBaseColor, which uses 0, 1, 2 and 11. The other
        /// entries are defined but not read here.
        /// </summary>
        private static readonly Color COLOR_1 = Color.FromArgb(231, 76, 60);
        private static readonly Color COLOR_2 = Color.FromArgb(155, 89, 182);
        private static readonly Color COLOR_3 = Color.FromArgb(142, 68, 173); 
        private static readonly Color COLOR_4 = Color.FromArgb(41, 128, 185);
        private static readonly Color COLOR_5 = Color.FromArgb(52, 152, 219);
        private static readonly Color COLOR_6 = Color.FromArgb(26, 188, 156);
        private static readonly Color COLOR_7 = Color.FromArgb(22, 160, 133);
        private static readonly Color COLOR_8 = Color.FromArgb(192, 57, 43);
        private static readonly Color COLOR_9 = Color.FromArgb(46, 204, 113);
        private static readonly Color COLOR_10 = Color.FromArgb(230, 126, 34); 
        private static readonly Color COLOR_11 = Color.FromArgb(243, 156, 18);
        private static readonly Color COLOR_12 = Color.FromArgb(243, 156, 18);
        private static readonly Color COLOR_13 = Color.FromArgb(241, 196, 15);
        private static readonly Color COLOR_14 = Color.FromArgb(211, 84, 0);
        private static readonly Color COLOR_15 = Color.FromArgb(149, 165, 166);
        #endregion integration

        /// <summary>
        /// Color of the X with a green background that indicates a subscription is available
        /// </summary>
        public static readonly Color SUB_CONNECTED = Color.Green;

        /// <summary>
        /// Color of the X with a yellow background that indicates an update to the value of a subscription is going to be sent to the device
        /// </summary>
        public static readonly Color SUB_WAITING = Color.DarkGoldenrod;

        /// <summary>
        /// Color of the X with a red background that indicates the communication for a subscription is impossible
        /// </summary>
        public static readonly Color SUB_DISCONNECTED = Color.Brown;

        /// <summary>
        /// Color of the X for any of the previous indications
        /// </summary>
        public static readonly Color SUB_FORECOLOR = Color.White;
        public static readonly Color BACK_CELL_GENERAL  = Color.LightBlue; //Single out background
        public static readonly Color BACK_CELL_VIRTUAL  = Color.Bisque;    //Virtual variables background
        public static readonly Color BACK_CELL_DEFAULT  = Color.White;     //Regular signal background
        public static readonly Color BACK_CELL_UPDATE   = Color.Wheat;     //Signal enqueued background
        /// <summary>
        /// Alpha is 0, so this colour is fully transparent when drawn even though it has RGB
        /// values.
        /// </summary>
        public static readonly Color BACK_CELL_DISABLED = Color.FromArgb(0,150,150,150);     //Disabled signal background
        public static readonly Color FORE_CELL_ENABLED  = Color.Black;     //Regular font color
        /// <summary>
        /// Opaque gray: Mono draws cell text with its alpha, so the first value's alpha 0 hid disabled text.
        /// </summary>
        public static readonly Color FORE_CELL_DISABLED = Color.FromArgb(150,150,150);     //Disabled font color
        public static readonly Color SIGNALS_COUNT_OK = Color.Green;
        public static readonly Color SIGNALS_COUNT_NOK = Color.Brown;
        public static readonly Color CALITEM_PERIODIC = Color.Green;
        public static readonly Color CALITEM_RANGE = Color.Red;
        public static readonly Color BACNET_OBJECTID_CONTAINED = Color.LightSalmon;
        public static readonly Color BACNET_OBJECTID_NOTALLOWED = Color.LightGray;
        public static readonly Color BACNET_OBJECTID_ALLOWED = Color.Beige;
        public static readonly Color DIAGNOSTIC_UPDATECELL =  Color.Wheat;
        public static readonly Color DIAGNOSTIC_RX_MSG_FORECOLOR =  Color.Blue; 
        public static readonly Color DIAGNOSTIC_TX_MSG_FORECOLOR = Color.FromArgb(204, 102, 0);
        public static readonly Color DIAGNOSTIC_HIGHLIGHT_BACKCOLOR =  Color.Yellow;

        /// <summary>
        /// Gets the base color of an integration index.
        /// Indexes 0 to 3 have their own color, any other index gets white
        /// </summary>
        /// <param name="colorIndex"></param>
        /// <param name="darkColor"></param>
        /// <returns></returns>
        public static Color GetBaseColor(int colorIndex, bool darkColor)
        {
            Color baseColor;
            switch (colorIndex)
            {
                case 0:
                    baseColor = COLOR_0;
                    break;
                case 1:
                    baseColor = COLOR_1;
                    break;
                case 2:
                    baseColor = COLOR_2;
                    break;
                case 3:
                    // Index 3 maps to COLOR_11, not COLOR_3.
                    baseColor = COLOR_11;
                    break;
                default:
                    baseColor = Color.White;
                    break;
            }
            if (darkColor)
                return GetDarkColor(baseColor, 0.95f);
            else
                return baseColor;
        }

        /// <summary>
        /// Returns a lightened or darkened color
        /// </summary>
        /// <param name="baseColor"></param>
        /// <param name="correctionFactor"></param>
        /// <returns></returns>
        public static Color GetDarkColor(Color baseColor, float correctionFactor)
        {
            float red = baseColor.R;
            float green = baseColor.G;
            float blue = baseColor.B;

            // Values below 1 scale each channel toward black. Values of 1 or more take the lighten
            // branch, and there a factor above 1 pushes past 255 and FromArgb throws.
            if (correctionFactor < 1.0)
            {
                // Darken
                red *= correctionFactor;
                green *= correctionFactor;
                blue *= correctionFactor;
            }
            else
            {
                // lighten
                red = (255 - red) * correctionFactor + red;
                green = (255 - green) * correctionFactor + green;
                blue = (255 - blue) * correctionFactor + blue;
            }

            // The casts truncate rather than round, and alpha is kept unchanged.
            return Color.FromArgb(baseColor.A, (int)red, (int)green, (int)blue);
        }
    }
}
