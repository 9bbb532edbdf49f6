/*
 * Describes a numbered, named type as a list of items. Each item carries a name, an offset, a bit
 * offset and bit length, a data type and further integer settings. Both classes pair CopyTo, which
 * builds a new instance, with CopyFrom and a copy constructor, which overwrite this instance from
 * another field by field.
 */
using System.Collections.Generic;

namespace QuameTix.Protocols.LON
{
    public class Lon_Snvt
    {
        public List<Snvt_Item> snvt_items;
        public int number;
        public string name;
        public bool isCustom;

        /// <summary>
        /// Only the list reference is copied, so the copy shares snvt_items and its Snvt_Item
        /// objects with this instance. Editing an item through either one changes both.
        /// </summary>
        public Lon_Snvt CopyTo()
        {
            return new Lon_Snvt
            {
                snvt_items = snvt_items,
                number = number,
                name = name,
                isCustom = isCustom
            };
        }
        public void CopyFrom(Lon_Snvt baseObject)
        {
            isCustom = baseObject.isCustom;
            name = baseObject.name;
            number = baseObject.number;
            snvt_items = baseObject.snvt_items;
        }
        public Lon_Snvt(Lon_Snvt baseObject)
        {
            CopyFrom(baseObject);
        }

        public Lon_Snvt()
        {
        }
    }

    public class Snvt_Item
    {
        public string name;
        public int offset;
        public int a;
        public int b;
        public int c;
        public int filter;
        public int bitOffset;
        public int bitLength;
        public Snvt_DataType type;
        public Snvt_Item CopyTo()
        {
            return new Snvt_Item
            {
                type = type,
                offset = offset,
                name = name,
                filter = filter,
                c = c,
                bitOffset = bitOffset,
                bitLength = bitLength,
                b = b,
                a = a
            };
        }
        /// <summary>
        /// Overwrites all nine fields from baseObject, which must not be null.
        /// </summary>
        public void CopyFrom(Snvt_Item baseObject)
        {
            a = baseObject.a;
            b = baseObject.b;
            bitLength = baseObject.bitLength;
            bitOffset = baseObject.bitOffset;
            c = baseObject.c;
            filter = baseObject.filter;
            name = baseObject.name;
            offset = baseObject.offset;
            type = baseObject.type;
        }
        public Snvt_Item(Snvt_Item baseObject)
        {
            CopyFrom(baseObject);
        }

        public Snvt_Item()
        {
        }
    }
}
