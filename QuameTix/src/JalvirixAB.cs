/*
 * Holds one stateless lookup that turns an ABDataType member into readable data type text, with
 * one fixed label for each listed member.
 */
using System;

namespace QuameTix
{
    class JalvirixAB
    {
        /// <summary>
        /// Each label has the form "number: text", the same shape JalvirixASCII.GetIndexFromString
        /// splits at the colon. The switch goes by enum member, so the leading number is fixed text
        /// and does not follow the enum's values. A value not listed gives "-".
        /// </summary>
        internal static String ConvertDataTypeToString(ABDataType dataType)
        {
            switch (dataType)
            {
                // Labels 0 to 12 run without gaps, and the next listed label is 16, so no member
                // here yields 13, 14 or 15.
                case ABDataType.ABP_BOOL    : { return "0: Boolean"; }
                case ABDataType.ABP_SINT8   : { return "1: Signed 8 bit integer"; }
                case ABDataType.ABP_SINT16  : { return "2: Signed 16 bit integer"; }
                case ABDataType.ABP_SINT32  : { return "3: Signed 32 bit integer"; }
                case ABDataType.ABP_UINT8   : { return "4: Unsigned 8 bit integer"; }
                case ABDataType.ABP_UINT16  : { return "5: Unsigned 16 bit integer"; }
                case ABDataType.ABP_UINT32  : { return "6: Unsigned 32 bit integer"; }
                case ABDataType.ABP_CHAR    : { return "7: Character"; }
                case ABDataType.ABP_ENUM    : { return "8: Enumeration"; }
                // The ABCC40 tag appears only on labels 9 to 12 and 32 to 48.
                case ABDataType.ABP_BITS8   : { return "9: 8 bit bitfield (ABCC40)"; }
                case ABDataType.ABP_BITS16  : { return "10: 16 bit bitfield (ABCC40)"; }
                case ABDataType.ABP_BITS32  : { return "11: 32 bit bitfield (ABCC40)"; }
                case ABDataType.ABP_OCTET   : { return "12: 8 bit data (ABCC40)"; }
                // After 18 the numbering jumps to 32, leaving 19 to 31 unused by these labels.
                case ABDataType.ABP_SINT64  : { return "16: Signed 64 bit integer"; }
                case ABDataType.ABP_UINT64  : { return "17: Unsigned 64 bit integer"; }
                case ABDataType.ABP_FLOAT   : { return "18: Floating point/real number"; }
                // Seventeen padding members, PAD0 to PAD16, map to the consecutive labels 32 to
                // 48, and all of them share the same description text.
                case ABDataType.ABP_PAD0    : { return "32: Padding bitfield (ABCC40)"; }
                case ABDataType.ABP_PAD1    : { return "33: Padding bitfield (ABCC40)"; }
                case ABDataType.ABP_PAD2    : { return "34: Padding bitfield (ABCC40)"; }
                case ABDataType.ABP_PAD3    : { return "35: Padding bitfield (ABCC40)"; }
                case ABDataType.ABP_PAD4    : { return "36: Padding bitfield (ABCC40)"; }
                case ABDataType.ABP_PAD5    : { return "37: Padding bitfield (ABCC40)"; }
                case ABDataType.ABP_PAD6    : { return "38: Padding bitfield (ABCC40)"; }
                case ABDataType.ABP_PAD7    : { return "39: Padding bitfield (ABCC40)"; }
                case ABDataType.ABP_PAD8    : { return "40: Padding bitfield (ABCC40)"; }
                case ABDataType.ABP_PAD9    : { return "41: Padding bitfield (ABCC40)"; }
                case ABDataType.ABP_PAD10   : { return "42: Padding bitfield (ABCC40)"; }
                case ABDataType.ABP_PAD11   : { return "43: Padding bitfield (ABCC40)"; }
                case ABDataType.ABP_PAD12   : { return "44: Padding bitfield (ABCC40)"; }
                case ABDataType.ABP_PAD13   : { return "45: Padding bitfield (ABCC40)"; }
                case ABDataType.ABP_PAD14   : { return "46: Padding bitfield (ABCC40)"; }
                case ABDataType.ABP_PAD15   : { return "47: Padding bitfield (ABCC40)"; }
                case ABDataType.ABP_PAD16   : { return "48: Padding bitfield (ABCC40)"; }
                // Labels resume at 64. BOOL1 and BIT1 share the description "1 bit boolean", so
                // only their numbers tell them apart once they are shown as text.
                case ABDataType.ABP_BOOL1   : { return "64: 1 bit boolean"; }
                case ABDataType.ABP_BIT1    : { return "65: 1 bit boolean"; }
                // From BIT1 on, the bit count in the text equals the label number minus 64; for
                // example, 68 gives "4 bit bitfield".
                case ABDataType.ABP_BIT2    : { return "66: 2 bit bitfield"; }
                case ABDataType.ABP_BIT3    : { return "67: 3 bit bitfield"; }
                case ABDataType.ABP_BIT4    : { return "68: 4 bit bitfield"; }
                case ABDataType.ABP_BIT5    : { return "69: 5 bit bitfield"; }
                case ABDataType.ABP_BIT6    : { return "70: 6 bit bitfield"; }
                case ABDataType.ABP_BIT7    : { return "71: 7 bit bitfield"; }
                // When this "-" is passed to JalvirixASCII.GetIndexFromString, it comes back as
                // -1, so an unlisted type reads back as no index.
                default                     : { return "-"; }
            }
        } // ConvertDataTypeToString
    }
}
