/*
 * ABP data type codes in numbered bands: base types from 0, the 64-bit types and float from 16,
 * padding from 32, and single bits from 64.
 */
namespace QuameTix.Protocols.PRT
{
    public enum AbDataType
    {
        ABP_BOOL,
        ABP_SINT8,
        ABP_SINT16,
        ABP_SINT32,
        ABP_UINT8,
        ABP_UINT16,
        ABP_UINT32,
        ABP_CHAR,
        ABP_ENUM,
        ABP_BITS8,
        ABP_BITS16,
        ABP_BITS32,
        ABP_OCTET,
        /// <summary>
        /// The explicit 16 leaves 13 to 15 unused, and ABP_UINT64 and ABP_FLOAT follow as 17 and
        /// 18.
        /// </summary>
        ABP_SINT64=16,
        ABP_UINT64,
        ABP_FLOAT,
        ABP_PAD0=32,
        ABP_PAD1,
        ABP_PAD2,
        ABP_PAD3,
        ABP_PAD4,
        ABP_PAD5,
        ABP_PAD6,
        ABP_PAD7,
        ABP_PAD8,
        ABP_PAD9,
        ABP_PAD10,
        ABP_PAD11,
        ABP_PAD12,
        ABP_PAD13,
        ABP_PAD14,
        ABP_PAD15,
        ABP_PAD16,
        /// <summary>
        /// ABP_BOOL1 is 64, and ABP_BIT1 to ABP_BIT7 take 65 to 71.
        /// </summary>
        ABP_BOOL1=64,
        ABP_BIT1,
        ABP_BIT2,
        ABP_BIT3,
        ABP_BIT4,
        ABP_BIT5,
        ABP_BIT6,
        ABP_BIT7
    }
}
