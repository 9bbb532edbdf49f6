/*
 * Holds occupancy settings: an enable flag, three behaviour flags, and occupied and unoccupied
 * cool and heat setpoints. The XML constructor reads them from a node's attributes and from its
 * CoolSetpoint and HeatSetpoint children. ToXML writes the same attribute and child names back, so
 * renaming a name on one side stops files written by the other side from loading. The copy
 * constructor copies all eight properties.
 */
using System;
using System.Xml;

namespace QuameTix.Protocols.PA.Models
{
    public class PAOccupancyConfig
    {
        public bool Enabled
        {
            get;
            set;
        }

        public float Occ_coolSetpoint
        {
            get;
            set;
        }

        public float Occ_heatSetpoint
        {
            get;
            set;
        }

        public float Unocc_coolSetpoint
        {
            get;
            set;
        }

        public float Unocc_heatSetpoint
        {
            get;
            set;
        }

        public bool ContCheck
        {
            get;
            set;
        }

        public bool StandbyUnoc
        {
            get;
            set;
        }

        public bool ForceStartup
        {
            get;
            set;
        }

        #region --Initialisation--
        //Constructor
        public PAOccupancyConfig(XmlNode occupancyNode)
        {
            // With a null node every property stays at its default (false or 0), the same as with
            // the parameterless constructor.
            if (occupancyNode != null)
            {
                //Reads the value if the node exits or keeps the init value
                this.Enabled = Convert.ToBoolean(occupancyNode.Attributes["Enabled"].Value);
                // Each attribute must be present: the attribute indexer returns null for a missing
                // name and .Value then throws, so a partial node stops construction instead of
                // keeping the defaults.
                this.ContCheck = Convert.ToBoolean(occupancyNode.Attributes["ContinousCheck"].Value);
                this.StandbyUnoc = Convert.ToBoolean(occupancyNode.Attributes["Standby"].Value);
                this.ForceStartup = Convert.ToBoolean(occupancyNode.Attributes["ForceStartup"].Value);

                // A missing setpoint child makes SelectSingleNode return null and throws the same
                // way. Convert.ToDecimal parses with the current culture, as ToXML writes, so
                // "21,5" reads back only under a comma-decimal culture. The decimal result is then
                // narrowed to float.
                this.Occ_coolSetpoint = (float)Convert.ToDecimal(occupancyNode.SelectSingleNode("CoolSetpoint").Attributes["Occupancy"].Value);
                this.Unocc_coolSetpoint = (float)Convert.ToDecimal(occupancyNode.SelectSingleNode("CoolSetpoint").Attributes["Unoccupancy"].Value);
                this.Occ_heatSetpoint = (float)Convert.ToDecimal(occupancyNode.SelectSingleNode("HeatSetpoint").Attributes["Occupancy"].Value);
                this.Unocc_heatSetpoint = (float)Convert.ToDecimal(occupancyNode.SelectSingleNode("HeatSetpoint").Attributes["Unoccupancy"].Value);

            }
        }

        public PAOccupancyConfig()
        {

        }

        /// <summary>
        /// All eight properties are value types, so the copy shares nothing with its source. A null
        /// baseObject throws NullReferenceException.
        /// </summary>
        public PAOccupancyConfig(PAOccupancyConfig baseObject)
        {
            this.Enabled = baseObject.Enabled;
            this.ContCheck = baseObject.ContCheck;
            this.StandbyUnoc = baseObject.StandbyUnoc;
            this.ForceStartup = baseObject.ForceStartup;
            this.Occ_coolSetpoint = baseObject.Occ_coolSetpoint;
            this.Unocc_coolSetpoint = baseObject.Unocc_coolSetpoint;
            this.Occ_heatSetpoint = baseObject.Occ_heatSetpoint;
            this.Unocc_heatSetpoint = baseObject.Unocc_heatSetpoint;
        }
        #endregion

        #region --Export Options--
        /// <summary>
        /// xDoc creates the element but does not attach it; the caller must append it where it
        /// belongs.
        /// </summary>
        internal XmlElement ToXML(XmlDocument xDoc)
        {
            XmlElement x_OccupancyOptions = xDoc.CreateElement("OccupancyConfig");

            //General Occupancy Config
            x_OccupancyOptions.SetAttribute("Enabled", this.Enabled.ToString());
            // bool.ToString() writes "True" or "False", which Convert.ToBoolean in the XML
            // constructor accepts.
            x_OccupancyOptions.SetAttribute("ContinousCheck", this.ContCheck.ToString());
            x_OccupancyOptions.SetAttribute("Standby", this.StandbyUnoc.ToString());
            x_OccupancyOptions.SetAttribute("ForceStartup", this.ForceStartup.ToString());

            //Cool SP options
            XmlElement x_CoolSetpoint = xDoc.CreateElement("CoolSetpoint");
            // float.ToString() uses the current culture: 21.5 is written as "21.5" under a
            // point-decimal culture and as "21,5" under a comma one.
            x_CoolSetpoint.SetAttribute("Occupancy", this.Occ_coolSetpoint.ToString());
            x_CoolSetpoint.SetAttribute("Unoccupancy", this.Unocc_coolSetpoint.ToString());
            x_OccupancyOptions.AppendChild(x_CoolSetpoint);

            //Heat SP options
            XmlElement x_HeatSetpoint = xDoc.CreateElement("HeatSetpoint");
            x_HeatSetpoint.SetAttribute("Occupancy", this.Occ_heatSetpoint.ToString());
            x_HeatSetpoint.SetAttribute("Unoccupancy", this.Unocc_heatSetpoint.ToString());
            x_OccupancyOptions.AppendChild(x_HeatSetpoint);

            return x_OccupancyOptions;
        }
        #endregion
    }

}
