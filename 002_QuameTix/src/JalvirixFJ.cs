using System;
using System.Collections.Generic;
using System.Linq;

namespace QuameTix
{
    /// <summary>
    /// Static helpers for FJ signals: external IDs, viewer value lines and air unit name/index
    /// conversion.
    /// </summary>
    static class JalvirixFj
    {
        /// <summary>
        /// Builds "IIIIIIII=value" where the ID is the external ID as 8 hex digits. Any float is
        /// accepted with no range check; on parse failure a message box is shown and "" is
        /// returned.
        /// </summary>
        public static string CreateSignalVieweLineNoPrefix(FJObject fjObject, string valueString)
        {
            try
            {
                String _updateValueLine = "";
                float _val = 0;
                int _index = 0;
                String strId;

                // Example: indoor signal, air unit 3, signal index 5 gives 0x8000 | (3 << 6) | 5 =
                // 32965, written as 000080C5.
                _index = ConstructFJExternalID(fjObject);
                strId = _index.ToString("X");
                strId = strId.PadLeft(8, '0');

                //Analog signals
                if (!float.TryParse(valueString, out _val))
                {
                    // Uses the first open form as owner, so at least one form must be open or the
                    // catch below logs and returns "".
                    MetroFramework.MetroMessageBox.Show(System.Windows.Forms.Application.OpenForms[0], Properties.Resources.message_bac_invalidAnalog, String.Empty, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
                    return "";
                }                    
                // Commas become dots so locales with a decimal comma still give the gateway a dot
                // separator.
                _updateValueLine = strId + '=' + _val.ToString().Replace(",", ".");
                return _updateValueLine;
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError("CreateSignalVieweLineNoPrefix error while creating updatevalueline. Error: " + ex.Message, 0);
                return "";
            }
        }

        /// <summary>
        /// Creates the external ID of the FJ signals. Used for subscriptions and reads and writes.
        /// </summary>
        /// <param name="relatedFJObject">Fujitsu signal container object</param>
        /// <returns>FJ signal external ID</returns>
        public static int ConstructFJExternalID(FJObject relatedFJObject)
        {
            int id = 0;
            // Layout is 16 bits: bit 15 indoor flag, bits 14..6 air unit (0-511), bits 5..0 signal
            // (0-63). Higher air unit bits are masked off, so unit 512 gives the same ID as unit
            // 0.
            if (!relatedFJObject.isVirtual)
            {
                //Bit 15 is for indoor signals, bits 14 to 6 for the air unit, 5 to 0 for con.
                int reqTypeBits = (Convert.ToInt32(relatedFJObject.isIndoorSignal) << 15);
                int relUnitIndexBits = (relatedFJObject.airUnitID & 511) << 6;
                int conBits = (relatedFJObject.signalIndex & 0b111111);
                id = reqTypeBits | relUnitIndexBits | conBits;
            }
            else
            {
                // Virtual signals take the top 64 IDs, 0xFFC0..0xFFFF, whatever the isIndoorSignal
                // and airUnitID values.
                id = 65472 + (relatedFJObject.signalIndex & 0b111111);//65472 + signal index 0-63
            }

            return id;
        }

        /// <summary>
        /// Checks whether the air unit is enabled in Superviser
        /// </summary>
        /// <param name="airUnitID">Id of the traversed airunit in the JSON file</param>
        /// <param name="allUnits">All air units found in the JSON</param>
        /// <returns></returns>
        public static bool EnabledAirUnit(int airUnitID, List<AirUnit> allUnits)
        {
            // 255 and -1 both mean no unit assigned. A negative ID other than -1 would reach the
            // indexer below and throw.
            if (airUnitID == 255 || airUnitID == -1)
            {
                return false;
            }
            else if(airUnitID < allUnits.Count && allUnits[airUnitID].enabled){
                return true;
            }
            return false;
        }

        /// <summary>
        /// Gives "index_description" for combo lists, or "-" when no unit is set or the index is
        /// out of range; GetAirUnitIndexFromString reads it back.
        /// </summary>
        internal static string GetStringFromAirUnitIndex(int airUnitID, List<AirUnit> _airUnits)
        {
            if (airUnitID != -1)
            {
                if (airUnitID < _airUnits.Count)
                {
                    return airUnitID.ToString() + "_" + _airUnits[Convert.ToInt32(airUnitID.ToString())].description;
                }
                return "-";
            }
            return "-";
        }

        internal static int GetAirUnitIndexFromString(string name, List<AirUnit> _airUnits)
        {
            if(name != "-")
            { 
                // Takes the digits before the first '_'. A name without '_' makes Substring throw;
                // the list argument is not used.
                return Convert.ToInt32(name.Substring(0, name.IndexOf('_')));
            }
            else
            {
                return -1;
            }
        }
    }
}
