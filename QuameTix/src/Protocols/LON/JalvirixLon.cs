/*
 * Builds and queries a table of standard network variable types: groups keyed by type number, each
 * holding an ordered list of field items with data type code, byte offset, a, b, c and, for bit
 * fields, a bit length and bit offset. Objects name a field by a type number plus the item's
 * position in its group. Number -1 means no type, and 0 selects a user-defined list that the
 * caller supplies. The converters turn that pair into "number: name" text and back, and the combo
 * fillers write the same text. The class keeps no state, so the result of PopulateSNVTTable must
 * be passed to every lookup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace QuameTix.Protocols.LON
{
    /// <summary>
    /// Class JalvirixLon with pure lon functions and conversions
    /// </summary>
    internal static class JalvirixLon
    {
        /// <summary>
        /// Populates the SNVT table with the official SNVT values
        /// </summary>
        /// <returns>List<Lon_Snvt></returns>
        public static List<Lon_Snvt> PopulateSNVTTable()
        {
            // Each call adds one field, in this order: type number, field name, data type code,
            // byte offset, then a, b and c. Bit-field entries may also carry a bit length and bit
            // offset, and filtered variants carry a filter value. Entries within one number must
            // keep their order, because objects store an item's position inside its number.
            List<Lon_Snvt> SNVT_ITEMS = new List<Lon_Snvt>();

            // Number 80 first appears on this line, so it becomes the first group of the table.
            // Its items are listed in the pick list right after "-" and the user-defined entries.
            // Data type code 7 with b = 4 gives bitLength 4, and c = 4 gives bitOffset 4, so
            // digit1 is the upper half (bits 4 to 7) of byte 0. The a value of 1 is only stored on
            // the item.
            AddSNVTItem(SNVT_ITEMS, 80, "SNVT_ISO_7811.digit1", 7, 0, 1, 4, 4);
            // digit2 is position 1 of number 80, so an object refers to it with snvtItem 1. With c
            // = 0 it starts at bit 0 and takes the lower half of byte 0, the same byte as digit1.
            AddSNVTItem(SNVT_ITEMS, 80, "SNVT_ISO_7811.digit2", 7, 0, 1, 4, 0);
            // Each byte holds two digits, so the byte offset goes up by one every two items. Digit
            // n sits at byte (n - 1) / 2 in integer division: the upper half for odd n and the
            // lower half for even n. For digit3, (3 - 1) / 2 = 1, in the upper half.
            AddSNVTItem(SNVT_ITEMS, 80, "SNVT_ISO_7811.digit3", 7, 1, 1, 4, 4);
            AddSNVTItem(SNVT_ITEMS, 80, "SNVT_ISO_7811.digit4", 7, 1, 1, 4, 0);
            AddSNVTItem(SNVT_ITEMS, 80, "SNVT_ISO_7811.digit5", 7, 2, 1, 4, 4);
            AddSNVTItem(SNVT_ITEMS, 80, "SNVT_ISO_7811.digit6", 7, 2, 1, 4, 0);
            AddSNVTItem(SNVT_ITEMS, 80, "SNVT_ISO_7811.digit7", 7, 3, 1, 4, 4);
            AddSNVTItem(SNVT_ITEMS, 80, "SNVT_ISO_7811.digit8", 7, 3, 1, 4, 0);
            AddSNVTItem(SNVT_ITEMS, 80, "SNVT_ISO_7811.digit9", 7, 4, 1, 4, 4);
            AddSNVTItem(SNVT_ITEMS, 80, "SNVT_ISO_7811.digit10", 7, 4, 1, 4, 0);
            AddSNVTItem(SNVT_ITEMS, 80, "SNVT_ISO_7811.digit11", 7, 5, 1, 4, 4);
            AddSNVTItem(SNVT_ITEMS, 80, "SNVT_ISO_7811.digit12", 7, 5, 1, 4, 0);
            AddSNVTItem(SNVT_ITEMS, 80, "SNVT_ISO_7811.digit13", 7, 6, 1, 4, 4);
            AddSNVTItem(SNVT_ITEMS, 80, "SNVT_ISO_7811.digit14", 7, 6, 1, 4, 0);
            AddSNVTItem(SNVT_ITEMS, 80, "SNVT_ISO_7811.digit15", 7, 7, 1, 4, 4);
            AddSNVTItem(SNVT_ITEMS, 80, "SNVT_ISO_7811.digit16", 7, 7, 1, 4, 0);
            AddSNVTItem(SNVT_ITEMS, 80, "SNVT_ISO_7811.digit17", 7, 8, 1, 4, 4);
            AddSNVTItem(SNVT_ITEMS, 80, "SNVT_ISO_7811.digit18", 7, 8, 1, 4, 0);
            AddSNVTItem(SNVT_ITEMS, 80, "SNVT_ISO_7811.digit19", 7, 9, 1, 4, 4);
            AddSNVTItem(SNVT_ITEMS, 80, "SNVT_ISO_7811.digit20", 7, 9, 1, 4, 0);
            AddSNVTItem(SNVT_ITEMS, 80, "SNVT_ISO_7811.digit21", 7, 10, 1, 4, 4);
            AddSNVTItem(SNVT_ITEMS, 80, "SNVT_ISO_7811.digit22", 7, 10, 1, 4, 0);
            AddSNVTItem(SNVT_ITEMS, 80, "SNVT_ISO_7811.digit23", 7, 11, 1, 4, 4);
            AddSNVTItem(SNVT_ITEMS, 80, "SNVT_ISO_7811.digit24", 7, 11, 1, 4, 0);
            AddSNVTItem(SNVT_ITEMS, 80, "SNVT_ISO_7811.digit25", 7, 12, 1, 4, 4);
            AddSNVTItem(SNVT_ITEMS, 80, "SNVT_ISO_7811.digit26", 7, 12, 1, 4, 0);
            AddSNVTItem(SNVT_ITEMS, 80, "SNVT_ISO_7811.digit27", 7, 13, 1, 4, 4);
            AddSNVTItem(SNVT_ITEMS, 80, "SNVT_ISO_7811.digit28", 7, 13, 1, 4, 0);
            AddSNVTItem(SNVT_ITEMS, 80, "SNVT_ISO_7811.digit29", 7, 14, 1, 4, 4);
            AddSNVTItem(SNVT_ITEMS, 80, "SNVT_ISO_7811.digit30", 7, 14, 1, 4, 0);
            AddSNVTItem(SNVT_ITEMS, 80, "SNVT_ISO_7811.digit31", 7, 15, 1, 4, 4);
            AddSNVTItem(SNVT_ITEMS, 80, "SNVT_ISO_7811.digit32", 7, 15, 1, 4, 0);
            AddSNVTItem(SNVT_ITEMS, 80, "SNVT_ISO_7811.digit33", 7, 16, 1, 4, 4);
            AddSNVTItem(SNVT_ITEMS, 80, "SNVT_ISO_7811.digit34", 7, 16, 1, 4, 0);
            AddSNVTItem(SNVT_ITEMS, 80, "SNVT_ISO_7811.digit35", 7, 17, 1, 4, 4);
            AddSNVTItem(SNVT_ITEMS, 80, "SNVT_ISO_7811.digit36", 7, 17, 1, 4, 0);
            AddSNVTItem(SNVT_ITEMS, 80, "SNVT_ISO_7811.digit37", 7, 18, 1, 4, 4);
            // digit38 is the last of the 38 items of number 80, at position 37. By the same rule
            // it sits at byte (38 - 1) / 2 = 18, in the lower half, so this type spans bytes 0 to
            // 18.
            AddSNVTItem(SNVT_ITEMS, 80, "SNVT_ISO_7811.digit38", 7, 18, 1, 4, 0);
            // A type with a single field has one item at position 0, so an object of number 160
            // stores snvtItem 0. Code 3 is 16-bit unsigned, read from bytes 0 and 1.
            AddSNVTItem(SNVT_ITEMS, 160, "SNVT_abs_humid", 3, 0, 1, -2, 0);
            // Number 114 is added after 160, so it comes after 160 in the table and in the pick
            // list even though its number is lower. Group order follows the first appearance of a
            // number, not its numeric value.
            AddSNVTItem(SNVT_ITEMS, 114, "SNVT_address", 3, 0, 1, 0, 0);
            // Array members are entered one item per element, with the element index kept in the
            // name. location[0] to location[5] are 8-bit unsigned values at bytes 0 to 5 and take
            // positions 0 to 5 of number 88.
            AddSNVTItem(SNVT_ITEMS, 88, "SNVT_alarm.location[0]", 1, 0, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 88, "SNVT_alarm.location[1]", 1, 1, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 88, "SNVT_alarm.location[2]", 1, 2, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 88, "SNVT_alarm.location[3]", 1, 3, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 88, "SNVT_alarm.location[4]", 1, 4, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 88, "SNVT_alarm.location[5]", 1, 5, 1, 0, 0);
            // object_id is 16-bit (code 3) at byte 6, so it takes bytes 6 and 7 and alarm_type
            // follows at byte 8. The byte offset of each later field has to leave room for the
            // width of the field before it.
            AddSNVTItem(SNVT_ITEMS, 88, "SNVT_alarm.object_id", 3, 6, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 88, "SNVT_alarm.alarm_type", 1, 8, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 88, "SNVT_alarm.priority_level", 1, 9, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 88, "SNVT_alarm.index_to_SNVT", 3, 10, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 88, "SNVT_alarm.value", 1, 12, 1, 0, 0);
            // year is 16-bit at byte 16 and takes bytes 16 and 17, so month comes next at byte 18.
            AddSNVTItem(SNVT_ITEMS, 88, "SNVT_alarm.year", 3, 16, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 88, "SNVT_alarm.month", 1, 18, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 88, "SNVT_alarm.day", 1, 19, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 88, "SNVT_alarm.hour", 1, 20, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 88, "SNVT_alarm.minute", 1, 21, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 88, "SNVT_alarm.second", 1, 22, 1, 0, 0);
            // millisecond is 16-bit at byte 23 and takes bytes 23 and 24, so the alarm_limit array
            // starts at byte 25 with four single-byte items.
            AddSNVTItem(SNVT_ITEMS, 88, "SNVT_alarm.millisecond", 3, 23, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 88, "SNVT_alarm.alarm_limit[0]", 1, 25, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 88, "SNVT_alarm.alarm_limit[1]", 1, 26, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 88, "SNVT_alarm.alarm_limit[2]", 1, 27, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 88, "SNVT_alarm.alarm_limit[3]", 1, 28, 1, 0, 0);
            // Number 164 is its own group, so its positions start again at 0 and its offsets at
            // byte 0, independent of number 88 above.
            AddSNVTItem(SNVT_ITEMS, 164, "SNVT_alarm_2.alarm_type", 1, 0, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 164, "SNVT_alarm_2.priority_level", 1, 1, 1, 0, 0);
            // alarm_time is code 5, 32-bit unsigned, at byte 2 and takes bytes 2 to 5.
            // milliseconds, 16-bit signed, therefore starts at 6, and sequence_number at 8.
            AddSNVTItem(SNVT_ITEMS, 164, "SNVT_alarm_2.alarm_time", 5, 2, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 164, "SNVT_alarm_2.milliseconds", 2, 6, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 164, "SNVT_alarm_2.sequence_number", 1, 8, 1, 0, 0);
            // description[0] to description[21] are 22 single-byte items at bytes 9 to 30. They
            // are positions 5 to 26 of number 164, after alarm_type, priority_level, alarm_time,
            // milliseconds and sequence_number.
            AddSNVTItem(SNVT_ITEMS, 164, "SNVT_alarm_2.description[0]", 1, 9, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 164, "SNVT_alarm_2.description[1]", 1, 10, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 164, "SNVT_alarm_2.description[2]", 1, 11, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 164, "SNVT_alarm_2.description[3]", 1, 12, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 164, "SNVT_alarm_2.description[4]", 1, 13, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 164, "SNVT_alarm_2.description[5]", 1, 14, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 164, "SNVT_alarm_2.description[6]", 1, 15, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 164, "SNVT_alarm_2.description[7]", 1, 16, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 164, "SNVT_alarm_2.description[8]", 1, 17, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 164, "SNVT_alarm_2.description[9]", 1, 18, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 164, "SNVT_alarm_2.description[10]", 1, 19, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 164, "SNVT_alarm_2.description[11]", 1, 20, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 164, "SNVT_alarm_2.description[12]", 1, 21, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 164, "SNVT_alarm_2.description[13]", 1, 22, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 164, "SNVT_alarm_2.description[14]", 1, 23, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 164, "SNVT_alarm_2.description[15]", 1, 24, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 164, "SNVT_alarm_2.description[16]", 1, 25, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 164, "SNVT_alarm_2.description[17]", 1, 26, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 164, "SNVT_alarm_2.description[18]", 1, 27, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 164, "SNVT_alarm_2.description[19]", 1, 28, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 164, "SNVT_alarm_2.description[20]", 1, 29, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 164, "SNVT_alarm_2.description[21]", 1, 30, 1, 0, 0);
            // Number 1 gets its own group here with one item at position 0. Code 2 is 16-bit
            // signed. The values 1, -1, 0 are stored on the item as a, b and c. AddSNVTItem uses b
            // and c for anything else only when the code is 7.
            AddSNVTItem(SNVT_ITEMS, 1, "SNVT_amp", 2, 0, 1, -1, 0);
            AddSNVTItem(SNVT_ITEMS, 139, "SNVT_amp_ac", 3, 0, 1, 0, 0);
            // Code 6 is the 32-bit float type. Like the other float entries in this table, it
            // carries a = 1, b = 0, c = 0.
            AddSNVTItem(SNVT_ITEMS, 48, "SNVT_amp_f", 6, 0, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 2, "SNVT_amp_mil", 2, 0, 1, -1, 0);
            AddSNVTItem(SNVT_ITEMS, 3, "SNVT_angle", 3, 0, 1, -3, 0);
            AddSNVTItem(SNVT_ITEMS, 104, "SNVT_angle_deg", 2, 0, 2, -2, 0);
            AddSNVTItem(SNVT_ITEMS, 49, "SNVT_angle_f", 6, 0, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 4, "SNVT_angle_vel", 2, 0, 1, -1, 0);
            AddSNVTItem(SNVT_ITEMS, 50, "SNVT_angle_vel_f", 6, 0, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 110, "SNVT_area", 3, 0, 2, -4, 0);
            AddSNVTItem(SNVT_ITEMS, 67, "SNVT_btu_f", 6, 0, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 5, "SNVT_btu_kilo", 3, 0, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 6, "SNVT_btu_mega", 3, 0, 1, 0, 0);
            // Code 1 is 8-bit unsigned, read from byte 0. This single item is position 0 of number
            // 7.
            AddSNVTItem(SNVT_ITEMS, 7, "SNVT_char_ascii", 1, 0, 1, 0, 0);
            // Number 127 holds two 8-bit fields at bytes 0 and 1, then six 1-bit flags packed into
            // byte 2 from bit 7 down to bit 2. The flags are positions 2 to 7 of the group.
            AddSNVTItem(SNVT_ITEMS, 127, "SNVT_chlr_status.chlr_run_mode", 1, 0, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 127, "SNVT_chlr_status.chlr_op_mode", 1, 1, 1, 0, 0);
            // For in_alarm, the arguments (7, 2, 1, 1, 7) give a bit field of length 1 at bit
            // offset 7, the top bit of byte 2. Each next flag lowers the bit offset by one.
            AddSNVTItem(SNVT_ITEMS, 127, "SNVT_chlr_status.chlr_state.in_alarm", 7, 2, 1, 1, 7);
            AddSNVTItem(SNVT_ITEMS, 127, "SNVT_chlr_status.chlr_state.run_enabled", 7, 2, 1, 1, 6);
            AddSNVTItem(SNVT_ITEMS, 127, "SNVT_chlr_status.chlr_state.local", 7, 2, 1, 1, 5);
            AddSNVTItem(SNVT_ITEMS, 127, "SNVT_chlr_status.chlr_state.limited", 7, 2, 1, 1, 4);
            AddSNVTItem(SNVT_ITEMS, 127, "SNVT_chlr_status.chlr_state.chw_flow", 7, 2, 1, 1, 3);
            AddSNVTItem(SNVT_ITEMS, 127, "SNVT_chlr_status.chlr_state.condw_flow", 7, 2, 1, 1, 2);
            // Number 187 packs its warning flags into bytes 0 and 1 and its error flags from byte
            // 2 onward. Each flag is one bit, written from bit 7 of its byte downward, and each
            // takes its own position in the group in line order.
            AddSNVTItem(SNVT_ITEMS, 187, "SNVT_clothes_w_a.alarm.alarm_reset", 7, 0, 1, 1, 7);
            AddSNVTItem(SNVT_ITEMS, 187, "SNVT_clothes_w_a.alarm.war_water_supply", 7, 0, 1, 1, 6);
            AddSNVTItem(SNVT_ITEMS, 187, "SNVT_clothes_w_a.alarm.war_drain_slow", 7, 0, 1, 1, 5);
            AddSNVTItem(SNVT_ITEMS, 187, "SNVT_clothes_w_a.alarm.war_door_open", 7, 0, 1, 1, 4);
            AddSNVTItem(SNVT_ITEMS, 187, "SNVT_clothes_w_a.alarm.war_load_unbalanced", 7, 0, 1, 1, 3);
            AddSNVTItem(SNVT_ITEMS, 187, "SNVT_clothes_w_a.alarm.war_filter_cleaning", 7, 0, 1, 1, 2);
            AddSNVTItem(SNVT_ITEMS, 187, "SNVT_clothes_w_a.alarm.war_hoses_reversed", 7, 0, 1, 1, 1);
            AddSNVTItem(SNVT_ITEMS, 187, "SNVT_clothes_w_a.alarm.war_voltage_low", 7, 0, 1, 1, 0);
            AddSNVTItem(SNVT_ITEMS, 187, "SNVT_clothes_w_a.alarm.war_power_failure", 7, 1, 1, 1, 7);
            AddSNVTItem(SNVT_ITEMS, 187, "SNVT_clothes_w_a.alarm.war_drain_open", 7, 1, 1, 1, 6);
            AddSNVTItem(SNVT_ITEMS, 187, "SNVT_clothes_w_a.alarm.war_execute_fail", 7, 1, 1, 1, 5);
            AddSNVTItem(SNVT_ITEMS, 187, "SNVT_clothes_w_a.alarm.war_door_locked", 7, 1, 1, 1, 4);
            AddSNVTItem(SNVT_ITEMS, 187, "SNVT_clothes_w_a.alarm.war_service", 7, 1, 1, 1, 3);
            AddSNVTItem(SNVT_ITEMS, 187, "SNVT_clothes_w_a.alarm.rsrvd5", 7, 1, 1, 1, 2);
            AddSNVTItem(SNVT_ITEMS, 187, "SNVT_clothes_w_a.alarm.rsrvd6", 7, 1, 1, 1, 1);
            AddSNVTItem(SNVT_ITEMS, 187, "SNVT_clothes_w_a.alarm.rsrvd7", 7, 1, 1, 1, 0);
            AddSNVTItem(SNVT_ITEMS, 187, "SNVT_clothes_w_a.alarm.err_motor_stall", 7, 2, 1, 1, 7);
            AddSNVTItem(SNVT_ITEMS, 187, "SNVT_clothes_w_a.alarm.err_water_temp", 7, 2, 1, 1, 6);
            AddSNVTItem(SNVT_ITEMS, 187, "SNVT_clothes_w_a.alarm.err_pressure", 7, 2, 1, 1, 5);
            AddSNVTItem(SNVT_ITEMS, 187, "SNVT_clothes_w_a.alarm.err_overflow", 7, 2, 1, 1, 4);
            AddSNVTItem(SNVT_ITEMS, 187, "SNVT_clothes_w_a.alarm.err_water_heat", 7, 2, 1, 1, 3);
            AddSNVTItem(SNVT_ITEMS, 187, "SNVT_clothes_w_a.alarm.err_water_leak", 7, 2, 1, 1, 2);
            AddSNVTItem(SNVT_ITEMS, 187, "SNVT_clothes_w_a.alarm.err_motor_speed", 7, 2, 1, 1, 1);
            AddSNVTItem(SNVT_ITEMS, 187, "SNVT_clothes_w_a.alarm.err_wash_thermistor", 7, 2, 1, 1, 0);
            AddSNVTItem(SNVT_ITEMS, 187, "SNVT_clothes_w_a.alarm.err_dry_thermistor", 7, 2, 1, 1, 7);
            AddSNVTItem(SNVT_ITEMS, 187, "SNVT_clothes_w_a.alarm.err_dry_overheat", 7, 2, 1, 1, 6);
            AddSNVTItem(SNVT_ITEMS, 187, "SNVT_clothes_w_a.alarm.err_dry_heating", 7, 3, 1, 1, 5);
            AddSNVTItem(SNVT_ITEMS, 187, "SNVT_clothes_w_a.alarm.err_dry_fan", 7, 3, 1, 1, 4);
            AddSNVTItem(SNVT_ITEMS, 187, "SNVT_clothes_w_a.alarm.err_rsrvd4", 7, 3, 1, 1, 3);
            AddSNVTItem(SNVT_ITEMS, 187, "SNVT_clothes_w_a.alarm.err_rsrvd5", 7, 3, 1, 1, 2);
            AddSNVTItem(SNVT_ITEMS, 187, "SNVT_clothes_w_a.alarm.err_rsrvd6", 7, 3, 1, 1, 1);
            AddSNVTItem(SNVT_ITEMS, 187, "SNVT_clothes_w_a.alarm.err_rsrvd7", 7, 3, 1, 1, 0);
            // err_rsrvd0_7 is a bit field with b = 8 and c = 0, so bitLength is 8 and bitOffset is
            // 0. It covers the whole of byte 4 as one field.
            AddSNVTItem(SNVT_ITEMS, 187, "SNVT_clothes_w_a.alarm.err_rsrvd0_7", 7, 4, 1, 8, 0);
            // manuf_code is an 8-bit unsigned field at byte 5 and is the last item of number 187.
            AddSNVTItem(SNVT_ITEMS, 187, "SNVT_clothes_w_a.alarm.manuf_code", 1, 5, 1, 0, 0);
            // The explicit -1, -1 equal the defaults of bitLength and bitOffset. For code 1,
            // AddSNVTItem sets neither of them either way, so this line behaves the same as one
            // without them.
            AddSNVTItem(SNVT_ITEMS, 184, "SNVT_clothes_w_c.cycle", 1, 0, 1, 0, 0, -1, -1);
            AddSNVTItem(SNVT_ITEMS, 184, "SNVT_clothes_w_c.subcycle", 1, 1, 1, 0, 0, -1, -1);
            AddSNVTItem(SNVT_ITEMS, 184, "SNVT_clothes_w_c.rervd", 1, 2, 1, 0, 0, -1, -1);
            // power_on and run_mode are 1-bit flags at bits 7 and 6 of byte 3. They fall between
            // the 8-bit fields at bytes 2 and 4.
            AddSNVTItem(SNVT_ITEMS, 184, "SNVT_clothes_w_c.action.power_on", 7, 3, 1, 1, 7);
            AddSNVTItem(SNVT_ITEMS, 184, "SNVT_clothes_w_c.action.run_mode", 7, 3, 1, 1, 6);
            AddSNVTItem(SNVT_ITEMS, 184, "SNVT_clothes_w_c.action.rsrvd2_7", 1, 3, 1, 6, 0, -1, -1);
            AddSNVTItem(SNVT_ITEMS, 184, "SNVT_clothes_w_c.function.program", 1, 4, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 184, "SNVT_clothes_w_c.function.wash.load_level", 1, 5, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 184, "SNVT_clothes_w_c.action.wash.temp", 1, 6, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 184, "SNVT_clothes_w_c.action.wash.time", 1, 7, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 184, "SNVT_clothes_w_c.action.wash.prewash", 1, 8, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 184, "SNVT_clothes_w_c.action.rinse.temp", 1, 9, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 184, "SNVT_clothes_w_c.action.rinse.repeat", 1, 10, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 184, "SNVT_clothes_w_c.action.rinse.option", 1, 11, 1, 0, 0);
            // spin.speed is 16-bit unsigned at byte 12 and takes bytes 12 and 13, so spin.time
            // follows at byte 14.
            AddSNVTItem(SNVT_ITEMS, 184, "SNVT_clothes_w_c.action.spin.speed", 3, 12, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 184, "SNVT_clothes_w_c.action.spin.time", 1, 14, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 184, "SNVT_clothes_w_c.action.spin.hold", 1, 15, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 184, "SNVT_clothes_w_c.action.dry.temp", 1, 16, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 184, "SNVT_clothes_w_c.action.dry.duration.time", 1, 17, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 184, "SNVT_clothes_w_c.action.dry.duration.dryness", 1, 18, 1, 0, 0);
            // time_remaining is 16-bit signed at byte 19, taking bytes 19 and 20. It is the last
            // item of number 184.
            AddSNVTItem(SNVT_ITEMS, 184, "SNVT_clothes_w_c.time_remaining", 2, 19, 1, 0, 0);
            // Number 185 packs door_ajar into bit 7 and drain_on into bit 6 of byte 0.
            AddSNVTItem(SNVT_ITEMS, 185, "SNVT_clothes_w_m.door_ajar", 7, 0, 1, 1, 7);
            AddSNVTItem(SNVT_ITEMS, 185, "SNVT_clothes_w_m.drain_on", 7, 0, 1, 1, 6);
            // Passing -1, -1 for a bit field has the same effect as leaving them out. bitLength
            // becomes b = 6 and bitOffset becomes c = 0, the lower six bits of byte 0.
            AddSNVTItem(SNVT_ITEMS, 185, "SNVT_clothes_w_m.reserved", 7, 0, 1, 6, 0, -1, -1);
            // Number 186 repeats the command layout of number 184 starting at byte 2. Each nested
            // field therefore sits two bytes later than in 184: wash.temp is at byte 6 there and
            // at byte 8 here.
            AddSNVTItem(SNVT_ITEMS, 186, "SNVT_clothes_w_s.cycle", 1, 0, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 186, "SNVT_clothes_w_s.subcycle", 1, 1, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 186, "SNVT_clothes_w_s.washer_command_data.cycle", 1, 2, 1, 0, 0, -1, -1);
            AddSNVTItem(SNVT_ITEMS, 186, "SNVT_clothes_w_s.washer_command_data.subcycle", 1, 3, 1, 0, 0, -1, -1);
            AddSNVTItem(SNVT_ITEMS, 186, "SNVT_clothes_w_s.washer_command_data.rervd", 1, 4, 1, 0, 0, -1, -1);
            // For this bit field the -1, -1 again fall back to b and c. The result is bitLength 1
            // and bitOffset 7, the top bit of byte 5.
            AddSNVTItem(SNVT_ITEMS, 186, "SNVT_clothes_w_s.washer_command_data.action.power_on", 7, 5, 1, 1, 7, -1, -1);
            AddSNVTItem(SNVT_ITEMS, 186, "SNVT_clothes_w_s.washer_command_data.action.run_mode", 7, 5, 1, 1, 6, -1, -1);
            AddSNVTItem(SNVT_ITEMS, 186, "SNVT_clothes_w_s.washer_command_data.action.rsrvd2_7", 1, 5, 1, 6, 0, -1, -1);
            AddSNVTItem(SNVT_ITEMS, 186, "SNVT_clothes_w_s.washer_command_data.function.program", 1, 6, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 186, "SNVT_clothes_w_s.washer_command_data.function.wash.load_level", 1, 7, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 186, "SNVT_clothes_w_s.washer_command_data.action.wash.temp", 1, 8, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 186, "SNVT_clothes_w_s.washer_command_data.action.wash.time", 1, 9, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 186, "SNVT_clothes_w_s.washer_command_data.action.wash.prewash", 1, 10, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 186, "SNVT_clothes_w_s.washer_command_data.action.rinse.temp", 1, 11, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 186, "SNVT_clothes_w_s.washer_command_data.action.rinse.repeat", 1, 12, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 186, "SNVT_clothes_w_s.washer_command_data.action.rinse.option", 1, 13, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 186, "SNVT_clothes_w_s.washer_command_data.action.spin.speed", 3, 14, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 186, "SNVT_clothes_w_s.washer_command_data.action.spin.time", 1, 16, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 186, "SNVT_clothes_w_s.washer_command_data.action.spin.hold", 1, 17, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 186, "SNVT_clothes_w_s.washer_command_data.action.dry.temp", 1, 18, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 186, "SNVT_clothes_w_s.washer_command_data.action.dry.duration.time", 1, 19, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 186, "SNVT_clothes_w_s.washer_command_data.action.dry.duration.dryness", 1, 20, 1, 0, 0);
            // The nested time_remaining at byte 21 and the outer one at byte 23 are both 16-bit
            // signed. They have different full names, so GetSNVTItemFromString finds each one by
            // its own name.
            AddSNVTItem(SNVT_ITEMS, 186, "SNVT_clothes_w_s.washer_command_data.time_remaining", 2, 21, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 186, "SNVT_clothes_w_s.time_remaining", 2, 23, 1, 0, 0);
            // The alarm flags of number 186 begin at byte 25. Each is a 1-bit field whose bit
            // offset is taken from c.
            AddSNVTItem(SNVT_ITEMS, 186, "SNVT_clothes_w_s.alarm.alarm_reset", 7, 25, 1, 1, 7);
            AddSNVTItem(SNVT_ITEMS, 186, "SNVT_clothes_w_s.alarm.war_water_supply", 7, 25, 1, 1, 6);
            AddSNVTItem(SNVT_ITEMS, 186, "SNVT_clothes_w_s.alarm.war_drain_slow", 7, 25, 1, 1, 5);
            AddSNVTItem(SNVT_ITEMS, 186, "SNVT_clothes_w_s.alarm.war_door_open", 7, 25, 1, 1, 4);
            AddSNVTItem(SNVT_ITEMS, 186, "SNVT_clothes_w_s.alarm.war_load_unbalanced", 7, 25, 1, 1, 3);
            AddSNVTItem(SNVT_ITEMS, 186, "SNVT_clothes_w_s.alarm.war_filter_cleaning", 7, 25, 1, 1, 2);
            AddSNVTItem(SNVT_ITEMS, 186, "SNVT_clothes_w_s.alarm.war_hoses_reversed", 7, 25, 1, 1, 1);
            AddSNVTItem(SNVT_ITEMS, 186, "SNVT_clothes_w_s.alarm.war_voltage_low", 7, 25, 1, 1, 0);
            AddSNVTItem(SNVT_ITEMS, 186, "SNVT_clothes_w_s.alarm.war_power_failure", 7, 26, 1, 1, 7);
            AddSNVTItem(SNVT_ITEMS, 186, "SNVT_clothes_w_s.alarm.war_drain_open", 7, 26, 1, 1, 6);
            AddSNVTItem(SNVT_ITEMS, 186, "SNVT_clothes_w_s.alarm.war_execute_fail", 7, 26, 1, 1, 5);
            AddSNVTItem(SNVT_ITEMS, 186, "SNVT_clothes_w_s.alarm.war_door_locked", 7, 26, 1, 1, 4);
            AddSNVTItem(SNVT_ITEMS, 186, "SNVT_clothes_w_s.alarm.war_service", 7, 26, 1, 1, 3);
            AddSNVTItem(SNVT_ITEMS, 186, "SNVT_clothes_w_s.alarm.war_rsrvd5", 7, 26, 1, 1, 2);
            AddSNVTItem(SNVT_ITEMS, 186, "SNVT_clothes_w_s.alarm.war_rsrvd6", 7, 26, 1, 1, 1);
            AddSNVTItem(SNVT_ITEMS, 186, "SNVT_clothes_w_s.alarm.war_rsrvd7", 7, 26, 1, 1, 0);
            AddSNVTItem(SNVT_ITEMS, 186, "SNVT_clothes_w_s.alarm.err_motor_stall", 7, 26, 1, 1, 7);
            AddSNVTItem(SNVT_ITEMS, 186, "SNVT_clothes_w_s.alarm.err_water_temp", 7, 27, 1, 1, 6);
            AddSNVTItem(SNVT_ITEMS, 186, "SNVT_clothes_w_s.alarm.err_pressure", 7, 27, 1, 1, 5);
            AddSNVTItem(SNVT_ITEMS, 186, "SNVT_clothes_w_s.alarm.err_overflow", 7, 27, 1, 1, 4);
            AddSNVTItem(SNVT_ITEMS, 186, "SNVT_clothes_w_s.alarm.err_water_heat", 7, 27, 1, 1, 3);
            AddSNVTItem(SNVT_ITEMS, 186, "SNVT_clothes_w_s.alarm.err_water_leak", 7, 27, 1, 1, 2);
            AddSNVTItem(SNVT_ITEMS, 186, "SNVT_clothes_w_s.alarm.err_motor_speed", 7, 27, 1, 1, 1);
            AddSNVTItem(SNVT_ITEMS, 186, "SNVT_clothes_w_s.alarm.err_wash_thermistor", 7, 27, 1, 1, 0);
            AddSNVTItem(SNVT_ITEMS, 186, "SNVT_clothes_w_s.alarm.err_dry_thermistor", 7, 27, 1, 1, 7);
            AddSNVTItem(SNVT_ITEMS, 186, "SNVT_clothes_w_s.alarm.err_dry_overheat", 7, 28, 1, 1, 6);
            AddSNVTItem(SNVT_ITEMS, 186, "SNVT_clothes_w_s.alarm.err_dry_heating", 7, 28, 1, 1, 5);
            AddSNVTItem(SNVT_ITEMS, 186, "SNVT_clothes_w_s.alarm.err_dry_fan", 7, 28, 1, 1, 4);
            AddSNVTItem(SNVT_ITEMS, 186, "SNVT_clothes_w_s.alarm.err_rsrvd4", 7, 28, 1, 1, 3);
            AddSNVTItem(SNVT_ITEMS, 186, "SNVT_clothes_w_s.alarm.err_rsrvd5", 7, 28, 1, 1, 2);
            AddSNVTItem(SNVT_ITEMS, 186, "SNVT_clothes_w_s.alarm.err_rsrvd6", 7, 28, 1, 1, 1);
            AddSNVTItem(SNVT_ITEMS, 186, "SNVT_clothes_w_s.alarm.err_rsrvd7", 7, 28, 1, 1, 0);
            // err_rsrvd0_7 covers the whole of byte 29 as an 8-bit bit field. manuf_code follows
            // at byte 30 and is the last item of number 186.
            AddSNVTItem(SNVT_ITEMS, 186, "SNVT_clothes_w_s.alarm.err_rsrvd0_7", 7, 29, 1, 8, 0);
            AddSNVTItem(SNVT_ITEMS, 186, "SNVT_clothes_w_s.alarm.manuf_code", 1, 30, 1, 0, 0);
            // L_star is 16-bit unsigned at bytes 0 and 1. a_star and b_star are 16-bit signed at
            // bytes 2 and 4.
            AddSNVTItem(SNVT_ITEMS, 70, "SNVT_color.L_star", 3, 0, 1, -1, 0);
            AddSNVTItem(SNVT_ITEMS, 70, "SNVT_color.a_star", 2, 2, 1, -1, 0);
            AddSNVTItem(SNVT_ITEMS, 70, "SNVT_color.b_star", 2, 4, 1, -1, 0);
            // encoding is position 0 of number 190. The three color_value layouts below reuse
            // bytes 1 to 3, so several items read the same bytes. Each still has its own position:
            // CIE31_lumen is 1 to 3, CIE31_percent is 4 to 6, RGB is 7 to 9, and color_temperature
            // is 10.
            AddSNVTItem(SNVT_ITEMS, 190, "SNVT_color_2.encoding", 1, 0, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 190, "SNVT_color_2.color_value.CIE31_lumen.x", 1, 1, 5, -1, 0);
            AddSNVTItem(SNVT_ITEMS, 190, "SNVT_color_2.color_value.CIE31_lumen.y", 1, 2, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 190, "SNVT_color_2.color_value.CIE31_lumen.absolute_Y", 3, 3, 1, 1, 0);
            AddSNVTItem(SNVT_ITEMS, 190, "SNVT_color_2.color_value.CIE31_percent.x", 1, 1, 5, -1, 0);
            AddSNVTItem(SNVT_ITEMS, 190, "SNVT_color_2.color_value.CIE31_percent.y", 1, 2, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 190, "SNVT_color_2.color_value.CIE31_percent.percent_Y", 3, 3, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 190, "SNVT_color_2.color_value.RGB.red", 1, 1, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 190, "SNVT_color_2.color_value.RGB.green", 1, 2, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 190, "SNVT_color_2.color_value.RGB.blue", 1, 3, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 190, "SNVT_color_2.color_temperature", 1, 4, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 69, "SNVT_config_src", 1, 0, 1, 0, 0);
            // Code 3 is 16-bit unsigned. The next line, count_32, is code 5, the 32-bit unsigned
            // variant, read from bytes 0 to 3.
            AddSNVTItem(SNVT_ITEMS, 8, "SNVT_count", 3, 0, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 183, "SNVT_count_32", 5, 0, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 51, "SNVT_count_f", 6, 0, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 9, "SNVT_count_inc", 2, 0, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 52, "SNVT_count_inc_f", 6, 0, 1, 0, 0);
            // For these 16-bit and 8-bit fields the trailing -1, -1 change nothing. receiver_id
            // and sender_id take bytes 0 to 1 and 2 to 3, and sender_prio takes byte 4.
            AddSNVTItem(SNVT_ITEMS, 148, "SNVT_ctrl_req.receiver_id", 3, 0, 1, 0, 0, -1, -1);
            AddSNVTItem(SNVT_ITEMS, 148, "SNVT_ctrl_req.sender_id", 3, 2, 1, 0, 0, -1, -1);
            AddSNVTItem(SNVT_ITEMS, 148, "SNVT_ctrl_req.sender_prio", 1, 4, 1, 0, 0, -1, -1);
            // status is at byte 0. sender.id and sender.range.lower both start at byte 1 as
            // alternative readings of the same bytes. range.upper is at byte 3 and controller_id
            // at byte 5.
            AddSNVTItem(SNVT_ITEMS, 149, "SNVT_ctrl_resp.status", 1, 0, 1, 0, 0, -1, -1);
            AddSNVTItem(SNVT_ITEMS, 149, "SNVT_ctrl_resp.sender.id", 3, 1, 1, 0, 0, -1, -1);
            AddSNVTItem(SNVT_ITEMS, 149, "SNVT_ctrl_resp.sender.range.lower", 3, 1, 1, 0, 0, -1, -1);
            AddSNVTItem(SNVT_ITEMS, 149, "SNVT_ctrl_resp.sender.range.upper", 3, 3, 1, 0, 0, -1, -1);
            AddSNVTItem(SNVT_ITEMS, 149, "SNVT_ctrl_resp.controller_id", 3, 5, 1, 0, 0, -1, -1);
            // currency is an 8-bit unsigned code at byte 0. power_of_10 is code 0, 8-bit signed,
            // at byte 1, and value is code 4, 32-bit signed, at bytes 2 to 5.
            AddSNVTItem(SNVT_ITEMS, 89, "SNVT_currency.currency", 1, 0, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 89, "SNVT_currency.power_of_10", 0, 1, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 89, "SNVT_currency.value", 4, 2, 1, 0, 0);
            // year is 16-bit at bytes 0 and 1, and month and day are single bytes at 2 and 3. An
            // object picks one of the three by position 0, 1 or 2.
            AddSNVTItem(SNVT_ITEMS, 10, "SNVT_date_cal.year", 3, 0, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 10, "SNVT_date_cal.month", 1, 2, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 10, "SNVT_date_cal.day", 1, 3, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 11, "SNVT_date_day", 1, 0, 1, 0, 0);
            // Two 16-bit signed counters take bytes 0 to 3. The 22 name characters follow at bytes
            // 4 to 25, at positions 2 to 23 of number 176.
            AddSNVTItem(SNVT_ITEMS, 176, "SNVT_date_event.days_to_active", 2, 0, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 176, "SNVT_date_event.days_to_inactive", 2, 2, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 176, "SNVT_date_event.name[0]", 1, 4, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 176, "SNVT_date_event.name[1]", 1, 5, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 176, "SNVT_date_event.name[2]", 1, 6, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 176, "SNVT_date_event.name[3]", 1, 7, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 176, "SNVT_date_event.name[4]", 1, 8, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 176, "SNVT_date_event.name[5]", 1, 9, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 176, "SNVT_date_event.name[6]", 1, 10, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 176, "SNVT_date_event.name[7]", 1, 11, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 176, "SNVT_date_event.name[8]", 1, 12, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 176, "SNVT_date_event.name[9]", 1, 13, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 176, "SNVT_date_event.name[10]", 1, 14, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 176, "SNVT_date_event.name[11]", 1, 15, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 176, "SNVT_date_event.name[12]", 1, 16, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 176, "SNVT_date_event.name[13]", 1, 17, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 176, "SNVT_date_event.name[14]", 1, 18, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 176, "SNVT_date_event.name[15]", 1, 19, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 176, "SNVT_date_event.name[16]", 1, 20, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 176, "SNVT_date_event.name[17]", 1, 21, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 176, "SNVT_date_event.name[18]", 1, 22, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 176, "SNVT_date_event.name[19]", 1, 23, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 176, "SNVT_date_event.name[20]", 1, 24, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 176, "SNVT_date_event.name[21]", 1, 25, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 12, "SNVT_date_time.hour", 1, 0, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 12, "SNVT_date_time.minute", 1, 1, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 12, "SNVT_date_time.second", 1, 2, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 120, "SNVT_defr_mode", 1, 0, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 122, "SNVT_defr_state", 1, 0, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 121, "SNVT_defr_term", 1, 0, 1, 0, 0);
            // Code 3 with a = 5 and b = -1. The three values are kept on the item unchanged for
            // whatever code reads a, b and c.
            AddSNVTItem(SNVT_ITEMS, 100, "SNVT_density", 3, 0, 5, -1, 0);
            AddSNVTItem(SNVT_ITEMS, 101, "SNVT_density_f", 6, 0, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 162, "SNVT_dev_c_mode", 1, 0, 1, 0, 0);
            // device_select is at byte 0. The pump_ctrl items take positions 1 to 17 over bytes 1
            // to 3. The valve_pos items reuse bytes 1 to 3 as positions 18 to 20.
            AddSNVTItem(SNVT_ITEMS, 174, "SNVT_dev_fault.device_select", 1, 0, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 174, "SNVT_dev_fault.dev_type.pump_ctrl.sf_voltage_low", 7, 1, 1, 1, 7);
            AddSNVTItem(SNVT_ITEMS, 174, "SNVT_dev_fault.dev_type.pump_ctrl.sf_voltage_high", 7, 1, 1, 1, 6);
            AddSNVTItem(SNVT_ITEMS, 174, "SNVT_dev_fault.dev_type.pump_ctrl.sf_phase", 7, 1, 1, 1, 5);
            AddSNVTItem(SNVT_ITEMS, 174, "SNVT_dev_fault.dev_type.pump_ctrl.sf_no_fluid", 7, 1, 1, 1, 4);
            AddSNVTItem(SNVT_ITEMS, 174, "SNVT_dev_fault.dev_type.pump_ctrl.sf_press_low", 7, 1, 1, 1, 3);
            AddSNVTItem(SNVT_ITEMS, 174, "SNVT_dev_fault.dev_type.pump_ctrl.sf_press_high", 7, 1, 1, 1, 2);
            AddSNVTItem(SNVT_ITEMS, 174, "SNVT_dev_fault.dev_type.pump_ctrl.sf_reserved1_6", 7, 1, 1, 1, 1);
            AddSNVTItem(SNVT_ITEMS, 174, "SNVT_dev_fault.dev_type.pump_ctrl.sf_reserved1_7", 7, 1, 1, 1, 0);
            AddSNVTItem(SNVT_ITEMS, 174, "SNVT_dev_fault.dev_type.pump_ctrl.df_motor_temp", 7, 2, 1, 1, 7);
            AddSNVTItem(SNVT_ITEMS, 174, "SNVT_dev_fault.dev_type.pump_ctrl.df_motor_failure", 7, 2, 1, 1, 6);
            AddSNVTItem(SNVT_ITEMS, 174, "SNVT_dev_fault.dev_type.pump_ctrl.df_pump_blocked", 7, 2, 1, 1, 5);
            AddSNVTItem(SNVT_ITEMS, 174, "SNVT_dev_fault.dev_type.pump_ctrl.df_elect_temp", 7, 2, 1, 1, 4);
            AddSNVTItem(SNVT_ITEMS, 174, "SNVT_dev_fault.dev_type.pump_ctrl.df_elect_failure_nf", 7, 2, 1, 1, 3);
            AddSNVTItem(SNVT_ITEMS, 174, "SNVT_dev_fault.dev_type.pump_ctrl.df_elect_failure", 7, 2, 1, 1, 2);
            AddSNVTItem(SNVT_ITEMS, 174, "SNVT_dev_fault.dev_type.pump_ctrl.df_sensor_failure", 7, 2, 1, 1, 1);
            AddSNVTItem(SNVT_ITEMS, 174, "SNVT_dev_fault.dev_type.pump_ctrl.df_reserved2_7", 7, 2, 1, 1, 0);
            AddSNVTItem(SNVT_ITEMS, 174, "SNVT_dev_fault.dev_type.pump_ctrl.reserved3_0_7", 1, 3, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 174, "SNVT_dev_fault.dev_type.valve_pos.reserved1_0_7", 7, 1, 1, 1, 8);
            AddSNVTItem(SNVT_ITEMS, 174, "SNVT_dev_fault.dev_type.valve_pos.reserved2_0_7", 7, 2, 1, 1, 8);
            AddSNVTItem(SNVT_ITEMS, 174, "SNVT_dev_fault.dev_type.valve_pos.reserved3_0_7", 7, 3, 1, 1, 8);
            // Four 1-bit flags take bits 7 to 4 of byte 1. reserved1_4_7 then takes the remaining
            // four bits, from bit 0, as a single 4-bit field.
            AddSNVTItem(SNVT_ITEMS, 175, "SNVT_dev_maint.device_select", 1, 0, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 175, "SNVT_dev_maint.dev_type.pump_ctrl.service_required", 7, 1, 1, 1, 7);
            AddSNVTItem(SNVT_ITEMS, 175, "SNVT_dev_maint.dev_type.pump_ctrl.bearings_change", 7, 1, 1, 1, 6);
            AddSNVTItem(SNVT_ITEMS, 175, "SNVT_dev_maint.dev_type.pump_ctrl.bearings_lubricate", 7, 1, 1, 1, 5);
            AddSNVTItem(SNVT_ITEMS, 175, "SNVT_dev_maint.dev_type.pump_ctrl.shaftseal_change", 7, 1, 1, 1, 4);
            AddSNVTItem(SNVT_ITEMS, 175, "SNVT_dev_maint.dev_type.pump_ctrl.reserved1_4_7", 7, 1, 1, 4, 0);
            AddSNVTItem(SNVT_ITEMS, 175, "SNVT_dev_maint.dev_type.pump_ctrl.reserved2_0_7", 1, 2, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 175, "SNVT_dev_maint.dev_type.pump_ctrl.reserved3_0_7", 1, 3, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 175, "SNVT_dev_maint.dev_type.valve_pos.reserved1_0_7", 1, 1, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 175, "SNVT_dev_maint.dev_type.valve_pos.reserved2_0_7", 1, 2, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 175, "SNVT_dev_maint.dev_type.valve_pos.reserved3_0_7", 1, 3, 1, 0, 0);
            // The pump_ctrl flags of number 173 fill bytes 1 and 2 bit by bit from bit 7 down.
            // Byte 3 is one 8-bit field, and the valve_pos items reuse bytes 1 to 3 as whole
            // bytes.
            AddSNVTItem(SNVT_ITEMS, 173, "SNVT_dev_status.device_select", 1, 0, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 173, "SNVT_dev_status.dev_type.pump_ctrl.device_fault", 7, 1, 1, 1, 7);
            AddSNVTItem(SNVT_ITEMS, 173, "SNVT_dev_status.dev_type.pump_ctrl.supply_fault", 7, 1, 1, 1, 6);
            AddSNVTItem(SNVT_ITEMS, 173, "SNVT_dev_status.dev_type.pump_ctrl.reserved1_2", 7, 1, 1, 1, 5);
            AddSNVTItem(SNVT_ITEMS, 173, "SNVT_dev_status.dev_type.pump_ctrl.speed_low", 7, 1, 1, 1, 4);
            AddSNVTItem(SNVT_ITEMS, 173, "SNVT_dev_status.dev_type.pump_ctrl.speed_high", 7, 1, 1, 1, 3);
            AddSNVTItem(SNVT_ITEMS, 173, "SNVT_dev_status.dev_type.pump_ctrl.reserved1_5", 7, 1, 1, 1, 2);
            AddSNVTItem(SNVT_ITEMS, 173, "SNVT_dev_status.dev_type.pump_ctrl.setpt_out_of_range", 7, 1, 1, 1, 1);
            AddSNVTItem(SNVT_ITEMS, 173, "SNVT_dev_status.dev_type.pump_ctrl.reserved1_7", 7, 1, 1, 1, 0);
            AddSNVTItem(SNVT_ITEMS, 173, "SNVT_dev_status.dev_type.pump_ctrl.local_control", 7, 2, 1, 1, 7);
            AddSNVTItem(SNVT_ITEMS, 173, "SNVT_dev_status.dev_type.pump_ctrl.reserved2_1", 7, 2, 1, 1, 6);
            AddSNVTItem(SNVT_ITEMS, 173, "SNVT_dev_status.dev_type.pump_ctrl.running", 7, 2, 1, 1, 5);
            AddSNVTItem(SNVT_ITEMS, 173, "SNVT_dev_status.dev_type.pump_ctrl.reserved2_3", 7, 2, 1, 1, 4);
            AddSNVTItem(SNVT_ITEMS, 173, "SNVT_dev_status.dev_type.pump_ctrl.remote_press", 7, 2, 1, 1, 3);
            AddSNVTItem(SNVT_ITEMS, 173, "SNVT_dev_status.dev_type.pump_ctrl.remote_flow", 7, 2, 1, 1, 2);
            AddSNVTItem(SNVT_ITEMS, 173, "SNVT_dev_status.dev_type.pump_ctrl.remote_temp", 7, 2, 1, 1, 1);
            AddSNVTItem(SNVT_ITEMS, 173, "SNVT_dev_status.dev_type.pump_ctrl.reserved2_7", 7, 2, 1, 1, 0);
            AddSNVTItem(SNVT_ITEMS, 173, "SNVT_dev_status.dev_type.pump_ctrl.reserved3_0_7", 1, 3, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 173, "SNVT_dev_status.dev_type.valve_pos.reserved1_0_7", 1, 1, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 173, "SNVT_dev_status.dev_type.valve_pos.reserved2_0_7", 1, 2, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 173, "SNVT_dev_status.dev_type.valve_pos.reserved3_0_7", 1, 3, 1, 0, 0);
            // The two direction flags take bits 7 and 6 of byte 0. Degrees are single bytes,
            // minutes are 16-bit, and height_above_sea is a float at bytes 7 to 10.
            AddSNVTItem(SNVT_ITEMS, 135, "SNVT_earth_pos.latitude_direction", 7, 0, 1, 1, 7, -1, -1);
            AddSNVTItem(SNVT_ITEMS, 135, "SNVT_earth_pos.longitude_direction", 7, 0, 1, 1, 6, -1, -1);
            AddSNVTItem(SNVT_ITEMS, 135, "SNVT_earth_pos.latitude_deg", 1, 1, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 135, "SNVT_earth_pos.latitude_min", 3, 2, 1, -3, 0);
            AddSNVTItem(SNVT_ITEMS, 135, "SNVT_earth_pos.longitude_deg", 1, 4, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 135, "SNVT_earth_pos.longitude_min", 3, 5, 1, -3, 0);
            AddSNVTItem(SNVT_ITEMS, 135, "SNVT_earth_pos.height_above_sea", 6, 7, 1, 0, 0);
            // day is 16-bit at bytes 0 and 1, hour, minute and second are at bytes 2 to 4, and
            // millisecond is 16-bit at bytes 5 and 6.
            AddSNVTItem(SNVT_ITEMS, 87, "SNVT_elapsed_tm.day", 3, 0, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 87, "SNVT_elapsed_tm.hour", 1, 2, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 87, "SNVT_elapsed_tm.minute", 1, 3, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 87, "SNVT_elapsed_tm.second", 1, 4, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 87, "SNVT_elapsed_tm.millisecond", 3, 5, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 13, "SNVT_elec_kwh", 3, 0, 1, 0, 0);
            // Code 4 is 32-bit signed, the only signed 32-bit form among these energy types. It is
            // read from bytes 0 to 3.
            AddSNVTItem(SNVT_ITEMS, 146, "SNVT_elec_kwh_l", 4, 0, 1, -1, 0);
            AddSNVTItem(SNVT_ITEMS, 14, "SNVT_elec_whr", 3, 0, 1, -1, 0);
            AddSNVTItem(SNVT_ITEMS, 68, "SNVT_elec_whr_f", 6, 0, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 168, "SNVT_ent_opmode", 1, 0, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 169, "SNVT_ent_state", 1, 0, 1, 0, 0);
            // Number 170 holds 27 one-bit flags: eight each in bytes 0, 1 and 2, and three in byte
            // 3 at bits 7 to 5. They take positions 0 to 26 of the group.
            AddSNVTItem(SNVT_ITEMS, 170, "SNVT_ent_status.unlocked", 7, 0, 1, 1, 7);
            AddSNVTItem(SNVT_ITEMS, 170, "SNVT_ent_status.locked", 7, 0, 1, 1, 6);
            AddSNVTItem(SNVT_ITEMS, 170, "SNVT_ent_status.security_locked", 7, 0, 1, 1, 5);
            AddSNVTItem(SNVT_ITEMS, 170, "SNVT_ent_status.closed", 7, 0, 1, 1, 4);
            AddSNVTItem(SNVT_ITEMS, 170, "SNVT_ent_status.open", 7, 0, 1, 1, 3);
            AddSNVTItem(SNVT_ITEMS, 170, "SNVT_ent_status.in_alarm", 7, 0, 1, 1, 2);
            AddSNVTItem(SNVT_ITEMS, 170, "SNVT_ent_status.in_error_cond", 7, 0, 1, 1, 1);
            AddSNVTItem(SNVT_ITEMS, 170, "SNVT_ent_status.open_pre_alarm", 7, 0, 1, 1, 0);
            AddSNVTItem(SNVT_ITEMS, 170, "SNVT_ent_status.open_alarm", 7, 1, 1, 1, 7);
            AddSNVTItem(SNVT_ITEMS, 170, "SNVT_ent_status.service_alarm", 7, 1, 1, 1, 6);
            AddSNVTItem(SNVT_ITEMS, 170, "SNVT_ent_status.tamper", 7, 1, 1, 1, 5);
            AddSNVTItem(SNVT_ITEMS, 170, "SNVT_ent_status.entry_req", 7, 1, 1, 1, 4);
            AddSNVTItem(SNVT_ITEMS, 170, "SNVT_ent_status.exit_req", 7, 1, 1, 1, 3);
            AddSNVTItem(SNVT_ITEMS, 170, "SNVT_ent_status.key_req", 7, 1, 1, 1, 2);
            AddSNVTItem(SNVT_ITEMS, 170, "SNVT_ent_status.safety_ext_req", 7, 1, 1, 1, 1);
            AddSNVTItem(SNVT_ITEMS, 170, "SNVT_ent_status.emergency_req", 7, 1, 1, 1, 0);
            AddSNVTItem(SNVT_ITEMS, 170, "SNVT_ent_status.unable_lock", 7, 2, 1, 1, 7);
            AddSNVTItem(SNVT_ITEMS, 170, "SNVT_ent_status.unable_unlock", 7, 2, 1, 1, 6);
            AddSNVTItem(SNVT_ITEMS, 170, "SNVT_ent_status.stuck", 7, 2, 1, 1, 5);
            AddSNVTItem(SNVT_ITEMS, 170, "SNVT_ent_status.forced_open", 7, 2, 1, 1, 4);
            AddSNVTItem(SNVT_ITEMS, 170, "SNVT_ent_status.forced_close", 7, 2, 1, 1, 3);
            AddSNVTItem(SNVT_ITEMS, 170, "SNVT_ent_status.opening", 7, 2, 1, 1, 2);
            AddSNVTItem(SNVT_ITEMS, 170, "SNVT_ent_status.closing", 7, 2, 1, 1, 1);
            AddSNVTItem(SNVT_ITEMS, 170, "SNVT_ent_status.moving", 7, 2, 1, 1, 0);
            AddSNVTItem(SNVT_ITEMS, 170, "SNVT_ent_status.stopped", 7, 3, 1, 1, 7);
            AddSNVTItem(SNVT_ITEMS, 170, "SNVT_ent_status.safety_alarm", 7, 3, 1, 1, 6);
            AddSNVTItem(SNVT_ITEMS, 170, "SNVT_ent_status.unknown_state", 7, 3, 1, 1, 5);
            // cmd_fb is an 8-bit field at byte 4 and position 27, after all the flags.
            AddSNVTItem(SNVT_ITEMS, 170, "SNVT_ent_status.cmd_fb", 1, 4, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 153, "SNVT_enthalpy", 2, 0, 1, -2, 0);
            AddSNVTItem(SNVT_ITEMS, 118, "SNVT_evap_state", 1, 0, 1, 0, 0);
            // control_status is at byte 0. domain_id[0] to domain_id[5] take bytes 1 to 6,
            // followed by domain_length, subnet and node at bytes 7, 8 and 9.
            AddSNVTItem(SNVT_ITEMS, 157, "SNVT_ex_control.control_status", 1, 0, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 157, "SNVT_ex_control.control_device_addr.domain_id[0]", 1, 1, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 157, "SNVT_ex_control.control_device_addr.domain_id[1]", 1, 2, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 157, "SNVT_ex_control.control_device_addr.domain_id[2]", 1, 3, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 157, "SNVT_ex_control.control_device_addr.domain_id[3]", 1, 4, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 157, "SNVT_ex_control.control_device_addr.domain_id[4]", 1, 5, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 157, "SNVT_ex_control.control_device_addr.domain_id[5]", 1, 6, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 157, "SNVT_ex_control.control_device_addr.domain_length", 1, 7, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 157, "SNVT_ex_control.control_device_addr.subnet", 1, 8, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 157, "SNVT_ex_control.control_device_addr.node", 1, 9, 1, 0, 0);
            // rw_ptr is 32-bit signed at bytes 0 to 3, so rw_length, 16-bit, starts at byte 4.
            AddSNVTItem(SNVT_ITEMS, 90, "SNVT_file_pos.rw_ptr", 4, 0, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 90, "SNVT_file_pos.rw_length", 3, 4, 1, 0, 0);
            // request is at byte 0, index is 16-bit at bytes 1 to 2, and receive_timeout is 16-bit
            // at bytes 3 to 4. The destination address views start at byte 5.
            AddSNVTItem(SNVT_ITEMS, 73, "SNVT_file_req.request", 1, 0, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 73, "SNVT_file_req.index", 3, 1, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 73, "SNVT_file_req.receive_timeout", 3, 3, 1, 0, 0);
            // The addrt, sn and gp views all describe bytes 5 to 9. Each is entered as separate
            // items, so an object chooses a view through the item position it stores.
            AddSNVTItem(SNVT_ITEMS, 73, "SNVT_file_req.dest_address.addrt.type", 1, 5, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 73, "SNVT_file_req.dest_address.addrt.index", 3, 6, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 73, "SNVT_file_req.dest_address.sn.type", 1, 5, 1, 0, 0);
            // sn.domain is (7, 6, 1, 1, 7), the single bit 7 of byte 6. sn.node is (7, 6, 1, 7,
            // 0), the seven bits 0 to 6 of the same byte.
            AddSNVTItem(SNVT_ITEMS, 73, "SNVT_file_req.dest_address.sn.domain", 7, 6, 1, 1, 7);
            AddSNVTItem(SNVT_ITEMS, 73, "SNVT_file_req.dest_address.sn.node", 7, 6, 1, 7, 0);
            // retry is a 4-bit field at bit 0 of byte 7. tx_timer below is a 4-bit field at bit 0
            // of byte 8.
            AddSNVTItem(SNVT_ITEMS, 73, "SNVT_file_req.dest_address.sn.retry", 7, 7, 1, 4, 0);
            AddSNVTItem(SNVT_ITEMS, 73, "SNVT_file_req.dest_address.sn.tx_timer", 7, 8, 1, 4, 0);
            AddSNVTItem(SNVT_ITEMS, 73, "SNVT_file_req.dest_address.sn.subnet", 1, 9, 1, 0, 0);
            // gp.type is bit 7 of byte 5. gp.size takes the other seven bits of that byte, from
            // bit 0.
            AddSNVTItem(SNVT_ITEMS, 73, "SNVT_file_req.dest_address.gp.type", 7, 5, 1, 1, 7);
            AddSNVTItem(SNVT_ITEMS, 73, "SNVT_file_req.dest_address.gp.size", 7, 5, 1, 7, 0);
            AddSNVTItem(SNVT_ITEMS, 73, "SNVT_file_req.dest_address.gp.domain", 7, 6, 1, 1, 7);
            AddSNVTItem(SNVT_ITEMS, 73, "SNVT_file_req.dest_address.gp.unused", 7, 6, 1, 7, 0);
            AddSNVTItem(SNVT_ITEMS, 73, "SNVT_file_req.dest_address.gp.retry", 7, 7, 1, 4, 0);
            AddSNVTItem(SNVT_ITEMS, 73, "SNVT_file_req.dest_address.gp.tx_timer", 7, 8, 1, 4, 0);
            AddSNVTItem(SNVT_ITEMS, 73, "SNVT_file_req.dest_address.gp.group", 1, 9, 1, 0, 0);
            // auth_on and prio_on are code 0, 8-bit signed, at bytes 10 and 11. They are the last
            // items of number 73.
            AddSNVTItem(SNVT_ITEMS, 73, "SNVT_file_req.auth_on", 0, 10, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 73, "SNVT_file_req.prio_on", 0, 11, 1, 0, 0);
            // status is at byte 0, and two 16-bit counts take bytes 1 to 2 and 3 to 4. The
            // descriptor and address views both start at byte 5.
            AddSNVTItem(SNVT_ITEMS, 74, "SNVT_file_status.status", 1, 0, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 74, "SNVT_file_status.number_of_files", 3, 1, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 74, "SNVT_file_status.selected_file", 3, 3, 1, 0, 0);
            // The descriptor view has 16 file_info bytes at 5 to 20 (positions 3 to 18), four size
            // bytes at 21 to 24 (positions 19 to 22) and a 16-bit type at 25 (position 23).
            AddSNVTItem(SNVT_ITEMS, 74, "SNVT_file_status.adr.descriptor.file_info[0]", 1, 5, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 74, "SNVT_file_status.adr.descriptor.file_info[1]", 1, 6, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 74, "SNVT_file_status.adr.descriptor.file_info[2]", 1, 7, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 74, "SNVT_file_status.adr.descriptor.file_info[3]", 1, 8, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 74, "SNVT_file_status.adr.descriptor.file_info[4]", 1, 9, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 74, "SNVT_file_status.adr.descriptor.file_info[5]", 1, 10, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 74, "SNVT_file_status.adr.descriptor.file_info[6]", 1, 11, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 74, "SNVT_file_status.adr.descriptor.file_info[7]", 1, 12, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 74, "SNVT_file_status.adr.descriptor.file_info[8]", 1, 13, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 74, "SNVT_file_status.adr.descriptor.file_info[9]", 1, 14, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 74, "SNVT_file_status.adr.descriptor.file_info[10]", 1, 15, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 74, "SNVT_file_status.adr.descriptor.file_info[11]", 1, 16, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 74, "SNVT_file_status.adr.descriptor.file_info[12]", 1, 17, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 74, "SNVT_file_status.adr.descriptor.file_info[13]", 1, 18, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 74, "SNVT_file_status.adr.descriptor.file_info[14]", 1, 19, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 74, "SNVT_file_status.adr.descriptor.file_info[15]", 1, 20, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 74, "SNVT_file_status.adr.descriptor.size[0]", 1, 21, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 74, "SNVT_file_status.adr.descriptor.size[1]", 1, 22, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 74, "SNVT_file_status.adr.descriptor.size[2]", 1, 23, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 74, "SNVT_file_status.adr.descriptor.size[3]", 1, 24, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 74, "SNVT_file_status.adr.descriptor.type", 3, 25, 1, 0, 0);
            // The address view reuses bytes 5 to 13 as positions 24 to 32. An object tells it
            // apart from the descriptor bytes only by the item position it stores.
            AddSNVTItem(SNVT_ITEMS, 74, "SNVT_file_status.adr.address.domain_id[0]", 1, 5, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 74, "SNVT_file_status.adr.address.domain_id[1]", 1, 6, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 74, "SNVT_file_status.adr.address.domain_id[2]", 1, 7, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 74, "SNVT_file_status.adr.address.domain_id[3]", 1, 8, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 74, "SNVT_file_status.adr.address.domain_id[4]", 1, 9, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 74, "SNVT_file_status.adr.address.domain_id[5]", 1, 10, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 74, "SNVT_file_status.adr.address.domain_length", 1, 11, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 74, "SNVT_file_status.adr.address.subnet", 1, 12, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 74, "SNVT_file_status.adr.address.node", 1, 13, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 133, "SNVT_fire_indcte", 1, 0, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 132, "SNVT_fire_init", 1, 0, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 130, "SNVT_fire_test", 1, 0, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 15, "SNVT_flow", 3, 0, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 171, "SNVT_flow_dir", 1, 0, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 53, "SNVT_flow_f", 6, 0, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 16, "SNVT_flow_mil", 3, 0, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 161, "SNVT_flow_p", 3, 0, 1, -2, 0);
            AddSNVTItem(SNVT_ITEMS, 75, "SNVT_freq_f", 6, 0, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 76, "SNVT_freq_hz", 3, 0, 1, -1, 0);
            AddSNVTItem(SNVT_ITEMS, 77, "SNVT_freq_kilohz", 3, 0, 1, -1, 0);
            AddSNVTItem(SNVT_ITEMS, 78, "SNVT_freq_milhz", 3, 0, 1, -4, 0);
            AddSNVTItem(SNVT_ITEMS, 154, "SNVT_gfci_status", 1, 0, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 71, "SNVT_grammage", 3, 0, 1, -1, 0);
            AddSNVTItem(SNVT_ITEMS, 72, "SNVT_grammage_f", 6, 0, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 103, "SNVT_hvac_emerg", 1, 0, 1, 0, 0);
            // The plain hvac_mode is position 0 of number 108. The filtered variants after it
            // become positions 1 and 2.
            AddSNVTItem(SNVT_ITEMS, 108, "SNVT_hvac_mode", 1, 0, 1, 0, 0);
            // Filtered entries reuse number 108 and offset 0 of the plain entry above. Only their
            // filter value tells them apart from it.
            AddSNVTItem(SNVT_ITEMS, 108, "SNVT_hvac_mode[filter_0_1_2_3_4-0_1_3_9_5]", 1, 0, 1, 0, 0, -1, -1, 5);
            // The -1, -1 are written only to reach the filter parameter by position, and for code
            // 1 they change nothing. Filter 6 gives this item position 2, so it displays as "108:
            // SNVT_hvac_mode[filter_0_1-3_1]".
            AddSNVTItem(SNVT_ITEMS, 108, "SNVT_hvac_mode[filter_0_1-3_1]", 1, 0, 1, 0, 0, -1, -1, 6);
            // state is at byte 0, percent is 16-bit signed at bytes 1 and 2, and flow is 16-bit
            // unsigned at bytes 3 and 4.
            AddSNVTItem(SNVT_ITEMS, 111, "SNVT_hvac_overid.state", 1, 0, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 111, "SNVT_hvac_overid.percent", 2, 1, 5, -3, 0);
            AddSNVTItem(SNVT_ITEMS, 111, "SNVT_hvac_overid.flow", 3, 3, 1, 0, 0);
            // Six 1-bit flags take bits 7 to 2 of byte 0, and reserved on the line below takes
            // bits 0 and 1 as a 2-bit field.
            AddSNVTItem(SNVT_ITEMS, 172, "SNVT_hvac_satsts.pri_heat", 7, 0, 1, 1, 7);
            AddSNVTItem(SNVT_ITEMS, 172, "SNVT_hvac_satsts.sec_heat", 7, 0, 1, 1, 6);
            AddSNVTItem(SNVT_ITEMS, 172, "SNVT_hvac_satsts.pri_cool", 7, 0, 1, 1, 5);
            AddSNVTItem(SNVT_ITEMS, 172, "SNVT_hvac_satsts.sec_cool", 7, 0, 1, 1, 4);
            AddSNVTItem(SNVT_ITEMS, 172, "SNVT_hvac_satsts.pri_duct_starved", 7, 0, 1, 1, 3);
            AddSNVTItem(SNVT_ITEMS, 172, "SNVT_hvac_satsts.sec_duct_starved", 7, 0, 1, 1, 2);
            AddSNVTItem(SNVT_ITEMS, 172, "SNVT_hvac_satsts.reserved", 7, 0, 1, 2, 0);
            // Byte 1 is split into two 4-bit fields: reserved1 at bits 4 to 7 and
            // manufacturer_defined at bits 0 to 3.
            AddSNVTItem(SNVT_ITEMS, 172, "SNVT_hvac_satsts.reserved1", 7, 1, 1, 4, 4);
            AddSNVTItem(SNVT_ITEMS, 172, "SNVT_hvac_satsts.manufacturer_defined", 7, 1, 1, 4, 0);
            // mode is at byte 0. The five outputs are 16-bit signed at bytes 1, 3, 5, 7 and 9, and
            // in_alarm follows at byte 11.
            AddSNVTItem(SNVT_ITEMS, 112, "SNVT_hvac_status.mode", 1, 0, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 112, "SNVT_hvac_status.heat_output_primary", 2, 1, 5, -3, 0);
            AddSNVTItem(SNVT_ITEMS, 112, "SNVT_hvac_status.heat_output_secondary", 2, 3, 5, -3, 0);
            AddSNVTItem(SNVT_ITEMS, 112, "SNVT_hvac_status.cool_output", 2, 5, 5, -3, 0);
            AddSNVTItem(SNVT_ITEMS, 112, "SNVT_hvac_status.econ_output", 2, 7, 5, -3, 0);
            AddSNVTItem(SNVT_ITEMS, 112, "SNVT_hvac_status.fan_output", 2, 9, 5, -3, 0);
            AddSNVTItem(SNVT_ITEMS, 112, "SNVT_hvac_status.in_alarm", 1, 11, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 145, "SNVT_hvac_type", 1, 0, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 17, "SNVT_length", 3, 0, 1, -1, 0);
            AddSNVTItem(SNVT_ITEMS, 54, "SNVT_length_f", 6, 0, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 18, "SNVT_length_kilo", 3, 0, 1, -1, 0);
            AddSNVTItem(SNVT_ITEMS, 19, "SNVT_length_micr", 3, 0, 1, -1, 0);
            AddSNVTItem(SNVT_ITEMS, 20, "SNVT_length_mil", 3, 0, 1, -1, 0);
            AddSNVTItem(SNVT_ITEMS, 21, "SNVT_lev_cont", 1, 0, 5, -1, 0);
            AddSNVTItem(SNVT_ITEMS, 55, "SNVT_lev_cont_f", 6, 0, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 22, "SNVT_lev_disc", 1, 0, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 81, "SNVT_lev_percent", 2, 0, 5, -3, 0);
            // requested_log is 16-bit at bytes 0 to 1 and record_count is 32-bit at bytes 2 to 5.
            // Each time is a 32-bit second value followed by one hundreths byte: start at bytes 6
            // to 10 and end at bytes 11 to 15.
            AddSNVTItem(SNVT_ITEMS, 193, "SNVT_log_fx_request.requested_log", 3, 0, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 193, "SNVT_log_fx_request.record_count", 5, 2, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 193, "SNVT_log_fx_request.start_time.second", 5, 6, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 193, "SNVT_log_fx_request.start_time.hundreths", 1, 10, 1, -2, 0);
            AddSNVTItem(SNVT_ITEMS, 193, "SNVT_log_fx_request.end_time.second", 5, 11, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 193, "SNVT_log_fx_request.end_time.hundreths", 1, 15, 1, -2, 0);
            AddSNVTItem(SNVT_ITEMS, 194, "SNVT_log_fx_status.requestor_subnet", 1, 0, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 194, "SNVT_log_fx_status.requestor_node", 1, 1, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 194, "SNVT_log_fx_status.log_number", 1, 2, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 194, "SNVT_log_fx_status.complete", 1, 3, 5, -1, 0);
            AddSNVTItem(SNVT_ITEMS, 195, "SNVT_log_request", 3, 0, 1, 0, 0);
            // status is at byte 0, log_number is 16-bit at bytes 1 to 2, and level is at byte 3.
            // Four 32-bit signed counters start at bytes 4, 8, 12 and 16, and the notify times
            // take bytes 20 to 24 and 25 to 29.
            AddSNVTItem(SNVT_ITEMS, 191, "SNVT_log_status.status", 1, 0, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 191, "SNVT_log_status.log_number", 3, 1, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 191, "SNVT_log_status.level", 1, 3, 5, -1, 0);
            AddSNVTItem(SNVT_ITEMS, 191, "SNVT_log_status.record_count", 4, 4, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 191, "SNVT_log_status.byte_count", 4, 8, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 191, "SNVT_log_status.total_record_count", 4, 12, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 191, "SNVT_log_status.records_since_modification", 4, 16, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 191, "SNVT_log_status.current_notify_time.second", 5, 20, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 191, "SNVT_log_status.current_notify_time.hundreths", 1, 24, 1, -2, 0);
            AddSNVTItem(SNVT_ITEMS, 191, "SNVT_log_status.previous_notify_time.second", 5, 25, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 191, "SNVT_log_status.previous_notify_time.hundreths", 1, 29, 1, -2, 0);
            AddSNVTItem(SNVT_ITEMS, 79, "SNVT_lux", 3, 0, 1, 0, 0);
            // Number 86 uses the same nibble layout as number 80, with 40 digits over bytes 0 to
            // 19. Digit n sits at byte (n - 1) / 2, in the upper half when n is odd.
            AddSNVTItem(SNVT_ITEMS, 86, "SNVT_magcard.digit1", 7, 0, 1, 4, 4);
            AddSNVTItem(SNVT_ITEMS, 86, "SNVT_magcard.digit2", 7, 0, 1, 4, 0);
            AddSNVTItem(SNVT_ITEMS, 86, "SNVT_magcard.digit3", 7, 1, 1, 4, 4);
            AddSNVTItem(SNVT_ITEMS, 86, "SNVT_magcard.digit4", 7, 1, 1, 4, 0);
            AddSNVTItem(SNVT_ITEMS, 86, "SNVT_magcard.digit5", 7, 2, 1, 4, 4);
            AddSNVTItem(SNVT_ITEMS, 86, "SNVT_magcard.digit6", 7, 2, 1, 4, 0);
            AddSNVTItem(SNVT_ITEMS, 86, "SNVT_magcard.digit7", 7, 3, 1, 4, 4);
            AddSNVTItem(SNVT_ITEMS, 86, "SNVT_magcard.digit8", 7, 3, 1, 4, 0);
            AddSNVTItem(SNVT_ITEMS, 86, "SNVT_magcard.digit9", 7, 4, 1, 4, 4);
            AddSNVTItem(SNVT_ITEMS, 86, "SNVT_magcard.digit10", 7, 4, 1, 4, 0);
            AddSNVTItem(SNVT_ITEMS, 86, "SNVT_magcard.digit11", 7, 5, 1, 4, 4);
            AddSNVTItem(SNVT_ITEMS, 86, "SNVT_magcard.digit12", 7, 5, 1, 4, 0);
            AddSNVTItem(SNVT_ITEMS, 86, "SNVT_magcard.digit13", 7, 6, 1, 4, 4);
            AddSNVTItem(SNVT_ITEMS, 86, "SNVT_magcard.digit14", 7, 6, 1, 4, 0);
            AddSNVTItem(SNVT_ITEMS, 86, "SNVT_magcard.digit15", 7, 7, 1, 4, 4);
            AddSNVTItem(SNVT_ITEMS, 86, "SNVT_magcard.digit16", 7, 7, 1, 4, 0);
            AddSNVTItem(SNVT_ITEMS, 86, "SNVT_magcard.digit17", 7, 8, 1, 4, 4);
            AddSNVTItem(SNVT_ITEMS, 86, "SNVT_magcard.digit18", 7, 8, 1, 4, 0);
            AddSNVTItem(SNVT_ITEMS, 86, "SNVT_magcard.digit19", 7, 9, 1, 4, 4);
            AddSNVTItem(SNVT_ITEMS, 86, "SNVT_magcard.digit20", 7, 9, 1, 4, 0);
            AddSNVTItem(SNVT_ITEMS, 86, "SNVT_magcard.digit21", 7, 10, 1, 4, 4);
            AddSNVTItem(SNVT_ITEMS, 86, "SNVT_magcard.digit22", 7, 10, 1, 4, 0);
            AddSNVTItem(SNVT_ITEMS, 86, "SNVT_magcard.digit23", 7, 11, 1, 4, 4);
            AddSNVTItem(SNVT_ITEMS, 86, "SNVT_magcard.digit24", 7, 11, 1, 4, 0);
            AddSNVTItem(SNVT_ITEMS, 86, "SNVT_magcard.digit25", 7, 12, 1, 4, 4);
            AddSNVTItem(SNVT_ITEMS, 86, "SNVT_magcard.digit26", 7, 12, 1, 4, 0);
            AddSNVTItem(SNVT_ITEMS, 86, "SNVT_magcard.digit27", 7, 13, 1, 4, 4);
            AddSNVTItem(SNVT_ITEMS, 86, "SNVT_magcard.digit28", 7, 13, 1, 4, 0);
            AddSNVTItem(SNVT_ITEMS, 86, "SNVT_magcard.digit29", 7, 14, 1, 4, 4);
            AddSNVTItem(SNVT_ITEMS, 86, "SNVT_magcard.digit30", 7, 14, 1, 4, 0);
            AddSNVTItem(SNVT_ITEMS, 86, "SNVT_magcard.digit31", 7, 15, 1, 4, 4);
            AddSNVTItem(SNVT_ITEMS, 86, "SNVT_magcard.digit32", 7, 15, 1, 4, 0);
            AddSNVTItem(SNVT_ITEMS, 86, "SNVT_magcard.digit33", 7, 16, 1, 4, 4);
            AddSNVTItem(SNVT_ITEMS, 86, "SNVT_magcard.digit34", 7, 16, 1, 4, 0);
            AddSNVTItem(SNVT_ITEMS, 86, "SNVT_magcard.digit35", 7, 17, 1, 4, 4);
            AddSNVTItem(SNVT_ITEMS, 86, "SNVT_magcard.digit36", 7, 17, 1, 4, 0);
            AddSNVTItem(SNVT_ITEMS, 86, "SNVT_magcard.digit37", 7, 18, 1, 4, 4);
            AddSNVTItem(SNVT_ITEMS, 86, "SNVT_magcard.digit38", 7, 18, 1, 4, 0);
            AddSNVTItem(SNVT_ITEMS, 86, "SNVT_magcard.digit39", 7, 19, 1, 4, 4);
            // digit40 is position 39. It sits at byte (40 - 1) / 2 = 19, in the lower half, which
            // ends number 86.
            AddSNVTItem(SNVT_ITEMS, 86, "SNVT_magcard.digit40", 7, 19, 1, 4, 0);
            AddSNVTItem(SNVT_ITEMS, 23, "SNVT_mass", 3, 0, 1, -1, 0);
            AddSNVTItem(SNVT_ITEMS, 56, "SNVT_mass_f", 6, 0, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 24, "SNVT_mass_kilo", 3, 0, 1, -1, 0);
            AddSNVTItem(SNVT_ITEMS, 25, "SNVT_mass_mega", 3, 0, 1, -1, 0);
            AddSNVTItem(SNVT_ITEMS, 26, "SNVT_mass_mil", 3, 0, 1, -1, 0);
            AddSNVTItem(SNVT_ITEMS, 155, "SNVT_motor_state", 1, 0, 1, 0, 0);
            // multiplier and divisor are both 16-bit unsigned, at bytes 0 to 1 and 2 to 3. An
            // object picks one by position 0 or 1.
            AddSNVTItem(SNVT_ITEMS, 91, "SNVT_muldiv.multiplier", 3, 0, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 91, "SNVT_muldiv.divisor", 3, 2, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 82, "SNVT_multiplier", 3, 0, 5, -4, 0);
            AddSNVTItem(SNVT_ITEMS, 188, "SNVT_multiplier_s", 1, 0, 1, -2, 0);
            // type_program_ID takes bytes 0 to 7, type_scope byte 8, and type_index is 16-bit at
            // bytes 9 to 10. type_category and type_length follow at bytes 11 and 12, and the
            // three 16-bit signed scaling factors are at 13, 15 and 17.
            AddSNVTItem(SNVT_ITEMS, 166, "SNVT_nv_type.type_program_ID[0]", 1, 0, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 166, "SNVT_nv_type.type_program_ID[1]", 1, 1, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 166, "SNVT_nv_type.type_program_ID[2]", 1, 2, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 166, "SNVT_nv_type.type_program_ID[3]", 1, 3, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 166, "SNVT_nv_type.type_program_ID[4]", 1, 4, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 166, "SNVT_nv_type.type_program_ID[5]", 1, 5, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 166, "SNVT_nv_type.type_program_ID[6]", 1, 6, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 166, "SNVT_nv_type.type_program_ID[7]", 1, 7, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 166, "SNVT_nv_type.type_scope", 1, 8, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 166, "SNVT_nv_type.type_index", 3, 9, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 166, "SNVT_nv_type.type_category", 1, 11, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 166, "SNVT_nv_type.type_length", 1, 12, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 166, "SNVT_nv_type.scaling_factor_a", 2, 13, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 166, "SNVT_nv_type.scaling_factor_b", 2, 15, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 166, "SNVT_nv_type.scaling_factor_c", 2, 17, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 92, "SNVT_obj_request.object_id", 3, 0, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 92, "SNVT_obj_request.object_request", 1, 2, 1, 0, 0);
            // object_id is 16-bit at bytes 0 and 1 and position 0. The 24 one-bit flags fill bytes
            // 2 to 4 from bit 7 down, at positions 1 to 24.
            AddSNVTItem(SNVT_ITEMS, 93, "SNVT_obj_status.object_id", 3, 0, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 93, "SNVT_obj_status.invalid_id", 7, 2, 1, 1, 7);
            AddSNVTItem(SNVT_ITEMS, 93, "SNVT_obj_status.invalid_request", 7, 2, 1, 1, 6);
            AddSNVTItem(SNVT_ITEMS, 93, "SNVT_obj_status.disabled", 7, 2, 1, 1, 5);
            AddSNVTItem(SNVT_ITEMS, 93, "SNVT_obj_status.out_of_limits", 7, 2, 1, 1, 4);
            AddSNVTItem(SNVT_ITEMS, 93, "SNVT_obj_status.open_circuit", 7, 2, 1, 1, 3);
            AddSNVTItem(SNVT_ITEMS, 93, "SNVT_obj_status.out_of_service", 7, 2, 1, 1, 2);
            AddSNVTItem(SNVT_ITEMS, 93, "SNVT_obj_status.mechanical_fault", 7, 2, 1, 1, 1);
            AddSNVTItem(SNVT_ITEMS, 93, "SNVT_obj_status.feedback_failure", 7, 2, 1, 1, 0);
            AddSNVTItem(SNVT_ITEMS, 93, "SNVT_obj_status.over_range", 7, 3, 1, 1, 7);
            AddSNVTItem(SNVT_ITEMS, 93, "SNVT_obj_status.under_range", 7, 3, 1, 1, 6);
            AddSNVTItem(SNVT_ITEMS, 93, "SNVT_obj_status.electrical_fault", 7, 3, 1, 1, 5);
            AddSNVTItem(SNVT_ITEMS, 93, "SNVT_obj_status.unable_to_measure", 7, 3, 1, 1, 4);
            AddSNVTItem(SNVT_ITEMS, 93, "SNVT_obj_status.comm_failure", 7, 3, 1, 1, 3);
            AddSNVTItem(SNVT_ITEMS, 93, "SNVT_obj_status.fail_self_test", 7, 3, 1, 1, 2);
            AddSNVTItem(SNVT_ITEMS, 93, "SNVT_obj_status.self_test_in_progress", 7, 3, 1, 1, 1);
            AddSNVTItem(SNVT_ITEMS, 93, "SNVT_obj_status.locked_out", 7, 3, 1, 1, 0);
            AddSNVTItem(SNVT_ITEMS, 93, "SNVT_obj_status.manual_control", 7, 4, 1, 1, 7);
            AddSNVTItem(SNVT_ITEMS, 93, "SNVT_obj_status.in_alarm", 7, 4, 1, 1, 6);
            AddSNVTItem(SNVT_ITEMS, 93, "SNVT_obj_status.in_override", 7, 4, 1, 1, 5);
            AddSNVTItem(SNVT_ITEMS, 93, "SNVT_obj_status.report_mask", 7, 4, 1, 1, 4);
            AddSNVTItem(SNVT_ITEMS, 93, "SNVT_obj_status.programming_mode", 7, 4, 1, 1, 3);
            AddSNVTItem(SNVT_ITEMS, 93, "SNVT_obj_status.programming_fail", 7, 4, 1, 1, 2);
            AddSNVTItem(SNVT_ITEMS, 93, "SNVT_obj_status.alarm_notify_disabled", 7, 4, 1, 1, 1);
            AddSNVTItem(SNVT_ITEMS, 93, "SNVT_obj_status.reset_complete", 7, 4, 1, 1, 0);
            // reserved2 is a bit field with length 8 at bit 0, so it covers all of byte 5. It is
            // position 25 of number 93.
            AddSNVTItem(SNVT_ITEMS, 93, "SNVT_obj_status.reserved2", 7, 5, 1, 8, 0);
            AddSNVTItem(SNVT_ITEMS, 109, "SNVT_occupancy", 1, 0, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 97, "SNVT_override", 1, 0, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 125, "SNVT_ph", 2, 0, 1, -3, 0);
            AddSNVTItem(SNVT_ITEMS, 126, "SNVT_ph_f", 6, 0, 1, 0, 0);
            // The two ids are 16-bit at bytes 0 and 2, and controller_prio, function and action
            // are at bytes 4 to 6. value.number and value.abspos.pan both start at byte 7 as
            // alternatives. pan, tilt and zoom are 16-bit at 7, 9 and 11.
            AddSNVTItem(SNVT_ITEMS, 152, "SNVT_pos_ctrl.receiver_id", 3, 0, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 152, "SNVT_pos_ctrl.controller_id", 3, 2, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 152, "SNVT_pos_ctrl.controller_prio", 1, 4, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 152, "SNVT_pos_ctrl.function", 1, 5, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 152, "SNVT_pos_ctrl.action", 1, 6, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 152, "SNVT_pos_ctrl.value.number", 1, 7, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 152, "SNVT_pos_ctrl.value.abspos.pan", 2, 7, 2, -2, 0);
            AddSNVTItem(SNVT_ITEMS, 152, "SNVT_pos_ctrl.value.abspos.tilt", 2, 9, 2, -2, 0);
            AddSNVTItem(SNVT_ITEMS, 152, "SNVT_pos_ctrl.value.abspos.zoom", 2, 11, 5, -3, 0);
            AddSNVTItem(SNVT_ITEMS, 27, "SNVT_power", 3, 0, 1, -1, 0);
            AddSNVTItem(SNVT_ITEMS, 57, "SNVT_power_f", 6, 0, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 28, "SNVT_power_kilo", 3, 0, 1, -1, 0);
            AddSNVTItem(SNVT_ITEMS, 29, "SNVT_ppm", 3, 0, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 58, "SNVT_ppm_f", 6, 0, 1, 0, 0);
            // learn is at byte 0 and selector is 16-bit at bytes 1 to 2. value[0] to value[3] take
            // bytes 3 to 6, day is 16-bit at 7 to 8, then hour, minute and second at 9 to 11, and
            // millisecond is 16-bit at 12 to 13.
            AddSNVTItem(SNVT_ITEMS, 94, "SNVT_preset.learn", 1, 0, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 94, "SNVT_preset.selector", 3, 1, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 94, "SNVT_preset.value[0]", 1, 3, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 94, "SNVT_preset.value[1]", 1, 4, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 94, "SNVT_preset.value[2]", 1, 5, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 94, "SNVT_preset.value[3]", 1, 6, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 94, "SNVT_preset.day", 3, 7, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 94, "SNVT_preset.hour", 1, 9, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 94, "SNVT_preset.minute", 1, 10, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 94, "SNVT_preset.second", 1, 11, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 94, "SNVT_preset.millisecond", 3, 12, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 30, "SNVT_press", 2, 0, 1, -1, 0);
            AddSNVTItem(SNVT_ITEMS, 59, "SNVT_press_f", 6, 0, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 113, "SNVT_press_p", 2, 0, 1, 0, 0);
            // action and number are single bytes at 0 and 1, and camera_id is 16-bit at bytes 2
            // and 3.
            AddSNVTItem(SNVT_ITEMS, 151, "SNVT_privacyzone.action", 1, 0, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 151, "SNVT_privacyzone.number", 1, 1, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 151, "SNVT_privacyzone.camera_id", 3, 2, 1, 0, 0);
            // Direction fields are at even bytes 0, 2 and 4, and each speed is in the byte after
            // its direction.
            AddSNVTItem(SNVT_ITEMS, 150, "SNVT_ptz.pan_dir", 1, 0, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 150, "SNVT_ptz.pan_speed", 1, 1, 4, -1, 0);
            AddSNVTItem(SNVT_ITEMS, 150, "SNVT_ptz.tilt_dir", 1, 2, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 150, "SNVT_ptz.tilt_speed", 1, 3, 4, -1, 0);
            AddSNVTItem(SNVT_ITEMS, 150, "SNVT_ptz.zoom", 1, 4, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 150, "SNVT_ptz.zoom_speed", 1, 5, 4, -1, 0);
            // rotational_speed and the three temperatures are 16-bit unsigned at bytes 0, 2, 4 and
            // 6. Single-byte fields follow from byte 8, except current_usage (16-bit signed at 11)
            // and power_usage (16-bit at 13).
            AddSNVTItem(SNVT_ITEMS, 159, "SNVT_pump_sensor.rotational_speed", 3, 0, 1, -1, 0);
            AddSNVTItem(SNVT_ITEMS, 159, "SNVT_pump_sensor.body_temperature", 3, 2, 1, -1, -2740);
            AddSNVTItem(SNVT_ITEMS, 159, "SNVT_pump_sensor.motor_external_temperature", 3, 4, 1, -1, -2740);
            AddSNVTItem(SNVT_ITEMS, 159, "SNVT_pump_sensor.motor_internal_temperature", 3, 6, 1, -1, -2740);
            AddSNVTItem(SNVT_ITEMS, 159, "SNVT_pump_sensor.motor_overloaded", 1, 8, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 159, "SNVT_pump_sensor.oil_level_low", 1, 9, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 159, "SNVT_pump_sensor.phase_imbalance_detected", 1, 10, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 159, "SNVT_pump_sensor.current_usage", 2, 11, 1, -1, 0);
            AddSNVTItem(SNVT_ITEMS, 159, "SNVT_pump_sensor.power_usage", 3, 13, 1, -1, 0);
            AddSNVTItem(SNVT_ITEMS, 159, "SNVT_pump_sensor.temperature_control", 1, 15, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 159, "SNVT_pump_sensor.electromagnetic_brake_active", 1, 16, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 159, "SNVT_pump_sensor.friction_brake_active", 1, 17, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 159, "SNVT_pump_sensor.gas_brake_active", 1, 18, 1, 0, 0);
            // Number 156 is eight 8-bit unsigned fields at bytes 0 to 7, at positions equal to
            // their byte offsets.
            AddSNVTItem(SNVT_ITEMS, 156, "SNVT_pumpset_mn.main_pump", 1, 0, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 156, "SNVT_pumpset_mn.booster_pump", 1, 1, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 156, "SNVT_pumpset_mn.priority_level", 1, 2, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 156, "SNVT_pumpset_mn.process_ready", 1, 3, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 156, "SNVT_pumpset_mn.emergency_stop_activated", 1, 4, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 156, "SNVT_pumpset_mn.main_pump_drive_enabled", 1, 5, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 156, "SNVT_pumpset_mn.booster_pump_drive_enabled", 1, 6, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 156, "SNVT_pumpset_mn.maintenance_required", 1, 7, 1, 0, 0);
            // inlet_vacuum is a float at bytes 8 to 11, so supply_voltage starts at 12 and
            // coolant_flow at 14. Single-byte flags run from 16 to 22.
            AddSNVTItem(SNVT_ITEMS, 158, "SNVT_pumpset_sn.total_dilution_flow", 3, 0, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 158, "SNVT_pumpset_sn.exhaust_temperature", 3, 2, 1, -1, -2740);
            AddSNVTItem(SNVT_ITEMS, 158, "SNVT_pumpset_sn.exhaust_pressure", 2, 4, 1, -1, 0);
            AddSNVTItem(SNVT_ITEMS, 158, "SNVT_pumpset_sn.shaft_seal_purge_pressure", 2, 6, 1, -1, 0);
            AddSNVTItem(SNVT_ITEMS, 158, "SNVT_pumpset_sn.inlet_vacuum", 6, 8, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 158, "SNVT_pumpset_sn.supply_voltage", 2, 12, 1, -1, 0);
            AddSNVTItem(SNVT_ITEMS, 158, "SNVT_pumpset_sn.coolant_flow", 3, 14, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 158, "SNVT_pumpset_sn.coolant_flow_low", 1, 16, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 158, "SNVT_pumpset_sn.dilution_active", 1, 17, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 158, "SNVT_pumpset_sn.ballast_dilution_active", 1, 18, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 158, "SNVT_pumpset_sn.inlet_purge_dilution_active", 1, 19, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 158, "SNVT_pumpset_sn.exhaust_dilution_active", 1, 20, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 158, "SNVT_pumpset_sn.dilution_flow_out_of_range", 1, 21, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 158, "SNVT_pumpset_sn.power_supply_on", 1, 22, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 98, "SNVT_pwr_fact", 2, 0, 5, -5, 0);
            AddSNVTItem(SNVT_ITEMS, 99, "SNVT_pwr_fact_f", 6, 0, 1, 0, 0);
            // Byte 0 of number 181 is split into four bit fields. audio_line is (7, 0, 1, 3, 5), 3
            // bits from bit 5, then duplex_full at bit 4 and dest_p2p at bit 3, with reserved
            // taking the last 3 bits from bit 0. The widths add up to 3 + 1 + 1 + 3 = 8.
            AddSNVTItem(SNVT_ITEMS, 181, "SNVT_rac_ctrl.audio_line", 7, 0, 1, 3, 5);
            AddSNVTItem(SNVT_ITEMS, 181, "SNVT_rac_ctrl.duplex_full", 7, 0, 1, 1, 4);
            AddSNVTItem(SNVT_ITEMS, 181, "SNVT_rac_ctrl.dest_p2p", 7, 0, 1, 1, 3);
            AddSNVTItem(SNVT_ITEMS, 181, "SNVT_rac_ctrl.reserved", 7, 0, 1, 3, 0);
            AddSNVTItem(SNVT_ITEMS, 181, "SNVT_rac_ctrl.audio_type", 1, 1, 1, 0, 0);
            // unit_id and location split byte 2 into nibbles at bits 4 and 0. car_id takes 5 bits
            // from bit 3 of byte 3 and reserved takes its lower 3 bits, then audio_sensor_type
            // fills byte 4.
            AddSNVTItem(SNVT_ITEMS, 181, "SNVT_rac_ctrl.addr_init.unit_id", 7, 2, 1, 4, 4);
            AddSNVTItem(SNVT_ITEMS, 181, "SNVT_rac_ctrl.addr_init.location", 7, 2, 1, 4, 0);
            AddSNVTItem(SNVT_ITEMS, 181, "SNVT_rac_ctrl.addr_init.car_id", 7, 3, 1, 5, 3);
            AddSNVTItem(SNVT_ITEMS, 181, "SNVT_rac_ctrl.addr_init.reserved", 7, 3, 1, 3, 0);
            AddSNVTItem(SNVT_ITEMS, 181, "SNVT_rac_ctrl.addr_init.audio_sensor_type", 1, 4, 1, 0, 0);
            // addr_talk repeats the addr_init layout three bytes later, over bytes 5 to 7.
            AddSNVTItem(SNVT_ITEMS, 181, "SNVT_rac_ctrl.addr_talk.unit_id", 7, 5, 1, 4, 4);
            AddSNVTItem(SNVT_ITEMS, 181, "SNVT_rac_ctrl.addr_talk.location", 7, 5, 1, 4, 0);
            AddSNVTItem(SNVT_ITEMS, 181, "SNVT_rac_ctrl.addr_talk.car_id", 7, 6, 1, 5, 3);
            AddSNVTItem(SNVT_ITEMS, 181, "SNVT_rac_ctrl.addr_talk.reserved", 7, 6, 1, 3, 0);
            AddSNVTItem(SNVT_ITEMS, 181, "SNVT_rac_ctrl.addr_talk.audio_sensor_type", 1, 7, 1, 0, 0);
            // The p2p destination takes bytes 8 to 10 with the same layout. The p2m items below
            // reuse bytes 8 to 17 as an alternative, each still with its own position.
            AddSNVTItem(SNVT_ITEMS, 181, "SNVT_rac_ctrl.addr_dest.p2p.unit_id", 7, 8, 1, 4, 4);
            AddSNVTItem(SNVT_ITEMS, 181, "SNVT_rac_ctrl.addr_dest.p2p.location", 7, 8, 1, 4, 0);
            AddSNVTItem(SNVT_ITEMS, 181, "SNVT_rac_ctrl.addr_dest.p2p.car_id", 7, 9, 1, 5, 3);
            AddSNVTItem(SNVT_ITEMS, 181, "SNVT_rac_ctrl.addr_dest.p2p.reserved", 7, 9, 1, 3, 0);
            AddSNVTItem(SNVT_ITEMS, 181, "SNVT_rac_ctrl.addr_dest.p2p.audio_sensor_type", 1, 10, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 181, "SNVT_rac_ctrl.addr_dest.p2m.mask_unit", 1, 8, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 181, "SNVT_rac_ctrl.addr_dest.p2m.mask_car[0]", 1, 9, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 181, "SNVT_rac_ctrl.addr_dest.p2m.mask_car[1]", 1, 10, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 181, "SNVT_rac_ctrl.addr_dest.p2m.mask_car[2]", 1, 11, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 181, "SNVT_rac_ctrl.addr_dest.p2m.mask_car[3]", 1, 12, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 181, "SNVT_rac_ctrl.addr_dest.p2m.mask_location[0]", 1, 13, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 181, "SNVT_rac_ctrl.addr_dest.p2m.mask_location[1]", 1, 14, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 181, "SNVT_rac_ctrl.addr_dest.p2m.mask_audio[0]", 1, 15, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 181, "SNVT_rac_ctrl.addr_dest.p2m.mask_audio[1]", 1, 16, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 181, "SNVT_rac_ctrl.addr_dest.p2m.mask_audio[2]", 1, 17, 1, 0, 0);
            // dest_def is bit 7 and dest_p2p is bit 6 of byte 0. reserved takes the remaining 6
            // bits from bit 0.
            AddSNVTItem(SNVT_ITEMS, 182, "SNVT_rac_req.dest_def", 7, 0, 1, 1, 7);
            AddSNVTItem(SNVT_ITEMS, 182, "SNVT_rac_req.dest_p2p", 7, 0, 1, 1, 6);
            AddSNVTItem(SNVT_ITEMS, 182, "SNVT_rac_req.reserved", 7, 0, 1, 6, 0);
            AddSNVTItem(SNVT_ITEMS, 182, "SNVT_rac_req.audio_type", 1, 1, 1, 0, 0);
            // addr_init has the rac_ctrl layout at bytes 2 to 4. The destination views start right
            // after, at byte 5.
            AddSNVTItem(SNVT_ITEMS, 182, "SNVT_rac_req.addr_init.unit_id", 7, 2, 1, 4, 4);
            AddSNVTItem(SNVT_ITEMS, 182, "SNVT_rac_req.addr_init.location", 7, 2, 1, 4, 0);
            AddSNVTItem(SNVT_ITEMS, 182, "SNVT_rac_req.addr_init.car_id", 7, 3, 1, 5, 3);
            AddSNVTItem(SNVT_ITEMS, 182, "SNVT_rac_req.addr_init.reserved", 7, 3, 1, 3, 0);
            AddSNVTItem(SNVT_ITEMS, 182, "SNVT_rac_req.addr_init.audio_sensor_type", 1, 4, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 182, "SNVT_rac_req.addr_dest.p2p.unit_id", 7, 5, 1, 4, 4);
            AddSNVTItem(SNVT_ITEMS, 182, "SNVT_rac_req.addr_dest.p2p.location", 7, 5, 1, 4, 0);
            AddSNVTItem(SNVT_ITEMS, 182, "SNVT_rac_req.addr_dest.p2p.car_id", 7, 6, 1, 5, 3);
            AddSNVTItem(SNVT_ITEMS, 182, "SNVT_rac_req.addr_dest.p2p.reserved", 7, 6, 1, 3, 0);
            AddSNVTItem(SNVT_ITEMS, 182, "SNVT_rac_req.addr_dest.p2p.audio_sensor_type", 1, 7, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 182, "SNVT_rac_req.addr_dest.p2m.mask_unit", 1, 5, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 182, "SNVT_rac_req.addr_dest.p2m.mask_car[0]", 1, 6, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 182, "SNVT_rac_req.addr_dest.p2m.mask_car[1]", 1, 7, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 182, "SNVT_rac_req.addr_dest.p2m.mask_car[2]", 1, 8, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 182, "SNVT_rac_req.addr_dest.p2m.mask_car[3]", 1, 9, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 182, "SNVT_rac_req.addr_dest.p2m.mask_location[0]", 1, 10, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 182, "SNVT_rac_req.addr_dest.p2m.mask_location[1]", 1, 11, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 182, "SNVT_rac_req.addr_dest.p2m.mask_audio[0]", 1, 12, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 182, "SNVT_rac_req.addr_dest.p2m.mask_audio[1]", 1, 13, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 182, "SNVT_rac_req.addr_dest.p2m.mask_audio[2]", 1, 14, 1, 0, 0);
            // raw is 32-bit signed at bytes 0 to 3 and unit is at byte 4. nr_decimals is the 3-bit
            // field at bits 5 to 7 of byte 5.
            AddSNVTItem(SNVT_ITEMS, 136, "SNVT_reg_val.raw", 4, 0, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 136, "SNVT_reg_val.unit", 1, 4, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 136, "SNVT_reg_val.nr_decimals", 7, 5, 1, 3, 5);
            AddSNVTItem(SNVT_ITEMS, 137, "SNVT_reg_val_ts.raw", 4, 0, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 137, "SNVT_reg_val_ts.unit", 1, 4, 1, 0, 0);
            // Byte 5 of number 137 is split three ways: nr_decimals is 3 bits from bit 5, status
            // is 4 bits from bit 1, and reg_state is 1 bit at bit 0. Together they fill all 8
            // bits.
            AddSNVTItem(SNVT_ITEMS, 137, "SNVT_reg_val_ts.nr_decimals", 7, 5, 1, 3, 5);
            AddSNVTItem(SNVT_ITEMS, 137, "SNVT_reg_val_ts.status", 7, 5, 1, 4, 1);
            AddSNVTItem(SNVT_ITEMS, 137, "SNVT_reg_val_ts.reg_state", 7, 5, 1, 1, 0);
            // year is 16-bit signed at bytes 6 and 7. month through second are single bytes at 8
            // to 12.
            AddSNVTItem(SNVT_ITEMS, 137, "SNVT_reg_val_ts.year", 2, 6, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 137, "SNVT_reg_val_ts.month", 1, 8, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 137, "SNVT_reg_val_ts.day", 1, 9, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 137, "SNVT_reg_val_ts.hour", 1, 10, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 137, "SNVT_reg_val_ts.minute", 1, 11, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 137, "SNVT_reg_val_ts.second", 1, 12, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 31, "SNVT_res", 3, 0, 1, -1, 0);
            AddSNVTItem(SNVT_ITEMS, 60, "SNVT_res_f", 6, 0, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 32, "SNVT_res_kilo", 3, 0, 1, -1, 0);
            AddSNVTItem(SNVT_ITEMS, 102, "SNVT_rpm", 3, 0, 1, 0, 0);
            // function is at byte 0 and setting at byte 1, rotation is 16-bit signed at bytes 2 to
            // 3, and cmd_source and error_code are at bytes 4 and 5.
            AddSNVTItem(SNVT_ITEMS, 180, "SNVT_sblnd_state.pos.function", 1, 0, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 180, "SNVT_sblnd_state.pos.setting", 1, 1, 5, -1, 0);
            AddSNVTItem(SNVT_ITEMS, 180, "SNVT_sblnd_state.pos.rotation", 2, 2, 2, -2, 0);
            AddSNVTItem(SNVT_ITEMS, 180, "SNVT_sblnd_state.cmd_source", 1, 4, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 180, "SNVT_sblnd_state.error_code", 1, 5, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 115, "SNVT_scene.function", 1, 0, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 115, "SNVT_scene.scene_number", 1, 1, 1, 0, 0);
            // function, scene_number and setting are at bytes 0 to 2. rotation, fade_time and
            // delay_time are 16-bit at bytes 3, 5 and 7, and scene_priority is at byte 9.
            AddSNVTItem(SNVT_ITEMS, 116, "SNVT_scene_cfg.function", 1, 0, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 116, "SNVT_scene_cfg.scene_number", 1, 1, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 116, "SNVT_scene_cfg.setting", 1, 2, 5, -1, 0);
            AddSNVTItem(SNVT_ITEMS, 116, "SNVT_scene_cfg.rotation", 2, 3, 2, -2, 0);
            AddSNVTItem(SNVT_ITEMS, 116, "SNVT_scene_cfg.fade_time", 3, 5, 1, -1, 0);
            AddSNVTItem(SNVT_ITEMS, 116, "SNVT_scene_cfg.delay_time", 3, 7, 1, -1, 0);
            AddSNVTItem(SNVT_ITEMS, 116, "SNVT_scene_cfg.scene_priority", 1, 9, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 177, "SNVT_sched_val", 1, 0, 1, 0, 0);
            // state is at byte 0 and identity is 16-bit at bytes 1 and 2. Number 179 below uses
            // the same layout.
            AddSNVTItem(SNVT_ITEMS, 178, "SNVT_sec_state.state", 1, 0, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 178, "SNVT_sec_state.identity", 3, 1, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 179, "SNVT_sec_status.status", 1, 0, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 179, "SNVT_sec_status.identity", 3, 1, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 117, "SNVT_setting.function", 1, 0, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 117, "SNVT_setting.setting", 1, 1, 5, -1, 0);
            AddSNVTItem(SNVT_ITEMS, 117, "SNVT_setting.rotation", 2, 2, 2, -2, 0);
            AddSNVTItem(SNVT_ITEMS, 129, "SNVT_smo_obscur", 3, 0, 1, -3, 0);
            AddSNVTItem(SNVT_ITEMS, 33, "SNVT_sound_db", 2, 0, 1, -2, 0);
            AddSNVTItem(SNVT_ITEMS, 61, "SNVT_sound_db_f", 6, 0, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 34, "SNVT_speed", 3, 0, 1, -1, 0);
            AddSNVTItem(SNVT_ITEMS, 62, "SNVT_speed_f", 6, 0, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 35, "SNVT_speed_mil", 3, 0, 1, -3, 0);
            // Number 83 numbers its flags from the top bit: bit0 is bit offset 7 of byte 0 and
            // bit7 is bit offset 0. For flag k of number 83, the byte is k / 8 and the bit offset
            // is 7 - k % 8.
            AddSNVTItem(SNVT_ITEMS, 83, "SNVT_state.bit0", 7, 0, 1, 1, 7);
            AddSNVTItem(SNVT_ITEMS, 83, "SNVT_state.bit1", 7, 0, 1, 1, 6);
            AddSNVTItem(SNVT_ITEMS, 83, "SNVT_state.bit2", 7, 0, 1, 1, 5);
            AddSNVTItem(SNVT_ITEMS, 83, "SNVT_state.bit3", 7, 0, 1, 1, 4);
            AddSNVTItem(SNVT_ITEMS, 83, "SNVT_state.bit4", 7, 0, 1, 1, 3);
            AddSNVTItem(SNVT_ITEMS, 83, "SNVT_state.bit5", 7, 0, 1, 1, 2);
            AddSNVTItem(SNVT_ITEMS, 83, "SNVT_state.bit6", 7, 0, 1, 1, 1);
            AddSNVTItem(SNVT_ITEMS, 83, "SNVT_state.bit7", 7, 0, 1, 1, 0);
            // bit8 starts byte 1 at bit offset 7. This matches the rule k / 8 = 1 and 7 - 8 % 8 =
            // 7.
            AddSNVTItem(SNVT_ITEMS, 83, "SNVT_state.bit8", 7, 1, 1, 1, 7);
            AddSNVTItem(SNVT_ITEMS, 83, "SNVT_state.bit9", 7, 1, 1, 1, 6);
            AddSNVTItem(SNVT_ITEMS, 83, "SNVT_state.bit10", 7, 1, 1, 1, 5);
            AddSNVTItem(SNVT_ITEMS, 83, "SNVT_state.bit11", 7, 1, 1, 1, 4);
            AddSNVTItem(SNVT_ITEMS, 83, "SNVT_state.bit12", 7, 1, 1, 1, 3);
            AddSNVTItem(SNVT_ITEMS, 83, "SNVT_state.bit13", 7, 1, 1, 1, 2);
            AddSNVTItem(SNVT_ITEMS, 83, "SNVT_state.bit14", 7, 1, 1, 1, 1);
            AddSNVTItem(SNVT_ITEMS, 83, "SNVT_state.bit15", 7, 1, 1, 1, 0);
            // Number 165 applies the same rule to 64 flags over bytes 0 to 7. For example, bit45
            // is at byte 45 / 8 = 5 with bit offset 7 - 45 % 8 = 2, as on its line. Flag k is
            // position k.
            AddSNVTItem(SNVT_ITEMS, 165, "SNVT_state_64.bit0", 7, 0, 1, 1, 7);
            AddSNVTItem(SNVT_ITEMS, 165, "SNVT_state_64.bit1", 7, 0, 1, 1, 6);
            AddSNVTItem(SNVT_ITEMS, 165, "SNVT_state_64.bit2", 7, 0, 1, 1, 5);
            AddSNVTItem(SNVT_ITEMS, 165, "SNVT_state_64.bit3", 7, 0, 1, 1, 4);
            AddSNVTItem(SNVT_ITEMS, 165, "SNVT_state_64.bit4", 7, 0, 1, 1, 3);
            AddSNVTItem(SNVT_ITEMS, 165, "SNVT_state_64.bit5", 7, 0, 1, 1, 2);
            AddSNVTItem(SNVT_ITEMS, 165, "SNVT_state_64.bit6", 7, 0, 1, 1, 1);
            AddSNVTItem(SNVT_ITEMS, 165, "SNVT_state_64.bit7", 7, 0, 1, 1, 0);
            AddSNVTItem(SNVT_ITEMS, 165, "SNVT_state_64.bit8", 7, 1, 1, 1, 7);
            AddSNVTItem(SNVT_ITEMS, 165, "SNVT_state_64.bit9", 7, 1, 1, 1, 6);
            AddSNVTItem(SNVT_ITEMS, 165, "SNVT_state_64.bit10", 7, 1, 1, 1, 5);
            AddSNVTItem(SNVT_ITEMS, 165, "SNVT_state_64.bit11", 7, 1, 1, 1, 4);
            AddSNVTItem(SNVT_ITEMS, 165, "SNVT_state_64.bit12", 7, 1, 1, 1, 3);
            AddSNVTItem(SNVT_ITEMS, 165, "SNVT_state_64.bit13", 7, 1, 1, 1, 2);
            AddSNVTItem(SNVT_ITEMS, 165, "SNVT_state_64.bit14", 7, 1, 1, 1, 1);
            AddSNVTItem(SNVT_ITEMS, 165, "SNVT_state_64.bit15", 7, 1, 1, 1, 0);
            AddSNVTItem(SNVT_ITEMS, 165, "SNVT_state_64.bit16", 7, 2, 1, 1, 7);
            AddSNVTItem(SNVT_ITEMS, 165, "SNVT_state_64.bit17", 7, 2, 1, 1, 6);
            AddSNVTItem(SNVT_ITEMS, 165, "SNVT_state_64.bit18", 7, 2, 1, 1, 5);
            AddSNVTItem(SNVT_ITEMS, 165, "SNVT_state_64.bit19", 7, 2, 1, 1, 4);
            AddSNVTItem(SNVT_ITEMS, 165, "SNVT_state_64.bit20", 7, 2, 1, 1, 3);
            AddSNVTItem(SNVT_ITEMS, 165, "SNVT_state_64.bit21", 7, 2, 1, 1, 2);
            AddSNVTItem(SNVT_ITEMS, 165, "SNVT_state_64.bit22", 7, 2, 1, 1, 1);
            AddSNVTItem(SNVT_ITEMS, 165, "SNVT_state_64.bit23", 7, 2, 1, 1, 0);
            AddSNVTItem(SNVT_ITEMS, 165, "SNVT_state_64.bit24", 7, 3, 1, 1, 7);
            AddSNVTItem(SNVT_ITEMS, 165, "SNVT_state_64.bit25", 7, 3, 1, 1, 6);
            AddSNVTItem(SNVT_ITEMS, 165, "SNVT_state_64.bit26", 7, 3, 1, 1, 5);
            AddSNVTItem(SNVT_ITEMS, 165, "SNVT_state_64.bit27", 7, 3, 1, 1, 4);
            AddSNVTItem(SNVT_ITEMS, 165, "SNVT_state_64.bit28", 7, 3, 1, 1, 3);
            AddSNVTItem(SNVT_ITEMS, 165, "SNVT_state_64.bit29", 7, 3, 1, 1, 2);
            AddSNVTItem(SNVT_ITEMS, 165, "SNVT_state_64.bit30", 7, 3, 1, 1, 1);
            AddSNVTItem(SNVT_ITEMS, 165, "SNVT_state_64.bit31", 7, 3, 1, 1, 0);
            AddSNVTItem(SNVT_ITEMS, 165, "SNVT_state_64.bit32", 7, 4, 1, 1, 7);
            AddSNVTItem(SNVT_ITEMS, 165, "SNVT_state_64.bit33", 7, 4, 1, 1, 6);
            AddSNVTItem(SNVT_ITEMS, 165, "SNVT_state_64.bit34", 7, 4, 1, 1, 5);
            AddSNVTItem(SNVT_ITEMS, 165, "SNVT_state_64.bit35", 7, 4, 1, 1, 4);
            AddSNVTItem(SNVT_ITEMS, 165, "SNVT_state_64.bit36", 7, 4, 1, 1, 3);
            AddSNVTItem(SNVT_ITEMS, 165, "SNVT_state_64.bit37", 7, 4, 1, 1, 2);
            AddSNVTItem(SNVT_ITEMS, 165, "SNVT_state_64.bit38", 7, 4, 1, 1, 1);
            AddSNVTItem(SNVT_ITEMS, 165, "SNVT_state_64.bit39", 7, 4, 1, 1, 0);
            AddSNVTItem(SNVT_ITEMS, 165, "SNVT_state_64.bit40", 7, 5, 1, 1, 7);
            AddSNVTItem(SNVT_ITEMS, 165, "SNVT_state_64.bit41", 7, 5, 1, 1, 6);
            AddSNVTItem(SNVT_ITEMS, 165, "SNVT_state_64.bit42", 7, 5, 1, 1, 5);
            AddSNVTItem(SNVT_ITEMS, 165, "SNVT_state_64.bit43", 7, 5, 1, 1, 4);
            AddSNVTItem(SNVT_ITEMS, 165, "SNVT_state_64.bit44", 7, 5, 1, 1, 3);
            AddSNVTItem(SNVT_ITEMS, 165, "SNVT_state_64.bit45", 7, 5, 1, 1, 2);
            AddSNVTItem(SNVT_ITEMS, 165, "SNVT_state_64.bit46", 7, 5, 1, 1, 1);
            AddSNVTItem(SNVT_ITEMS, 165, "SNVT_state_64.bit47", 7, 5, 1, 1, 0);
            AddSNVTItem(SNVT_ITEMS, 165, "SNVT_state_64.bit48", 7, 6, 1, 1, 7);
            AddSNVTItem(SNVT_ITEMS, 165, "SNVT_state_64.bit49", 7, 6, 1, 1, 6);
            AddSNVTItem(SNVT_ITEMS, 165, "SNVT_state_64.bit50", 7, 6, 1, 1, 5);
            AddSNVTItem(SNVT_ITEMS, 165, "SNVT_state_64.bit51", 7, 6, 1, 1, 4);
            AddSNVTItem(SNVT_ITEMS, 165, "SNVT_state_64.bit52", 7, 6, 1, 1, 3);
            AddSNVTItem(SNVT_ITEMS, 165, "SNVT_state_64.bit53", 7, 6, 1, 1, 2);
            AddSNVTItem(SNVT_ITEMS, 165, "SNVT_state_64.bit54", 7, 6, 1, 1, 1);
            AddSNVTItem(SNVT_ITEMS, 165, "SNVT_state_64.bit55", 7, 6, 1, 1, 0);
            AddSNVTItem(SNVT_ITEMS, 165, "SNVT_state_64.bit56", 7, 7, 1, 1, 7);
            AddSNVTItem(SNVT_ITEMS, 165, "SNVT_state_64.bit57", 7, 7, 1, 1, 6);
            AddSNVTItem(SNVT_ITEMS, 165, "SNVT_state_64.bit58", 7, 7, 1, 1, 5);
            AddSNVTItem(SNVT_ITEMS, 165, "SNVT_state_64.bit59", 7, 7, 1, 1, 4);
            AddSNVTItem(SNVT_ITEMS, 165, "SNVT_state_64.bit60", 7, 7, 1, 1, 3);
            AddSNVTItem(SNVT_ITEMS, 165, "SNVT_state_64.bit61", 7, 7, 1, 1, 2);
            AddSNVTItem(SNVT_ITEMS, 165, "SNVT_state_64.bit62", 7, 7, 1, 1, 1);
            AddSNVTItem(SNVT_ITEMS, 165, "SNVT_state_64.bit63", 7, 7, 1, 1, 0);
            // Number 36 is 31 single-byte characters at bytes 0 to 30. Character k is at byte k
            // and position k.
            AddSNVTItem(SNVT_ITEMS, 36, "SNVT_str_asc.ascii[0]", 1, 0, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 36, "SNVT_str_asc.ascii[1]", 1, 1, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 36, "SNVT_str_asc.ascii[2]", 1, 2, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 36, "SNVT_str_asc.ascii[3]", 1, 3, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 36, "SNVT_str_asc.ascii[4]", 1, 4, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 36, "SNVT_str_asc.ascii[5]", 1, 5, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 36, "SNVT_str_asc.ascii[6]", 1, 6, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 36, "SNVT_str_asc.ascii[7]", 1, 7, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 36, "SNVT_str_asc.ascii[8]", 1, 8, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 36, "SNVT_str_asc.ascii[9]", 1, 9, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 36, "SNVT_str_asc.ascii[10]", 1, 10, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 36, "SNVT_str_asc.ascii[11]", 1, 11, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 36, "SNVT_str_asc.ascii[12]", 1, 12, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 36, "SNVT_str_asc.ascii[13]", 1, 13, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 36, "SNVT_str_asc.ascii[14]", 1, 14, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 36, "SNVT_str_asc.ascii[15]", 1, 15, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 36, "SNVT_str_asc.ascii[16]", 1, 16, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 36, "SNVT_str_asc.ascii[17]", 1, 17, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 36, "SNVT_str_asc.ascii[18]", 1, 18, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 36, "SNVT_str_asc.ascii[19]", 1, 19, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 36, "SNVT_str_asc.ascii[20]", 1, 20, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 36, "SNVT_str_asc.ascii[21]", 1, 21, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 36, "SNVT_str_asc.ascii[22]", 1, 22, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 36, "SNVT_str_asc.ascii[23]", 1, 23, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 36, "SNVT_str_asc.ascii[24]", 1, 24, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 36, "SNVT_str_asc.ascii[25]", 1, 25, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 36, "SNVT_str_asc.ascii[26]", 1, 26, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 36, "SNVT_str_asc.ascii[27]", 1, 27, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 36, "SNVT_str_asc.ascii[28]", 1, 28, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 36, "SNVT_str_asc.ascii[29]", 1, 29, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 36, "SNVT_str_asc.ascii[30]", 1, 30, 1, 0, 0);
            // char_set is at byte 0. The 15 wide characters are 16-bit at odd offsets:
            // wide_char[k] is at byte 1 + 2k, so wide_char[14] is at byte 29 and ends at byte 30.
            AddSNVTItem(SNVT_ITEMS, 37, "SNVT_str_int.char_set", 1, 0, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 37, "SNVT_str_int.wide_char[0]", 3, 1, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 37, "SNVT_str_int.wide_char[1]", 3, 3, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 37, "SNVT_str_int.wide_char[2]", 3, 5, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 37, "SNVT_str_int.wide_char[3]", 3, 7, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 37, "SNVT_str_int.wide_char[4]", 3, 9, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 37, "SNVT_str_int.wide_char[5]", 3, 11, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 37, "SNVT_str_int.wide_char[6]", 3, 13, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 37, "SNVT_str_int.wide_char[7]", 3, 15, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 37, "SNVT_str_int.wide_char[8]", 3, 17, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 37, "SNVT_str_int.wide_char[9]", 3, 19, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 37, "SNVT_str_int.wide_char[10]", 3, 21, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 37, "SNVT_str_int.wide_char[11]", 3, 23, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 37, "SNVT_str_int.wide_char[12]", 3, 25, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 37, "SNVT_str_int.wide_char[13]", 3, 27, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 37, "SNVT_str_int.wide_char[14]", 3, 29, 1, 0, 0);
            // value is at byte 0 and state, code 0, is at byte 1. raw, a 16-bit field at byte 0,
            // covers both bytes, and so do the filtered entries after it.
            AddSNVTItem(SNVT_ITEMS, 95, "SNVT_switch.value", 1, 0, 5, -1, 0);
            AddSNVTItem(SNVT_ITEMS, 95, "SNVT_switch.state", 0, 1, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 95, "SNVT_switch.raw", 3, 0, 1, 0, 0);
            // These filtered entries sit after value, state and raw, so they take item positions 3
            // to 6 of number 95.
            AddSNVTItem(SNVT_ITEMS, 95, "SNVT_switch[filter_0_1]", 3, 0, 1, 0, 0, -1, -1, 1);
            AddSNVTItem(SNVT_ITEMS, 95, "SNVT_switch[filter_0_3]", 3, 0, 1, 0, 0, -1, -1, 2);
            AddSNVTItem(SNVT_ITEMS, 95, "SNVT_switch[filter_0_100]", 3, 0, 1, 0, 0, -1, -1, 3);
            // This is the last filtered entry of number 95, at position 6.
            // ConvertSNVTValueToString(95, 6, ...) therefore returns "95:
            // SNVT_switch[filter_0_1-50_100]".
            AddSNVTItem(SNVT_ITEMS, 95, "SNVT_switch[filter_0_1-50_100]", 3, 0, 1, 0, 0, -1, -1, 4);
            // state is at byte 0. All setting entries start at byte 1 as alternative readings of
            // that field, and scene_number is at byte 2.
            AddSNVTItem(SNVT_ITEMS, 189, "SNVT_switch_2.state", 1, 0, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 189, "SNVT_switch_2.setting.value", 1, 1, 5, -1, 0);
            AddSNVTItem(SNVT_ITEMS, 189, "SNVT_switch_2.setting.change", 1, 1, 5, -1, 0);
            AddSNVTItem(SNVT_ITEMS, 189, "SNVT_switch_2.setting.delay", 1, 1, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 189, "SNVT_switch_2.setting.group_number", 1, 1, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 189, "SNVT_switch_2.setting.multiplier", 1, 1, 1, -2, 0);
            AddSNVTItem(SNVT_ITEMS, 189, "SNVT_switch_2.setting.angle", 0, 1, 2, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 189, "SNVT_switch_2.setting.fan_level", 0, 1, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 189, "SNVT_switch_2.scene_number", 1, 2, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 38, "SNVT_telcom", 1, 0, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 39, "SNVT_temp", 3, 0, 1, -1, -2740);
            AddSNVTItem(SNVT_ITEMS, 147, "SNVT_temp_diff_p", 2, 0, 1, -2, 0);
            AddSNVTItem(SNVT_ITEMS, 63, "SNVT_temp_f", 6, 0, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 105, "SNVT_temp_p", 2, 0, 1, -2, 0);
            AddSNVTItem(SNVT_ITEMS, 131, "SNVT_temp_ror", 2, 0, 5, -1, 0);
            // Six 16-bit signed setpoints take bytes 0 to 11, each two bytes after the one before
            // it, at positions 0 to 5.
            AddSNVTItem(SNVT_ITEMS, 106, "SNVT_temp_setpt.occupied_cool", 2, 0, 1, -2, 0);
            AddSNVTItem(SNVT_ITEMS, 106, "SNVT_temp_setpt.standby_cool", 2, 2, 1, -2, 0);
            AddSNVTItem(SNVT_ITEMS, 106, "SNVT_temp_setpt.unoccupied_cool", 2, 4, 1, -2, 0);
            AddSNVTItem(SNVT_ITEMS, 106, "SNVT_temp_setpt.occupied_heat", 2, 6, 1, -2, 0);
            AddSNVTItem(SNVT_ITEMS, 106, "SNVT_temp_setpt.standby_heat", 2, 8, 1, -2, 0);
            AddSNVTItem(SNVT_ITEMS, 106, "SNVT_temp_setpt.unoccupied_heat", 2, 10, 1, -2, 0);
            AddSNVTItem(SNVT_ITEMS, 119, "SNVT_therm_mode", 1, 0, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 64, "SNVT_time_f", 6, 0, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 124, "SNVT_time_hour", 3, 0, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 123, "SNVT_time_min", 3, 0, 1, 0, 0);
            // hours, minutes and seconds are single bytes at 0 to 2. milliseconds is at byte 3
            // with b = 1.
            AddSNVTItem(SNVT_ITEMS, 40, "SNVT_time_passed.hours", 1, 0, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 40, "SNVT_time_passed.minutes", 1, 1, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 40, "SNVT_time_passed.seconds", 1, 2, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 40, "SNVT_time_passed.milliseconds", 1, 3, 1, 1, 0);
            AddSNVTItem(SNVT_ITEMS, 107, "SNVT_time_sec", 3, 0, 1, -1, 0);
            // year is 16-bit signed at bytes 0 and 1, and month to second are single bytes at 2 to
            // 6.
            AddSNVTItem(SNVT_ITEMS, 84, "SNVT_time_stamp.year", 2, 0, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 84, "SNVT_time_stamp.month", 1, 2, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 84, "SNVT_time_stamp.day", 1, 3, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 84, "SNVT_time_stamp.hour", 1, 4, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 84, "SNVT_time_stamp.minute", 1, 5, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 84, "SNVT_time_stamp.second", 1, 6, 1, 0, 0);
            // second is 32-bit unsigned at bytes 0 to 3, and hundreths is the single byte at 4.
            AddSNVTItem(SNVT_ITEMS, 192, "SNVT_time_stamp_p.second", 5, 0, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 192, "SNVT_time_stamp_p.hundreths", 1, 4, 1, -2, 0);
            // second_time_offset is 32-bit signed at bytes 0 to 3. type_of_description is at byte
            // 4 and the start time is at bytes 5 to 7. The G, J and M views of the start date
            // share bytes 8 and 9.
            AddSNVTItem(SNVT_ITEMS, 134, "SNVT_time_zone.second_time_offset", 4, 0, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 134, "SNVT_time_zone.type_of_description", 1, 4, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 134, "SNVT_time_zone.hour_of_start_DST", 1, 5, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 134, "SNVT_time_zone.minute_of_start_DST", 1, 6, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 134, "SNVT_time_zone.second_of_start_DST", 1, 7, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 134, "SNVT_time_zone.start_DST.G_day_of_start_DST", 3, 8, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 134, "SNVT_time_zone.start_DST.J_day_of_start_DST", 3, 8, 1, 0, 0);
            // In the M view, month is (7, 8, 1, 4, 3), 4 bits from bit 3 (bits 3 to 6), and week
            // is 3 bits from bit 0. dateday is the following byte, 9.
            AddSNVTItem(SNVT_ITEMS, 134, "SNVT_time_zone.start_DST.M_start_DST.month_of_start_DST", 7, 8, 1, 4, 3);
            AddSNVTItem(SNVT_ITEMS, 134, "SNVT_time_zone.start_DST.M_start_DST.week_of_start_DST", 7, 8, 1, 3, 0);
            AddSNVTItem(SNVT_ITEMS, 134, "SNVT_time_zone.start_DST.M_start_DST.dateday_of_start_DST", 1, 9, 1, 0, 0);
            // The end time takes bytes 10 to 12, and its date views share bytes 13 and 14 with the
            // same layout as the start date.
            AddSNVTItem(SNVT_ITEMS, 134, "SNVT_time_zone.hour_of_end_DST", 1, 10, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 134, "SNVT_time_zone.minute_of_end_DST", 1, 11, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 134, "SNVT_time_zone.second_of_end_DST", 1, 12, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 134, "SNVT_time_zone.end_DST.G_day_of_end_DST", 3, 13, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 134, "SNVT_time_zone.end_DST.J_day_of_end_DST", 3, 13, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 134, "SNVT_time_zone.end_DST.M_end_DST.month_of_end_DST", 7, 13, 1, 4, 3);
            AddSNVTItem(SNVT_ITEMS, 134, "SNVT_time_zone.end_DST.M_end_DST.week_of_end_DST", 7, 13, 1, 3, 0);
            AddSNVTItem(SNVT_ITEMS, 134, "SNVT_time_zone.end_DST.M_end_DST.dateday_of_end_DST", 1, 14, 1, 0, 0);
            // current_state and next_state are at bytes 0 and 1, and time_to_next_state is 16-bit
            // at bytes 2 and 3.
            AddSNVTItem(SNVT_ITEMS, 128, "SNVT_tod_event.current_state", 1, 0, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 128, "SNVT_tod_event.next_state", 1, 1, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 128, "SNVT_tod_event.time_to_next_state", 3, 2, 1, 0, 0);
            // Seven float points take 4 bytes each: point[k] starts at byte 4k, from 0 to 24, so
            // they cover bytes 0 to 27.
            AddSNVTItem(SNVT_ITEMS, 96, "SNVT_trans_table.point[0]", 6, 0, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 96, "SNVT_trans_table.point[1]", 6, 4, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 96, "SNVT_trans_table.point[2]", 6, 8, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 96, "SNVT_trans_table.point[3]", 6, 12, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 96, "SNVT_trans_table.point[4]", 6, 16, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 96, "SNVT_trans_table.point[5]", 6, 20, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 96, "SNVT_trans_table.point[6]", 6, 24, 1, 0, 0);
            // The 2-bit interpolation fields fill byte 28 at bit offsets 6, 4, 2 and 0. They
            // continue into byte 29 at offsets 6, 4 and 2.
            AddSNVTItem(SNVT_ITEMS, 96, "SNVT_trans_table.interp_pts_0_to_1", 7, 28, 1, 2, 6);
            AddSNVTItem(SNVT_ITEMS, 96, "SNVT_trans_table.interp_pts_1_to_2", 7, 28, 1, 2, 4);
            AddSNVTItem(SNVT_ITEMS, 96, "SNVT_trans_table.interp_pts_2_to_3", 7, 28, 1, 2, 2);
            AddSNVTItem(SNVT_ITEMS, 96, "SNVT_trans_table.interp_pts_3_to_4", 7, 28, 1, 2, 0);
            AddSNVTItem(SNVT_ITEMS, 96, "SNVT_trans_table.interp_pts_4_to_5", 7, 29, 1, 2, 6);
            AddSNVTItem(SNVT_ITEMS, 96, "SNVT_trans_table.interp_pts_5_to_6", 7, 29, 1, 2, 4);
            AddSNVTItem(SNVT_ITEMS, 96, "SNVT_trans_table.interp_pts_6_to_0", 7, 29, 1, 2, 2);
            AddSNVTItem(SNVT_ITEMS, 143, "SNVT_turbidity", 3, 0, 1, -3, 0);
            AddSNVTItem(SNVT_ITEMS, 144, "SNVT_turbidity_f", 6, 0, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 163, "SNVT_valve_mode", 1, 0, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 41, "SNVT_vol", 3, 0, 1, -1, 0);
            AddSNVTItem(SNVT_ITEMS, 65, "SNVT_vol_f", 6, 0, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 42, "SNVT_vol_kilo", 3, 0, 1, -1, 0);
            AddSNVTItem(SNVT_ITEMS, 43, "SNVT_vol_mil", 3, 0, 1, -1, 0);
            AddSNVTItem(SNVT_ITEMS, 44, "SNVT_volt", 2, 0, 1, -1, 0);
            AddSNVTItem(SNVT_ITEMS, 138, "SNVT_volt_ac", 3, 0, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 45, "SNVT_volt_dbmv", 2, 0, 1, -2, 0);
            AddSNVTItem(SNVT_ITEMS, 66, "SNVT_volt_f", 6, 0, 1, 0, 0);
            AddSNVTItem(SNVT_ITEMS, 46, "SNVT_volt_kilo", 2, 0, 1, -1, 0);
            AddSNVTItem(SNVT_ITEMS, 47, "SNVT_volt_mil", 2, 0, 1, -1, 0);
            // zero is 16-bit signed at bytes 0 and 1, and span is 16-bit unsigned at bytes 2 and
            // 3.
            AddSNVTItem(SNVT_ITEMS, 85, "SNVT_zerospan.zero", 2, 0, 5, -3, 0);
            AddSNVTItem(SNVT_ITEMS, 85, "SNVT_zerospan.span", 3, 2, 5, -4, 0);

            // Each call builds a new list, so lists from separate calls share no objects. Item
            // positions are only stable while these lines keep their order.
            return SNVT_ITEMS;
        }

        /// <summary>
        /// Returns the Snvt item from the SNVT Index number and from the SNVT list
        /// </summary>
        /// <param name="snvtNumber"></param>
        /// <param name="snvtItem"></param>
        /// <param name="_snvtCollection"></param>
        /// <returns>Snvt_Item</returns>
        internal static Snvt_Item GetSNVTFromSNVTIndex(int snvtNumber, int snvtItem, List<Lon_Snvt> _snvtCollection, List<Snvt_Item> _unvtCollection)
        {
            // Number 0 selects the user-defined list, and snvtItem indexes that list directly.
            if (snvtNumber == 0)
            {
                // An snvtItem below 0 or past the end of the user list throws
                // ArgumentOutOfRangeException. This method does not catch it.
                return _unvtCollection[snvtItem];
            }
            else
            {
                // FindIndex returns -1 for an unknown number, and the indexer then throws
                // ArgumentOutOfRangeException. An item index past the end of its group also
                // throws. The only handling is in callers such as GetSNVTDataTypeFromObject.
                int index = _snvtCollection.FindIndex(x => x.number == snvtNumber);
                // For example, (39, 0) finds the group with number 39 and returns the item named
                // "SNVT_temp", and (95, 3) returns "SNVT_switch[filter_0_1]". AddSNVTItem never
                // makes two groups with the same number, so FindIndex finds the only match.
                return _snvtCollection[index].snvt_items[snvtItem];
            }
        }

        /// <summary>
        /// Converts an SNVT value to a string
        /// </summary>
        /// <param name="snvtIndex"></param>
        /// <param name="snvtItem"></param>
        /// <param name="_snvtCollection"></param>
        /// <returns></returns>
        internal static string ConvertSNVTValueToString(int snvtIndex, int snvtItem, List<Lon_Snvt> _snvtCollection, List<Snvt_Item> _unvtCollection)
        {
            // Any failed lookup is logged and shown as "-", the same text used for "no type". An
            // unknown number therefore displays like an unassigned one.
            try
            {
                // The -1 test runs before any lookup, so "no type" never touches either list.
                if (snvtIndex == -1)
                {
                    return "-";
                }
                else if (snvtIndex == 0)
                {
                    // The "number: name" text must match the entries built in
                    // AddAllSNVTItemsToCombo. It is also what GetSNVTIndexFromString and
                    // GetSNVTItemFromString split on the first ':' to parse back.
                    return "0: " + _unvtCollection[snvtItem].name;
                }
                else
                {
                    // For an unknown number, index is -1 and the next line throws. The catch then
                    // returns "-".
                    int index = _snvtCollection.FindIndex(x => x.number == snvtIndex);
                    // An example result is "39: SNVT_temp". The number comes from the table group,
                    // not from the argument, though the two are equal once found.
                    return _snvtCollection[index].number.ToString() + ": " + _snvtCollection[index].snvt_items[snvtItem].name;
                }
            }
            catch (Exception e)
            {
                // The exception is logged and then the method returns "-", so the caller cannot
                // tell a failed lookup from "no type".
                JalvirixLog.WriteError(e);
                return "-";
            }
        }

        /// <summary>
        /// Adds a new SNVT item to an existing SNVT table based on SNVT index number
        /// </summary>
        /// <param name="snvtTable"></param>
        /// <param name="snvt_index"></param>
        /// <param name="itemName"></param>
        /// <param name="dataType"></param>
        /// <param name="offset"></param>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <param name="c"></param>
        /// <param name="filter"></param>
        private static void AddSNVTItem(List<Lon_Snvt> snvtTable, int snvt_index, string itemName, int dataType, int offset, int a, int b, int c, int bitLength = -1, int bitOffset = -1, int filter = 0)
        {
            // Each call creates a new item, so no item object is shared between groups or between
            // lines.
            Snvt_Item item = new Snvt_Item();
            // The name is the full dotted text. It is shown in the pick list and matched exactly
            // by GetSNVTItemFromString.
            item.name = itemName;
            // The dataType code is cast straight to Snvt_DataType. Codes 0 to 7 follow the same
            // numbering as the type pick list: 8-bit signed, 8-bit unsigned, 16-bit signed, 16-bit
            // unsigned, 32-bit signed, 32-bit unsigned, 32-bit float, bit field.
            item.type = (Snvt_DataType)dataType;
            // offset is a byte offset within the value. Bit fields add their bit offset inside
            // that byte.
            item.offset = offset;
            // a, b and c are copied unchanged for every data type. They are also what fills
            // bitLength and bitOffset for bit fields below.
            item.a = a;
            item.b = b;
            item.c = c;
            // A non-zero filter marks an alternative view of the same type and offset. An example
            // is "SNVT_switch[filter_0_1]", which shares number 95 and offset 0 with
            // "SNVT_switch.raw" and differs only by filter value and name.
            item.filter = filter;
            // For bit fields added without explicit bit values, b is taken as the bit length and c
            // as the bit offset within the byte at offset. For example, (7, 0, 1, 4, 4) gives a
            // 4-bit field starting at bit 4 of byte 0. For other data types bitLength and
            // bitOffset are left unset here.
            if (item.type == Snvt_DataType.BITFIELDS
                && bitLength == -1)
            {
                item.bitLength = b;
            }
            if (item.type == Snvt_DataType.BITFIELDS
                && bitOffset == -1)
            {
                item.bitOffset = c;
            }

            // Items are grouped by network variable type number. A new item is appended to the
            // group that already has its number, even when the calls for that number are not next
            // to each other. The item's position inside its group is the snvtItem index that
            // objects store. Inserting, removing or reordering table lines for a number therefore
            // shifts the stored indexes of every later item in that group.
            for (int i = 0; i < snvtTable.Count; i++)
            {
                // This is a linear scan of the groups, so each added item costs one pass over the
                // groups that exist so far.
                if (snvtTable[i].number == snvt_index)
                {
                    snvtTable[i].snvt_items.Add(item);
                    // The item is added to the first group with a matching number. Returning here
                    // keeps the creation code below from running.
                    return;
                }
            }

            // The number is not in the table yet, so a group is created at the end and the item
            // goes into it. Groups are therefore listed in the order their numbers first appear,
            // and that order is the order of the grid pick list.
            CreateSNVT(snvtTable, snvt_index);
            // CreateSNVT has just appended the new group at the end, so Last() returns that group.
            snvtTable.Last().snvt_items.Add(item);
        }

        /// <summary>
        /// Creates an SNVT object and adds it to the SNVT table
        /// </summary>
        /// <param name="snvtTable"></param>
        /// <param name="snvt_index"></param>
        /// <param name="name"></param>
        private static void CreateSNVT(List<Lon_Snvt> snvtTable, int snvt_index, string name = "")
        {
            // AddSNVTItem passes no name, so every group in the table has an empty name. All
            // display text comes from the item names.
            Lon_Snvt snvt = new Lon_Snvt();
            snvt.number = snvt_index;
            // Only number 0 is flagged as custom. Number 0 is also the value the lookups use to
            // send an entry to the user-defined list instead of this table.
            snvt.isCustom = (snvt_index == 0) ? (true) : (false);
            // The default name is "", so the group name stays empty unless a caller passes a name.
            snvt.name = name;
            // Each group starts with an empty item list. Positions in it are assigned by the order
            // of Add calls.
            snvt.snvt_items = new List<Snvt_Item>();

            snvtTable.Add(snvt);
        }

        /// <summary>
        /// Constructs a LON External ID from the related object and its index
        /// </summary>
        /// <param name="relatedLONObject"></param>
        /// <param name="index"></param>
        /// <returns>External ID</returns>
        public static int ConstructLONExternalID(LonObject relatedLONObject, int index)
        {
            // externalID is set on both branches below, so the 0 here is never returned.
            int externalID = 0;
            // The isVirtual flag alone decides which numbering is used. The index argument is
            // ignored for virtual objects.
            if (!relatedLONObject.isVirtual)
            {
                // A real object's external ID is just its index, so it is expected to stay below
                // 0x8000 to avoid colliding with virtual IDs.
                externalID = index; // A real network object
            }
            else // a virtual object uses the device index
            {
                // Virtual objects are offset by 0x8000 and keyed by device index. For example,
                // device index 3 gives 0x8003, which is 32771.
                externalID = 0x8000 + relatedLONObject.deviceIndex;
            }

            return externalID;
        }

        /// <summary>
        /// Returns "regID=value;", for example "12=3.5;", only when the object's type resolves. It
        /// returns an empty string when the type is NOT_DEFINED or an exception occurs, so callers
        /// can concatenate the result without checking it.
        /// </summary>
        public static string CreateSignalViewerLineNoPrefix(LonObject lonObject, string regID, string valueString, List<Lon_Snvt> SNVTItems, List<Snvt_Item> unvtList)
        {
            // result starts empty, so both the NOT_DEFINED path and the catch return "".
            string result = "";

            try
            {
                // The data type is used only as a yes/no test. valueString is written exactly as
                // passed, with no formatting by type.
                if (GetSNVTDataTypeFromObject(lonObject, SNVTItems, unvtList) != Snvt_DataType.NOT_DEFINED)
                {
                    result = regID + "=" + valueString + ";";
                }
                return result;
            }
            catch (Exception ex)
            {
                // result is part of the logged text, so the log shows whatever had been built
                // before the failure.
                JalvirixLog.WriteError("Unable to Create the Signal Viewer line. Line: " + result + ". Error: " + ex.Message, 0);
                return "";
            }
        }

        /// <summary>
        /// This resolves the number and item position stored on an object to the data type of that
        /// item.
        /// </summary>
        public static Snvt_DataType GetSNVTDataTypeFromObject(LonObject obj, List<Lon_Snvt> snvtList, List<Snvt_Item> unvtList)
        {
            try
            {
                // Unknown numbers and out-of-range item indexes throw inside the lookup. They are
                // logged here and reported as NOT_DEFINED rather than passed on.
                return GetSNVTFromSNVTIndex(obj.snvtNumber, obj.snvtItem, snvtList, unvtList).type;
            }
            catch (Exception e)
            {
                // A lookup failure is logged each time it happens. Callers like
                // CreateSignalViewerLineNoPrefix then see NOT_DEFINED and write nothing.
                JalvirixLog.WriteError(e);
                return Snvt_DataType.NOT_DEFINED;
            }
        }

        public static LonDevice CreateDefaultDevice(int devicesCount)
        {
            LonDevice dev = new LonDevice();
            // The index and the name both come from the current device count. With three devices,
            // the new one gets index 3 and the name "Device 3".
            dev.index = devicesCount;
            dev.name = "Device " + devicesCount.ToString();
            // New devices start disabled, with an all-0xFF neuron ID, subnet 1 and node 1. They
            // must be configured before they can be told apart on the network.
            dev.enabled = false;
            dev.neuronID = new byte[] { 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF }; // 255,255,255,255,255,255
            dev.subnet = 1;
            dev.node = 1;
            // -1 is the value meaning "no index", as the comment says. Code reading idxCommError
            // has to test for it before using it as an index.
            dev.idxCommError = -1; // -1 = no index
            return dev;
        }

        /// <summary>
        /// No table is consulted here. Any number other than -1, including 0, is printed as plain
        /// digits.
        /// </summary>
        public static string GetSNVTIndexString(int snvtNumber)
        {
            // -1 is the "no type" number and displays as "-", which matches the other converters
            // here.
            if (snvtNumber == -1)
            {
                return "-";
            }
            else
            {
                return snvtNumber.ToString();
            }
        }

        internal static string GetAddressString( LonObject lonObject )
        {
            // Fixed objects show "-" instead of an address.
            if (lonObject.isFixed)
            {
                return "-";
            }
            else
            {
                // The address text comes from the address's own ToString.
                return lonObject.address.ToString();
            }
        }

        internal static int GetSNVTIndexFromString( string snvtName, List<Lon_Snvt> _snvtCollection, List<Snvt_Item> _unvtCollection )
        {
            // "-" maps back to -1, mirroring ConvertSNVTValueToString. Any other text must start
            // with a number before ':'. There is no catch here, so bad text throws FormatException
            // or OverflowException to the caller.
            if ( snvtName == "-")
            {
                // The comparison is exact, so " -" with a space does not match and falls through
                // to the parse.
                return -1;
            }
            else
            {
                // For example, "39: SNVT_temp" splits into "39" and " SNVT_temp", and 39 is
                // returned. Text without ':' is parsed as a whole, and a null string throws
                // NullReferenceException from Split.
                return Convert.ToInt32( snvtName.Split(':')[0] );
            }
        }

        internal static int GetSNVTItemFromString(string snvtName, int snvtIndex, List<Lon_Snvt> _snvtCollection, List<Snvt_Item> _unvtCollection)
        {
            // A -1 index means no type, so no item is looked up.
            if (snvtIndex == -1)
            {
                // -1 is returned before any string work, so snvtName is not read in this case.
                return -1;
            }

            // Everything after the first ':' is the item name. If there is no ':', i is -1 and the
            // whole string is used. TrimStart removes the space written after the colon.
            int i = snvtName.IndexOf(':');
            // For "95: SNVT_switch[filter_0_1]", i is 2 and the substring from 3 is "
            // SNVT_switch[filter_0_1]". TrimStart turns it into the name, which is found at
            // position 3 of number 95.
            string itemName = snvtName.Substring(i+1, snvtName.Length - i - 1);
            itemName = itemName.TrimStart();
            if (snvtIndex != 0)
            {
                // A number missing from the table makes snvtPos -1, and the indexer then throws.
                // An item name that is not found returns -1.
                int snvtPos = _snvtCollection.FindIndex(x => x.number == snvtIndex);
                // The match is exact and case-sensitive, and the first item with that name is
                // returned. Names that differ only in case or trailing spaces do not match.
                int snvtItem = _snvtCollection[snvtPos].snvt_items.FindIndex(x => x.name == itemName);
                return snvtItem;
            }
            else
            {
                // Number 0 looks the name up in the user-defined list. The result is -1 when the
                // name is not found.
                i = _unvtCollection.FindIndex(x => x.name == itemName);
                // The position is in the user list's own order, which GetSNVTFromSNVTIndex uses
                // directly as an index.
                return i;
            }
        }

        /// <summary>
        /// Get the SNVT index from a string
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        public static short GetIndexFromString(string s)
        {
            try
            {
                if (s == "-")
                {
                    // Unlike GetSNVTIndexFromString, this method catches all parse errors and
                    // returns a short instead of an int.
                    return -1;
                }
                else
                {
                    // Convert.ToInt16 limits the number to -32768 to 32767. Larger values, or
                    // non-numeric text before ':', are caught below and return -1, the same as
                    // "-".
                    return Convert.ToInt16(s.Split(':')[0]);
                }
            }
            catch (Exception ex)
            {
                // The message is logged at level 0 and the call falls back to -1.
                JalvirixLog.WriteError("Unable to GetIndexFromString: " + ex.Message, 0);
                return -1;
            }
        }

        /// <summary>
        /// Populates a "Datagridview" "Datagridviewcombobox" cell with "Read" "Write" "ReadWrite" modes
        /// </summary>
        /// <param name="cellCombo"></param>
        /// <returns></returns>
        internal static DataGridViewComboBoxCell PopulateRWComboBox(DataGridViewComboBoxCell cellCombo)
        {
            // The leading digits match the LonReadWriteMode values that ParseRWModeString writes,
            // so a stored mode selects the same entry. This method appends without clearing, so it
            // expects an empty cell.
            cellCombo.Items.Add("0: Read");
            // Entry positions 0, 1 and 2 line up with the leading digits, so index and code are
            // the same.
            cellCombo.Items.Add("1: Write");
            cellCombo.Items.Add("2: Read/Write");
            // The same cell is returned after it is filled, so calls can be chained.
            return cellCombo;
        }

        /// <summary>
        /// Adds the type of data to the combobox control collection
        /// </summary>
        /// <param name="cellCombo"></param>
        /// <returns></returns>
        internal static ComboBoxEx PopulateTypesComboBox(ComboBoxEx cellCombo)
        {
            // The list is cleared first, so repeated calls do not duplicate entries. The leading
            // digit is the data type code used in the table.
            cellCombo.Items.Clear();
            // Entry k has code k, so the list index of an entry equals the data type code that
            // AddSNVTItem casts to Snvt_DataType.
            cellCombo.Items.Add("0: 8bit sig");
            cellCombo.Items.Add("1: 8bit unsig");
            cellCombo.Items.Add("2: 16bit sig");
            cellCombo.Items.Add("3: 16bit unsig");
            cellCombo.Items.Add("4: 32bit sig");
            cellCombo.Items.Add("5: 32bit unsig");
            cellCombo.Items.Add("6: 32bit float");
            // Code 7 is the only code for which AddSNVTItem fills bitLength and bitOffset.
            cellCombo.Items.Add("7: bit field");
            return cellCombo;
        }

        internal static DataGridViewComboBoxCell AddAllSNVTItemsToCombo(DataGridViewComboBoxCell cellCombo, List<Lon_Snvt> _snvtCollection, List<Snvt_Item> _unvtCollection)
        {
            // Order of entries: "-" for no type, then user-defined items as "0: name", then the
            // table grouped by number. This method appends without clearing, so it expects an
            // empty cell.
            cellCombo.Items.Add("-");
            // The user-defined items are written in list order, so entry "0: name" matches what
            // ConvertSNVTValueToString builds for number 0.
            foreach (Snvt_Item item in _unvtCollection)
            {
                // Two user items with the same name give identical entries. GetSNVTItemFromString
                // then resolves both to the first one.
                cellCombo.Items.Add("0: " + item.name);
            }
            // Groups appear in table order, which is the order in which their numbers first appear
            // in PopulateSNVTTable.
            foreach (Lon_Snvt snvt in _snvtCollection)
            {
                foreach (Snvt_Item item in snvt.snvt_items)
                {
                    // This text matches the output of ConvertSNVTValueToString, for example "39:
                    // SNVT_temp", so the value stored in a cell selects the same entry.
                    cellCombo.Items.Add(snvt.number.ToString() + ": " + item.name);
                }
            }
            // The cell is returned for chaining. It now holds one "-", all user items and every
            // table item.
            return cellCombo;
        }

        /// <summary>
        /// Parses a R/W mode string
        /// </summary>
        /// <param name="rwMode"></param>
        /// <returns>a string desrcription</returns>
        internal static string ParseRWModeString(LonReadWriteMode rwMode)
        {
            // An example result is "2: Read/Write". A mode outside the three known values yields
            // only "n: " because the text lookup returns null.
            return ((int)rwMode).ToString() + ": " + GetStringFromRWMode(rwMode);
        }

        /// <summary>
        /// Gets the text description of an RW mode
        /// </summary>
        /// <param name="rwMode"></param>
        /// <returns></returns>
        private static string GetStringFromRWMode(LonReadWriteMode rwMode)
        {
            // Each case returns directly, so no break statements are needed.
            switch (rwMode)
            {
                case LonReadWriteMode.READ:
                    // ParseRWModeString puts the numeric value in front, giving "0: Read" to match
                    // PopulateRWComboBox.
                    return "Read";
                case LonReadWriteMode.WRITE:
                    return "Write";
                case LonReadWriteMode.READWRITE:
                    return "Read/Write";
                // Values other than READ, WRITE and READWRITE have no text, and null concatenates
                // as empty.
                default:
                    // ParseRWModeString concatenates this null as an empty string, so an unknown
                    // mode becomes "n: ".
                    return null;
            }
        }

    }
}
