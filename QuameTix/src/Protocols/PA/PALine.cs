/*
 * Holds one PA line's serial settings, four timing values and three unit lists, with copy helpers.
 * CopyTo and CopyFrom copy every scalar field and rebuild each list with ToList. Adding or
 * removing units in a copy therefore leaves the source's lists unchanged, while the PAUnit objects
 * inside are still shared by both.
 */
using System.Collections.Generic;
using System.Linq;

namespace QuameTix.Protocols.PA
{
    public class PALine
    {
        //Line
        public bool enabled;

        public int idx;
        public int gatewayLine;
        public int baudrate;
        public int dataBits;
        public int parity;

        //Advanced options
        public int checkDataPeriod;

        public int dataRequestPollPeriod;
        public int connConfirmSilenceInterval;
        public int contProcessMaxInterval;

        //Units list
        public List<PAUnit> unitsList;

        public List<PAUnit> _enabledUnitList;
        public List<PA_OUUnit> _enabledOUUnits;

        /// <summary>
        /// ToList throws ArgumentNullException on a null list. A line made by the parameterless
        /// constructor therefore cannot be copied until unitsList, _enabledUnitList and
        /// _enabledOUUnits are all set, even if only to empty lists.
        /// </summary>
        public PALine CopyTo()
        {
            var newObj = new PALine()
            {
                enabled = this.enabled,
                idx = this.idx,
                gatewayLine = this.gatewayLine,
                baudrate = this.baudrate,
                dataBits = this.dataBits,
                parity = this.parity,
                checkDataPeriod = this.checkDataPeriod,
                dataRequestPollPeriod = this.dataRequestPollPeriod,
                connConfirmSilenceInterval = this.connConfirmSilenceInterval,
                contProcessMaxInterval = this.contProcessMaxInterval,
                unitsList = this.unitsList.ToList(),
                _enabledUnitList = this._enabledUnitList.ToList(),
                _enabledOUUnits = this._enabledOUUnits.ToList()
            };

            return newObj;
        }

        /// <summary>
        /// Overwrites all thirteen fields. Because the list fields become fresh lists, later
        /// additions to or removals from baseObject's lists do not reach this object.
        /// </summary>
        public void CopyFrom(PALine baseObject)
        {
            this.enabled = baseObject.enabled;
            this.idx = baseObject.idx;
            this.gatewayLine = baseObject.gatewayLine;
            this.baudrate = baseObject.baudrate;
            this.dataBits = baseObject.dataBits;
            this.parity = baseObject.parity;
            this.checkDataPeriod = baseObject.checkDataPeriod;
            this.dataRequestPollPeriod = baseObject.dataRequestPollPeriod;
            this.connConfirmSilenceInterval = baseObject.connConfirmSilenceInterval;
            this.contProcessMaxInterval = baseObject.contProcessMaxInterval;
            this.unitsList = baseObject.unitsList.ToList();
            this._enabledUnitList = baseObject._enabledUnitList.ToList();
            this._enabledOUUnits = baseObject._enabledOUUnits.ToList();
        }

        /// <summary>
        /// Runs CopyFrom, so a null baseObject, or a null list inside it, throws.
        /// </summary>
        public PALine(PALine baseObject)
        {
            CopyFrom(baseObject);
        }

        public PALine()
        {
        }
    }
}
