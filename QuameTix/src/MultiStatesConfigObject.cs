/*
 * Named multi-state entry; numberOfElements is stored apart from texts, and nothing here keeps the
 * two equal.
 */
using System.Collections.Generic;

namespace QuameTix
{
    public struct MultiStatesConfigObject
    {
        public string name;
        public int index;
        public int numberOfElements;
        public List<string> texts;
    }
}
