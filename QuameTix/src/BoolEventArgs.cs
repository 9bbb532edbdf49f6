/*
 * Event argument that carries one bool in Value; it is set through the constructor or afterwards,
 * and is false by default.
 */
using System;

namespace QuameTix
{
    #region Event Argument Class for boolean parameter

    public class BoolEventArgs : EventArgs
    {
        public bool Value { get; set; }

        public BoolEventArgs(bool value)
        {
            Value = value;
        }

        public BoolEventArgs() { }
        
    }
    #endregion

}
