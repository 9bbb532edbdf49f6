/*
 * Holds a name, an index, an element count and a list of state texts for a multistate set.
 */
using System;
using System.Collections.Generic;

namespace QuameTix.Protocols.BAC
{
    public class MultiStatesConfigObject
    {
        public string Name { get; set; }
        public int Index { get; set; }
        public int ElementsCount { get; set; }
        public List<string> TextsList { get; set; }
        public MultiStatesConfigObject(MultiStatesConfigObject baseObject)
        {
            Index = baseObject.Index;
            Name = baseObject.Name;
            ElementsCount = baseObject.ElementsCount;
            // Only the list reference is assigned, so the copy and the source share one TextsList.
            // Edits through either one show in both.
            TextsList = baseObject.TextsList;
        }
        public MultiStatesConfigObject()
        {

        }
    }
}
