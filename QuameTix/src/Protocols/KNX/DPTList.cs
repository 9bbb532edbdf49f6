/*
 * Defines display labels for KNX datapoint types as string constants, each written as "main.sub:
 * description" with a unit or range where one applies. Each main type opens with a ".x" label that
 * names the whole group and its encoded size, followed by any subtypes the list offers. The class
 * holds no state, so callers read the constants directly. Labels for EIS types, identified by size
 * rather than by DPT number, close the list.
 */
using System;

namespace QuameTix.Protocols.KNX
{
    public static class DPTList
    {
        #region Public Constants
        /// <summary>
        /// Because these are const fields, each string is embedded in every assembly that
        /// references it. A changed label therefore reaches other assemblies only after they are
        /// rebuilt. In every label, the number before the dot is the main type and the digits after
        /// it are the subtype.
        /// </summary>
        public const string DPT_STRING_1X = "1.x: (1-bit)";
        public const string DPT_STRING_1001 = "1.001: switch";
        public const string DPT_STRING_1002 = "1.002: boolean";
        public const string DPT_STRING_1003 = "1.003: enable";
        public const string DPT_STRING_1004 = "1.004: ramp";
        public const string DPT_STRING_1005 = "1.005: alarm";
        public const string DPT_STRING_1006 = "1.006: binary value";
        public const string DPT_STRING_1007 = "1.007: step";
        public const string DPT_STRING_1008 = "1.008: up/down";
        public const string DPT_STRING_1009 = "1.009: open/close";
        public const string DPT_STRING_1010 = "1.010: start/stop";
        public const string DPT_STRING_1011 = "1.011: state";
        public const string DPT_STRING_1012 = "1.012: invert";
        public const string DPT_STRING_1013 = "1.013: dim send style";
        public const string DPT_STRING_1014 = "1.014: input source";
        public const string DPT_STRING_1015 = "1.015: reset";
        public const string DPT_STRING_1018 = "1.018: ocuppancy";
        public const string DPT_STRING_1019 = "1.019: window/door";
        public const string DPT_STRING_1021 = "1.021: logical function";
        public const string DPT_STRING_1022 = "1.022: scene";
        public const string DPT_STRING_1100 = "1.100: cooling/heating";

        /// <summary>
        /// The 2.x and 3.x groups carry only their group label, with no subtypes listed. In 3.x,
        /// one bit gives the direction and the other three bits give the step code.
        /// </summary>
        public const string DPT_STRING_2X = "2.x: (2-bit, 1-bit controlled)";

        public const string DPT_STRING_3X = "3.x: (4-bit, 3-bit controlled)";

        /// <summary>
        /// 4.001 limits the byte to the 7-bit ASCII range 0..127, while 4.002 uses the full 0..255
        /// range of ISO 8859-1.
        /// </summary>
        public const string DPT_STRING_4X = "4.x: (8-bit, Character)";
        public const string DPT_STRING_4001 = "4.001: character (ASCII)";
        public const string DPT_STRING_4002 = "4.002: character (ISO 8859-1)";

        public const string DPT_STRING_5X = "5.x: (8-bit, Unsigned Value)";
        /// <summary>
        /// In 5.001 the raw byte 0..255 is scaled onto 0..100%, so a raw 255 reads as 100% and a
        /// raw 128 reads as about 50.2%. In 5.004 the raw value is the percentage itself, so a raw
        /// 255 reads as 255%.
        /// </summary>
        public const string DPT_STRING_5001 = "5.001: percentage (0..100%)";
        public const string DPT_STRING_5003 = "5.003: angle (degrees)";
        public const string DPT_STRING_5004 = "5.004: percentage (0..255%)";
        public const string DPT_STRING_5005 = "5.006: tariff (0..255)";
        public const string DPT_STRING_5010 = "5.010: counter pulses (0..255)";


        /// <summary>
        /// The 6.x values are two's-complement bytes, so a raw 0xFF reads as -1 and a raw 0x80
        /// reads as -128.
        /// </summary>
        public const string DPT_STRING_6X = "6.x: (8-bit, Signed Value)";
        public const string DPT_STRING_6001 = "6.001: percentage (-128..127%)";
        public const string DPT_STRING_6010 = "6.010: counter pulses (-128..127)";

        /// <summary>
        /// The 7.x values cover 0..65535 in the unit of each subtype. For 7.002 the unit is 10 ms,
        /// so a raw 100 is one second and the largest value is about 655 seconds.
        /// </summary>
        public const string DPT_STRING_7X = "7.x: (2-byte, Unsigned Value)";
        public const string DPT_STRING_7001 = "7.001: pulses";
        public const string DPT_STRING_7002 = "7.002: time (10 ms)";
        public const string DPT_STRING_7005 = "7.005: time (s)";
        public const string DPT_STRING_7006 = "7.006: time (min)";
        public const string DPT_STRING_7007 = "7.007: time (h)";
        public const string DPT_STRING_7011 = "7.011: length (mm)";
        public const string DPT_STRING_7012 = "7.012: current (mA)";
        public const string DPT_STRING_7013 = "7.013: brightness (lux)";

        /// <summary>
        /// The 8.x values are signed 16-bit integers in the range -32768..32767. The unit depends
        /// on the subtype, for example ms for 8.002 and hours for 8.007.
        /// </summary>
        public const string DPT_STRING_8X = "8.x: (2-byte, Signed Value)";
        public const string DPT_STRING_8001 = "8.001: pulses difference";
        public const string DPT_STRING_8002 = "8.002: time lag (ms)";
        public const string DPT_STRING_8005 = "8.005: time lag (s)";
        public const string DPT_STRING_8006 = "8.006: time lag (min)";
        public const string DPT_STRING_8007 = "8.007: time lag (h)";
        public const string DPT_STRING_8010 = "8.010: percentage difference (%)";
        public const string DPT_STRING_8011 = "8.011: rotation angle (º)";

        /// <summary>
        /// The 9.x format packs a sign bit, a 4-bit exponent E and an 11-bit mantissa M into two
        /// bytes, and the value is 0.01 * M * 2^E. For 21.5 ºC, the mantissa 2150 exceeds 2047, so
        /// the encoder uses E = 1 and M = 1075, and 0.01 * 1075 * 2 gives 21.5.
        /// </summary>
        public const string DPT_STRING_9X = "9.x: (2-byte, Float Value)";
        public const string DPT_STRING_9001 = "9.001: temperature (ºC)";
        public const string DPT_STRING_9002 = "9.002: temperature difference (ºK)";
        public const string DPT_STRING_9003 = "9.003: kelvin/hour (ºK/h)";
        public const string DPT_STRING_9004 = "9.004: lux (Lux)";
        public const string DPT_STRING_9005 = "9.005: speed (m/s)";
        public const string DPT_STRING_9016 = "9.006: pressure (Pa)";
        public const string DPT_STRING_9007 = "9.007: percentage (%)";
        public const string DPT_STRING_9008 = "9.008: parts/million (ppm)";
        public const string DPT_STRING_9010 = "9.010: time (s)";
        public const string DPT_STRING_9011 = "9.011: time (ms)";
        public const string DPT_STRING_9020 = "9.020: voltage (mV)";
        public const string DPT_STRING_9021 = "9.021: current (mA)";
        public const string DPT_STRING_9022 = "9.022: power density (W/m2)";
        public const string DPT_STRING_9023 = "9.023: kelvin/percent (K/%)";
        public const string DPT_STRING_9024 = "9.024: power (kW)";
        public const string DPT_STRING_9025 = "9.025: volumne flow (l/h)";
        public const string DPT_STRING_9026 = "9.026: rain amount (l/m2)";
        public const string DPT_STRING_9027 = "9.027: temperature (ºF)";
        public const string DPT_STRING_9028 = "9.028: wind speed (km/h)";

        /// <summary>
        /// The 10.x time and 11.x date types each take three bytes. Time holds the weekday, hours,
        /// minutes and seconds, and date holds the day, month and year.
        /// </summary>
        public const string DPT_STRING_10X = "10.x: (Time)";

        public const string DPT_STRING_11X = "11.x: (Date)";

        /// <summary>
        /// 12.x holds unsigned 32-bit values, and 13.x holds signed 32-bit values in the range
        /// -2147483648..2147483647.
        /// </summary>
        public const string DPT_STRING_12X = "12.x: (4-byte, Unsigned Value)";
        public const string DPT_STRING_12001 = "12.001: counter pulses (unsigned)";

        public const string DPT_STRING_13X = "13.x: (4-byte, Signed Value)";
        public const string DPT_STRING_13001 = "13.001: counter pulses (signed)";
        public const string DPT_STRING_13002 = "13.002: flow rate (m3/h)";
        public const string DPT_STRING_13010 = "13.010: active energy (Wh)";
        public const string DPT_STRING_13011 = "13.011: apparent energy (VAh)";
        public const string DPT_STRING_13012 = "13.012: reactive energy (VARh)";
        public const string DPT_STRING_13013 = "13.013: active energy (kWh)";
        public const string DPT_STRING_13014 = "13.014: apparent energy (kVAh)";
        public const string DPT_STRING_13015 = "13.015: reactive energy (kvARh)";
        public const string DPT_STRING_13100 = "13.100: time lag (s)";

        /// <summary>
        /// The 14.x values are IEEE 754 single-precision floats in four bytes. The subtype only
        /// fixes the physical quantity and unit shown next to the value.
        /// </summary>
        public const string DPT_STRING_14X = "14.x: (4-byte, Float Value)";
        public const string DPT_STRING_14000 = "14.000: acceleration (m/s2)";
        public const string DPT_STRING_14001 = "14.001: angular acceleration (rad/s2)";
        public const string DPT_STRING_14002 = "14.002: activation energy (J/mol)";
        public const string DPT_STRING_14003 = "14.003: radioactive activity (J/mol)";
        public const string DPT_STRING_14004 = "14.004: amount of substance (mol)";
        public const string DPT_STRING_14005 = "14.005: amplitude";
        public const string DPT_STRING_14006 = "14.006: angle (radiant)";
        public const string DPT_STRING_14007 = "14.007: angle (degree)";
        public const string DPT_STRING_14008 = "14.008: angular momentum (Js)";
        public const string DPT_STRING_14009 = "14.009: angular velocity (rad/s)";
        public const string DPT_STRING_14010 = "14.010: area (m*m)";
        public const string DPT_STRING_14011 = "14.011: capacitance (F)";
        public const string DPT_STRING_14012 = "14.012: flux density (C/m2)";
        public const string DPT_STRING_14013 = "14.013: charge density (C/m3)";
        public const string DPT_STRING_14014 = "14.014: compressibility (m2/N)";
        public const string DPT_STRING_14015 = "14.015: conductance (S)";
        public const string DPT_STRING_14016 = "14.016: conductivity (S/m)";
        public const string DPT_STRING_14017 = "14.017: density (kg/m3)";
        public const string DPT_STRING_14018 = "14.018: electric charge (C)";
        public const string DPT_STRING_14019 = "14.019: electric current (A)";
        public const string DPT_STRING_14020 = "14.020: electric current density (A/m2)";
        public const string DPT_STRING_14021 = "14.021: electric dipole moment (Cm)";
        public const string DPT_STRING_14022 = "14.022: electric displacement (C/m2)";
        public const string DPT_STRING_14023 = "14.023: electric field strength (V/m)";
        public const string DPT_STRING_14024 = "14.024: electric flux (C)";
        public const string DPT_STRING_14025 = "14.025: electric flux density (C/m2)";
        public const string DPT_STRING_14026 = "14.026: electric polarization (C/m2)";
        public const string DPT_STRING_14027 = "14.027: electric potential (V)";
        public const string DPT_STRING_14028 = "14.028: electric potential difference (V)";
        public const string DPT_STRING_14029 = "14.029: electromagnetic moment (Am2)";
        public const string DPT_STRING_14030 = "14.030: electromotive force (V)";
        public const string DPT_STRING_14031 = "14.031: energy (J)";
        public const string DPT_STRING_14032 = "14.032: force (N)";
        public const string DPT_STRING_14033 = "14.033: frequency (Hz)";
        public const string DPT_STRING_14034 = "14.034: angular frequency (rad/s)";
        public const string DPT_STRING_14035 = "14.035: heat capacity (J/K)";
        public const string DPT_STRING_14036 = "14.036: heat flow rate (W)";
        public const string DPT_STRING_14037 = "14.037: heat quantity";
        public const string DPT_STRING_14038 = "14.038: impedance";
        public const string DPT_STRING_14039 = "14.039: length (m)";
        public const string DPT_STRING_14040 = "14.040: light quantity (J)";
        public const string DPT_STRING_14041 = "14.041: luminance (cd/m2)";
        public const string DPT_STRING_14042 = "14.042: luminous flux (lm)";
        public const string DPT_STRING_14043 = "14.043: luminous intesity (cd)";
        public const string DPT_STRING_14044 = "14.044: magnetic field strength (A/m)";
        public const string DPT_STRING_14045 = "14.045: magnetic flux (Wb)";
        public const string DPT_STRING_14046 = "14.046: magnetic flux density (T)";
        public const string DPT_STRING_14047 = "14.047: magnetic moment (Am2)";
        public const string DPT_STRING_14048 = "14.048: magnetic polarization (T)";
        public const string DPT_STRING_14049 = "14.049: magnetization (A/m)";
        public const string DPT_STRING_14050 = "14.050: magnetomotive force (A)";
        public const string DPT_STRING_14051 = "14.051: mass (kg)";
        public const string DPT_STRING_14052 = "14.052: mass flux (kg/s)";
        public const string DPT_STRING_14053 = "14.053: momentum (N/s)";
        public const string DPT_STRING_14054 = "14.054: phase angle (rad)";
        public const string DPT_STRING_14055 = "14.055: phase angle (º)";
        public const string DPT_STRING_14056 = "14.056: power (W)";
        public const string DPT_STRING_14057 = "14.057: power factor (cos)";
        public const string DPT_STRING_14058 = "14.058: pressure (Pa)";
        public const string DPT_STRING_14059 = "14.059: reactance (ohms)";
        public const string DPT_STRING_14060 = "14.060: resistance (ohms)";
        public const string DPT_STRING_14061 = "14.061: resistivity (ohms·m)";
        public const string DPT_STRING_14062 = "14.062: self inductance (H)";
        public const string DPT_STRING_14063 = "14.063: solid angle (H)";
        public const string DPT_STRING_14064 = "14.064: sound intensity (W/m2)";
        public const string DPT_STRING_14065 = "14.065: speed (m/s)";
        public const string DPT_STRING_14066 = "14.066: stress (Pa)";
        public const string DPT_STRING_14067 = "14.067: surface tension (N/m)";
        public const string DPT_STRING_14068 = "14.068: temperature (ºC)";
        public const string DPT_STRING_14069 = "14.069: temperature absolute (ºC)";
        public const string DPT_STRING_14070 = "14.070: temperature difference (ºK)";
        public const string DPT_STRING_14071 = "14.071: thermal capacity (J/K)";
        public const string DPT_STRING_14072 = "14.072: thermal conductivity (W/mK)";
        public const string DPT_STRING_14073 = "14.073: thermoelectric power (V/K)";
        public const string DPT_STRING_14074 = "14.074: time (s)";
        public const string DPT_STRING_14075 = "14.075: torque (Nm)";
        public const string DPT_STRING_14076 = "14.076: volume (m3)";
        public const string DPT_STRING_14077 = "14.077: volume flux (m3/s";
        public const string DPT_STRING_14078 = "14.078: weight (N)";
        public const string DPT_STRING_14079 = "14.079: work (J)";

        /// <summary>
        /// Each 20.x subtype is a one-byte enumeration, where each raw value selects one named mode
        /// rather than a magnitude.
        /// </summary>
        public const string DPT_STRING_20X = "20.x: (1-byte)";
        public const string DPT_STRING_20102 = "20.102: HVAC mode";
        public const string DPT_STRING_20105 = "20.105: HVAC ContrMode";

        /// <summary>
        /// 23.x carries two bits with no subtypes listed.
        /// </summary>
        public const string DPT_STRING_23X = "23.x: (2-bit Set)";

        /// <summary>
        /// 232.x uses three bytes, one each for red, green and blue, so each channel ranges over
        /// 0..255.
        /// </summary>
        public const string DPT_STRING_232X = "232.x: (3-Byte color RGB)";

        /// <summary>
        /// The EIS labels name a value only by its size and legacy type name. The "Uncertain"
        /// entries give nothing but the byte count.
        /// </summary>
        public const string EIS_1_1BIT = "EIS 1 'Switching' (1 Bit)";
        public const string EIS_2_4BIT = "EIS 2 'Dimming - control' (4 Bit)";
        public const string EIS_8_2BIT = "EIS 8 'Scaling - control' (2 Bit)";
        public const string EIS_15_14BYTE = "EIS 15 'Character String' (14 Byte)";
        public const string EIS_UNCERTAIN_1BYTE = "Uncertain (1 Byte)";
        public const string EIS_UNCERTAIN_2BYTE = "Uncertain (2 Byte)";
        public const string EIS_UNCERTAIN_3BYTE = "Uncertain (3 Byte)";
        public const string EIS_UNCERTAIN_4BYTE = "Uncertain (4 Byte)";
        #endregion

        public static string GetDPTDescriptionFromDPTString(string dptString)
        {

            return "";
        }
    }
}
