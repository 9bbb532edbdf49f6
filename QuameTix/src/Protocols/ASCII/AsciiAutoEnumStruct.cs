/*
 * A subclass of AutoEnumStruct for the ASCII protocol that adds no members; its copy constructor
 * passes the source straight to the base copy constructor.
 */
using QuameTix.Common;
using System;

namespace QuameTix.Protocols.ASCII
{
    [Serializable]
    public class AsciiAutoEnumStruct : AutoEnumStruct
    {
        public AsciiAutoEnumStruct(AsciiAutoEnumStruct baseObject) : base(baseObject)
        {
        }

        public AsciiAutoEnumStruct()
        {
        }
    }
}
