/*
 * Event data carrying a list of air units and an integer index.
 */
using System;
using System.Collections.Generic;

namespace QuameTix
{
    public class UnitModifiedEventArgs : EventArgs
    {
        public List<AirUnit> airUnits { get; set; }
        public int unitIndex { get; set; }
    }
}
