/*
 * Maps protocol enum values to display text for the UI: two-letter prefixes and long and short
 * names for internal, external and extra protocols, plus optional arrays of selectable indices.
 * Each lookup is a plain switch with no shared state. A value without a case falls to the default,
 * which is the empty string for text and null for index arrays. The tables differ per value, so a
 * protocol can have a short name but no prefix or long name, and two values can share a long name
 * while their short names differ.
 */
using QuameTix.Protocols;
using QuameTix.Protocols.DALI;
using QuameTix.Protocols.KNX;
using QuameTix.Protocols.LON;
using QuameTix.Protocols.ASCII;
using System.Xml.Serialization;
using System.Windows.Forms;

namespace QuameTix.JalvirixUtils
{
    public static class ProtocolUtils
    {
        /// <summary>
        /// Only MBS, BACNET, KNX and ASCII have a prefix. BACNETROUTER, KNX_HVAC and any other
        /// value get the empty string, so code that prepends the prefix adds nothing for them.
        /// </summary>
        public static string GetProtocolPrefix(Internal_Protocol _internalProtocol)
        {
            switch (_internalProtocol)
            {
                case Internal_Protocol.MBS:
                    {
                        return "MS";
                    }
                case Internal_Protocol.BACNET:
                    {
                        return "BS";
                    }
                case Internal_Protocol.KNX:
                    {
                        return "KX";
                    }
                case Internal_Protocol.ASCII:
                    {
                        return "AS";
                    }
                default:
                    {
                        return "";
                    }
            }
        }

        /// <summary>
        /// BACNET and BACNETROUTER both map to BACnet Server here, so this name alone cannot tell
        /// them apart; GetProtocolShortName does. KNX_HVAC has no case and yields the empty string.
        /// </summary>
        public static string GetProtocolName(Internal_Protocol _internalProtocol)
        {
            switch (_internalProtocol)
            {
                case Internal_Protocol.MBS:
                    {
                        return "Modbus Slave";
                    }
                case Internal_Protocol.BACNET:
                    {
                        return "BACnet Server";
                    }
                case Internal_Protocol.KNX:
                    {
                        return "KNX";
                    }
                case Internal_Protocol.ASCII:
                    {
                        return "ASCII";
                    }
                case Internal_Protocol.BACNETROUTER:
                    {
                        return "BACnet Server";
                    }
                default:
                    {
                        return "";
                    }
            }
        }

        /// <summary>
        /// Long names for the external side, where the full vendor or protocol name is shown.
        /// BACNET is labelled as a client here, opposite the internal BACnet Server name.
        /// </summary>
        public static string GetProtocolName(External_Protocol _externalProtocol)
        {
            switch (_externalProtocol)
            {
                case External_Protocol.BACNET:
                    {
                        return "BACnet Client";
                    }
                case External_Protocol.DALI:
                    {
                        return "DALI";
                    }
                case External_Protocol.FUJITSU:
                    {
                        return "Fujitsu VRF";
                    }
                case External_Protocol.KNX:
                    {
                        return "KNX";
                    }
                case External_Protocol.MBUS:
                    {
                        return "M-Bus";
                    }
                case External_Protocol.ME:
                    {
                        return "Mitsubishi Electric";
                    }
                case External_Protocol.SM:
                    {
                        return "Samsung NASA";
                    }
                case External_Protocol.MBM:
                    {
                        return "Modbus Master";
                    }
                case External_Protocol.HISENSE:
                    {
                        return "Hisense";
                    }
                case External_Protocol.HITACHI:
                    {
                        return "Hitachi";
                    }
                case External_Protocol.PROFINET:
                    {
                        return "Profinet";
                    }
                case External_Protocol.LON:
                    {
                        return "LON";
                    }
                case External_Protocol.PA:
                    {
                        return "Panasonic";
                    }
                case External_Protocol.MBSROUTER:
                    {
                        return "Modbus Router";
                    }
                default:
                    {
                        // Values without a case get the empty string rather than an exception, so
                        // a missing entry shows up as blank text.
                        return "";
                    }
            }
        }
        /// <summary>
        /// Short names merge variants: KNX and KNX_HVAC both give KNX. BACNETROUTER keeps its own
        /// BACnet Router label.
        /// </summary>
        public static string GetProtocolShortName(Internal_Protocol _internalProtocol)
        {
            switch (_internalProtocol)
            {
                case Internal_Protocol.MBS:
                    {
                        return "Modbus";
                    }
                case Internal_Protocol.BACNET:
                    {
                        return "BACnet";
                    }
                case Internal_Protocol.KNX:
                    {
                        return "KNX";
                    }
                case Internal_Protocol.KNX_HVAC:
                    {
                        return "KNX";
                    }
                case Internal_Protocol.ASCII:
                    {
                        return "ASCII";
                    }
                case Internal_Protocol.BACNETROUTER:
                    {
                        return "BACnet Router";
                    }
                default:
                    {
                        return "";
                    }
            }
        }

        /// <summary>
        /// NONE maps to the literal Not_defined, which differs from the empty string returned for
        /// any value without a case.
        /// </summary>
        public static string GetProtocolShortName(Extra_Protocol _extraProtocol)
        {
            switch (_extraProtocol)
            {
                case Extra_Protocol.MBS:
                    {
                        return "Modbus";
                    }
                case Extra_Protocol.ASCII:
                    {
                        return "ASCII";
                    }
                case Extra_Protocol.NONE:
                    {
                        return "Not_defined";
                    }
                default:
                    {
                        return "";
                    }
            }
        }


        /// <summary>
        /// MBM shares the short name Modbus with the internal MBS short name. MBSROUTER becomes MB
        /// Router, shorter than its long name Modbus Router.
        /// </summary>
        public static string GetProtocolShortName(External_Protocol _externalProtocol)
        {
            switch (_externalProtocol)
            {
                case External_Protocol.BACNET:
                    {
                        return "BACnet";
                    }
                case External_Protocol.DALI:
                    {
                        return "DALI";
                    }
                case External_Protocol.FUJITSU:
                    {
                        return "Fujitsu";
                    }
                case External_Protocol.KNX:
                    {
                        return "KNX";
                    }
                case External_Protocol.MBUS:
                    {
                        return "M-Bus";
                    }
                case External_Protocol.ME:
                    {
                        return "ME";
                    }
                case External_Protocol.SM:
                    {
                        return "Samsung";
                    }
                case External_Protocol.MBM:
                    {
                        return "Modbus";
                    }
                case External_Protocol.HISENSE:
                    {
                        return "Hisense";
                    }
                case External_Protocol.HITACHI:
                    {
                        return "Hitachi";
                    }
                case External_Protocol.PROFINET:
                    {
                        return "Profinet";
                    }
                case External_Protocol.LON:
                    {
                        return "LON";
                    }
                case External_Protocol.PA:
                    {
                        return "Panasonic";
                    }
                case External_Protocol.MBSROUTER:
                    {
                        return "MB Router";
                    }
                default:
                    {
                        return "";
                    }
            }
        }
        /// <summary>
        /// Only BACNETROUTER has a selectable index set, 0 to 3. Every other value returns null, so
        /// callers must check for null before indexing. A new array is built on each call, so a
        /// caller may change it without affecting later calls.
        /// </summary>
        internal static int[] GetInternalIdxSelectables(Internal_Protocol _internalProtocol)
        {
            switch (_internalProtocol)
            {
                case Internal_Protocol.BACNETROUTER:
                    {
                        return new int[4] { 0, 1, 2, 3 };
                    }
                default:
                    {
                        return null;
                    }
            }
        }

        /// <summary>
        /// The switch holds only a default, so this returns null for every External_Protocol value.
        /// </summary>
        internal static int[] GetExternalIdxSelectables(External_Protocol _externalProtocol)
        {
            switch (_externalProtocol)
            {
                default:
                    {
                        return null;
                    }
            }
        }
    }
}
