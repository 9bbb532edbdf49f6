/*
 * Plain structs for a display column's settings, USB option flags with debug and verbose levels,
 * and a value remap table.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using System.Xml.Serialization;
using System.Windows.Forms;

namespace QuameTix
{
    public struct XMLColumn
    {
        public String colName;
        public bool signalsEnabled;
        public Boolean diagnosticEnabled;
        public int Width;
    }

    public struct USBConfig
    {
        public bool getLogEnabled;
        public bool getProjEnabled;
        public bool saveProjEnabled;
        public bool saveFirmEnabled;
        public bool sponsEnabled;
        public bool commsEnabled;
        public short debugLevel;
        public short verboseLevel;
    }

    /// <summary>
    /// Lookup table that remaps input values to output values.
    /// </summary>
    public struct RemapLUT
    {
        public int index;
        public int numberOfElements;
        public float defaultInput;
        public float invDefault;
        /// <summary>
        /// Input and output values are two parallel lists, and numberOfElements is a separate count
        /// that nothing here keeps equal to them.
        /// </summary>
        public List<float> inputValues;
        public List<float> outputValues;
    }


}
