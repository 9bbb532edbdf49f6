/*
 * Tests ExternalFj's project XML round trip, its parsing of change-of-value reports and its XBL
 * node build, all starting from a small protocol document with one indoor air unit. Parse loads
 * that XML into a new ExternalFj through ParseProtocolXML. The later tests then assign the
 * enabled-object and enabled-unit lists by hand before calling in.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using QuameTix;
using QuameTix.Protocols.FJ;
using Xunit;

namespace QuameTix.Tests.Hvac
{
    public class FjProtocolTests
    {
        /// <summary>
        /// The defaults give RCG_REFR and RCG_UNIT -1, and the unit overrides only RCG_UNIT with 3,
        /// which is the case the first test's write-back checks.
        /// </summary>
        private const string PROTOCOL_XML =
            "<Protocol><SystemNumber>200</SystemNumber><UnitNumber>1</UnitNumber><Celsius>True</Celsius>" +
            "<DefaultParameters><Param Name=\"RCG_REFR\" Value=\"-1\" IsIndoor=\"True\" /><Param Name=\"RCG_UNIT\" Value=\"-1\" IsIndoor=\"True\" /></DefaultParameters>" +
            "<AirUnits><Unit Index=\"0\" IsIndoor=\"True\" Refrigerant=\"1\" UnitID=\"3\" Description=\"Hall\" Enabled=\"True\" IsMaster=\"False\" MasterID=\"0\">" +
            "<ExtraParameters><Param Name=\"RCG_UNIT\" Value=\"3\" /></ExtraParameters></Unit></AirUnits><Signals /></Protocol>";

        private static ExternalFj Parse(string xml)
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(xml);
            ExternalFj external = new ExternalFj(false);
            external.ParseProtocolXML(doc.DocumentElement);
            return external;
        }

        [Fact]
        public void Air_units_saved_in_the_project_file_open_again_with_their_parameters()
        {
            ExternalFj first = Parse(PROTOCOL_XML);
            XmlDocument doc = new XmlDocument();
            // GetXMLProtocol fills the passed Protocol element; its OuterXml is then parsed by a
            // fresh ExternalFj, so nothing carries over but the XML.
            XmlElement saved = first.GetXMLProtocol(doc.CreateElement("Protocol"), doc);

            ExternalFj second = Parse(saved.OuterXml);

            FjAirUnit unit = second._airUnits.Single();
            Assert.Equal("Hall", unit.description);
            Assert.Equal(1, unit.refrigID);
            Assert.Equal(3, unit.unitID);
            Assert.True(unit.isIndoor && unit.enabled);
            Assert.Equal(3, second.defAirUnit.GetParamValue(unit.extraParameters, "RCG_UNIT"));
            // RCG_REFR is not among the unit's own parameters, yet it reads -1, taken from the
            // defaults.
            Assert.Equal(-1, second.defAirUnit.GetParamValue(unit.extraParameters, "RCG_REFR"));
            // Only the value that differs from the defaults is written for the unit.
            Assert.Equal(new[] { "RCG_UNIT" }, saved.SelectNodes("AirUnits/Unit/ExtraParameters/Param").Cast<XmlNode>().Select(x => x.Attributes["Name"].Value));
        }

        [Fact]
        public void A_status_report_lands_on_the_control_object_that_stands_for_it()
        {
            ExternalFj external = Parse(PROTOCOL_XML);
            // The Modbus project keeps the on/off control (signal 1) as its status object.
            external._enabledFJObjects = new List<FJObject>
            {
                new FJObject { configID = 5, airUnitID = 0, isIndoorSignal = true, isStatus = true, signalIndex = 1 }
            };
            double value = 0;
            int id = 0;

            // The device reports the on/off status (signal 2) of indoor unit 0: ID 0x8002.
            external.PraseExternalChangeOfValue("1FV:00008002=1", ref value, ref id, true);
            Assert.Equal(5, id);
            Assert.Equal(1, value);

            external.PraseExternalChangeOfValue("1FV:00008002=1", ref value, ref id, false);
            Assert.Equal(-1, id);
        }

        [Fact]
        public void Xbl_unit_node_holds_one_id_per_signal_pair_and_the_extra_parameters_after_them()
        {
            ExternalFj external = Parse(PROTOCOL_XML);
            FjAirUnit unit = new FjAirUnit(external._airUnits[0]);
            // The copied unit gets 36 parameters, P0 to P35, and the first 29 of them (i < 29) are
            // marked indoor.
            unit.extraParameters = Enumerable.Range(0, 36).Select(i => new FJAirUnitParam { paramName = "P" + i, value = i, isIndoor = i < 29 }).ToList();
            external._enabledIndoorUnits = new List<FjAirUnit> { unit };
            external._enabledOutdoorUnits = new List<FjAirUnit>();
            external.CreateFJObject(0, 0, 0, false, true, true, 0, -1, true);  // exists
            external.CreateFJObject(1, 1, 0, false, true, true, 1, -1, true);  // on/off control kept as status
            external.CreateFJObject(2, 2, 0, false, true, true, 2, -1, true);  // on/off status
            // ToList snapshots the three objects just created into the enabled list that the node
            // build reads.
            external._enabledFJObjects = external._fjObjects.ToList();

            XblNode node;
            string error;
            Assert.True(external.CreateExternalXBLNode(out node, out error), error);

            // Items[0] of the child tagged 5 is the units array, and units.items[0] holds the
            // first unit's entries.
            XblArray units = (XblArray)((XblNode)node.Items.Cast<XblNode>().Single(x => x.tagId == 5)).Items[0];
            List<uint> tags = units.items[0].Select(x => x.tagId).ToList();
            Assert.Equal(new uint[] { 1, 2, 3, 4 }, tags.Take(4));
            // Range(24, 29) gives tags 24 to 52, one for each of the 29 indoor parameters in
            // order; since only 33 tags follow in all, the 7 outdoor parameters (P29 to P35) are
            // not written.
            Assert.Equal(Enumerable.Range(24, 29).Select(x => (uint)x), tags.Skip(4));
        }
    }
}
