/*
 * Holds a name, an index and the active and inactive texts of a binary state set. The copy
 * constructor copies all four properties.
 */
using System;

namespace QuameTix.Protocols.BAC
{
    public class BinaryStatesConfigObject
    {
        public string Name { get; set; }
        public int Index { get; set; }
        public string ActiveText { get; set; }
        public string InactiveText { get; set; }
        public BinaryStatesConfigObject(BinaryStatesConfigObject baseObject)
        {
            ActiveText = baseObject.ActiveText;
            InactiveText = baseObject.InactiveText;
            Index = baseObject.Index;
            Name = baseObject.Name;
        }
        public BinaryStatesConfigObject()
        {

        }
    }
}
