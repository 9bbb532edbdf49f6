using System.Collections.Generic;

namespace QuameTix
{
    /// <summary>
    /// One element of the XBL configuration tree: a tag, the length of its content and the content
    /// bytes. For a node or an array the content is the encoded children (see XBLParser).
    /// </summary>
    public class XblElement
    {
        /// <summary>
        /// Tag of the element, unique among its siblings.
        /// </summary>
        public uint tagId;

        /// <summary>
        /// Length in bytes of the content.
        /// </summary>
        public uint len;

        /// <summary>
        /// Content bytes. For a data element these are the value; for a node or an array they are
        /// the encoded children.
        /// </summary>
        public byte[] rawContent;

        /// <summary>
        /// True when the element holds children instead of a value.
        /// </summary>
        public bool parent;

        public XblElement(uint tagId, uint len, byte[] data, bool parent)
        {
            this.tagId = tagId;
            this.len = len;
            this.rawContent = data;
            this.parent = parent;
        }
    }

    /// <summary>
    /// An XBL element that holds either a value (rawContent) or child elements (Items).
    /// </summary>
    public class XblNode : XblElement
    {
        /// <summary>
        /// Child elements, in the order they are written.
        /// </summary>
        public List<XblElement> Items = new List<XblElement>();

        /// <summary>
        /// A parent node, filled through Items.
        /// </summary>
        public XblNode(uint tagId) : this(tagId, 0, null, true)
        {
        }

        /// <summary>
        /// A parent node, filled through Items.
        /// </summary>
        public XblNode(uint tagId, uint len) : this(tagId, len, null, true)
        {
        }

        /// <summary>
        /// A node holding len bytes of data, or a parent when parent is true.
        /// </summary>
        public XblNode(uint tagId, uint len, byte[] data, bool parent = false) : base(tagId, len, data, parent)
        {
        }
    }

    /// <summary>
    /// An XBL element holding a list of entries, each entry a list of elements.
    /// </summary>
    public class XblArray : XblElement
    {
        /// <summary>
        /// The entries of the array. Each one is set by the caller before it is written.
        /// </summary>
        public List<XblElement>[] items;

        public XblArray(uint tagId, uint len, byte[] data, bool parent, int lenght) : base(tagId, len, data, parent)
        {
            items = new List<XblElement>[lenght];
        }
    }
}
